using UnityEngine;

/// <summary>
/// Обвязка для более удобной даботы с Animator-ом агента
/// </summary>
public class Body
{
    /// <summary>
    /// Инвентарь агента
    /// </summary>
    public Inventory inventory;

    private Transform transform;
    private Transform hand;
    
    private Animator anim;
    /// <summary>
    /// Snapshot of animator layer 0, refreshed only in Update(). Every In* state, NormalizedTime
    /// and TimeLeft value reflects the last Update() call.
    /// </summary>
    private AnimatorStateInfo animState;

    /// <summary>
    /// Вс ремя, которое требуется для убирания инструмента из руки
    /// </summary>
    public const float putTime = 0.5f;

    /// <summary>
    /// Cross-fade length in seconds, used with the FixedTime cross-fades below.
    /// </summary>
    private const float defaultFadeTime = .08f;

    /// <summary>
    /// Последний взятый инструмент
    /// </summary>
    public Agent.Tool Tool { get; private set; }

    /// <summary>
    /// Трансформ кости руки
    /// </summary>
    public Transform HandBone => hand;

    /// <summary>
    /// Находится ли аниматор агента в состоянии tools_finish
    /// </summary>
    public bool InFinishState => animState.tagHash == AnimHash.finishTag;

    /// <summary>
    /// Находится ли аниматор агента в состоянии tools_start
    /// </summary>
    public bool InLaunchState => animState.tagHash == AnimHash.launchTag;

    /// <summary>
    /// Находится ли аниматор агента в состоянии tools_move
    /// </summary>
    public bool InMoveState => animState.tagHash == AnimHash.moveTag;

    /// <summary>
    /// Находится ли аниматор агента в состоянии tools_accelerate
    /// </summary>
    public bool InAccelerateState => animState.tagHash == AnimHash.accelerateTag;

    /// <summary>
    /// Находится ли аниматор агента в состоянии tools_decelerate
    /// </summary>
    public bool InDecelerateState => animState.tagHash == AnimHash.decelerateTag;

    /// <summary>
    /// Находится ли аниматор агента в состоянии emoji_hello (анимация приветствия)
    /// </summary>
    public bool InIdleHelloState => animState.shortNameHash == AnimHash.idleHelloState;

    /// <summary>
    /// Находится ли аниматор агента в одном из состояний finish
    /// </summary>
    public bool InEndState => AnimHash.finishStates.Contains(animState.shortNameHash);

    /// <summary>
    /// Нормализованный прогресс текущего состояния аниматора
    /// </summary>
    public float NormalizedTime => animState.normalizedTime;

    /// <summary>
    /// Сколько секунд осталось до конца текущего состояния аниматора
    /// </summary>
    public float TimeLeft => animState.length - animState.length * animState.normalizedTime;

    public Body(Transform transform)
    {
        this.transform = transform;
        anim = transform.GetComponent<Animator>();
        // The hand is found by a fixed bone path. If the rig hierarchy differs, Find returns null
        // and tools get no hand parent.
        hand = transform.Find("Base HumanPelvis/Base HumanSpine/Base HumanRibcage/Base HumanRCollarbone/Base HumanRUpperarm/Base HumanRForearm/Base HumanRPalm/Hand");
    }

    /// <summary>
    /// Взять инструмент в руку
    /// </summary>
    public void TakeTool(Agent.Tool tool)
    {
        // The tool parameter is set before ShowTool and before the take cross-fade, so the
        // animator sees the new tool.
        SetTool(tool);
        inventory.ShowTool(tool);

        // Empty tools only hide the inventory and play no take animation.
        if (Agent.WithTool(tool))
        {
            // AnimHash.tools is indexed by the Agent.Tool value, so its order must follow the
            // enum.
            anim.CrossFadeInFixedTime(AnimHash.tools[(int)tool].take, defaultFadeTime);
        }
    }

    /// <summary>
    /// Датель команду перейти в состояние tools_start
    /// </summary>
    public void LaunchWork()
    {
        if (Tool == Agent.Tool.construct)
        {
            // This is skipped when already in the construct launch state, so repeated calls do not
            // restart it.
            if (animState.shortNameHash != AnimHash.construct.launch)
                anim.CrossFadeInFixedTime(AnimHash.construct.launch, defaultFadeTime);
        }
        else
        {
            anim.CrossFadeInFixedTime(AnimHash.tools[(int)Tool].launch, defaultFadeTime);
        }
    }

    /// <summary>
    /// Датель команду перейти в состояние tools_finish
    /// </summary>
    public void ToFinishState()
    {
        anim.CrossFadeInFixedTime(AnimHash.tools[(int)Tool].finish, defaultFadeTime);
    }

    /// <summary>
    /// Датель команду убрать инструмент, который сейчас в руке, в инвентарь
    /// </summary>
    public void PutToolForMove()
    {
        if (Agent.WithTool(Tool))
        {
            anim.CrossFadeInFixedTime(AnimHash.tools[(int)Tool].putForMove, defaultFadeTime);
        }
    }

