/*
 * A progress indicator with a fill image, an icon and a cancel button. Show activates it with
 * either the given sprite or defaultSprite, and Hide also hides the cancel button.
 */
using UnityEngine;
using UnityEngine.UI;

public class Process : MonoBehaviour
{
    public Image filler;
    public Image icon;
    public UIButton cancel;

    public Sprite defaultSprite;

    public void Hide()
    {
        cancel.Hide();
        gameObject.SetActive(false);
    }

    public void Show(Sprite sprite)
    {
        icon.sprite = sprite;

        gameObject.SetActive(true);
    }

    public void Show()
    {
        icon.sprite = defaultSprite;

        gameObject.SetActive(true);
    }

    public void SetFillAmount(float fillAmount)
    {
        filler.fillAmount = fillAmount;
    }

    public void SetIcon(Sprite sprite)
    {
        icon.sprite = sprite; 
    }

    public void ShowCancel()
    {
        cancel.Show();
    }

    public void HideCancel()
    {
        cancel.Hide();
    }
}
