/*
 * Moves an object along a road path in straight legs at speed. Within distToRotate of a corner, it
 * rounds the corner along a quadratic Bezier curve that ends distToRotate along the next leg,
 * advancing the same distance per frame. The rotating flag selects the mode, and SetNext moves cur
 * to the next leg, stopping after the last point.
 */
using UnityEngine;
using System.Collections.Generic;

public class SmoothMove : MonoBehaviour
{
    public float speed = 5;
    public float distToRotate = 0.7f;

    Vector3 dir;

    List<Vector3> path;
    bool rotating;
    bool moving;    

    Vector3 p0, p1, p2;
    float t;

    int cur;

    void Start()
    {
        path = Road.instance.FindPathV3(12, 53);
        cur = 0;

        // The path must hold at least one point; with exactly one, SetNext stops motion at once.
        transform.position = path[0];
        moving = true;

        SetNext();
    }

    void Update()
    {
        if(moving)
        {
            float dist = speed * Time.deltaTime;
            if (rotating)
            {
                Vector3 curPos = transform.position;

                float currentD = 0;
                int i = 0;
                bool placed = false;
                // Steps t by 0.005 and sums chord lengths until this frame's distance is covered.
                do
                {
                    i++;
                    t += .005f;
                    Vector3 nextPos = Bezier.GetPoint(p0,p1,p2,t);
                    float d = Vector3.Distance(nextPos, curPos);

                    if(currentD + d >= dist)
                    {
                        // Backs t off within the last step: if currentD is 0.08, d is 0.04 and
                        // dist is 0.1, InverseLerp gives 0.5 and t drops by 0.0025.
                        t -= (1 - Mathf.InverseLerp(currentD, currentD + d, dist)) * .005f;
                        Vector3 pos = Bezier.GetPoint(p0, p1, p2, t);
                        var bezDir = Bezier.GetFirstDerivative(p0, p1, p2, t);
                        transform.position = pos;
                        transform.LookAt(pos + bezDir);
                        placed = true;
                        break;
                    }
                    else
                    {
                        currentD += d;
                        curPos = nextPos;
                    }

                }while(t < 1);

                // The curve ended short of dist, so movement moves on to the next leg and the
                // leftover distance is not used this frame.
                if(!placed)                
                    SetNext();

                Debug.Log("bezier iteration " + i);
            }
            else
            {
                transform.position += dir * dist;

                if(Vector3.Distance(path[cur], transform.position) <= distToRotate)
                {
                    p0 = transform.position;
                    p1 = path[cur];
                    // At the last point p2 equals p1, so the curve ends on that point; the guard
                    // also keeps path[cur+1] in range.
                    p2 = cur >= path.Count - 1 ? p1 : path[cur] + (path[cur+1] - path[cur]).normalized * distToRotate;

                    t = 0;
                    rotating = true;
                }
            }
        }
    }

    void SetNext()
    {
        cur++;
        if(cur >= path.Count)
        {
            moving = false;
            return;
        }

        dir = path[cur] - path[cur-1];
        dir.Normalize();

        transform.LookAt(path[cur]);

        // Back to straight movement along dir toward path[cur].
        rotating = false;
    }
}
