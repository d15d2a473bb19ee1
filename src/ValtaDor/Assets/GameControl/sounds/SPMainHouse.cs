/*
 * Gives the main house a hiring sound. When hiring starts, the action clip is started at volume
 * zero, and Update then raises it toward the clip's maxVolume using VolumeLerp while onWork is
 * true. Cancelling or completing the hire stops the clip and resets its volume to zero. While no
 * hire runs, hovering plays the info sound at most once per 0.2 seconds. Pitch tracks
 * Time.timeScale.
 */
using UnityEngine;

public class SPMainHouse : SoundPlayerEntity
{
    private MainHouse mainHouse;
    [HideInInspector]
    public float soundDistance = 4;
    public AudioSource aSource;
    public AudioFile onMouseInfoSound;
    public AudioFile onActionSound;

    bool onWork;
    float deley;
    [HideInInspector]
    public float mouseProximity;
    [HideInInspector]
    public float distanceCamera;
    float maxVolume;

    public override void Awake()
    {
        base.Awake();
        mainHouse = (MainHouse)entity;
        SimpleChangeClip(aSource, onActionSound);
        maxVolume = onActionSound.maxVolume;
        mainHouse.onHireAction += () =>
        {
            onWork = true;
            // The isPlaying check lets a repeated hire event keep the running loop going instead
            // of restarting it from the beginning.
            if (!aSource.isPlaying)
            {
                aSource.Play();
                // Starting at zero keeps the loop silent until the next Update computes its
                // distance-based level.
                aSource.volume = 0;
            }
        };

        mainHouse.onCancelAction += () =>
        {
            onWork = false;
            aSource.Stop();
            aSource.volume = 0;
        };

        mainHouse.onHireComplete += () =>
        {
            onWork = false;
            aSource.Stop();
            aSource.volume = 0;
        };

    }

    private void Start()
    {
        soundDistance = aSource.maxDistance;
        distanceCamera = GetCameraDistance(aSource.transform.position);
        Game.instance.OnChangeTimeScale += AudioSourcePitch;
    }

    public override void FindCameraDistance()
    {
        distanceCamera = GetCameraDistance(aSource.transform.position);
    }

    public override void OnMouseEnter()
    {
        base.OnMouseEnter();
        PlayInfoSound();
    }

    public override void PlayInfoSound()
    {
        if (!onWork && deley <= 0)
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
            deley = Mathf.Clamp01(deley);
        }

        if (onWork)
        {
            aSource.volume = Mathf.Lerp(0, maxVolume, VolumeLerp(aSource.transform.position, distanceCamera, soundDistance));
        }
    }

}
