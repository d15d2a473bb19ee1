/*
 * Keeps a horizontal facing vector and turns the transform toward it. SmoothRotation blends an aim
 * direction into that vector, and LookToPlayer snaps the transform to world +x.
 */
using UnityEngine;

public class Rotation
{
    Transform tr;

    private Vector3 dir;
    public Vector3 Dir
    {
        get => dir;
        set
        {
            dir = value;
        }
    }

    public Rotation(Transform tr)
    {
        this.tr = tr;
        // Converting from Vector2 gives (0,-1,0), whose x and z are zero, so the first blend
        // follows aim alone.
        dir = -Vector2.up;
    }

    public void ReverseDir()
    {
        dir = -dir;
    }

    /// <summary>
    /// Установить направление спереди агента в направлении aimDir
    /// </summary>
    public void SmoothRotation(Vector3 aimDir, float ks, float  dt)
    {
        Vector2 cur = new Vector2(dir.x, dir.z);
        Vector2 aim = new Vector2(aimDir.x, aimDir.z);
        float k = 1;
        float angle = Vector2.Angle(cur, aim);

        // Turns faster on sharp turns: at 115° the factor is 1 + 65/130 = 1.5, and at 180° it is
        // 2.
        if(angle > 50f)
            k = 1f + (angle-50)/130;
        

        // aim is not normalized, so its length also scales the turn rate.
        cur += aim * 3 * ks * k * dt;
        cur.Normalize();

        dir = new Vector3(cur.x, 0, cur.y);
        Quaternion newRotation = Quaternion.LookRotation(dir);        

        tr.rotation = newRotation;
        tr.rotation.SetLookRotation(dir);
    }

    public void Apply()
    {
    }

    /// <summary>
    /// Повернуть спереди агента к игроку
    /// </summary>
    public void LookToPlayer()
    {
        tr.rotation = Quaternion.LookRotation(Vector3.right);
    }

    private void SetY(float anglRad)
    {
        var rot = tr.rotation;
        rot.eulerAngles = new Vector3(rot.eulerAngles.x, anglRad * Mathf.Rad2Deg, 0f);
        tr.rotation = rot;
    }
}
