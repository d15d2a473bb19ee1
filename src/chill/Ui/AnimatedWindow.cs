/*
 * Base behaviour for UI windows that move and fade in or out on unscaled time, so the animation
 * still plays while Time.timeScale is 0. ShowAnimation activates the object and starts the Move
 * coroutine. HideAnimation starts Move without activating anything. Move stores the start and end
 * positions and the direction in fields, advances t from 0 to 1, and calls AnimatedFunc once per
 * frame, which reads those fields. Awake sets AnimatedFunc to CustomUpdate and then calls
 * SetupAnimation, where a subclass can pick another curve or other speeds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AnimatedWindow : MonoBehaviour
{
    protected float showAnimSpeed = 3.3f;
    protected float hideAnimSpeed = 3.5f;

    [HideInInspector]
    public CanvasGroup canvasGroup;

    public GameObject blockImage;

    protected System.Action AnimatedFunc;

    /// <summary>
    /// Direction of the latest Move call. A later ShowAnimation overwrites it, so a hide that is
    /// still running can tell that a show has started since.
    /// </summary>
    private bool show;
    private Vector3 pStart, pEnd;
    private float t;

    protected abstract void SetupAnimation();

    public bool blockedButtons { get; private set; }

    private void Awake()
    {
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        AnimatedFunc = CustomUpdate;
        // Runs after the default is assigned, so a subclass can replace AnimatedFunc here.
        SetupAnimation();
    }

    public void BlockButtons()
    {
        blockedButtons = true;
    }

    public void UnblockButtons()
    {
        blockedButtons = false;
    }

    public void ShowAnimation(Vector3 startPos, Vector3 endPos, System.Action OnAnimationEnd = null)
    {
        gameObject.SetActive(true);
        StartCoroutine(Move(startPos, endPos, OnAnimationEnd, true));
    }

    public void HideAnimation(Vector3 startPos, Vector3 endPos, System.Action OnAnimationEnd = null)
    {
        StartCoroutine(Move(startPos, endPos, OnAnimationEnd, false));
    }

    public void SetBlock(bool block)
    {
        if (blockImage != null)
        {
            blockImage.SetActive(block);
        }
    }

    private System.Collections.IEnumerator Move(Vector3 startPos, Vector3 endPos, System.Action OnAnimationEnd, bool show)
    {
        pStart = startPos;
        pEnd = endPos;
        this.show = show;

        transform.localPosition = pStart;
        canvasGroup.alpha = show ? 0 : 1;

        t = 0;

        while (t < 1)
        {
            // Speed is in units of t per second, so at 3.3 a show takes about 1 / 3.3 ≈ 0.3 s.
            t += Time.unscaledDeltaTime*((show)? showAnimSpeed: hideAnimSpeed);
            if (t >= 1f)
            {
                t = 1f;
            }

            AnimatedFunc();

            yield return null;
        }

        if (OnAnimationEnd != null)
        {
            OnAnimationEnd();
        }

        // The parameter is this run's direction and the field is the latest one. The window is
        // deactivated only if no show has begun since this hide started.
        if (!show && !this.show)
        {
            gameObject.SetActive(false);
        }
    }

    protected void CosUpdate()
    {
        // t from 0 to 1 maps to angles 180° to 360°, so the cosine runs from -1 to 1 and
        // InverseLerp turns it into an ease-in-out from 0 to 1. At t = 0.5 the angle is 270°, the
        // cosine is 0 and t1 is 0.5.
        float x = 180f + 180 * t;
        float t1 = Mathf.InverseLerp(-1f, 1, Mathf.Cos(x * Mathf.Deg2Rad));

        transform.localPosition = Vector3.Lerp(pStart, pEnd, t1);

        if (show)
        {
            // On show, alpha stays at the 0 set by Move through the first half of the curve. At t1
            // = 0.75 it reaches 0.5.
            if (t1 >= 0.5f)
            {
                canvasGroup.alpha = Mathf.InverseLerp(0.5f, 1, t1);
            }
        }
        else
        {
            // On hide, the fade finishes in the first half of the curve. At t1 = 0.25 alpha is
            // 0.5.
            canvasGroup.alpha = 1-Mathf.Clamp01(t1 * 2);
        }
    }

    protected void SimpleLinearUpdate()
    {
        transform.localPosition = Vector3.Lerp(pStart, pEnd, t);
        canvasGroup.alpha = (show)? t: 1f - t;
    }

    protected void CustomUpdate()
    {
        // Position reaches the end point early, at t ≈ 1 / 1.32 ≈ 0.76. It then holds there while
        // alpha finishes.
        transform.localPosition = Vector3.Lerp(pStart, pEnd, Mathf.Clamp01(t * 1.32f));

        if (show)
        {
            canvasGroup.alpha = t;
        }
        else
        {
            canvasGroup.alpha = 1 - t*1.3f;
        }
    }

    protected void AlphaUpdateWithScale()
    {
        if (show)
        {
            // On show, scale grows from 0.7 to 1 and is full at t ≈ 0.77. On hide, scale grows
            // from 1 to 1.2 while the window fades.
            transform.localScale = Vector3.one * (0.7f + Mathf.Clamp01(t * 1.3f)*0.3f);
            canvasGroup.alpha = t;
        }
        else
        {
            transform.localScale = Vector3.one * (1f + t * 0.2f);
            canvasGroup.alpha = 1 - t * 1.3f;
        }
    }
}
