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
    }
}
