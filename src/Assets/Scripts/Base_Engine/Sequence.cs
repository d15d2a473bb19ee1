/*
 * Base for components that play a timed effect through Play.
 */
using UnityEngine;

public abstract class Sequence : MonoBehaviour {
    public float length;
    public abstract void Play();
}
