using UnityEngine;
using System;
using System.Collections;

public class Worker : Agent
{
    /// <summary>
    /// Все обновления движения и анимаций происходят в FixedUpdate(),
    /// для синхронизации с частотой срабатывания коэффициентов в аниматоре
    /// </summary>
    private void FixedUpdate()
    {
        float dt = Time.fixedDeltaTime;
        // Runs first so the animator snapshot is current for the state checks here and in the
        // coroutines.
        body.Update();

        // Если при движении до точки работ или базы,
        // в процессе движения агент замедляется,
        // то нужно перейти в подходящее состояние
        if(state == State.goingToWork || state == State.goingToBase)
        {
            // Padding is added to the remaining distance. Arrive starts Decelerate synchronously,
            // so accel becomes -1 and this check stays false afterwards.
            if(move.CheckForDeceleration(pass.remainsDist + 0.1f))
            {
                StartCoroutine(Arrive());
            }
        }

        // При работе или ожидании - агент смотрит на свою цель
        if (state == State.atWork || state == State.waiting)
        {
            // Faces the goal only when it has a non-zero direction, since LookRotation needs one.
            if(currentJob.goal != null && currentJob.goal.realDirection != Vector3.zero)
                UpdateRotation(currentJob.goal.realDirection, dt * 10);
        }

        // When we do nothing, we looking to right
        if (!InTransition)
        {
            // Transitions handle rotation themselves, so facing +X applies only outside them.
            if(state == State.idle || state == State.blocked || (state == State.waiting && !home.MainHouseExist))
            {
                // With a tool in its finish state, the current facing is kept until the finish
                // ends.
                if(body.Tool == Tool.none || !body.InFinishState)
                {
                    UpdateRotation(Vector3.right, dt * 10);
                }
            }
        }

        if (move.Moving)
        {
            move.MUpdate(dt);
            pass.UpdateRemainDistance(transform.position);

            // On reaching a node, the agent either stops at the path end or advances to the next
            // segment.
            if (move.ComeToPoint())
            {
                if(pass.complete)
                {
                    move.Stop();
                    return;
                }
                
                pass.SetNext();
                // After SetNext, complete means next is the final node, so that segment ends by
                // stopping.
                move.SetSegment(Road.instance[pass.previous], Road.instance[pass.next], pass.complete);
            }
        }
    }

    /// <summary>
    /// Переходит в состояние idle: перестает работать
    /// </summary>
    public override void WorkIsDone()
    {
        body.SetWorkingParam(false);

        StartCoroutine(AtWork_Idle());
    }

    /// <summary>
    /// Переходит в состояние wait: готовиться приступать к работе
    /// proceedToWork вызывается когда все агенты готовы
    /// </summary>
    public override void ToWaitState()
    {
        state = State.waiting;
        body.ToWait();
    }

    public void OnMissionAccomplished()
    {
        if(!InTransition)
        {
            state = State.idle;
            StartCoroutine(StopAndHello());
        }
    }

    public override void ToWorkState()
    {
        state = State.atWork;
        body.SetWorkingParam(true);
        body.ResetIdleParam();

        // Взять в руку инструмент, если нет в руке
        if(EmptyTool(body.Tool) && WithTool(currentJob.tool) )
        {
            body.TakeTool(currentJob.tool);
        }
        else 
            body.LaunchWork();
    }

    protected override void DoJob(Job job)
    {
        // Cancels any running transition before the new job replaces currentJob.
        StopAllCoroutines();
        currentJob = job;

        if (job.path != null)
        {
            // An empty path means the agent is already at the goal, so it arrives without moving.
            // A null path only stores the job.
            if(job.path.Count == 0)
            {
                nextJob = null;
                AgentIsCome();
                return;
            }

            Run();
        }
    }

    /// <summary>
    /// Запуск на движение корутины для перемещения агента по точкам пути
    /// </summary>
    protected override void Run()
    {
        nextJob = null;
        
        body.Show();
        
        // The base spot is released only when a base trip is replaced by a non-base job.
        if(state == State.goingToBase && currentJob.state != State.goingToBase)
            home.ReleaseSpot(this);

        if(state == State.waiting || state == State.reserved)
        {
            if(home.MainHouseExist)
            {
                if(currentJob.path.Count >= 2)
                {
                    // Snaps the facing along the first leg when starting from waiting or reserved.
                    SetDir(Road.instance[currentJob.path[1]] - Road.instance[currentJob.path[0]]);
                }
                else if (currentJob.state == State.goingToBase)
                {
                    Debug.LogWarning(string.Format("Why we going to base from {0} state?", state));
                }
                else
                {
                    Debug.LogWarning(string.Format("Why we have no path? {0}", state));
                }
            }
        }
        StartCoroutine(DoTransition());
    }

