/*
 * Shows ship decorations based on player progress. ShowNecessary first hides every object in every
 * StuffProperty group. When a profile exists, it then re-enables each group whose levelAppearance
 * is at most the level progress: with progress 3, groups set to 0–3 appear and a group set to 4
 * stays hidden. With no profile everything stays hidden. ShowAll toggles the two root objects
 * without touching the groups.
 */
using UnityEngine;

public class ShipSituation : MonoBehaviour
{
    public static ShipSituation instance;
    public GameObject ship;
    public GameObject stuff;

    [System.Serializable] public class StuffProperty
    {
        public int levelAppearance;
        public GameObject[] stuff;
    }
    public StuffProperty[] stuffArray;

    public void Initialize()
    {
        instance = this;
        ShowNecessary();
    }
    
    public void ShowAll(bool show)
    {
        ship.SetActive(show);
        stuff.SetActive(show);
    }

    public void ShowNecessary()
    {
        foreach(var prop in stuffArray)
        {
            foreach(var go in prop.stuff)
            {
                go.SetActive(false);
            }
        }

        if (Persistent.Instance.noProfile)
            return;

        int lvlsProgress = Persistent.activeProfile.progress.GetLevelsProgress();
        foreach(var prop in stuffArray)
        {
            if(prop.levelAppearance <= lvlsProgress)
            {
                foreach (var go in prop.stuff)
                {
                    go.SetActive(true);
                }
            }
        }
    }
}
