/*
 * Drives one slot of the player list. Hover highlight and selection act only when the slot shows
 * an existing profile, that is, when existPlayrBG is active. Selecting sets profileList.active to
 * nPlayer and asks playerPanel to redraw. nPlayer has to match the slot's index in
 * ChangePlayer.playerList, because BuildPlayerList highlights by list position.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerItem : MonoBehaviour
{
    public Text playerName;
    public GameObject selectBG;
    public GameObject overSelectBG;

    public ChangePlayer playerPanel;

    public Button createButton;
    public Button deleteButton;

    public GameObject existPlayrBG;
    public int nPlayer;

    public void SetOverSelect(bool active)
    {
        if(existPlayrBG.activeInHierarchy && Persistent.profileList.active != nPlayer)
            overSelectBG.SetActive(active);
    }

    public void SetExistPlayerBG(bool active)
    {
        existPlayrBG.SetActive(active);
    }

    public void SetActivePlayer()
    {
        if(existPlayrBG.activeInHierarchy)
        {
            Persistent.profileList.active = nPlayer;
            playerPanel.BuildPlayerList();
            overSelectBG.SetActive(false);
        }
    }
}
