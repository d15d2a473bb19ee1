/*
 * Moves a transform one target point at a time, integrating speed each step while the agent turns
 * toward that point. The caller calls Start, then SetSegment for each path node. On each fixed
 * step it calls MUpdate and checks ComeToPoint before advancing. CheckForDeceleration tells it
 * when to call Decelerate, and Stop ends the motion once speed reaches zero. Create supplies the
 * default speeds and arrival distance.
 */
using UnityEngine;

/// <summary>
/// Стратегия перемещения агента по заданному пути
/// </summary>
public class MoveStrategy
{
    public bool Moving { get; protected set; }
    public Transform transform;
    public PassPath pass;

    public float maxSpeed;
    public float curSpeed;
    public float acceleration;
    public float deceleration;
    /// <summary>
    /// 1 speeds up, -1 slows down, 0 applies no acceleration.
    /// </summary>
    public int accel;
    private float comeDistance;
    private Vector3 next;
    private bool last;

    private Quaternion currentRotation;
    private float curAngle;
    public float rotSpeed;
    private float rotT;

    private int curSign;
    private Vector3 comeNormal;

    public bool IsMaxSpeed() => curSpeed >= maxSpeed;
    /// <summary>
    /// Deceleration clamps speed at exactly 0, so this small threshold ends the wait in Worker's
    /// WaitUntil(IsStopped).
    /// </summary>
    public bool IsStopped() => curSpeed < 0.02f;

    public void Start()
    {
        accel = 1;
        last = false;
        Moving = true;
    }

    public void Stop()
    {
        accel = 0;
        curSpeed = 0;
        Moving = false;
    }

    public void Decelerate()
    {
        accel = -1;
    }

    public void SetSegment(Vector3 from, Vector3 next, bool last)
    {
        this.next = next;
        this.last = last;

        rotT = 0;
        currentRotation = transform.rotation;
        Quaternion newRotation = LookRotation(next);
        curAngle = Quaternion.Angle(currentRotation, newRotation);
        float distance = Vector3.Distance(transform.position, next);
        // With a 90° turn and a distance of 10, the distance clamps to 2.5, giving 90/12.5 = 7.2
        // per second, so rotT passes 1 in about 0.14 s.
        rotSpeed = curAngle / (Mathf.Min(Mathf.Max(1, distance), 2.5f) * 5);
        // This is a horizontal normal perpendicular to the travel direction. ComeToPoint treats a
        // change in the sign recorded below as reaching the point, even after an overshoot.
        comeNormal = Vector3.Cross(next - transform.position, Vector3.up);

        curSign = GetSign();
    }

    private int GetSign() => Extension.GetSign(comeNormal, transform.position - next);

    public bool ComeToPoint()
    {
        if (GetSign() != curSign)
            return true;

        // On the final segment, arrival means coming to rest rather than getting near the point.
        if (last)
            return IsStopped();

        // Intermediate nodes count as reached within comeDistance (0.7 from Create), so the next
        // segment starts early.
        return Vector3.Distance(transform.position, next) < comeDistance;
    }

    public bool CheckForDeceleration(float remain)
    {
        if (accel == 1)
        {
            // This is braking distance v²/2d: at speed 15 with deceleration 30, t = 0.5 and Sd =
            // 3.75, so the method returns true once remain - 0.09 ≤ 3.75.
            float t = curSpeed / deceleration;
            float Sd = deceleration * t * t * 0.5f;

            return (remain - 0.09f) <= Sd;
        }

        return false;
    }

    public void MUpdate(float dt)
    {
        if (Moving)
        {
            float A = 0;
            if (accel == 1)
                A = acceleration;
            else if (accel == -1)
                A = -deceleration;
            
            // Uses the speed from before this step's update and never exceeds maxSpeed·dt.
            float distance = Mathf.Min(curSpeed * dt + 0.5f * A * dt * dt, maxSpeed * dt);

            curSpeed = Mathf.Clamp(curSpeed + A * dt, 0, maxSpeed);

            Quaternion newRotation = LookRotation(next);

            rotT += rotSpeed * dt;


            // Lerps from the rotation captured in SetSegment, so rotT is the progress through the
            // whole turn.
            transform.rotation = Quaternion.Lerp(currentRotation, newRotation, rotT);

            Vector3 direction = (next - transform.position).normalized;
            transform.position += direction * distance;
        }
    }

    public Quaternion LookRotation(Vector3 lookPoint)
    {
        Vector3 dir = lookPoint - transform.position;
        dir = new Vector3(dir.x, 0, dir.z);
        return Quaternion.LookRotation(dir);
    }

    public static MoveStrategy Create(Transform tr)
    {
        return new MoveStrategy()
        {
            comeDistance = 0.7f,
            transform = tr,
            maxSpeed = 15f,
            acceleration = 26,
            deceleration = 30,
        };
    }
}
