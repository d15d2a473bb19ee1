/*
 * Lose screen that slides into place on Show and offers replaying the level or returning to the
 * map. Clicks are ignored while the slide runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LosePanel : MovePlate {
    public static LosePanel instance;
    public Button replay, toMap;

    public bool blockedButtons { get; private set; }

    public void Show () {
        gameObject.SetActive (true);
        // Lowers the music through the player's coroutine, handing it PlayLoseSound as its
        // callback.
        StartCoroutine (MusicPlayer.instance.SlowdownVolume (SamplePlayer.Instance.PlayLoseSound));

        replay.onClick.AddListener (OnClickReplay);
        toMap.onClick.AddListener (OnClickToMap);

        Action start = () => {
            blockedButtons = true;
        };
        Action end = () => {
            blockedButtons = false;
        };

        // Slides from the current local position to the parent's origin. blockedButtons stays true
        // from the start of the move until its end.
        StartCoroutine (Move (transform.localPosition, Vector3.zero, start, end, true));
    }

    void OnClickReplay () {
        if (!blockedButtons) {
            // Restores normal time scale before reloading the active scene by build index behind
            // the load screen.
            Time.timeScale = 1;
            int sceneId = SceneManager.GetActiveScene ().buildIndex;
            LoadScreen.Instance.ShowLoadScreen (true);
            SceneManager.LoadSceneAsync (sceneId);
        }
    }

    void OnClickToMap () {
        if (!blockedButtons) {
            // Clears the progress reference and records this level as the last one played before
            // MainMenu loads.
            Persistent.Instance.referenceProgressItem = null;
            Persistent.Instance.lastPlayedLvl = SceneSetup.instance.level;

            Time.timeScale = 1;
            LoadScreen.Instance.ShowLoadScreen (true);
            SceneManager.LoadSceneAsync ("MainMenu");
        }
    }
}
