/*
 * Hides objects high above their places and drops them in when a DoSomething completes. Start
 * lifts each object 100 units up and disables its collider. StartMove then runs one coroutine per
 * object, which waits its delay, eases the object down along curve and turns its collider back on.
 */
using UnityEngine;
using System.Collections;

public class Falling : MonoBehaviour {

    public DoSomething doSomething;

    public GameObject[] fallingObject;

    public Collider[] colliderOff;

    public float[] delay;

    public AnimationCurve curve;

    public float fallingTime;

    private Vector3[] endPos;

    private Vector3[] startPos;

    public GameObject[] turnOnAfterFall;

    /// <summary>
    /// t grows by deltaTime / fallingTime, so fallingTime 2 takes about two seconds, and zero falls
    /// back to one second. The final Lerp at 1 puts the object exactly at endPos, whatever the
    /// curve or the overshoot gave.
    /// </summary>
    IEnumerator moveCtrl(GameObject go, float delay, Vector3 startPos, Vector3 endPos, Collider collader)
    {
        float curveFactor = 0f;
        float t = 0f;

        yield return new WaitForSeconds(delay);

        while (t <= 1f)
        {
            yield return null;

            if (fallingTime != 0f)
            {
                t += Time.deltaTime / fallingTime;
            }
            else
            {
                t += Time.deltaTime;
            }
            curveFactor = curve.Evaluate(t);
            
            go.transform.localPosition = Vector3.Lerp(startPos, endPos, curveFactor);
        }

        go.transform.localPosition = Vector3.Lerp(startPos, endPos, 1f);

        if (collader != null)
        {
            collader.enabled = true;
        }
        // Every object's coroutine runs this, so these objects appear when the first one lands.
        for (int i = 0; i < turnOnAfterFall.Length; i++)
        {
            if (turnOnAfterFall[i] != null)
            {
                turnOnAfterFall[i].SetActive(true);
            }
            
        }
    }

    // Use this for initialization
    void Start () {
        ChangPos();
        doSomething.OnActionComplete += StartMove;
	}

    /// <summary>
    /// delay and colliderOff must have at least as many entries as fallingObject.
    /// </summary>
    void ChangPos()
    {
        endPos = new Vector3[fallingObject.Length];
        startPos = new Vector3[fallingObject.Length];

        for (int i = 0; i < fallingObject.Length; i++)
        {
            endPos[i] = fallingObject[i].transform.localPosition;
            startPos[i] = new Vector3(endPos[i].x, endPos[i].y + 100, endPos[i].z);
            fallingObject[i].transform.localPosition = startPos[i];

            if (colliderOff[i] != null)
            {
                colliderOff[i].enabled = false;
            }

        }
    }

    public void StartMove()
    {
        for (int i = 0; i < fallingObject.Length; i++)
        {
            StartCoroutine(moveCtrl(fallingObject[i], delay[i], startPos[i], endPos[i], colliderOff[i]));
        }
    }
	
}
