/*
 * Every frame, holds the "cube" state at time clamped to 0..1, so setting time scrubs the
 * animation.
 */
using UnityEngine;

public class AnimTest : MonoBehaviour
{
    public Animator animator;
    public float time;

	void Update ()
    {
        animator.Play("cube", -1, Mathf.Clamp01(time));
	}
}
