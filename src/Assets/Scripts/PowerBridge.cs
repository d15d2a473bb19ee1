/*
 * Plays a bridge's repair in four timed stages once its DoSomething action starts. The stages are:
 * swap the broken tube for the whole tube, replace the tube with the new mesh, apply the new
 * material, then show the force field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerBridge : MonoBehaviour
{
    public bool Built => doSomething.done;

    public DoSomething doSomething;

    public GameObject forceField;
    public GameObject brokenTube;
    public GameObject tube;

    public Mesh newMesh;
    public Material newMaterial;

    private int stepCount = 4;
    private float stepTime;

    void Start()
    {
        // duration is read only once, here. With a duration of 8, each stage comes 2 seconds after
        // the last.
        stepTime = doSomething.duration / stepCount;
        doSomething.OnActionStart += StartBuild;
    }

    private void StartBuild()
    {
        StartCoroutine(Build());
    }

    void FirstIter()
    {
        brokenTube.SetActive(false);
        tube.SetActive(true);
    }

    void SecondIter()
    {
        tube.SetActive(false);
        GetComponent<MeshFilter>().mesh = newMesh;
    }

    void ThreeIter()
    {
        GetComponent<MeshRenderer>().material = newMaterial;
    }

    void FourIter()
    {
        forceField.SetActive(true);
    }

    IEnumerator Build()
    {
        for(int i = 0; i < stepCount; i++)
        {
            // A realtime wait ignores Time.timeScale, so the stages keep pace even when the game
            // is paused or sped up.
            yield return new WaitForSecondsRealtime(stepTime);
            switch (i)
            {
                case 0: FirstIter(); break;
                case 1:
                    SecondIter();
                    break;
                case 2: ThreeIter(); break;
                case 3: FourIter(); break;

            }
        }
    }
}
