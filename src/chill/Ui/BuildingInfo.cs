/*
 * Panel showing a building's localized name and description plus its icon, with optional house
 * indicators for upgrade and defence. Setup passes the name and description keys through
 * Loc.GetText. Show reveals only title, description and icon. The house backgrounds appear only
 * through ShowHouseInfo, and Hide turns all of these off.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingInfo : MonoBehaviour
{
    public Text title, description;
    public Image icon;
    public GameObject upgradeBg, defenceBg, upgradeIcon, defenceIcon, needDefenceScroll;

    public void SetBuildingName(string name)
    {
        title.text = name;
    }

    public void SetBuildingDescription(string desc)
    {
        description.text = desc;
    }

    public void SetBuildingIcon(Sprite sprite)
    {
        icon.sprite = sprite;
    }

    public void Setup(BuildInfo info)
    {
        SetBuildingName(Loc.GetText(info.name));
        SetBuildingDescription(Loc.GetText(info.description));
        SetBuildingIcon(info.icon);
    }

    public void Show()
    {
        title.gameObject.SetActive(true);
        description.gameObject.SetActive(true);
        icon.gameObject.SetActive(true);
    }

    public void Hide()
    {
        title.gameObject.SetActive(false);
        description.gameObject.SetActive(false);
        icon.gameObject.SetActive(false);
        // Hide also clears the house elements, so a later Show for another building reveals only
        // title, description and icon.
        upgradeBg.SetActive(false);
        defenceBg.SetActive(false);
        needDefenceScroll.SetActive(false);
    }

    public void ShowHouseInfo(bool withUpgrade, bool withDefence, bool needDefens)
    {
        // Backgrounds are always turned on here; the flags decide only the icons and the scroll.
        upgradeBg.SetActive(true);
        defenceBg.SetActive(true);
        upgradeIcon.SetActive(withUpgrade);
        defenceIcon.SetActive(withDefence);
        needDefenceScroll.SetActive(needDefens);
    }
}
