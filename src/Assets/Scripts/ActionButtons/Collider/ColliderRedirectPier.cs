/*
 * Routes hover and click events from the pier's child colliders, through their FreeCollider
 * delegates, to a DoSomething pier and its outline. The colliders stay off until the pier's action
 * starts, and the outline is cleared when it completes. Hovering highlights the outline only while
 * the pier is not done.
 */
using UnityEngine;

public class ColliderRedirectPier : MonoBehaviour 
{
    public DoSomething pier;
    public OnOutLine onOutLine;
    Collider[] colliders;

    void Awake()
    {
        colliders = GetComponentsInChildren<Collider>();

        foreach (var item in colliders)
        {
            item.enabled = false;
        }

        pier.OnActionStart += () =>
        {
            foreach (var item in colliders)
            {
                item.enabled = true;
            }
        };

        pier.OnActionComplete += () =>
        {
            onOutLine.OnMouseExit();
        };

        // Each child collider must carry a FreeCollider, or GetComponent returns null and
        // subscribing throws.
        foreach (var item in colliders)
        {
            item.GetComponent<FreeCollider>().MouseEnter += () =>
            {
                pier.OnMouseEnter();

                if(!pier.done)
                    onOutLine.OnMouseEnter();
            };

            item.GetComponent<FreeCollider>().MouseExit += () =>
            {
                pier.OnMouseExit();

                if(!pier.done)
                    onOutLine.OnMouseExit();
            };

            item.GetComponent<FreeCollider>().MouseDown += () =>
            {
                pier.OnMouseDown();
            };
        }
    }
}
