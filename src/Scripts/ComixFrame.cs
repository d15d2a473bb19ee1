/*
 * One comic panel: a cover that fades away, an animation that eases toward its end, text clouds,
 * and extra renderers faded out at the end. Every effect runs through DoIt, which passes a
 * progress value to a setter each frame. The overload with onEnd lets one fade chain into the
 * next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ComixFrame : MonoBehaviour
{
    Animator animator;
    public Renderer cover;
    public TextCloud[] textClouds;
    public List<Renderer> hideEndFrame;

    public void Initialize()
    {
        animator = GetComponent<Animator>();

        // Clouds start transparent and inactive.
        foreach (var item in textClouds)
        {
            item.SetAlpha(0);
            item.gameObject.SetActive(false);
        }
    }

    public void HideCover()
    {
        // Speed 2 means a half-second fade; revers true drives alpha from 1 toward 0.
        StartCoroutine(DoIt(SetAlphaCover, 2, true));
    }

    public void PlayAnim()
    {
        // Speed 0.001 makes dir take 1000 seconds to reach 1; AnimByTan turns that into a curve
        // that rises fast and then slows.
        StartCoroutine(DoIt(AnimByTan, 0.001f, false));
    }
    public void PlayAnim(float speed)
    {
        // Divides by 1000 so speed is the rate of the tan argument per second: with speed 2, after
        // 0.5 s the argument is 1, atan gives 45 degrees, and the animation sits at normalized
        // time 0.5.
        StartCoroutine(DoIt(AnimByTan, speed / 1000, false));
    }

    public void HideTextCloud(TextCloud textCloud)
    {
        StartCoroutine(DoIt(textCloud.SetAlpha, 2, true));
    }

    public void ShowTextCloud(TextCloud textCloud, string textID)
    {
        textCloud.SetText(textID);
        StartCoroutine(DoIt(textCloud.SetAlpha, 2, false));
    }

    public void HideEndFrame()
    {
        StartCoroutine(DoIt(SetToHideAlpha, 2, true));
    }

    void SetAlphaCover(float alpha)
    {
        cover.material.SetFloat("_Opacity", alpha);

        // The last DoIt step overshoots (for example 1 - 1.01 = -0.01), so this check hides the
        // cover on the final frame.
        if (alpha <= 0)
            cover.gameObject.SetActive(false);
    }

    void SetToHideAlpha(float alpha)
    {
        foreach (var item in hideEndFrame)
        {
            item.material.SetFloat("_Opacity", alpha);
        }
        if (alpha <= 0)
        {
            foreach (var item in hideEndFrame)
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    void AnimByTan(float dir)
    {
        // Maps dir in 0..1 to 0..1000, then takes the arctangent in degrees over 90. Example:
        // argument 10 gives about 84.3 degrees, a normalized time of about 0.94, so the animation
        // nears its end without reaching it.
        float value = XfromTanY(Mathf.Lerp(0, 1000, dir));
        animator.Play("FrameAnim", -1, value);
    }

    float XfromTanY(float tan)
    {
        return Mathf.InverseLerp(0, 90, Mathf.Atan(tan) * Mathf.Rad2Deg);
    }

    /// <summary>
    /// Calls action once per frame with dir rising from just above 0 past 1 in steps of deltaTime
    /// times speed, or with 1 - dir when revers is set; it lasts about 1 / speed seconds.
    /// </summary>
    IEnumerator DoIt(Action<float> action, float speed, bool revers)
    {
        float dir = 0;

        while (dir <= 1)
        {
            dir += Time.deltaTime * speed;

            if (revers)
                action(1 - dir);
            else
                action(dir);
            yield return null;
        }
    }

    public void SmoothSwitchTextClowd(TextCloud textCloudsOff, TextCloud textCloudsOn, string textID)
    {
        Action onEnd = () =>
        {
            ShowTextCloud(textCloudsOn, textID);
        };
        // Fades the first cloud out over half a second and only then sets the second cloud's text
        // and fades it in.
        StartCoroutine(DoIt(textCloudsOff.SetAlpha, 2, true, onEnd));
    }

    IEnumerator DoIt(Action<float> action, float speed, bool revers, Action onEnd)
    {
        float dir = 0;

        while (dir <= 1)
        {
            dir += Time.deltaTime * speed;

            if (revers)
                action(1 - dir);
            else
                action(dir);

            yield return null;
        }
        onEnd();
    }
}
