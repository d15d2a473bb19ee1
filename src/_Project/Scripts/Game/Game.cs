/*
 * Static access to the game's started and paused flags and its GameTimer. Update advances the
 * timer by frame time only once started, while not paused and not in HP mode; in HP mode the timer
 * instead grows by the damage passed to ReceiveDamage.
 */
using System;
using UnityEngine;

public class Game : MonoBehaviour
{
    public static Game instance;
    [HideInInspector]public Action OnChangeTimeScale = () => { };
    public GameTimer timer;
    private bool started;
    private bool paused;    // Пауза. Поставить на паузу и остановить время - не одно и то же, так что не заменяй этот код.
    public bool timerAsHp;
    public static bool Paused
    {
        get { return instance.paused; }
        set { instance.paused = value; }
    }
    public static bool Started
    {
        get { return instance.started; }
    }
    public void UseHpMode(Action<int> OnStarFell)
    {
        timerAsHp = true;
        // Redirects timer state changes to the star callback and switches the timer to HP mode.
        timer.OverrideOnStateChanged(OnStarFell);
    }
    public void ReceiveDamage(float damage)
    {
        timer.Update(damage);
    }
    public void Initialize()
    {
        instance = this;
    }

    public static void StartGame()
    {
        instance.started = true;
    }
    private void Update()
    {
        if (started && !paused && !timerAsHp)
        {
            timer.Update(Time.deltaTime);
        }
    }

}
