/*
 * A battery drop. Once collected, it credits Res and flies its icon on an arc raised 10 units to a
 * hidden battery slot of the scene's Collapse. It then calls ShowBattery and destroys itself, with
 * no floating label.
 */
using System.Collections;
using UnityEngine;

public class DropResourceBattery : DropResource
{
    private Collapse collapse;

    public override void MouseIsEnter()
    {
        collapse = FindObjectOfType<Collapse>();
        pickedUp = true;
        StopAllCoroutines();
        Res.instance.Add(type, amount);
        StartCoroutine(FlyIcon());
    }
    
    protected override IEnumerator FlyIcon()
    {
        GameCompletion.instance.CompletedListener -= StartScaleZero;
        var ps = Instantiate(FlyPSprefab);
        ps.Play();
        ps.transform.position = icon.position;
      
        // Flight and destruction take place only when a Collapse was found at pickup.
        if (collapse != null)
        {
            Vector3 p0 = icon.position;
            Vector3 p2 = Vector3.zero;
            // With no break, the loop keeps the last inactive slot; if every slot is active, the
            // target stays at the world origin.
            foreach (var item in collapse.battery)
            {
                if (item.activeInHierarchy == false)
                    p2 = item.transform.position;
            }
            Vector3 p1 = Vector3.Lerp(p0, p2, 0.5f);


            p1 = new Vector3(p1.x, p1.y + 10f, p1.z);

            float t = 0;
            float speed = 2.37f;

            while (t < 1f)
            {
                t += Time.deltaTime * speed;
                icon.position = Bezier.GetPoint(p0, p1, p2, t);
                ps.transform.position = icon.position;
                yield return null;
            }
            var main = ps.main;
            main.loop = false;
            main.stopAction = ParticleSystemStopAction.Destroy;
            collapse.ShowBattery();
            Destroy(gameObject);
        }
    }
}
