/*
 * Voices a mine through one AudioSource that switches between a build clip and a work clip. The
 * mine's events start each clip, and Update fades it by distance while onBuild or onWork holds, up
 * to that clip's maxVolume. Hovering is silent while either flag is set. Otherwise it plays the
 * hologram sound when the mine needs building and is not broken, else the normal info sound, at
 * most once per 0.2 seconds.
 */
using UnityEngine;

public class SPMine : SoundPlayerEntity
{
    Mine mine;
    [HideInInspector]
    public float soundDistance = 4;
    public AudioSource aSource;
    public AudioFile onMouseInfoSound;
    public AudioFile hologramSound;
    public AudioFile buildSound;
    public AudioFile workSound;

    bool onBuild;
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
        mine = GetComponent<Mine>();
        mine.onStartBuild += () =>
        {
            onBuild = true;
            SimpleChangeClip(aSource, buildSound);
            aSource.Play();
            maxVolume = buildSound.maxVolume;
        };

        mine.actionBuildComplite += () =>
        {
            onBuild = false;
            aSource.volume = 0;
            aSource.Stop();
        };

        mine.onStartWork += () =>
        {
            onWork = true;
            // The clip is swapped only if the work clip isn't already loaded, so repeated work
            // starts skip SimpleChangeClip.
            if (aSource.clip != workSound.clip)
            {
                SimpleChangeClip(aSource, workSound, 0);
            }
            aSource.Play();
            maxVolume = workSound.maxVolume;
        };

        mine.onStopWork += () =>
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
        if (!onWork && deley <= 0 && !onBuild)
        {
            // Broken mines and mines that need no building get the info sound. The hologram branch
            // is reached only when the mine is unbroken and still needs building.
            if (mine.broken || !mine.needToBuild)
            {
                StartCoroutine(CheckInfoSound(onMouseInfoSound));
                deley = 0.2f;
            }
            else if (mine.needToBuild)
            {
                StartCoroutine(CheckInfoSound(hologramSound));
                deley = 0.2f;
            }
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

        if (onWork || onBuild)
        {
            // Distance is measured from this component's transform rather than from the source's
            // transform as in the sibling players.
            aSource.volume = Mathf.Lerp(0, maxVolume, VolumeLerp(transform.position, distanceCamera, soundDistance));
        }
    }

}
