/*
 * Moves a spawned asteroid. After delay seconds it travels each frame while tumbling around a
 * random axis, and once it leaves the field (z below 0, or y below 0 or above 160) it is removed
 * from the spawner's list and destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Asteroid : MonoBehaviour
{
    public Vector3 direction;
    public float speed;
    public AsteroidCreate ac;

    public float damage;
    public void StartMove(Gui gui, AsteroidCreate ac, float delay, Vector3 dir, float speed) {
        this.ac = ac;
        StartCoroutine (Move(delay, dir, speed));
        direction = dir;
        this.speed = speed;
    }

    public IEnumerator Move(float delay, Vector3 dir, float speed) {

        // The integer Range gives a start angle and spin rate from 0 to 359 degrees.
        float angle = Random.Range(0, 360);
        Vector3 axis = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        axis = axis.normalized;
        float angleSpeed = Random.Range(0, 360);


        do {
            yield return null;
            // While spawning is on it follows dir. Once spawning is off, x becomes -3 and it
            // drifts sideways while keeping dir's y and z. The delay counts down in both cases.
            if (ac.spawn)
            {
                delay -= Time.deltaTime;
                if (delay <= 0)
                {
                    transform.position += dir * speed * Time.deltaTime;
                    angle += angleSpeed * Time.deltaTime;
                    transform.rotation = Quaternion.AngleAxis(angle, axis);
                }

            }
            else
            {
                delay -= Time.deltaTime;
                if (delay <= 0)
                {
                    transform.position += new Vector3(-3, dir.y, dir.z) * speed * Time.deltaTime;
                    angle += angleSpeed * Time.deltaTime;
                    transform.rotation = Quaternion.AngleAxis(angle, axis);
                }
            }

        } while (!(transform.position.z < 0) && !(transform.position.y < 0) && !(transform.position.y > 160));

        ac.asteroidOnField.Remove(gameObject);
        Destroy(gameObject);
    }
}
