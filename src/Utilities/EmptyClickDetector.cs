/*
 * Clears the Gui focus when the mouse goes down on this object's collider, unless the pointer is
 * over an EventSystem UI element.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EmptyClickDetector : MonoBehaviour
{
    EventSystem evSystem;

    void Awake()
    {
        evSystem = FindObjectOfType<EventSystem>();
    }

    void OnMouseDown()
    {
        if (!evSystem.IsPointerOverGameObject())
        {
            Gui.instance.ClearFocus();
        }
    }
}
