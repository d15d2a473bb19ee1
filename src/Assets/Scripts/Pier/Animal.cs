/*
 * Walks an animal along a list of points for an AnimalSorter, keeping a gap behind the animal
 * ahead (next) while queueing. At the last point it changes state and notifies the sorter: a queue
 * move ends in staying, a move to sort ends in sorting and a stop, and any other move ends in
 * staying. While staying in idle it plays a wash animation at random intervals.
 */
using System.Collections.Generic;
using UnityEngine;

public class Animal : MonoBehaviour
{
    public enum State
    {
        movingInQueue,
        movingToSort,
        movingToExit,
        staying,
        sorting
    }

    public float speed = 4;
    float keepAtDistance = 3.4f;

    [HideInInspector]
    public State state;
    public AnimalSorter.Types type;

    [HideInInspector]
    public AnimalSorter sorter;
    [HideInInspector]
    public Animal next;

    public Animator anim;

    List<Vector3> path;
    int cur;
    float t;
    Quaternion prevRotation;
    float washTimer;

    /// <summary>
    /// The animator's move bool is the only record of whether the animal walks, so stopping or
    /// resuming is just setting it.
    /// </summary>
    bool moving
    {
        get
        {
            return anim.GetBool(AnimHash.moveParam);
        }
        set
        {
            anim.SetBool(AnimHash.moveParam, value);
        }
    }

    void Awake()
    {
        SetWashTimer();
    }

    void SetWashTimer()
    {
        washTimer = Random.Range(4f, 12f);
    }

    /// <summary>
    /// SetNext raises cur from 0 to 1, so the first point is never a target and the path needs at
    /// least two points.
    /// </summary>
    public void MoveOnPath(List<Vector3> path, State state)
    {
        this.path = path;
        this.state = state;

        cur = 0;
        SetNext();
        moving = true;
    }

    void SetNext()
    {
        cur++;
        prevRotation = transform.rotation;
        t = 0;
    }

    void Update()
    {
        if (state == State.staying)
        {
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("Idle") && !anim.IsInTransition(0))
            {
                washTimer -= Time.deltaTime;

                if (washTimer < 0)
                {
                    anim.SetTrigger("Wash");
                    SetWashTimer();
                }
            }
        }

        if (moving)
        {
            if (NeedToStop())
                StopMove();
            else
                UpdateMoving();
        }
        else
        {
            if(NeedToMove())
                moving = true;
        }
    }

    bool NeedToStop()
    {
        if (state != State.movingInQueue || next == null)
            return false;

        return Vector3.Distance(transform.position, next.transform.position) <= keepAtDistance;
    }

    /// <summary>
    /// A queued animal resumes when nothing is ahead, or when the one ahead is neither heading to
    /// nor at the sorter and is more than 3.4 units away.
    /// </summary>
    bool NeedToMove()
    {
        if (state != State.movingInQueue)
            return false;
        
            if (next == null)
                return true;

            return next.state != State.movingToSort && 
                next.state != State.sorting &&
                Vector3.Distance(transform.position, next.transform.position) > keepAtDistance;
    }

    void UpdateMoving()
    {
        // Step length scales with the animator's speed parameter, so movement matches the walk
        // blend; rotation eases from the heading held at the last point to the new one over a
        // quarter second.
        var dt = anim.GetFloat(AnimHash.speedParam) * speed * Time.deltaTime;
        var dir = (path[cur] - transform.position).normalized;

        transform.position += dir * dt;

        t += Time.deltaTime * 4;

        transform.rotation = Quaternion.Lerp(prevRotation, Quaternion.LookRotation(dir), t);

        // A point counts as reached within 0.4 units.
        if (Vector3.Distance(transform.position, path[cur]) < 0.4f)
        {
            if(cur < path.Count - 1)
                SetNext();
            else
                OnComeToTarget();
        }
    }

    void OnComeToTarget()
    {
        if (state == State.movingInQueue)
        {
            state = State.staying;
            sorter.OnComeToWait(this);
        }
        else if(state == State.movingToSort)
        {
            state = State.sorting;
            sorter.OnComeToSort(this);
            StopMove();
        }
        else
        {
            state = State.staying;
            sorter.OnComeToExit(this);
        }
    }

    public void StopMove()
    {
        moving = false;
    }
}
