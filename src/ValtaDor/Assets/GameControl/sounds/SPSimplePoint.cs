/*
 * Plays one clip from the AudioSource on the same GameObject from Start onward, looping if the
 * AudioFile asks for it. Every frame it sets the volume between zero and the clip's maxVolume from
 * VolumeLerp. With minVolumeZero set, the extra argument 0 is passed to VolumeLerp. Pitch follows
 * the game's time scale.
 */
using UnityEngine;

public class SPSimplePoint : SoundPlayerEntity
{
    [HideInInspector]
    public float soundDistance = 4;
    public AudioFile sound;
    AudioSource aSource;
    [HideInInspector]
    public float distanceCamera;
    public bool minVolumeZero;

    void Start()
    {
        // The source is fetched in Start, so FindCameraDistance and AudioSourcePitch must not be
        // called before Start has run.
        aSource = GetComponent<AudioSource>();
        soundDistance = aSource.maxDistance;
        distanceCamera = GetCameraDistance(aSource.transform.position);
        aSource.clip = sound.clip;
        aSource.loop = sound.needLoop;
        aSource.Play();
        Game.instance.OnChangeTimeScale += AudioSourcePitch;
    }

    public override void FindCameraDistance()
    {
        distanceCamera = GetCameraDistance(aSource.transform.position);
    }

    public override void PlayInfoSound()
    {
    }

    public override void AudioSourcePitch()
    {
        aSource.pitch = Time.timeScale;
    }

    void Update()
    {
        if (!minVolumeZero)
        {
            aSource.volume = Mathf.Lerp(0f, sound.maxVolume, VolumeLerp(aSource.transform.position, distanceCamera, soundDistance));
        }
        else
        {
            aSource.volume = Mathf.Lerp(0f, sound.maxVolume, VolumeLerp(aSource.transform.position, distanceCamera, soundDistance, 0f));
        }
    }
}
