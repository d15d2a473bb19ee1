/*
 * Exposes Unity's mouse enter, exit and down messages as delegates, so other scripts can subscribe
 * to a collider's input.
 */
using UnityEngine;

public class FreeCollider : MonoBehaviour
{
    public System.Action MouseEnter = () => { };
    public System.Action MouseExit = () => { };
    public System.Action MouseDown = () => { };

    public void OnMouseEnter()
    {
        MouseEnter();
    }

    public void OnMouseExit()
    {
        MouseExit();
    }

    public void OnMouseDown()
    {
        MouseDown();
    }
}
