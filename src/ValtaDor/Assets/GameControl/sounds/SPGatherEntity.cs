/*
 * Drives a gather entity's sound. A looping action clip plays while the entity's action runs, and
 * each frame its volume is set between zero and the clip's maxVolume. The mix factor comes from
 * VolumeLerp, using the source position, the cached camera distance and the source's maxDistance.
 * Mouse hover plays the info sound only while idle, at most once per 0.2 seconds. Pitch follows
 * Time.timeScale through the game's time-scale event.
 */
using UnityEngine;

public class SPGatherEntity : SoundPlayerEntity
{
    [HideInInspector]
    public float soundDistance = 4;
    public AudioSource aSource;
    public AudioFile onMouseInfoSound;
    public AudioFile onActionSound;
    [HideInInspector]
    public bool onWork;

    float delay;
    float maxVolume = 1;

    [HideInInspector]
    public GatherEntity gatherEntity;
    [HideInInspector]
    public float mouseProximity;
    [HideInInspector]
    public float distanceCamera;

    public override void Awake()
    {
        base.Awake();
        gatherEntity = (GatherEntity)entity;
        SimpleChangeClip(aSource, onActionSound, 0);
        // Overwritten with the action clip's maxVolume when an action starts. Update only reads
        // maxVolume while onWork is true.
        maxVolume = onMouseInfoSound.maxVolume;
        gatherEntity.OnActionStart += () =>
        {
            onWork = true;
            maxVolume = onActionSound.maxVolume;
            aSource.Play();
        };

        gatherEntity.OnActionComlete += () =>
        {
            onWork = false;
            aSource.Stop();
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
        if (!onWork && delay <= 0)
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
            // The clamp stops the countdown at zero, so the delay <= 0 check in PlayInfoSound
            // passes as soon as it expires.
            delay = Mathf.Clamp01(delay);
        }

        if (onWork)
        {
            // Mathf.Lerp clamps its factor to 0..1, so the volume never exceeds maxVolume.
            aSource.volume = Mathf.Lerp(0, maxVolume, VolumeLerp(aSource.transform.position, distanceCamera, soundDistance));
        }
    }

}
