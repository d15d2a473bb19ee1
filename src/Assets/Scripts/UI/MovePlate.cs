/*
 * Base for panels that slide with a cosine-eased move while fading their CanvasGroup, all driven
 * by the Move coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class MovePlate : MonoBehaviour {
    public CanvasGroup canvasGroup;

    /// <summary>
    /// The move covers 180 degrees at 360 degrees per unscaled second, about 0.5 s. When showing,
    /// alpha stays 0 until halfway and then fades in over the second half; when hiding, it fades
    /// out within the first half. Both callbacks are invoked directly, so neither may be null.
    /// </summary>
    public IEnumerator Move (Vector3 startPos, Vector3 endPos, Action onStartMove, Action onEndMove, bool show) {
        if (canvasGroup == null)
            canvasGroup = GetComponent<CanvasGroup> ();

        onStartMove ();
        Vector3 pStart = startPos;
        Vector3 pEnd = endPos;

        float a = 0;
        float angle = 180;
        float angleSpeed = 360;
        canvasGroup.alpha = show ? 0 : 1;
        while (angle <= 360) {
            a = Mathf.InverseLerp (-1, 1, Mathf.Cos (angle * Mathf.Deg2Rad));
            transform.localPosition = Vector3.Lerp (pStart, pEnd, a);
            angle += angleSpeed * Time.unscaledDeltaTime;
            if (show) {
                if (a >= 0.5f)
                    canvasGroup.alpha = Mathf.InverseLerp (0.5f, 1, a);
            } else
                canvasGroup.alpha = 1 - Mathf.Clamp01 (a * 2);

            yield return null;
        }
        transform.localPosition = pEnd;
        canvasGroup.alpha = show ? 1 : 0;

        onEndMove ();
    }
}
