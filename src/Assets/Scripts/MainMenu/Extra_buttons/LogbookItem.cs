/*
 * Fills one logbook card. When show is true it uses the given sprite, name and description.
 * Otherwise it hides the image and shows placeholder texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogbookItem : MonoBehaviour
{
    public Text nameObject;
    public Text description;
    public Image image;

    public void Initialize(Sprite sprite, string name, string desc, bool show)
    {
        if (show)
        {
            image.sprite = sprite;
            nameObject.text = name;
            description.text = desc;
        }
        else
        {
            image.gameObject.SetActive(false);
            nameObject.text = Loc.GetText("UNKNOWN_NAME");
            description.text = Loc.GetTextFormat("UNKNOWN_DESC");
        }
    }
}
