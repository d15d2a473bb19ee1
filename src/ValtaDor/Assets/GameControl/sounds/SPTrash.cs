/*
 * Plays one shared action loop for a trash container while any of its gather entities is working.
 * Start collects a GatherEntity from each item in the container's list. SetTrash then attaches
 * handlers that count active entities in trashOnWork, starting the loop at the first start and
 * stopping it when the count returns to zero. Update fades the loop by distance while the count is
 * positive. The hover info sound plays only during that time, at most every 0.2 seconds.
 */
using UnityEngine;

public class SPTrash : SoundPlayerEntity
{
    [HideInInspector]
    public float soundDistance = 4;
    public AudioSource aSource;
    public AudioFile onMouseInfoSound;
    public AudioFile onActionSound;
    TrashContainer trashContainer;
    SpecialContainer specialContainer;
    GatherEntity[] trash;

    [HideInInspector]
    public float mouseProximity;
    [HideInInspector]
    public float distanceCamera;
    float delay;
    float maxVolume;
    int trashOnWork;

    public override void Awake()
    {
        base.Awake();
        trashContainer = GetComponent<TrashContainer>();
        specialContainer = trashContainer;
    }

    private void Start()
    {
        soundDistance = aSource.maxDistance;
        distanceCamera = GetCameraDistance(aSource.transform.position);
        maxVolume = onActionSound.maxVolume;
        SimpleChangeClip(aSource, onActionSound, 0);
        trash = specialContainer.list;

        // The array is sized to container.list and filled with each entry's GatherEntity,
        // replacing the array assigned just above.
        trash = new GatherEntity[specialContainer.container.list.Count];
        for (int i = 0; i < trash.Length; i++)
        {
            trash[i] = specialContainer.container.list[i].GetComponent<GatherEntity>();
        }
        SetTrash();
        Game.instance.OnChangeTimeScale += AudioSourcePitch;
    }

    public override void FindCameraDistance()
    {
        distanceCamera = GetCameraDistance(aSource.transform.position);
    }

    void SetTrash()
    {
        for (int i = 0; i < trash.Length; i++)
        {
            trash[i].OnActionStart += () =>
            {
                // Example: two entities start (count 2, loop playing), one completes (count 1,
                // still playing), then the other completes (count 0, loop stops).
                trashOnWork += 1;
                if (!aSource.isPlaying)
                {
                    aSource.Play();
                }
            };
            trash[i].OnActionComlete += () =>
            {
                trashOnWork -= 1;
                if (trashOnWork == 0 && aSource.isPlaying)
                {
                    aSource.Stop();
                }
            };
        }
    }

    public override void OnMouseEnter()
    {
        base.OnMouseEnter();
        PlayInfoSound();
    }

    public override void PlayInfoSound()
    {
        // Unlike the sibling players, hovering here plays only while work is in progress.
        if (trashOnWork > 0 && delay <= 0)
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
        if (trashOnWork > 0)
        {
            aSource.volume = Mathf.Lerp(0, maxVolume, VolumeLerp(aSource.transform.position, distanceCamera, soundDistance));
        }

        if (delay > 0)
        {
            delay -= Time.deltaTime;
            delay = Mathf.Clamp01(delay);
        }
    }

}
