/*
 * Switches the main HUD panel between its generic, progress and mine sprites. Only
 * ToNormalModeWithPart also shows the extra part object; every other mode hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainPanel : MonoBehaviour {

    public Sprite generic, mine, progress;
    public Image main;
    public GameObject part;

    public void ToNormalMode () {
        main.sprite = generic;
        part.SetActive (false);
    }

    public void ToNormalModeWithPart () {
        main.sprite = generic;
        part.SetActive (true);
    }

    public void ToProgressMode () {
        main.sprite = progress;
        part.SetActive (false);
    }

    public void ToMineMode () {
        main.sprite = mine;
        part.SetActive (false);
    }
}
