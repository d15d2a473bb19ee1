/*
 * Plays the sounds of a DoSomething entity on one AudioSource: an info sound on mouse hover, a
 * sound when the action starts, and one when it completes. Awake subscribes to the entity's start
 * and complete events, which set the flags and swap the clip. Start then takes the source's max
 * distance and camera distance and keeps pitch in step with the game's time scale. Update counts
 * down the hover delay and, while a flag is set, scales volume by the distance to the camera.
 */
using UnityEngine;

public class SPDoSomething : SoundPlayerEntity
{
    [HideInInspector]
    public float soundDistance = 4;
    public AudioFile onMouseInfoSound;
    public AudioFile onActionSound;
    public AudioFile compliteSound;
    public AudioSource aSource;

    public DoSomething doSome;

    protected float deley;
    protected bool onWork;
    protected bool onBuild;
    [HideInInspector]
    public float distanceCamera;
    float maxVolume;

    private void Start()
    {
        soundDistance = aSource.maxDistance;
        FindCameraDistance();
        Game.instance.OnChangeTimeScale += AudioSourcePitch;
    }

    public override void FindCameraDistance()
    {
        distanceCamera = GetCameraDistance(aSource.transform.position);
    }

    public override void Awake()
    {
        base.Awake();
        // The cast throws if the base entity is not a DoSomething.
        doSome = (DoSomething)entity;
        doSome.OnActionComplete += () =>
        {
            onBuild = false;
            aSource.Stop();
            if (compliteSound != null)
            {
                SimpleChangeClip(aSource, compliteSound, 0);
                aSource.Play();
                maxVolume = compliteSound.maxVolume;
                onWork = true;
            }
        };

        doSome.OnActionStart += () =>
        {
            onBuild = true;
            if (onActionSound != null)
            {
                SimpleChangeClip(aSource, onActionSound, 0);
                maxVolume = onActionSound.maxVolume;
                aSource.Play();
            }
        };
    }

    public override void OnMouseEnter()
    {
        base.OnMouseEnter();
        PlayInfoSound();
    }

    public override void PlayInfoSound()
    {
        // The info sound plays only when no action or completion sound is flagged and the delay
        // has run out. The 0.2 s delay then blocks quick repeats.
        if (!onWork && deley <= 0 && !onBuild && onMouseInfoSound != null)
        {
            StartCoroutine(CheckInfoSound(onMouseInfoSound));
            deley = 0.2f;
        }
    }

    public override void AudioSourcePitch()
    {
        aSource.pitch = Time.timeScale;
    }

    private void Update()
    {
        if (deley > 0)
        {
            deley -= Time.deltaTime;
            // Clamping keeps the delay between 0 and 1. For example, 0.1 minus a frame of 0.3
            // gives -0.2, which becomes 0.
            deley = Mathf.Clamp01(deley);
        }

        if (onBuild || onWork)
        {
            aSource.volume = Mathf.Lerp(0, maxVolume, VolumeLerp(aSource.transform.position, distanceCamera, soundDistance));
        }
    }
}
