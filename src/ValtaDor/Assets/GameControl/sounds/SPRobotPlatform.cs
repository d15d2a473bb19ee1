/*
 * Plays the platform's close clip once RobotPlatform raises OnDone. While the source plays, its
 * volume stays scaled by VolumeLerp. The hover info sound plays at most every 0.2 seconds whatever
 * the platform's state. Pitch follows Time.timeScale.
 */
using UnityEngine;

public class SPRobotPlatform : SoundPlayerEntity
{
    [HideInInspector]
    public float soundDistance = 4;
    public AudioSource aSource;
    public AudioFile onMouseInfoSound;
    public AudioFile onCloseSound;
    float delay;

    [HideInInspector]
    public float mouseProximity;
    [HideInInspector]
    public float distanceCamera;
    [HideInInspector]
    float maxVolume = 0.0f;

    public override void FindCameraDistance()
    {
        distanceCamera = GetCameraDistance(aSource.transform.position);
    }

    private void Start()
    {
        soundDistance = aSource.maxDistance;
        FindCameraDistance();

        // The handler is attached in Start, so an OnDone raised before this Start runs plays
        // nothing.
        GetComponent<RobotPlatform>().OnDone += () =>
        {
            SimpleChangeClip(aSource, onCloseSound);
            aSource.Play();
            maxVolume = onCloseSound.maxVolume;
        };

        Game.instance.OnChangeTimeScale += AudioSourcePitch;
    }

    public override void OnMouseEnter()
    {
        base.OnMouseEnter();
        PlayInfoSound();
    }

    public override void PlayInfoSound()
    {
        if (delay <= 0)
        {
            StartCoroutine(CheckInfoSound(onMouseInfoSound));
            delay = 0.2f;
        }
    }

    public override void AudioSourcePitch()
    {
        aSource.pitch = Time.timeScale;
    }

    private void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            delay = Mathf.Clamp01(delay);
        }

        // Volume is only updated while the source is playing. Once the close clip finishes, the
        // last value set stays on the source.
        if (aSource.isPlaying == true)
        {
            aSource.volume = Mathf.Lerp(0, maxVolume, VolumeLerp(aSource.transform.position, distanceCamera, soundDistance));
        }
    }
}
