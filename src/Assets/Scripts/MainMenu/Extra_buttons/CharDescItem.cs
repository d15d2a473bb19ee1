/*
 * Fills one character entry: the real name and description once the player's level reaches
 * meetingLVL (for example, meetingLVL 3 with level 3 reveals it). Otherwise the portrait is hidden
 * and placeholder texts are shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharDescItem : MonoBehaviour
{
    public string nameID;
    public string descID;
    public Text nameChar;
    public Text desc;
    public Image characters;
    public int meetingLVL;

    public void Setup(int currentLevel)
    {
        if (meetingLVL <= currentLevel)
        {
            nameChar.text = Loc.GetText(nameID);
            desc.text = Loc.GetText(descID);
        }
        else
        {
            characters.gameObject.SetActive(false);
            nameChar.text = Loc.GetText("UNKNOWN_NAME");
            desc.text = Loc.GetTextFormat("UNKNOWN_DESC");
        }
    }
}
