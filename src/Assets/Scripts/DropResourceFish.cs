/*
 * A fish drop. Once collected, it credits Res, counts one toward the getFish task and flies its
 * icon to the task panel, shrinking to 0.3 scale on the way; no label is shown.
 */
using System.Collections;
using UnityEngine;


public class DropResourceFish : DropResource
{
    public override void MouseIsEnter()
    {
        pickedUp = true;
        StopAllCoroutines();
        Res.instance.Add(type, amount);
        StartCoroutine(FlyIcon());
    }

    protected override IEnumerator FlyIcon()
    {
        GameCompletion.instance.CompletedListener -= StartScaleZero;

        TaskService.Add(Task.getFish, 1);

        Vector3 p0 = icon.position;
        // The target is the task panel's position turned into a point by GetPointCanvasElement.
        Vector3 p2 = Gui.instance.GetPointCanvasElement(Gui.instance.taskPanel.transform.position, 1f);
        Vector3 p1 = Vector3.Lerp(transform.position, p2, 0.5f);
     
        Vector3 s0 = transform.lossyScale;
        Vector3 s1 = Vector3.one/2;
        Vector3 s2 = new Vector3(0.3f, 0.3f, 0.3f);

        float t = 0;
        // At 3.37 per second the flight takes about 0.3 seconds.
        float speed = 3.37f;

        ParticleSystem ps = Instantiate(FlyPSprefab);
        ps.Play();
        ps.transform.position = icon.position;

        while (t < 1f)
        {
            t += Time.deltaTime * speed;
            icon.position = Bezier.GetPoint(p0, p1, p2, t);
            transform.localScale = Bezier.GetPoint(s0, s1, s2, t);
            ps.transform.position = icon.position;
            yield return null;
        }
        var main = ps.main;
        main.loop = false;
        main.stopAction = ParticleSystemStopAction.Destroy;
        Destroy(gameObject);
    }
}
