/*
 * Limits UI raycast hits on this RectTransform to the shape of its 2D collider, so clicks outside
 * the collider pass through.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform),typeof(Collider2D))]
public class Collider2DRaycastFilter : MonoBehaviour, ICanvasRaycastFilter
{
    private Collider2D myCollider;
    private RectTransform rectTransform;

    private void Awake()
    {
        myCollider = GetComponent<Collider2D>();
        rectTransform = GetComponent<RectTransform>();
    }

    public bool IsRaycastLocationValid(Vector2 screenPos, Camera eventCamera)
    {
        Vector3 worldPos = Vector3.zero;
        // The screen point is projected onto the rectangle's plane. If it misses the plane, the
        // hit is rejected. Otherwise the collider tests the world point.
        bool hit = RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, screenPos, eventCamera, out worldPos);

        if (hit)
        {
            hit = myCollider.OverlapPoint(worldPos);
        }
        return hit;
    }
}
