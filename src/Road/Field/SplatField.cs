/*
 * Describes a rectangle in the XZ plane centred at the position plus offset. Inside tests against
 * a box 1 unit tall. NormalizedPos maps the rectangle to 0..1 from its minimum corner: with centre
 * (0,0,0) and size (10,20), point (5,0,-10) gives (1,0). Points outside give values outside 0..1.
 */
using UnityEngine;

public class SplatField : MonoBehaviour
{
    [Range(1, 50)]
    public float brushSize;
    [Range(0, 1)]
    public float opacity;
    [Range(0, 1)]
    public float targetStrength;

    public Vector2 offset;
    public Vector2 size;

    public bool useRaycast;

    Vector3 Center {
        get {
            return transform.position + new Vector3(offset.x, 0, offset.y);
        }
    }

    public bool Inside (Vector3 point)
    {
        Bounds b = new Bounds(Center, new Vector3(size.x, 1, size.y));
        return b.Contains(point);
    }

    public Vector2 NormalizedPos(Vector3 point)
    {
        float dx = point.x - (Center.x - size.x * 0.5f);
        float dz = point.z - (Center.z - size.y * 0.5f);

        float x = dx / size.x;
        float z = dz / size.y;

        return new Vector2(x, z);
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(Center, new Vector3(size.x, 1, size.y));
    }
}
