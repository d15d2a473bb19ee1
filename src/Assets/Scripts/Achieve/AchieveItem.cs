/*
 * Fills one achievement row from an AchieveValue using localized text, and can fade all of its
 * graphics together.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchieveItem : MonoBehaviour
{

    public Image BG;
    public Text achieveName, description;
    public Image token, glow;

    public void SetItem(AchieveValue achieve)
    {
        // Keys are the achievement name plus "_NAME" or "_DESC"; the description is formatted with
        // requiredAmount.
        achieveName.text = Loc.GetText(achieve.name + "_NAME");
         description.text = Loc.GetTextFormat(achieve.name + "_DESC", achieve.requiredAmount);
        token.gameObject.SetActive(achieve.isEarned);
        glow.gameObject.SetActive(achieve.needToSee);
    }

    /// <summary>
    /// Same as the one-argument SetItem, but the caller's flag replaces the needToSee glow state.
    /// </summary>
    public void SetItem(AchieveValue achieve, bool glowOn)
    {
        SetItem(achieve);
        glow.gameObject.SetActive(glowOn);
    }

    /// <summary>
    /// Only alpha changes; each graphic keeps its RGB.
    /// </summary>
    public void SetAlpha (float Alpha)
    {
        BG.color = new Color(BG.color.r, BG.color.g, BG.color.b, Alpha);
        achieveName.color = new Color(achieveName.color.r, achieveName.color.g, achieveName.color.b, Alpha);
        description.color = new Color(description.color.r, description.color.g, description.color.b, Alpha);
        token.color = new Color(token.color.r, token.color.g, token.color.b, Alpha);
        glow.color = new Color(glow.color.r, glow.color.g, glow.color.b, Alpha);
    }
}
