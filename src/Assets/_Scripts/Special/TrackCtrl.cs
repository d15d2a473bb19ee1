/*
 * Carries an engine along a track for a DoSomething. When the action starts, the engine is
 * parented here while the animator plays, and the action's own collider is turned off and
 * freeCollider turned on. EngineStartMove later unparents the engine and slides it to
 * endEnginePos. After coreDelay it starts the blade and engine animators.
 */
using UnityEngine;
using System.Collections;

public class TrackCtrl : MonoBehaviour {

    public float coreDelay;

    public DoSomething doSomething;

    public GameObject engine;

    public Vector3 endEnginePos;

    public Animator animator;

    public Animator bladesAnimator;

    public ParticleSystem[] onCompletePS;

    public FreeCollider freeCollider;

    // Use this for initialization
    void Start () {
        // SetParent is added first, so it runs before the collider swap.
        doSomething.OnActionStart += SetParent;
        
        doSomething.OnActionStart += delegate
        {
            doSomething.GetComponent<Collider>().enabled = false;
            SPDoSomething spds = doSomething.GetComponent<SPDoSomething>();  

            freeCollider.GetComponent<Collider>().enabled = true;

            // Hovering over freeCollider is forwarded to the SPDoSomething, whose own collider is
            // now off.
            freeCollider.MouseEnter += delegate { spds.OnMouseEnter(); };
            freeCollider.MouseExit += delegate { spds.OnMouseExit(); };
        };
    }

    void SetParent()
    {
        engine.transform.SetParent(transform);
        animator.SetBool("Start", true);
    }

    void StartPS()
    {
        foreach (var _ps in onCompletePS)
        {
            if (_ps != null)
            {
                _ps.Play();
            }
        }
    }

    public void EngineStartMove()
    {
        StartCoroutine(EngineMove());
    }

    IEnumerator EngineMove()
    {
        // The engine is unparented first, so the slide is in world space, independent of this
        // object's motion.
        engine.transform.SetParent(null);
        Vector3 stratPos = engine.transform.position;

        float t = 0f;
        do
        {
            yield return null;
            // The slide takes three seconds; t is clamped to exactly 1 so the while test can end.
            t = t + Time.deltaTime / 3f;
            if (t >= 1f)
            {
                t = 1f;
            }
            engine.transform.position = Vector3.Lerp(stratPos, endEnginePos, t);
        }
        while (t != 1f);

        StartCoroutine(StartCore());
    }

    IEnumerator StartCore()
    {
        yield return new WaitForSeconds(coreDelay);

        bladesAnimator.SetBool("Start", true);
        engine.GetComponent<Animator>().SetBool("Start", true);
    }

}
