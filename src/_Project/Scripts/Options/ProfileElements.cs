/*
 * Serializable data kept per player profile: name, mode, options, level progress and achievements,
 * plus the per-achievement asset type and an immutable GameModeSettings bag. Achievement records
 * are matched to AchievementList types by their name string. ProfileAchieve builds one record per
 * list entry in list order, and AchieveVerification rebuilds that array after loading so it
 * follows the current list. AchieveValue.Check marks an achievement earned the first time its
 * amount reaches the requirement.
 */
using System.Collections.Generic;
using UnityEngine;

#region AchieveProperties
[System.Serializable]
public class AchieveProperties : ScriptableObject
{
    public bool isException;
    public bool hideDesc;
    
    public AchievementList.Types type;
    public int requiredAmount;
}
#endregion

#region Game mode settings
// настройки игрового режима
public class GameModeSettings
{
    /// <summary>
    /// Values are fixed by the constructor, whose parameter order differs from the property order,
    /// with timeInfinite last.
    /// </summary>
    public bool noTimer { get; private set; }
    public bool returnAllRes { get; private set; }
    public bool mineInfinite { get; private set; }
    public bool timeInfinite { get; private set; }
    public bool doubleRenta { get; private set; }
    public bool onlyGold { get; private set; }
    public float plusTimePercent { get; private set; }
    public GameModeSettings(bool noTimer, bool returnAllRes, bool mineInfinite, bool doubleRenta, bool onlyGold, float plusTimePercent, bool timeInfinite)
    {
        this.noTimer = noTimer;
        this.returnAllRes = returnAllRes;
        this.mineInfinite = mineInfinite;
        this.doubleRenta = doubleRenta;
        this.onlyGold = onlyGold;
        this.plusTimePercent = plusTimePercent;
        this.timeInfinite = timeInfinite;
    }
}
#endregion

#region Profile
[System.Serializable]
public class Profile
{
    public string name;
    public GameMode mode;
    public ProfileOptions options;
    public ProfileProgress progress;
    public ProfileAchieve achieve;
    /// <summary>
    /// The parameterless constructors let XmlSerializer create these objects; only Profile(string)
    /// fills the sub-objects.
    /// </summary>
    public Profile() { }
    public Profile(string name)
    {
        this.name = name;
        options = new ProfileOptions();
        progress = new ProfileProgress();
        achieve = new ProfileAchieve((AchievementList)Resources.Load("AchievementList", typeof(AchievementList)));
    }
}

[System.Serializable]
public class ProfileAchieve
{
    public AchieveValue[] achieves;
    public List<LevelsOrder.Location> findingCoint = new List<LevelsOrder.Location>();
    /// <summary>
    /// Linear search by type name; returns null when the profile has no record of that type.
    /// </summary>
    public AchieveValue GetAchieve(AchievementList.Types type)
    {
        foreach(var value in achieves)
        {
            if (type.ToString() == value.name)
            {
                return value;
            }
        }
        return null;
    }
    /// <summary>
    /// Clears needToSee on every record, so none is flagged as newly earned.
    /// </summary>
    public void SetLooked()
    {
        foreach(var value in achieves)
        {
            value.needToSee = false;
        }
    }

    public ProfileAchieve() { }
    public ProfileAchieve(AchievementList list)
    {
        achieves = new AchieveValue[list.achieves.Count];
        for (int i = 0; i < achieves.Length; i++)
        {
            achieves[i] = new AchieveValue();
            achieves[i].isException = list.achieves[i].isException;
            achieves[i].isEarned = false;
            achieves[i].amount = 0;
            achieves[i].requiredAmount = list.achieves[i].requiredAmount;
            achieves[i].name = list.achieves[i].type.ToString();
        }
    }
    public void AchieveVerification(AchievementList list)
    {
        AchieveValue[] verified = new AchieveValue[list.achieves.Count];
        List<AchieveValue> existing = new List<AchieveValue>();
        // Candidates are saved records whose name equals the ToString of some Types value from -1
        // to 540.
        for (int i = 0; i < achieves.Length; i++)
        {
            if (AchiveExist(achieves[i]))
            {
                existing.Add(achieves[i]);
            } 
        }
        // The result has one slot per current list entry in list order: a saved record with the
        // same name is reused with its progress, any other slot gets a fresh unearned record, and
        // saved records without a matching entry are dropped.
        for(int i = 0; i < verified.Length; i++)
        {
            bool create = true;
            foreach(var value in existing)
            {
                if (value.name == list.achieves[i].type.ToString())
                {
                    verified[i] = value;
                    create = false;
                    break;
                }
            }
            if(create == true)
            {
                verified[i] = new AchieveValue();
                verified[i].isException = list.achieves[i].isException;
                verified[i].isEarned = false;
                verified[i].amount = 0;
                verified[i].requiredAmount = list.achieves[i].requiredAmount;
                verified[i].name = list.achieves[i].type.ToString();
            }
        }
        achieves = verified;
    }

    private bool AchiveExist(AchieveValue achieveValue)
    {
        string achieveName = achieveValue.name;
        AchievementList.Types type;
        for (int i = -1; i < 541; i++) //541 - кол-во достижений в перечислении
        {
            type = (AchievementList.Types)i;
            if (achieveName == type.ToString())
            {
                return true;
            }
        }
        return false;
    }
}

[System.Serializable]
public class AchieveValue
{
    public bool needToSee;

    public bool isException;
    public bool hideDesc;
    
    public int requiredAmount;
    public int amount;
    public bool isEarned;
    public string name = "";

    /// <summary>
    /// Returns true only on the call where amount first reaches requiredAmount; with requiredAmount
    /// 5, amount 5 marks it earned and to be seen, and later calls return false.
    /// </summary>
    public bool Check()
    {
        if(amount >= requiredAmount)
        {
            if(isEarned)
            {
                return false;
            }
            isEarned = true;
            needToSee = true;
            return true;
        }
        return false;
    }
}
#endregion
