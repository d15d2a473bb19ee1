/*
 * Manages a building site's sounds through separate sources for construction, the finished
 * building's work loop and hover info. Place action events arrive through OnActionStart and
 * OnActionComplete. Build, destroy, upgrade, defence and repair all start and stop the
 * construction loop. Exchange starts and stops the work loop, whose clip SetExchangeSound picks
 * from the current building type. Update fades whichever loop is active using VolumeLerp measured
 * at infoSource. Hovering plays the info sound only while neither flag is set.
 */
using UnityEngine;

public class SPPlace : SoundPlayerEntity
{
    [HideInInspector]
    public float soundDistance = 4;
    public AudioSource aSourceHouses;
    public AudioSource aSourceFactories;
    public AudioSource aSourceBuild;
    public AudioSource infoSource;
    public AudioFile onMouseInfoSound;
    public AudioFile buildSound;
    public AudioFile houseWorkSound;
    public AudioFile metalMarketWorkSound;
    public AudioFile qurtzMarketWorkSound;
    public AudioFile universityMarketWorkSound;

    private Place place;

    public bool working;
    public bool onBuild;

    float delay;
    [HideInInspector]
    public float mouseProximity;
    [HideInInspector]
    public float distanceCamera;
    /// <summary>
    /// One ceiling shared by both loops. OnStartBuild sets it from buildSound, and SetExchangeSound
    /// sets it from the chosen work clip, so whichever ran last decides the limit for both.
    /// </summary>
    float maxVolume;

    private void Start()
    {
        soundDistance = infoSource.maxDistance;
        distanceCamera = GetCameraDistance(infoSource.transform.position);
        Game.instance.OnChangeTimeScale += AudioSourcePitch;
    }

    public override void FindCameraDistance()
    {
        distanceCamera = GetCameraDistance(infoSource.transform.position);
    }

    private void OnActionStart(Place.Action action)
    {
        if (action == Place.Action.build)
        {
            OnStartBuild();
        }
        else if (action == Place.Action.destroy)
        {
            OnStartBuild();
        }
        else if (action == Place.Action.upgrade)
        {
            OnStartBuild();
        }
        else if (action == Place.Action.defence)
        {
            OnStartBuild();
        }
        else if (action == Place.Action.exchange)
        {
            OnStartExchange();
            working = true;
        }
        else if (action == Place.Action.repair)
        {
            OnStartBuild();
        }
    }

    private void OnActionComplete(Place.Action action)
    {
        if (action == Place.Action.build)
        {
            OnCompleteBuild();
            // After a build completes, the work clip is chosen again from place.currentBuild as it
            // stands at that moment.
            SetExchangeSound();
        }
        else if (action == Place.Action.destroy)
        {
            OnCompleteBuild();
        }
        else if (action == Place.Action.repair)
        {
            OnCompleteBuild();
        }
        else if (action == Place.Action.upgrade)
        {
            OnCompleteBuild();
        }
        else if (action == Place.Action.defence)
        {
            OnCompleteBuild();
        }
        else if (action == Place.Action.exchange)
        {
            OnCompleteExchange();
        }
    }

    /// <summary>
    /// Always reloads buildSound into the construction source. For any building type other than
    /// metal store, quartz store or university, aSourceFactories keeps its previous clip and
    /// maxVolume is left unchanged.
    /// </summary>
    void SetExchangeSound()
    {
        SimpleChangeClip(aSourceBuild, buildSound);
        if (place.currentBuild == Place.Type.storeMetal)
        {
            SimpleChangeClip(aSourceFactories, metalMarketWorkSound);
            maxVolume = metalMarketWorkSound.maxVolume;
        }
        if (place.currentBuild == Place.Type.storeQuartz)
        {
            SimpleChangeClip(aSourceFactories, qurtzMarketWorkSound);
            maxVolume = qurtzMarketWorkSound.maxVolume;
        }
        if (place.currentBuild == Place.Type.university)
        {
            SimpleChangeClip(aSourceFactories, universityMarketWorkSound);
            maxVolume = universityMarketWorkSound.maxVolume;
        }
    }

    void OnStartBuild()
    {
        onBuild = true;
        aSourceBuild.Play();
        // Volume starts at zero so the loop is silent until Update applies the distance-based
        // level.
        aSourceBuild.volume = 0;
        maxVolume = buildSound.maxVolume;
    }

    void OnCompleteBuild()
    {
        onBuild = false;
        // Clearing working here too means Update stops adjusting the work loop's volume whenever a
        // construction-type action completes.
        working = false;
        aSourceBuild.Stop();
        aSourceBuild.volume = 0;
    }

    void OnStartExchange()
    {
        SetExchangeSound();
        working = true;
        aSourceFactories.Play();
        // Starts silent, and Update raises the volume on later frames while working stays true.
        aSourceFactories.volume = 0;
    }

    void OnCompleteExchange()
    {
        working = false;
        aSourceFactories.Stop();
        aSourceFactories.volume = 0;
    }

    public override void Awake()
    {
        base.Awake();
        place = (Place)entity;
        // Runs before the handlers are attached, so the sources already hold clips matching
        // currentBuild before any action event arrives.
        SetExchangeSound();
        place.OnActionStarted += OnActionStart;
        place.OnActionCompleted += OnActionComplete;
    }

    public override void OnMouseEnter()
    {
        base.OnMouseEnter();
        PlayInfoSound();
    }

    public override void PlayInfoSound()
    {
        if (!working && delay <= 0 && !onBuild)
        {
            StartCoroutine(CheckInfoSound(onMouseInfoSound));
            delay = 0.2f;
        }
    }

    public override void AudioSourcePitch()
    {
        // All four sources follow the time scale, including the info source.
        aSourceHouses.pitch = Time.timeScale;
        aSourceFactories.pitch = Time.timeScale;
        aSourceBuild.pitch = Time.timeScale;
        infoSource.pitch = Time.timeScale;
    }


    private void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            delay = Mathf.Clamp01(delay);
        }

        if (working)
        {
            // mouseProximity keeps the latest factor. When both flags are set, the same value is
            // computed twice and applied to both loops.
            mouseProximity = VolumeLerp(infoSource.transform.position, distanceCamera, soundDistance);
            aSourceFactories.volume = Mathf.Lerp(0, maxVolume, mouseProximity);
        }
        if (onBuild)
        {
            mouseProximity = VolumeLerp(infoSource.transform.position, distanceCamera, soundDistance);
            aSourceBuild.volume = Mathf.Lerp(0, maxVolume, mouseProximity);
        }
    }
}
