/*
 * Only holds two GameObject references, CheckBG and Ok, and has no behaviour of its own.
 */
using UnityEngine;

public class ToggleText : MonoBehaviour
{
    public GameObject CheckBG;
    public GameObject Ok;
}
