/*
 * A flying target that reports clicks to the laser gun and, when killed, fades out, drifts
 * forward, sinks and tilts, then destroys itself.
 */
using System.Collections;
using UnityEngine;

public class FlyingNenuphar : MonoBehaviour 
{
    float opacity = 1;

    public Renderer rend;

    [HideInInspector]
    public LaserGun laser;
    Material material;

    void OnMouseDown()
    {
        laser.OnObjectClick(gameObject);
    }

    public void Dying(Vector3 vector, float speed)
    {
        material = rend.materials[0];
        StartCoroutine(Die(vector, speed));
    }

    /// <summary>
    /// The collider is turned off first so a dying lily can't be clicked again. Opacity falls by
    /// one per second, so death lasts about a second; the sink rate grows as opacity falls, e.g. at
    /// opacity 0.5 it sinks speed units per second, and the roll eases from 0 to 25 degrees.
    /// </summary>
    IEnumerator Die(Vector3 vector, float speed)
    {
        GetComponent<BoxCollider>().enabled = false;

        while (opacity > 0)
        {
            yield return null;

            opacity -= Time.deltaTime;
            material.SetFloat("_Opacity", opacity);

            transform.position += Vector3.forward * speed * Time.deltaTime;
            transform.position += new Vector3(0, -2 * (1 - opacity), 0) * speed * Time.deltaTime;

            transform.rotation = Quaternion.Lerp(Quaternion.Euler(new Vector3(0, 90, 0)), Quaternion.Euler(new Vector3(0, 90, 25)), 1 - opacity);
        }

        Destroy(gameObject);
    }
}
