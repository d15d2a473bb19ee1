/*
 * A component with empty Start and Update methods; it has no behaviour.
 */
using UnityEngine;

public class FreeColliderRedirect : MonoBehaviour
{
    void Start ()
    {
    }

    void Update ()
    {
    }
}
