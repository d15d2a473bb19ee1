/*
 * Data asset that pairs an AudioClip with its playback volume and a looping flag.
 */
using UnityEngine;

public class AudioFile : ScriptableObject
{
    public float maxVolume;
    public bool needLoop;
    public AudioClip clip;
}
