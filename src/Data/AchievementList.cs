/*
 * Stores achievement definitions as a serialized list of AchieveProperties inside a
 * ScriptableObject asset, and declares the Types enum of achievement identifiers alongside them.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementList : ScriptableObject
{
    /// <summary>
    /// The values are chained. first is -1, and firstStart is -1 + 11 = 10. Every name from gold
    /// through killNenuphar is 10 above the one before it (gold 20, metal 30, quartz 40), so every
    /// value from firstStart on is a multiple of 10. last is killNenuphar + 1, one past the final
    /// identifier, not another step of 10.
    /// </summary>
    public enum Types
    {
        first = -1, firstStart = first + 11,
        gold = firstStart + 10, metal = gold + 10, quartz = metal + 10, crystals = quartz + 10,
        worker = crystals + 10,
        spendGold = worker + 10, spendMetal = spendGold + 10, spendQuartz = spendMetal + 10,
        maxGold = spendQuartz + 10, maxMetal = maxGold + 10, maxQuartz = maxMetal + 10, maxCrystals = maxQuartz + 10,
        buildings = maxCrystals + 10, metalStore = buildings + 10, quartzStore = metalStore + 10,
        university = quartzStore + 10, houses = university + 10, upHouses = houses + 10, defHouses = upHouses + 10,
        destroyer = defHouses + 10, mineGold = destroyer + 10, mineMetal = mineGold + 10, mineQuartz = mineMetal + 10,
        noMetalStore = mineQuartz + 10, noQuartzStore = noMetalStore + 10, allUniversity = noQuartzStore + 10,
        noHireWorker = allUniversity + 10, expertLife = noHireWorker + 10, noSleep = expertLife + 10,
            bestHouses = noSleep + 10, keenEye = bestHouses + 10, allCoin = keenEye + 10, prattCoin = allCoin + 10,
            evansCoin = prattCoin + 10, loc1 = evansCoin + 10, loc2 = loc1 + 10, loc3 = loc2 + 10, loc4 = loc3 + 10, 
            loc5 = loc4 + 10, toGather = loc5 + 10, loc6 = toGather + 10,
            loc7 = loc6 + 10, loc8 = loc7 + 10, allStars = loc8 + 10, allColStars = allStars + 10,
            allLoc = allColStars + 10, allColLoc = allLoc + 10, locExpert = allColLoc + 10, locColExpert = locExpert + 10,
            lifesaver = locColExpert + 10, fullHP = lifesaver + 10, throughAsteroids = fullHP + 10,
            killNenuphar = throughAsteroids + 10,
        last = killNenuphar + 1
    }

    public List<AchieveProperties> achieves;
}
