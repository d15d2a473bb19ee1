/*
 * Moves the transform through a list of points at a constant speed, turning from the rotation held
 * at the start of each segment toward the current heading. MoveOnPath treats point 0 as the start
 * and first heads for point 1, so point 0 is never a target. An intermediate point counts as
 * reached within 0.3 units; the final point counts when this frame's step covers the remaining
 * distance. OnComplete fires at the end, or right away for a path of fewer than 2 points.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mover : MonoBehaviour
{
    public System.Action OnComplete;

    public float speed = 4;
    public float rotCoeff = 3f;
    public bool useCoeffAdjustment = true;
    float usedRotCoeff;

    private List<Vector3> path;
    private int next;
    private float t;
    private Quaternion prevRotation;
    private bool moving;

    private bool last { get { return next == path.Count - 1; } }

    public void MoveOnPath(List<Vector3> path)
    {
        this.path = path;
        next = 0;
        if (path.Count < 2)
        {
            if (OnComplete != null)
                OnComplete();
            return;
        }
        SetNext();
        moving = true;
    }

    private void SetNext()
    {
        next++;
        prevRotation = transform.rotation;
        t = 0;
        usedRotCoeff = rotCoeff;

        if (useCoeffAdjustment)
        {
            // Long segments turn more slowly: coeff = min(dist / 1.8, 2), never below 1. With
            // rotCoeff 3, dist 2.7 gives 1.5 and a rate of 2, and dist 5 is capped at 2 for a rate
            // of 1.5; a dist of 1.5 or less keeps 3.
            float dist = Vector3.Distance(transform.position, path[next]);
            if (dist > 1.5f)
            {
                float coeff = Mathf.Min(dist / 1.8f, 2f);
                usedRotCoeff = usedRotCoeff / Mathf.Max(coeff, 1f);
            }
        }
    }

    private void Update()
    {
        if (!moving)
            return;

        float travelAmount = speed * Time.deltaTime;
        Vector3 dir = (path[next] - transform.position).normalized;
        transform.position += dir * travelAmount;

        // t keeps growing past 1; Quaternion.Lerp clamps it, so the rotation settles on the
        // heading.
        t += Time.deltaTime * usedRotCoeff;
        transform.rotation = Quaternion.Lerp(prevRotation, Quaternion.LookRotation(dir), t);

        float distToCurr = Vector3.Distance(transform.position, path[next]);
        bool byPass = last && travelAmount >= distToCurr || !last && distToCurr < 0.3f;

        if (byPass)
        {
            if (next < path.Count - 1)
            {
                SetNext();
            }
            else
            {
                moving = false;
                if (OnComplete != null)
                    OnComplete();
            }
        }
    }
}
