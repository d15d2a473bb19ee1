/*
 * When the linked DoSomething completes its action, sets the "Drop" bool on every listed animator.
 * The handler is attached in Start.
 */
using UnityEngine;

public class BrokenRobots : MonoBehaviour
{
    public DoSomething doSomething;
    public Animator[] animators;

    void PlayAnim()
    {
        foreach (var item in animators)
        {
            item.SetBool("Drop", true);
        }
    }
    void Start()
    {
        doSomething.OnActionComplete += PlayAnim;
    }
}
