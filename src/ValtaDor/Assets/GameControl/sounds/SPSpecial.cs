/*
 * Voices a Special entity on one source. OnStartWork resumes or starts the action loop, and
 * OnStopWork pauses it so the next start continues from the same point. OnActivityComplete
 * replaces the loop with the completion clip when one is assigned. Update fades the source by
 * distance while onBuild or onWork holds. Hovering is silent during either. Otherwise it plays the
 * hologram sound before the first work start if hologramFirst is set, and the normal info sound in
 * all other cases.
 */
using UnityEngine;

public class SPSpecial : SoundPlayerEntity
{
    [HideInInspector]
    public float soundDistance = 4;
    public AudioFile onMouseInfoSound;
    public AudioFile hologramSound;
    public AudioFile onActionSound;
    public AudioFile compliteSound;
    public AudioSource aSource;

    public Special special;
    public bool hologramFirst = false;
    bool startedWork = false;

    float deley;
    bool onWork;
    bool onBuild;
    [HideInInspector]
    public float mouseProximity;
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
        special = (Special)entity;
        special.OnActivityComplete += () =>
        {
            aSource.Stop();
            if (compliteSound != null)
            {
                SimpleChangeClip(aSource, compliteSound, 0);
                aSource.Play();
                maxVolume = compliteSound.maxVolume;
                // Nothing clears onWork afterwards, so the completion clip keeps being faded and
                // hover stays silent from then on.
                onWork = true;
            }
        };

        special.OnStartWork += () =>
        {
            // startedWork is never cleared, so after the first start hologramFirst no longer has
            // any effect.
            startedWork = true;
            onBuild = true;
            if (aSource.clip != onActionSound.clip)
            {
                SimpleChangeClip(aSource, onActionSound, 0);
                maxVolume = onActionSound.maxVolume;
            }
            if (aSource.isPlaying == false)
            {
                // UnPause comes first so a loop paused by OnStopWork resumes where it stopped.
                // Play runs only if nothing resumed, for example on the very first start.
                aSource.UnPause();
            }
            if (aSource.isPlaying == false)
            {
                aSource.Play();
            }
        };

        special.OnStopWork += () =>
        {
            onBuild = false;
            aSource.Pause();
            // Volume is zeroed because Update stops adjusting it once onBuild is false, unless
            // onWork is set.
            aSource.volume = 0;
        };
    }

    public override void OnMouseEnter()
    {
        base.OnMouseEnter();
        PlayInfoSound();
    }

    public override void PlayInfoSound()
    {
        if (!onWork && deley <= 0 && !onBuild)
        {
            if (!hologramFirst)
            {
                StartCoroutine(CheckInfoSound(onMouseInfoSound));
            }
            else
            {
                if (!startedWork)
                    StartCoroutine(CheckInfoSound(hologramSound));
                else
                    StartCoroutine(CheckInfoSound(onMouseInfoSound));
            }
            deley = 0.2f;
        }
    }

    public override void AudioSourcePitch() {
        aSource.pitch = Time.timeScale;
    }

    private void Update()
    {
        if (deley > 0)
        {
            deley -= Time.deltaTime;
            deley = Mathf.Clamp01(deley);
        }

        if (onBuild || onWork)
        {
            aSource.volume = Mathf.Lerp(0, maxVolume, VolumeLerp(aSource.transform.position, distanceCamera, soundDistance));
        }
    }
}
