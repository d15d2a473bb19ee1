/*
 * Shows progress either through a Filled image's fillAmount or, for other image types, by resizing
 * the filler's rect along one axis relative to the full size captured once at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    public Image filler;

    public bool vertical;

    public Vector2 size;

    private bool initialized;

    private void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        if (!initialized)
        {
            // Only the first call records the size, so size stays the full-bar size. SetFillAmount
            // also calls Initialize in case it runs before Awake.
            size = filler.rectTransform.sizeDelta;
            initialized = true;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetFillAmount(float fillAmount)
    {
        if (filler.type == Image.Type.Filled)
        {
            filler.fillAmount = fillAmount;
        }
        else
        {
            Initialize();

            if (vertical)
            {
                // With size.y 200, a fill of 0.5 gives a height of 100, and the width is left as
                // it is.
                filler.rectTransform.sizeDelta = new Vector2(filler.rectTransform.sizeDelta.x, fillAmount * size.y);
            }
            else
            {
                filler.rectTransform.sizeDelta = new Vector2(fillAmount * size.x, filler.rectTransform.sizeDelta.y);
            }
        }
    }
}
