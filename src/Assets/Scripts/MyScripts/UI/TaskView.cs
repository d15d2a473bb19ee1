/*
 * One task row with text and a check, whose Animator plays the TaskComplete or TaskUnComplete
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskView : MonoBehaviour
{
    public GameObject check;
    public Text text;

    public RectTransform RectTr => transform as RectTransform;

    public bool complete = false;

    public Animator animator;

    public string usedText;

    public void PlayComplete()
    {
        animator.Play("TaskComplete");
    }

    public void RevertComplete()
    {
        animator.Play("TaskUnComplete");
    }
}
