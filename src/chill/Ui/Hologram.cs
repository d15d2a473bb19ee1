/*
 * Build-preview hologram shown while the pointer hovers an object that has not been built. On show
 * it grows in height and then in width, and on hide it shrinks in the reverse order. Start
 * subscribes to OnOutLine hover events and to the start events of any DoSomething, Special or Mine
 * component on the same object. Any of those events sets isBuild, after which hovering shows
 * nothing. The nameplate icon comes from those components, and a later one overwrites an earlier
 * one. Progress fields persist between coroutines, and each new animation first stops the running
 * one with StopAllCoroutines.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Hologram : MonoBehaviour
{
    public GameObject hologramObject;
    public Image nameplateIcon;

    /// <summary>
    /// These progress values are the Lerp factors handed to Scale, but the loops stop them at the
    /// min and max bounds. For width, a factor of 0.1 gives 0.1 + 0.9 × 0.1 = 0.19, and the hide
    /// path ends by applying factor 0, which gives 0.1.
    /// </summary>
    private float curPositionXZ = 0.1f;
    private float minPositionXZ = 0.1f;
    private float maxPositionXZ = 1;

    private float curPositionY = 0.1f;
    private float minPositionY = 0;
    private float maxPositionY = 1f;

    [HideInInspector]
    public bool isBuild = false;

    public float showSpeed;

    public virtual void Start()
    {
        hologramObject.SetActive(false);
        hologramObject.transform.localScale = new Vector3(minPositionXZ, minPositionY, minPositionXZ);

        OnOutLine outLine = GetComponent<OnOutLine>();

        DoSomething doSomething = GetComponent<DoSomething>();
        Special special = GetComponent<Special>();
        Mine mine = GetComponent<Mine>();

        // A mine that is broken or needs no building counts as built, so hovering it shows no
        // hologram.
        if (mine != null)
        {
            if (mine.broken || !mine.needToBuild)
            {
                isBuild = true;
            }
        }

        outLine.onObject += delegate ()
        {
            if (!isBuild)
            {
                StopAllCoroutines();
                StartCoroutine(ShowHolograme(true));
            }
        };

        outLine.outObject += delegate ()
        {
            StopAllCoroutines();
            StartCoroutine(ShowHolograme(false));
        };

        if (doSomething != null)
        {
            doSomething.OnActionStart += delegate ()
            {
                isBuild = true;
                StopAllCoroutines();
                StartCoroutine(ShowHolograme(false));
            };

            // Icon sources are uiPolicy.icon for DoSomething, doIcon for Special and
            // uiPolicy.buildIcon for Mine. When several are present, the last assignment below
            // wins.
            nameplateIcon.sprite = doSomething.uiPolicy.icon;
        }

        if (special != null)
        {
            // ForSpecial unsubscribes itself, so it runs on the first start only.
            special.OnStartWork += ForSpecial;

            nameplateIcon.sprite = special.doIcon;
        }

        if(mine != null)
        {
            if (mine.needToBuild)
            {
                mine.onStartBuild += delegate ()
                {
                    isBuild = true;
                    StopAllCoroutines();
                    StartCoroutine(ShowHolograme(false));
                };
            }
            else
            {
                outLine.onObject += delegate ()
                {

                };

                outLine.outObject += delegate ()
                {

                };
            }

            nameplateIcon.sprite = mine.uiPolicy.buildIcon;
        }
    }

    void ForSpecial()
    {
        isBuild = true;
        StopAllCoroutines();
        StartCoroutine(ShowHolograme(false));
        GetComponent<Special>().OnStartWork -= ForSpecial;
    }

    private IEnumerator ShowHolograme(bool show)
    {
        // XZorY false means the Y axis. Show therefore grows height first, then width, and hide
        // flips the start axis and the sign so it shrinks width first, then height.
        bool XZorY = false;

        float multipler = 1f;

        if (!show)
        {
            XZorY = !XZorY;
            multipler = -1f;
        }

        if (show && !hologramObject.activeInHierarchy)
        {
            hologramObject.SetActive(true);
        }

        

        // Two passes, one per axis. Each frame yields before stepping, so with showSpeed 2 a show
        // moves height from 0.1 to 1 in 0.9 / 2 = 0.45 s, then width takes another 0.45 s.
        for (int i = 0; i < 2; i++)
        {
            while (true)
            {
                yield return null;
                if (XZorY)
                {
                    curPositionXZ += Time.deltaTime * showSpeed * multipler;
                    hologramObject.transform.localScale = Scale(XZorY, curPositionXZ, hologramObject.transform.localScale, minPositionXZ, maxPositionXZ);
                }
                else
                {
                    curPositionY += Time.deltaTime * showSpeed * multipler;
                    hologramObject.transform.localScale = Scale(XZorY, curPositionY, hologramObject.transform.localScale, minPositionY, maxPositionY);
                }

                if (XZorY)
                {
                    // A pass ends at either bound, so an axis already at its end finishes after
                    // one frame.
                    if (curPositionXZ >= maxPositionXZ || curPositionXZ <= minPositionXZ) break;
                }
                else
                {
                    if (curPositionY >= maxPositionY || curPositionY <= minPositionY) break;
                }
            }

            XZorY = !XZorY;
        }

        // The last step can overshoot, so the final scale is set exactly at the end.
        if (show)
        {
            curPositionXZ = maxPositionXZ;
            curPositionY = maxPositionY;

            hologramObject.transform.localScale = Scale(true, curPositionXZ, hologramObject.transform.localScale, minPositionXZ, maxPositionXZ);
            hologramObject.transform.localScale = Scale(false, curPositionY, hologramObject.transform.localScale, minPositionY, maxPositionY);
        }
        else
        {
            curPositionXZ = minPositionXZ;
            curPositionY = minPositionY;

            hologramObject.transform.localScale = Scale(true, 0f, hologramObject.transform.localScale, minPositionXZ, maxPositionXZ);
            hologramObject.transform.localScale = Scale(false, curPositionY, hologramObject.transform.localScale, minPositionY, maxPositionY);

            hologramObject.SetActive(false);
        }
    }

    private Vector3 Scale(bool XZorY, float dir, Vector3 curScale, float min, float max)
    {
        // Lerps only the chosen axes and keeps the other components from the current scale.
        if (XZorY)
        {
            return Vector3.Lerp(new Vector3(min, curScale.y, min), new Vector3(max, curScale.y, max), dir);
        }
        else
        {
            return Vector3.Lerp(new Vector3(curScale.x, min, curScale.z), new Vector3(curScale.x, max, curScale.z), dir);
        }
    }
}