    /// <summary>
    ///  Обновить направление агента в полярные координаты
    /// </summary>
    private void UpdateRotation(Vector3 dir, float delta)
    {
        dir = new Vector3(dir.x, 0, dir.z);
        transform.rotation = Quaternion.Lerp(transform.rotation, 
            Quaternion.LookRotation(dir), delta);
    }

    /// <summary>
    /// Обновить направление агента в полярные координаты
    /// </summary>
    private void SetDir(Vector3 dir)
    {
        dir = new Vector3(dir.x, 0, dir.z);
        transform.rotation = Quaternion.LookRotation(dir);
    }

    /// <summary>
    /// Оповещает о том, что агент достиг точки назначения
    /// </summary>
    private void AgentIsCome()
    {
        pass.Complete();
        move.Stop();

        currentJob.OnAgentCome(this);
    }

    /// <summary>
    /// Агент простоял некоторое время и теперь уходит на базу
    /// </summary>
    void IdleComplete()
    {
        if(state == State.idle)
            ReturnToHome();
    }

    /// <summary>
    /// Открывает визуально строительный инструмент
    /// </summary>
    void OpenConstructTool()
    {
        if(body.InLaunchState)
        {
            body.inventory.OpenConstruction();
        }
        else if(body.InFinishState)
        {
            // Прерывание открытия - вернуть в исходное состояние
            body.inventory.construct.PutInHand();
        }
    }

    /// <summary>
    /// Закрывает визуально строительный инструмент
    /// </summary>
    void CloseConstructTool()
    {
        if(body.InFinishState)
        {            
            body.inventory.CloseConstruction();
        }
    }

    /// <summary>
    /// Корутина для замедления вплоть до полной остановки
    /// </summary>
    private IEnumerator Decelerate()
    {
        move.Decelerate();
        body.StopMove();

        yield return new WaitUntil(move.IsStopped);
        
        move.Stop();
    }

    /// <summary>
    /// Корутина замедляет агента, убирает инструмент и разворачивает агента в сторону движения
    /// </summary>
    /// <param name="prev"> Предыдущее состояние агента </param>
    private IEnumerator SwitchToolAndLookInMoveDirection(State prev)
    {
        // When staying, path[0] is the current node, so path[1] is the first target. This needs at
        // least two nodes.
        Vector3 nextPos = Road.instance[currentJob.path[pass.staying ? 1 : 0]];
        Quaternion targetRotation = move.LookRotation(nextPos);

        body.SetMoveParam(true);

        float t = 0;
        if(WithTool(body.Tool))
        {
            body.PutToolForMove();

            // если в руке что то есть, то ждем пока уберется и разворачиваем переодит в idle
            t = 0;
            // Turns for about 0.4 s while the put-away animation plays. The Lerp factor depends on
            // frame time.
            while(t < 0.4f){
                transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 7);
                t += Time.deltaTime;
                yield return null;
            }

            // Setting the tool to none hides the tool model once it is put away.
            body.TakeTool(Tool.none);
        }

        if(currentJob.tool != Tool.none)
        {
            body.TakeTool(currentJob.tool);

            // From reserved or waiting with the main house present, the tool shows at full size
            // and the turn is skipped.
            if(prev == State.reserved || prev == State.waiting)
            {
                if(home.MainHouseExist)
                {
                    body.inventory.SetScale(currentJob.tool, 1);
                    yield break;
                }
            }

            t = 0;            
            while(t < 0.4f){
                transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 7);
                t += Time.deltaTime;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Смотрит в направлении своего движения
    /// </summary>
    /// <returns> Полностью повернулся </returns>
    private bool LookingInMoveDirection()
    {
        Vector3 nextPos = Road.instance[currentJob.path[pass.staying ? 1 : 0]];
        Quaternion targetRotation = move.LookRotation(nextPos);

        transform.rotation = 
            Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 7);

        // Counts as facing the move direction within 10°.
        return Quaternion.Angle(transform.rotation, targetRotation) < 10;
    }

    /// <summary>
    /// Получить новый путь не меняя направления движения
    /// </summary>
    private void MoveInTheSameDirectionWithNewPath()
    {
        // Retargets the path without starting movement or touching the animator.
        pass.Setup(currentJob.path);
        pass.UpdateRemainDistance(transform.position);
        move.SetSegment(Road.instance[pass.previous], Road.instance[pass.next], pass.complete);
    }

