/*
 * Full-screen fade that ramps a black image's CanvasGroup alpha and the global AudioListener
 * volume in opposite directions over about one second of scaled time. Instance returns an existing
 * Blackout, finds one in the scene, or instantiates the "Blackout" prefab from Resources and keeps
 * it across scene loads. Fading back out destroys the object, so the next Instance call finds or
 * creates a new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Blackout : MonoBehaviour
{
    public Image blackImage;

    static Blackout instance;
    public static Blackout Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Blackout>();
                if (instance == null)
                {
                    instance = Instantiate(Resources.Load("Blackout", typeof(Blackout))) as Blackout;

                    instance.gameObject.SetActive(true);
                    DontDestroyOnLoad(instance);
                }
            }
            return instance;
        }
    }

    public void ShowBlackScreen(bool show, System.Action onEnd)
    {
        if (show)
        {
            StartCoroutine(Show(true, onEnd));
        }
        else
        {
            // The object destroys itself before the caller's callback runs. On both branches,
            // onEnd is invoked directly, so it must not be null.
            StartCoroutine(Show(false, ()=> { Destroy(gameObject); onEnd(); }));
        }

        Cursor.visible = !show;
    }

    private System.Collections.IEnumerator Show(bool show, System.Action onEnd)
    {
        float dir = 0;
        CanvasGroup cg = blackImage.GetComponent<CanvasGroup>();

        // Progress uses scaled Time.deltaTime. The fade takes about one second at normal time
        // scale and does not advance while Time.timeScale is 0.
        while (dir < 1)
        {
            dir += Time.deltaTime;
            
            if (show)
            {
                cg.alpha = dir;
                AudioListener.volume = 1f - dir;
            }
            else
            {
                cg.alpha = 1f - dir;
                AudioListener.volume = dir;
            }

            yield return null;
        }

        onEnd();
    }
}
