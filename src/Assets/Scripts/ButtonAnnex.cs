/*
 * Drives a button's look by swapping image layers on pointer events. Pressing swaps normal for
 * pressed and releasing swaps back, while the highlighted layer is toggled on its own by hover, so
 * it can show over either state. The SetAllColor overloads recolor or fade every layer at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class ButtonAnnex : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public Image highlighted, pressed, normal, icon;
    public Text text;

    private Button button;

    bool onEnterQuiet = false;

    /// <summary>
    /// Starts in the normal state so no pressed or hover layer lingers from the prefab.
    /// </summary>
    private void Awake()
    {
        button = GetComponent<Button>();
        pressed.gameObject.SetActive(false);
        highlighted.gameObject.SetActive(false);
        normal.gameObject.SetActive(true);
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        normal.gameObject.SetActive(false);
        pressed.gameObject.SetActive(true);
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        normal.gameObject.SetActive(true);
        pressed.gameObject.SetActive(false);
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        highlighted.gameObject.SetActive(true);
        // Hover also plays the button-enter sound through SamplePlayer.
        SamplePlayer.Instance.OnButtonEnter();
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        highlighted.gameObject.SetActive(false);
    }

    /// <summary>
    /// Replaces the whole color, alpha included; icon and text are optional and skipped when
    /// unassigned.
    /// </summary>
    public void SetAllColor(Color color)
    {
        highlighted.color = color;
        pressed.color = color;
        normal.color = color;
        if (icon != null)
        {
            icon.color = color;
        }
        if (text != null)
        {
            text.color = color;
        }
    }

    /// <summary>
    /// Keeps each element's RGB and sets only alpha.
    /// </summary>
    public void SetAllColor(float alpha)
    {
        highlighted.color = new Color(highlighted.color.r, highlighted.color.g, highlighted.color.b, alpha);
        pressed.color = new Color(pressed.color.r, pressed.color.g, pressed.color.b, alpha);
        normal.color = new Color(normal.color.r, normal.color.g, normal.color.b, alpha);
        if (icon != null)
        {
        icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, alpha);
        }
        if (text != null)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
        }
    }
}
