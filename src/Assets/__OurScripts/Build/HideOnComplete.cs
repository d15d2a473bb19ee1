/*
 * Deactivates every object in toHide once the DoSomething on the same GameObject completes its
 * action. The handler is attached in Awake.
 */
using UnityEngine;

public class HideOnComplete : MonoBehaviour
{
    private DoSomething doSomethind;
    public GameObject[] toHide;
    private void Awake()
    {
        doSomethind = GetComponent<DoSomething>();
        doSomethind.OnActionComplete += () =>
        {
            foreach (var h in toHide)
                h.SetActive(false);
        };
    }
}
