/*
 * Grows a flower through timed stages, each of which needs a manure action. After the water system
 * is done, UpdateLogic waits growTime[state] and then enables the collider and icon. The inherited
 * action's completion runs OnStateComplete, which resets and advances state. Past the last entry
 * it waits lastGrowTime, reports the growFlowers task and parks state at 99, so neither branch
 * runs again.
 */
using UnityEngine;

public class ManureFlower : DoSomething
{
    public Animator[] animators;
    public DoSomething waterSystem;
    public GameObject manureIcon;

    public float[] growTime;
    [SerializeField] public float lastGrowTime;

    private bool readyForManure;
    private int state;
    private float waitTimer;

    public override void Initialize()
    {
        base.Initialize();
        OnActionComplete += OnStateComplete;
    }

    public void BeginFirstState()
    {
        Prepare();
        state = 0;
        UpdateAnimState();
    }

    void OnStateComplete()
    {
        ClearFocus();
        // Prepare also zeroes waitTimer, so each stage waits its full time.
        Prepare();
        state++;
        UpdateAnimState();
    }

    private void Prepare()
    {
        coll.enabled = false;
        manureIcon.SetActive(false);
        readyForManure = false;
        waitTimer = 0;
    }

    void ClearFocus()
    {
        if (haveFocus)
        {
            Gui.instance.ClearFocus();
        }
    }

    void UpdateAnimState()
    {
        foreach (Animator ac in animators)
        {
            ac.SetInteger("State", state);
            if (state == 0)
            {
                // Speed is clip length over stage time, so the clip spans the whole stage: a 2 s
                // clip over 10 s gives a speed of 0.2.
                ac.speed = 1 / (growTime[0] / ac.GetClip("State1").length);
            }

            if (state == 1)
            {
                ac.speed = 1 / (growTime[1] / ac.GetClip("State2").length);
            }

            if (state == 2)
            {
                ac.speed = 1 / (growTime[2] / ac.GetClip("State3").length);
            }

            if (state == 3)
            {
                // State 3 plays over lastGrowTime, which matches the final wait in UpdateLogic
                // when growTime has three entries.
                ac.speed = 1 / (lastGrowTime / ac.GetClip("State4").length);
            }
        }
    }

    protected override void UpdateLogic()
    {
        base.UpdateLogic();

        if (!readyForManure && waterSystem.done && !Doing && state < growTime.Length)
        {
            waitTimer += Time.deltaTime;
            if (waitTimer >= growTime[state])
            {
                readyForManure = true;
                coll.enabled = true;
                manureIcon.SetActive(true);
            }
        }

        if (state == growTime.Length)
        {
            waitTimer += Time.deltaTime;
            if (waitTimer > lastGrowTime)
            {
                TaskService.Add(Task.growFlowers, 1);
                coll.enabled = false;
                state = 99;
                ClearFocus();
            }
        }
    }

    public override void DoSome()
    {
        base.DoSome();
        manureIcon.SetActive(false);
    }

    public override void Cancel()
    {
        base.Cancel();
        manureIcon.SetActive(true);
    }

}
