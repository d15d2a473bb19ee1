/*
 * Shows achievement popups one after another: AddAchieveToShow queues an item and starts the
 * coroutine only when none is running, and each run shows the oldest item, then restarts itself
 * while the queue has more. Initialize must run first to set the instance and create the queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievePost : MonoBehaviour
{
    public static AchievePost instance;
    public AchieveItem achieveItemPrefab;
    public RectTransform conteiner;
    bool alreadyShow;
    List<AchieveValue> items;

    public void Initialize()
    {
        instance = this;
        items = new List<AchieveValue>();
    }

    public void AddAchieveToShow(AchieveValue achieve)
    {
        Debug.Log(achieve.name);
        items.Add(achieve);
        // alreadyShow marks a running coroutine, so a second call only queues.
        if (!alreadyShow)
        {
            alreadyShow = true;
            StartCoroutine(ShowAchieve());
        }
    }

    IEnumerator ShowAchieve()
    {
        AchieveItem ai = Instantiate(achieveItemPrefab);
        ai.SetItem(items[0], true);
        items.Remove(items[0]);
        ai.transform.SetParent(conteiner.transform);
        ai.transform.localScale = Vector3.one;
        ai.SetAlpha(0);
        RectTransform rect = ai.GetComponent<RectTransform>();
        float t = 0;
        float angle = 180;
        float angleSpeed = 180;
        // Slides 500 units right from a start that is half the popup's width left of the
        // container's origin.
        Vector3 startPos = new Vector3(-rect.rect.width/2, 0, 0);
        Vector3 endPos = new Vector3(-rect.rect.width / 2 + 500, 0, 0);
        while (angle <= 360)
        {
            // Cos runs from -1 at 180 to 1 at 360 and InverseLerp maps that to 0 to 1, so 270
            // degrees gives 0.5; at 180 degrees a second the eased slide and fade-in take about a
            // second.
            t = Mathf.InverseLerp(-1, 1, Mathf.Cos(angle * Mathf.Deg2Rad));
            ai.transform.localPosition = Vector3.Lerp(startPos, endPos, t);
            ai.SetAlpha(t);

            angle += angleSpeed * Time.deltaTime;
            yield return null;
        }
        ai.transform.localPosition = endPos;
        ai.SetAlpha(1);

        // Holds three seconds, then fades out over about a second by running the angle back to
        // 180, leaving the position as it is.
        yield return new WaitForSeconds(3);

        while(angle >= 180)
        {
            t = Mathf.InverseLerp(-1, 1, Mathf.Cos(angle * Mathf.Deg2Rad));
            ai.SetAlpha(t);

            angle -= angleSpeed * Time.deltaTime;
            yield return null;
        }

        Destroy(ai.gameObject);

        // Chains the next popup, or clears the flag so the next call starts a new run.
        if (items.Count > 0)
            StartCoroutine(ShowAchieve());
        else
            alreadyShow = false;
    }    
}
