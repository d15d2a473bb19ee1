/*
 * Drives a staged repair of a core, keyed to the cycle counter of a Special. Start splits
 * special.maxCycles into four equal steps. It also wires a no-power warning that holds while any
 * PowerBridge is unbuilt. Once special.timer turns positive, Update launches Build once; it polls
 * curCycle each frame and swaps broken blades for whole ones in three stages. FourIter then
 * applies the new material and the light, and after animaTimeDelay starts the animators and
 * reports the task.
 */
using UnityEngine;
using System.Collections;

public class Core : MonoBehaviour {

    
    public float animaTimeDelay;
    public Task task;
    public Special special;
    public PowerBridge[] bridges;
    public GameObject ligth;
    private int stepCount = 4;
    private float stepCycle;
    public GameObject newCore;
    public Material newMaterial;
    public GameObject engineBig;

    public GameObject brokenBlade, blade;
    public GameObject[] brokenBlades, blades;
    public GameObject cap, cap2;
    public GameObject arc;  //дуга

    public MeshRenderer rendNew;
    public MeshRenderer rendOld;

    // Use this for initialization
    void Start () {
        // The cast keeps the step from being truncated: maxCycles 10 gives 2.5, so the stages fire
        // at curCycle 2.5, 5, 7.5 and 10.
        stepCycle = (float)special.maxCycles / stepCount;
        special.warnText = Loc.GetText("NO_POWER");
        special.warnCondition = WarnCondition;

        foreach (var bridge in bridges)
        {
            // Each bridge that finishes its action reruns the special's GUI setup, after which
            // WarnCondition may give a different answer.
            bridge.doSomething.OnActionComplete += special.SetupGui;
        }
    }
	
	// Update is called once per frame
	void Update () {
	    // isStart keeps Build from being started again on later frames.
	    if (special.timer > 0 && isStart == false)
        {
            StartCoroutine(Build());
            isStart = true;
        }
	}

    /// <summary>
    /// Returns true while any bridge is unbuilt; it is handed to special as its warnCondition.
    /// </summary>
    bool WarnCondition()
    {
        foreach (var bridge in bridges)
        {
            if(!bridge.Built)
            {
                return true;
            }               
        }
        return false;
    }

    void FirstIter()
    {
        // Both blade arrays need at least three entries here.
        for (int i = 0; i < 3; i++)
        {
            brokenBlades[i].SetActive(false);
            blades[i].SetActive(true);
        }
        cap2.SetActive(true);
    }

    void SecondIter()
    {
        // brokenBlades must hold at least six entries; only blades is bounds-checked.
        for (int i = 0; i < 6; i++)
        {
            brokenBlades[i].SetActive(false);
            if (i < blades.Length)
                blades[i].SetActive(true);
        }
    }

    void ThreeIter()
    {
        for (int i = 0; i < brokenBlades.Length; i++)
        {
            brokenBlades[i].SetActive(false);
            if (i < blades.Length)
                blades[i].SetActive(true);
        }
        cap.SetActive(false);
        rendOld.enabled = false;
        newCore.SetActive(true);
        cap2.SetActive(false);
    }

    void FourIter()
    {
        for (int i = 0; i < blades.Length; i++)
        {
            blades[i].GetComponent<MeshRenderer>().material = newMaterial;
        }                              

        arc.GetComponent<MeshRenderer>().material = newMaterial;

        rendNew.material = newMaterial;

        ligth.SetActive(true);

        StartCoroutine(StartAnimation());
    }

   IEnumerator StartAnimation()
    {
        yield return new WaitForSeconds(animaTimeDelay);

        blade.GetComponent<Animator>().SetBool("Start", true);
        engineBig.GetComponent<Animator>().SetBool("Start", true);

        // Task.none means the core reports nothing to TaskService.
        if (task != Task.none)
        {
            TaskService.Add(task, 1);
        }
    }

    IEnumerator Build()
    {
        bool firstDone = false;
        bool secondDone = false;
        bool threeDone = false;
        bool fourDone = false;

        do
        {
            yield return null;
            // The stage checks are separate ifs, so a jump in curCycle from 0 to three steps runs
            // FirstIter, SecondIter and ThreeIter in order in one frame.
            if (special.curCycle >= stepCycle * 1 && firstDone == false)
            {
                FirstIter();
                firstDone = true;
            }
            if (special.curCycle >= stepCycle * 2 && secondDone == false)
            {
                SecondIter();
                secondDone = true;
            }
            if (special.curCycle >= stepCycle * 3 && threeDone == false)
            {
                ThreeIter();
                threeDone = true;
            }
        }
        while(special.curCycle < stepCycle * 4 || fourDone == true);
        // Reached once curCycle hits four steps, after the earlier stages have had their chance in
        // that same frame.
        FourIter();
        fourDone = true;
    }

    private bool isStart;
   
}
