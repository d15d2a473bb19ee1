/*
 * End-of-level panel: slides in, writes the result and best result, then reveals earned medals one
 * after another; its buttons replay the scene or leave. Initialize must run first: it stores each
 * medal's final positions, collapses them to the center transparent at 1.5 scale, and parks the
 * panel at y 800. ShowPanel slides the panel to the center and, when the move ends, ShowMedal
 * starts one PlayShowMedal coroutine per medal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class VictoryPanel : MovePlate
{
    public Text lable;
    public Text time;
    public Text bestTime;

    public Image[] medals;
    public Image[] medalsTextile;
    public Image[] medalsPart;
    public GameObject[] medalsConteiner;

    public Button replayButton, continuePlayButton;

    Vector3[] medalsPartPos = new Vector3[3];
    Vector3[] medalsPos = new Vector3[3];

    public bool blockedButtons { get; private set; }

    public void ShowPanel(int medalsCount, float GameTime)
    {
        StartCoroutine(MusicPlayer.instance.SlowdownVolume(SamplePlayer.Instance.PlayWinSound));

        // Passed to Move as start and end callbacks: buttons stay blocked during the slide and
        // medals appear only after it.
        Action starts = () => { blockedButtons = true; };
        Action ends = () => { blockedButtons = false; ShowMedal(medalsCount, GameTime); };

        StartCoroutine(Move(transform.localPosition, Vector3.zero, starts, ends, true));

        // With timerAsHp the value is shown as a whole damage count, otherwise as minutes and
        // seconds.
        if (Game.instance.timerAsHp)
        {
            string TimeT = Loc.GetText("DAMAGE") + ": ";
            string BestTimeT = Loc.GetText("MIN_DAMAGE") + ": ";

            float bt = Persistent.Instance.referenceProgressItem.bestTime;
            // The current result is shown as best when the stored best is negative or larger than
            // GameTime; otherwise the stored best is shown. Example: best 90, time 75 shows 1:15
            // as best.
            if (bt < 0 || (bt > 0 && bt > GameTime))
            {
                time.text = string.Format("{0}{1}", TimeT, Mathf.Floor(GameTime));
                bestTime.text = string.Format("{0}{1}", BestTimeT, Mathf.Floor(GameTime));
            }
            else
            {
                time.text = string.Format("{0}{1}", TimeT, Mathf.Floor(GameTime));
                bestTime.text = string.Format("{0}{1}", BestTimeT, Mathf.Floor(bt));
            }
        }
        else
        {
            string TimeT = Loc.GetText("PLAY_TIME") + ": ";
            string BestTimeT = Loc.GetText("BEST_TIME") + ": ";

            float bt = Persistent.Instance.referenceProgressItem.bestTime;
            if (bt < 0 || (bt > 0 && bt > GameTime))
            {
                time.text = string.Format("{0}{1}", TimeT, FloatToTime(GameTime));
                bestTime.text = string.Format("{0}{1}", BestTimeT, FloatToTime(GameTime));
            }
            else
            {
                time.text = string.Format("{0}{1}", TimeT, FloatToTime(GameTime));
                bestTime.text = string.Format("{0}{1}", BestTimeT, FloatToTime(bt));
            }
        }
    }

    /// <summary>
    /// Minutes are not wrapped and seconds are zero-padded: 125.7 gives "2:05", 3725 gives "62:05".
    /// </summary>
    public static string FloatToTime(float time)
    {
        string m = Mathf.Floor(time / 60).ToString();
        string s = Mathf.Floor(time % 60).ToString("00");

        return string.Format("{0}:{1}", m, s);
    }

    void ShowMedal(int medalsCount, float GameTime)
    {
        float delayTime = 0.3f;

        // medalsCount must not exceed the medal arrays' lengths; medals start 0.3 s apart, at 0,
        // 0.3 and 0.6 s.
        for (int i = 0; i < medalsCount; i++)
        {
            StartCoroutine(PlayShowMedal(medalsConteiner[i], medals[i], medalsTextile[i],
                                         medalsPart[i], medalsPos[i], medalsPartPos[i], delayTime * i));
        }
    }

    IEnumerator PlayShowMedal(GameObject conteiner, Image medal, Image textile, Image part,
                              Vector3 medalPos, Vector3 partPos, float delay)
    {
        yield return new WaitForSeconds(delay);

        float dir = 0;
        float speed = 2;

        // Each phase lasts about 0.5 s at speed 2; every frame lerps from the current value toward
        // the target by a growing factor, easing in and landing on the target once the factor
        // reaches 1. Medals reach full opacity at dir 0.5, textile and part near 0.67.
        do
        {
            yield return null;

            dir += Time.deltaTime * speed;

            conteiner.transform.localScale =
                Vector3.Lerp(conteiner.transform.localScale, Vector3.one, Mathf.Clamp01(dir));
            medal.color = Color.Lerp(medal.color, Color.white, Mathf.Clamp01(dir * 2));
            textile.color = Color.Lerp(textile.color, Color.white, Mathf.Clamp01(dir * 1.5f));
            part.color = Color.Lerp(part.color, Color.white, Mathf.Clamp01(dir * 1.5f));
        }
        while (dir < 1);

        conteiner.transform.localScale = Vector3.Lerp(conteiner.transform.localScale, Vector3.one, 1);
        dir = 0;

        // Moves medal and part from the center out to the positions stored by Initialize.
        do
        {
            yield return null;

            dir += Time.deltaTime * speed;

            medal.transform.localPosition = Vector3.Lerp(medal.transform.localPosition, medalPos, Mathf.Clamp01(dir));
            part.transform.localPosition = Vector3.Lerp(part.transform.localPosition, partPos, Mathf.Clamp01(dir));
        }
        while (dir < 1);

        yield break;
    }

    public void LoadNecessaryLevel()
    {
        if (blockedButtons) { return; }

        LoadScreen.Instance.ShowLoadScreen(true);
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
    }

    public void LoadMainMenuMap()
    {
        if (blockedButtons) { return; }

        // Level 51 goes to the GoodbyeComix scene after a blackout; any other level returns to
        // MainMenu behind the load screen.
        if (SceneSetup.instance.level != 51)
        {
            LoadScreen.Instance.ShowLoadScreen(true);
            Persistent.Instance.lastPlayedLvl = -1;
            SceneManager.LoadSceneAsync("MainMenu");
        }
        else
        {
            Blackout.Instance.ShowBlackScreen(true, () => SceneManager.LoadSceneAsync("GoodbyeComix"));
            Persistent.Instance.lastPlayedLvl = -1;
        }
    }

    public void Initialize()
    {
        for (int i = 0; i < 3; i++)
        {
            medalsConteiner[i].transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

            medals[i].color = new Color(1, 1, 1, 0);
            medalsTextile[i].color = new Color(1, 1, 1, 0);
            medalsPart[i].color = new Color(1, 1, 1, 0);

            // Final positions are saved before collapsing to zero so PlayShowMedal can move each
            // medal back out.
            medalsPos[i] = medals[i].transform.localPosition;
            medals[i].transform.localPosition = Vector3.zero;

            medalsPartPos[i] = medalsPart[i].transform.localPosition;
            medalsPart[i].transform.localPosition = Vector3.zero;
        }

        transform.localPosition = new Vector3(0, 800, 0);

        replayButton.onClick.AddListener(LoadNecessaryLevel);
        continuePlayButton.onClick.AddListener(LoadMainMenuMap);

    }
}