    /// <summary>
    /// Разогнаться
    /// </summary>
    private void Accelerate(bool crossFade)
    {
        pass.Setup(currentJob.path);
        pass.UpdateRemainDistance(transform.position);
        
        // Start resets last, so SetSegment must come after it to set last for this segment.
        move.Start();        
        body.Move(crossFade);
        move.SetSegment(Road.instance[pass.previous], Road.instance[pass.next], pass.complete);
    }

    /// <summary>
    /// Переход из состояния atWork в состояние Idle
    /// </summary>
    private IEnumerator AtWork_Idle()
    {
        InTransition = true;

        state = State.idle;
        if(WithTool(body.Tool))
        {
            body.ToFinishState();
            // Waits until the finish clip has at most 0.05 s left before switching to hello.
            yield return new WaitUntil(() => body.InEndState && body.TimeLeft <= 0.05f);
        }

        body.SetRandomIdleParam();
        body.ToIdleHello();

        // TakeTool(none) also hides all tool models.
        if(body.Tool != Tool.none)
            body.TakeTool(Tool.none);

        OnTransitionComplete("AtWork_Idle");
    }

    /// <summary>
    /// Рутина перехода в состояние прибытия
    /// </summary>
    private IEnumerator Arrive()
    {
        InTransition = true;

        state = currentJob.state;
        yield return StartCoroutine(Decelerate());

        // A job queued during deceleration suppresses the arrival callback.
        if (nextJob == null)
        {
            OnTransitionComplete("Arrive");
            AgentIsCome();
        }
        else
            OnTransitionComplete("Arrive. Have next job");
    }

    /// <summary>
    /// Рутина приветсвенной остановки
    /// </summary>
    private IEnumerator StopAndHello()
    {
        InTransition = true;
        
        // Останавливаемся
        yield return StartCoroutine(Decelerate());

        // Убираем в инвентарь что есть в руках
        if(WithTool(body.Tool))
        {
            body.PutToolForMove();
            // A fixed wait of putTime is used instead of watching the animator state.
            yield return new WaitForSeconds(Body.putTime);
            body.TakeTool(Tool.none);
        }

        body.SetRandomIdleParam();
        body.ToIdleHello();

        float t = 0;
        while(t < 1)
        {
            UpdateRotation(Vector3.right, Time.deltaTime * 7);
            t += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Рутина осуществляющая переход между состояниями аниматора и анимирующая агента
    /// </summary>
    private IEnumerator DoTransition()
    {
        InTransition = true;

        State prev = state;
        state = currentJob.state;

        // A swap is needed only when the tools differ and at least one is a real tool. Moving
        // between two empty kinds plays no animation.
        bool swapTool = body.Tool != currentJob.tool &&
            (WithTool(body.Tool) || WithTool(currentJob.tool));

        // Если агент находился в состоянии движения до места работ и снова должен будет
        // до него добираться или новый путь лежит через уже трвсируемый агентом узел, то
        // изменить направление агента на обратное

        // если новый путь начинается с того узла из которого мы выходим,
        // то меняем направление на обратное
        if(prev == State.goingToBase || prev == State.goingToWork)
        {
            // If already moving, a reversal or tool swap stops the agent and replans from its
            // current position, then falls through. Otherwise the path is retargeted without
            // stopping.
            if(pass.Reverse(currentJob.path) || swapTool)
            {
                yield return StartCoroutine(Decelerate());
                currentJob.path = Road.instance.FindPath(currentJob.goal.realNode, Position);
                MoveInTheSameDirectionWithNewPath();
            }
            else
            {
                MoveInTheSameDirectionWithNewPath();
                OnTransitionComplete(string.Format("{0}->{1}", prev, state));
                yield break;
            }
        }

        // если нужена смена инструмента, то меняем его
        if(swapTool)
        {
            yield return StartCoroutine(SwitchToolAndLookInMoveDirection(prev));
        }
        
        if(state == State.goingToWork || state == State.goingToBase)
        {
            // The agent turns first, then accelerates. The transition ends only at full speed in
            // the move state.
            yield return new WaitUntil(LookingInMoveDirection);
            Accelerate(true);
            yield return new WaitUntil(() => move.IsMaxSpeed() && body.InMoveState);
        }

        OnTransitionComplete(string.Format("{0}->{1}", prev, state));
    }
}
