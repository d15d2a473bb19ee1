/*
 * Play starts the animator's Open state and fades a plane's _TintColor alpha from 0 up to the
 * value it had in Awake over length seconds, then turns on the optional effects.
 */
using UnityEngine;

public class BridgeConstructionSequence : Sequence
{
    public Animator anim;
    public Renderer plane;
    public GameObject fx1, fx2;

    /// <summary>
    /// A value of -1 means idle, and Update does nothing until Play sets it to 0.
    /// </summary>
    float timer = -1;

    float maxAlpha;
    private void Awake()
    {
        plane.gameObject.SetActive(false);
        maxAlpha = plane.material.GetColor("_TintColor").a;
    }

    public override void Play()
    {
        anim.Play("Open");

        timer = 0;
        SetPlaneAlpha(0);
        plane.gameObject.SetActive(true);
    }

    void Update()
    {
        if (timer >= 0)
        {
            timer += Time.deltaTime;
            // With length 2 and a maximum of 0.8, the alpha is 0.4 after 1 second.
            SetPlaneAlpha(timer / length * maxAlpha);
            if (timer>length)
            {
                timer = -1;
                if (fx1!=null)
                    fx1.SetActive(true);
                if (fx2 != null)
                    fx2.SetActive(true);
            }
        }
    }

    void SetPlaneAlpha(float a)
    {
        plane.material.SetColor("_TintColor", plane.material.GetColor("_TintColor").WithAlpha(a));
    }
}
