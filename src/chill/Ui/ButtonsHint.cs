/*
 * Text hint panel that can be shown with new text, shown as it is, hidden, or retitled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonsHint : MonoBehaviour
{
    public Text text;

    public void Show(string hint)
    {
        text.text = hint;
        gameObject.SetActive(true);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Changes the text without touching visibility.
    /// </summary>
    public void SetHint(string hint)
    {
        text.text = hint;
    }
}
