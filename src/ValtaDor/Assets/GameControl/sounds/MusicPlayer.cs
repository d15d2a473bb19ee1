/*
 * Plays the music array as a shuffled playlist on one AudioSource. SetMuiscOrder builds a random
 * permutation of track indices, and UpdatePlayList copies it into playList. NextComposition plays
 * the head of playList and removes it, refilling from the same order once the list is empty, so
 * every pass repeats one shuffle. Start begins playback unless manualStart is set, in which case
 * ManualStart does it once. Update advances to the next track when the current one ends or stops,
 * except while paused.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    public static MusicPlayer instance;
    public AudioSource aSource;
    public AudioFile[] music;
    public List<int> orderMusic;
    public List<int> playList;
    bool onPause;

    public bool manualStart;
    bool allreadyPlay;

    public void SetPause()
    {
        onPause = true;
        aSource.Pause();
    }

    public void SetPlay()
    {
        onPause = false;
        aSource.UnPause();
    }

    private void Awake()
    {
        instance = this;
    }

    public void ManualStart()
    {
        // allreadyPlay stops a second call from reshuffling, and clearing manualStart afterwards
        // lets Update begin advancing tracks.
        if (music.Length != 0 && !allreadyPlay)
        {
            allreadyPlay = true;
            SetMuiscOrder();
            UpdatePlayList();
            NextComposition();
            manualStart = false;
        }
    }

    private void Start()
    {
        if (music.Length != 0 && !manualStart)
        {
            SetMuiscOrder();
            UpdatePlayList();
            NextComposition();
        }
    }

    private void Update()
    {
        if (!onPause && !manualStart && music.Length != 0)
        {
            if (aSource.clip.length <= aSource.time || !aSource.isPlaying)
            {
                NextComposition();
            }
        }
    }

    void SetMuiscOrder()
    {
        List<int> tempList = new List<int>();
        orderMusic = new List<int>();

        for (int i = 0; i < music.Length; i++)
        {
            tempList.Add(i);
        }

        // Each index is drawn from a shrinking pool and then removed. With three tracks the pool
        // goes 3, 2, 1, so every index lands in orderMusic exactly once.
        for (int i = 0; i < music.Length; i++)
        {
            int rand = UnityEngine.Random.Range(0, tempList.Count);
            orderMusic.Add(tempList[rand]);
            tempList.Remove(tempList[rand]);
        }
    }

    void UpdatePlayList()
    {
        playList = new List<int>();

        for (int i = 0; i < music.Length; i++)
        {
            playList.Add(orderMusic[i]);
        }
    }

    void NextComposition()
    {
        if (playList.Count > 0)
        {
            aSource.clip = music[playList[0]].clip;
            aSource.volume = music[playList[0]].maxVolume;
        }
        else
        {
            // The empty list is refilled from orderMusic before reading its head, so playback
            // wraps around in the same order.
            UpdatePlayList();
            aSource.clip = music[playList[0]].clip;
            aSource.volume = music[playList[0]].maxVolume;
        }
        aSource.Play();
        playList.Remove(playList[0]);
    }

    /// <summary>
    /// Each frame subtracts twice the starting volume times the unscaled delta, so the fade takes
    /// about half a second whatever the starting volume. After that it pauses through SetPause and
    /// invokes onEnd if one was given. The caller has to run it with StartCoroutine.
    /// </summary>
    public IEnumerator SlowdownVolume(Action onEnd)
    {
        float curVolume = aSource.volume;
        while (aSource.volume > 0)
        {
            aSource.volume -= Time.unscaledDeltaTime * 2 * curVolume;
            yield return null;
        }
        SetPause();
        if (onEnd != null)
            onEnd();
    }
}
