/*
 * Runs a scripted ship sequence paced by dialogue stage 1: each dialogue line raises cutStage, and
 * PlayCutScene waits on it between phases. The ship flies to the point under the screen centre,
 * then an asteroid flies into it and the ship shakes. At the last stage the ship flies off to y 60
 * and z 90. All ship motion goes through ShipMoving's newPos and Movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CutScene : MonoBehaviour
{

    public Gui gui;

    public ShipMoving ship;

    public GameObject asteroid;

    /// <summary>
    /// Raised only by dialogue events; active -1 jumps straight to 3, so all remaining waits pass.
    /// </summary>
    public int cutStage;
    void OnChangeDialog(int stage, int active) {
        if (stage == 1) {
            if (active == 0) {
                cutStage = 1;
                StartCoroutine(PlayCutScene());
            }
            if (active == 1)
                cutStage = 2;
            if (active == 2)
                cutStage = 3;

            if (active == -1)
                cutStage = 3;
        }
    }

    void Start()
    {
        Gui.instance.dialogues.OnChangeDialog += OnChangeDialog;
    }

    IEnumerator PlayCutScene() {

        RaycastHit hit;
        // The target is wherever the ray through the screen centre hits the given layer mask.
        Physics.Raycast(Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height / 2)), out hit, Mathf.Infinity, 1024);
        Vector3 endPos = hit.point;
        Vector3 startPos = ship.transform.position;

        float lerpPos = 0;

        do {
            yield return null;
        }
        while (cutStage < 1);


        // lerpPos grows by 1 per second. The loop ends only when the ship's actual position equals
        // endPos, so it depends on Movement reaching newPos.
        do {
            yield return null;
            ship.newPos  = Vector3.Lerp(startPos, endPos, lerpPos);
            lerpPos += Time.deltaTime;

            ship.Movement();
        }
        while (ship.transform.position != endPos);

        do
        {
            yield return null;
        }
        while (cutStage < 2);



        Vector3 astereroidPos = asteroid.transform.position;

        float dir = 0;

        // The asteroid lerps toward the ship's current position over one second, and is destroyed
        // and set to null on arrival.
        do
        {
            dir += Time.deltaTime;

            yield return null;
            if (asteroid != null)
            {
                asteroid.transform.position = Vector3.Lerp(astereroidPos, ship.transform.position, dir);

                if (asteroid.transform.position == ship.transform.position)
                {
                    Destroy(asteroid);
                    asteroid = null;
                    break;
                }
            }
        }
        while (asteroid != null);

        // The shake uses a cosine offset whose amplitude falls 1 per second while the angle
        // advances 1000 degrees per second. newPos gets half the offset that is applied to the
        // transform.
        float degree = 0;
        float multipler = 1f;
        float speed = 1000f;

        Vector3 p = ship.transform.position;

        ship.speed = 0;
        while (multipler>0)
        {
            yield return null;
            if (multipler <= 0)
                multipler = 0;

            ship.Movement();
            ship.newPos = new Vector3(p.x, p.y + Mathf.Cos(degree / 180 * Mathf.PI) * multipler*0.5f, p.z);
            ship.transform.position = new Vector3(p.x, p.y + Mathf.Cos(degree / 180 * Mathf.PI) * multipler, p.z);
            degree += speed * Time.deltaTime;
            multipler -= Time.deltaTime;
        }

        do {
            yield return null;
        } while (cutStage < 3);

        // Keeps the current x. The lerp spans 4 seconds and the loop ends only on exact arrival.
        endPos = new Vector3(ship.newPos.x,60,90);
        startPos = ship.transform.position;

        lerpPos = 0;

        ship.speed = 4;
        while (true)
        {
            ship.Movement();
            ship.newPos = Vector3.Lerp(startPos, endPos, lerpPos);
            lerpPos += Time.deltaTime/4;


            if (lerpPos >1)
                lerpPos = 1;

            if (ship.transform.position == endPos)
                break;

            yield return null;
        }
        Debug.Log("This is th end");

    }

}
