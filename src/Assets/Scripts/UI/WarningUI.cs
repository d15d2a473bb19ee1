/*
 * Shows a warning by setting its text and activating its own GameObject; Hide deactivates it
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarningUI : MonoBehaviour
{
    public Text warningText;

    /// <summary>
    /// The two fixed warnings take their text from localization keys through Loc.
    /// </summary>
    public void ShowNoWay()   { Show(Loc.GetText("NO_WAY"));   }

    public void ShowNoTotem() { Show(Loc.GetText("NO_TOTEM")); }
    
    public void Show(string text)
    {
        warningText.text = text;
        gameObject.SetActive(true);
    }

    public void Hide()        { gameObject.SetActive(false);   }
}
