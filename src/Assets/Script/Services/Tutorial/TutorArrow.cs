/*
 * ArrowInfo holds an arrow's anchored position, z rotation in degrees and uniform scale, and
 * TutorArrow applies it to its cached RectTransform.
 */
using UnityEngine;

[System.Serializable]
public class ArrowInfo
{
    public Vector2 pos;
    public float angle;
    public float scale = 1;
}

public class TutorArrow : MonoBehaviour
{
    RectTransform rtr;

    /// <summary>
    /// Must run before Show or SetAnchoredPos, which use the cached RectTransform.
    /// </summary>
    public void Initialize()
    {
        rtr = GetComponent<RectTransform>();
    }

    public void Show(ArrowInfo info)
    {
        gameObject.SetActive(true);
        Pos = info.pos;
        Angle = info.angle;
        Scale = info.scale;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    Vector2 Pos { set { rtr.anchoredPosition = value; } }
    float Angle { set { rtr.localEulerAngles = new Vector3(0, 0, value); } }
    float Scale { set { rtr.localScale = new Vector3(value, value, value); } }

    /// <summary>
    /// Moves the arrow only; rotation and scale stay from the last Show.
    /// </summary>
    public void SetAnchoredPos(Vector2 p)
    {
        rtr.anchoredPosition = p;
    }
}