    /// <summary>
    /// Датель команду убрать инструмент, который сейчас в руке, в инвентарь
    /// </summary>
    public void PutTool()
    {
        if (Agent.WithTool(Tool))
        {
            anim.CrossFadeInFixedTime(AnimHash.tools[(int)Tool].putForMove, defaultFadeTime);
        }
    }

    /// <summary>
    /// Установить значение параметра tool для аниматора
    /// </summary>
    public void SetTool(Agent.Tool tool)
    {
        Tool = tool;
        // The animator receives the enum's integer value, so the animator conditions depend on the
        // enum order.
        anim.SetInteger(AnimHash.toolParam, (int)tool);
    }

    /// <summary>
    /// Датель команду перейти в состояние emoji_hello
    /// </summary>
    public void ToIdleHello()
    {
        anim.CrossFadeInFixedTime(AnimHash.idleHelloState, defaultFadeTime);
    }

    /// <summary>
    /// This is static, so it is shared by every Body. Each call staggers the next agent's idle
    /// start by 0.15 of a cycle, wrapping below 1: 0, 0.15, … 0.90, then 1.05 becomes 0.05.
    /// </summary>
    private static float idleOffset;
    public void PlayIdleWithOffset()
    {
        anim.Play(AnimHash.idleState, 0, idleOffset);
        idleOffset += .15f;
        if (idleOffset >= 1)
            idleOffset--;
    }
    
    /// <summary>
    /// Датель команду перейти в состояние emoji_idle
    /// </summary>
    public void ToIdle()
    {
        // The idle variant is reset to 0 before the fade, so the plain idle plays rather than a
        // random variant.
        ResetIdleParam();
        anim.CrossFadeInFixedTime(AnimHash.idleState, defaultFadeTime);
    }

    /// <summary>
    /// Датель команду перейти в состояние tools_launch если в руке строительный инструмент
    /// Иначе датель команду перейти в состояние emoji_idle
    /// </summary>
    public void ToWait()
    {
        if (Tool == Agent.Tool.construct)
        {
            anim.CrossFadeInFixedTime(AnimHash.construct.launch, defaultFadeTime);
        }
        else
        {
            anim.CrossFadeInFixedTime(AnimHash.idleState, defaultFadeTime);
        }
    }

    /// <summary>
    /// Установить значение параметра move для аниматора
    /// </summary>
    public void SetMoveParam(bool value)
    {
        anim.SetBool(AnimHash.moveParam, value);
    }

    /// <summary>
    /// Установить значение параметра working для аниматора
    /// </summary>
    public void SetWorkingParam(bool value)
    {
        anim.SetBool(AnimHash.workingParam, value);
    }

    /// <summary>
    /// Датель команду начать движение
    /// </summary>
    public void Move(bool crossFade)
    {
        anim.SetBool(AnimHash.moveParam, true);

        if (crossFade)
        {
            anim.CrossFadeInFixedTime(AnimHash.tools[(int)Tool].accelerate, defaultFadeTime);
        }
    }

    /// <summary>
    /// Датель команду замедлиться
    /// </summary>
    public void StopMove()
    {
        anim.SetBool(AnimHash.moveParam, false);
        if (InAccelerateState)
        {
            // Seconds left in the accelerate clip. For example, with a length of 1 s and
            // normalizedTime 0.3, the decelerate clip starts 0.7 s in.
            float restTime = animState.length - animState.normalizedTime * animState.length;

            anim.CrossFadeInFixedTime(AnimHash.tools[(int)Tool].decelerate, defaultFadeTime, 0, restTime);
        }
        else
        {
            anim.CrossFadeInFixedTime(AnimHash.tools[(int)Tool].decelerate, defaultFadeTime);
        }
    }

    public void ResetIdleParam()
    {
        anim.SetInteger(AnimHash.idleAnimParam, 0);
    }

    public void SetRandomIdleParam()
    {
        // The int overload excludes the max, so the value is 1 to 3. Zero is kept for
        // ResetIdleParam.
        int val = Random.Range(1, 4);
        anim.SetInteger(AnimHash.idleAnimParam, val);
    }

    /// <summary>
    /// Получить информацию о новом состоянии аниматора и обновить визуальное отображение инструмента
    /// </summary>
    public void Update()
    {
        // This must run before any In* property is read this step.
        animState = anim.GetCurrentAnimatorStateInfo(0);
        
        // Only states with this tag drive the tool scale from the animator parameter.
        if(animState.tagHash == AnimHash.updateScaleTag)
        {
            float scale = anim.GetFloat(AnimHash.toolScaleParam);
            
            // While blending, a curve value below half is replaced by full size, so the tool stays
            // visible during the transition.
            if(anim.IsInTransition(0) && scale < .5f)
                scale = 1f;

            inventory.SetScale(Tool, scale);
        }
    }

    /// <summary>
    /// Включить отображение агента
    /// </summary>
    public void Show()
    {
        transform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Выключить отображение агента
    /// </summary>
    public void Hide()
    {
        transform.gameObject.SetActive(false);
        // Hiding the agent also hides every tool and the flying robot.
        inventory.HideAll();
    }
}
