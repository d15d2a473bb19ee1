/*
 * Holds a tutorial's hint components in an inspector array.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public Hint[] hints;
}
