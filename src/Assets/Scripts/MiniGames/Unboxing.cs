/*
 * Ties a box's opening effects to its gather timer: once the remaining time equals the animator's
 * first clip length, the light hides and the animator starts, and the component removes itself
 * when gathering finishes.
 */
using UnityEngine;

public class Unboxing : MonoBehaviour
{
    public GatherEntity boxGather;
    public Animator animator;
    public GameObject ligth;
    public float offSetTimer;

	void Start ()
    {
        offSetTimer = boxGather.duration - animator.runtimeAnimatorController.animationClips[0].length;
    }

    void HideLight()
    {
        if (boxGather.timer > offSetTimer)
            ligth.SetActive(false);
    }

    void PlayAnim()
    {
        if (boxGather.timer > offSetTimer)
            animator.enabled = true;
    }

    void Update()
    {
        HideLight();
        PlayAnim();

        if (boxGather.timer >= boxGather.duration)
            Destroy(this);
    }
}
