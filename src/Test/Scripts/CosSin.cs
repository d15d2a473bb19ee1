/*
 * Moves the object around the unit circle in XZ, keeping Y; the angle in degrees drops by Speed
 * per second and wraps within 0..360.
 */
using UnityEngine;

public class CosSin : MonoBehaviour
{
    public float corner;
    public float Speed;

    void Update()
    {
        if (corner >= 360)
            corner = 0;
        if (corner <= 0)
            corner = 360;

        corner -= Speed * Time.deltaTime;

        transform.position = new Vector3(Mathf.Cos(corner / 180 * Mathf.PI), transform.position.y, Mathf.Sin(corner / 180 * Mathf.PI));
    }
}
