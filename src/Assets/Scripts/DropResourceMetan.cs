/*
 * A methane drop. Once collected, it credits Res and flies its icon on an arc raised 10 units to
 * the scene object named BrokenShip. It then destroys itself, with no floating label.
 */
using System.Collections;
using UnityEngine;

public class DropResourceMetan : DropResource
{
    private GameObject BrokenShip;
    public override void MouseIsEnter()
    {
        // Looked up by name at pickup; if it is not found, FlyIcon neither moves nor destroys the
        // drop.
        BrokenShip = GameObject.Find("BrokenShip");
        pickedUp = true;
        StopAllCoroutines();
        Res.instance.Add(type, amount);
        StartCoroutine(FlyIcon());
    }
    
    protected override IEnumerator FlyIcon()
    {
        ParticleSystem ps = Instantiate(FlyPSprefab);
        GameCompletion.instance.CompletedListener -= StartScaleZero;
        ps.Play();
        ps.transform.position = icon.position;
      
        if (BrokenShip != null)
        {
            Vector3 p0 = icon.position;
            Vector3 p2 = BrokenShip.transform.position;
            Vector3 p1 = Vector3.Lerp(p0, p2, 0.5f);


            p1 = new Vector3(p1.x, p1.y + 10f, p1.z);

            float t = 0;
            // At speed 2 the flight takes half a second.
            float speed = 2f;
            ps.transform.position = icon.position;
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
            Destroy(gameObject);
        }
    }
}
