/*
 * Counts level time upward and turns the profile's game mode and the gold, silver and bronze
 * limits into a medal state reported through a callback. In normal mode the state steps 0, 1, 2, 3
 * as the timer passes each limit. In expert mode it jumps from 0 to 4 past the gold limit. In HP
 * mode the timer accumulates damage and, outside relax mode, the state becomes 4 once it passes
 * the overall limit. GetMedalsCount turns the state into stars.
 */
using System;
using UnityEngine;

public class GameTimer
{
    public float timer { get; private set; }
    public readonly float overall;
    public readonly float gold;
    public readonly float silver;
    public readonly float bronze;
    public int state;   // 0-2 простые состояния таймера
    public bool useHPmode;
    private Action<int> OnStateIsChanged;

    public GameTimer(float overall, float gold, float silver, float bronze, Action<int> OnStateIsChanged)
    {
        // The overall limit is the bronze time in normal mode and the gold time in expert mode; in
        // any other mode all limits keep their default of zero.
        if (Persistent.activeProfile.mode == GameMode.normal)
        {
            this.overall = bronze;
            this.gold = gold;
            this.silver = silver;
            this.bronze = bronze;
        }
        if (Persistent.activeProfile.mode == GameMode.expert)
        {
            this.overall = gold;
            this.gold = gold;
        }
        
        this.OnStateIsChanged = OnStateIsChanged;
        timer = 0;
        state = 0;
    }
    public GameTimer(float currentTime, float overall, float gold, float silver, float bronze, Action<int> OnStateIsChanged)
    {
        if (Persistent.activeProfile.mode == GameMode.normal)
        {
            this.overall = bronze;
            this.gold = gold;
            this.silver = silver;
            this.bronze = bronze;
        }
        if (Persistent.activeProfile.mode == GameMode.expert)
        {
            this.overall = gold;
            this.gold = gold;
        }
        this.OnStateIsChanged = OnStateIsChanged;
        timer = currentTime;
        state = 0;
    }
    public void OverrideOnStateChanged(Action<int> OnStateIsChanged)
    {
        this.OnStateIsChanged = OnStateIsChanged;
        useHPmode = true;
    }
    public int GetMedalsCount()
    {
        if (useHPmode)
        {
            return 3;
        }
        if (Persistent.activeProfile.mode == GameMode.normal)
        {
            // State 0 gives 3 stars, 1 gives 2, and 2 or 3 both give 1.
            return Mathf.Max(3 - state, 1);
        } else
        {
            return 3;
        }
    }
    public void SetNeedTime(float needTime)
    {
        timer = needTime;
    }
    public void Update(float dt)
    {
        timer += dt;
        if (!useHPmode)
        {
            if (Persistent.activeProfile.mode == GameMode.normal)
            {
                // Only one step is checked per call, so a single large dt moves the state by at
                // most one step.
                if (state == 0)
                {
                    if (timer > gold)
                    {
                        ChangeState(1);
                    }
                } else if (state == 1)
                {
                    if (timer > silver)
                    {
                        ChangeState(2);
                    }
                }else if (state == 2)
                {
                    if (timer > bronze)
                    {
                        ChangeState(3);
                    }
                }
            } else if (Persistent.activeProfile.mode == GameMode.expert)
            {
                if (state == 0)
                {
                    if (timer > gold)
                    {
                        ChangeState(4);
                    }
                }
            }
        } else if (Persistent.activeProfile.mode != GameMode.relax)
        {
            // Relax profiles never reach this check, so in HP mode their state stays 0.
            if (timer > overall)
            {
                ChangeState(4);
            }
        }
    }

    private void ChangeState(int newState)
    {
        state = newState;
        OnStateIsChanged?.Invoke(newState);
    }

}
