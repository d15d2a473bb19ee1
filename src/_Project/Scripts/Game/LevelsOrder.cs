/*
 * Maps level numbers 1 to 66 onto locations through inclusive ranges built once in the static
 * constructor. GetLocationByLevel scans the ranges, so level 20 falls in 20 to 27 and gives
 * sheckley, and it throws for any level outside them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
// Определяет порядок локаций. Написано на 66 уровней. Если уровней станет больше, уже забыв как это работает, то будут ошибки.
public static class LevelsOrder
{
    public const int MaxLevel = 66;
    public enum Location
    {
        /// <summary>
        /// first and last are bounds around the real locations and have no level range, so
        /// GetLevelsRange throws for them.
        /// </summary>
        first = -1,

        earth = 0,
        clark,
        yefremov,
        sheckley,
        asimov,
        wells,
        WhereIsPratt,
        WhereIsEvans,

        last
    }

    /// <summary>
    /// Equals the value of WhereIsEvans, the last location with levels.
    /// </summary>
    public const int MaxLocation = 7;

    private static readonly Dictionary<Location, Vector2Int> locRanges;
    static LevelsOrder()
    {
        var locR = new Dictionary<Location, Vector2Int>();
        locR.Add(Location.earth, new Vector2Int(1, 7));
        locR.Add(Location.clark, new Vector2Int(8, 12));
        locR.Add(Location.yefremov, new Vector2Int(13, 19));
        locR.Add(Location.sheckley, new Vector2Int(20, 27));
        locR.Add(Location.asimov, new Vector2Int(28, 43));
        locR.Add(Location.wells, new Vector2Int(44, 51));
        locR.Add(Location.WhereIsPratt, new Vector2Int(52, 59));
        locR.Add(Location.WhereIsEvans, new Vector2Int(60, MaxLevel));
        locRanges = locR;

    }

    public static Location GetLocationByLevel(int level)
    {
        foreach (var pair in locRanges)
        {
            var range = pair.Value;
            if (level >= range.x && level <= range.y)
            {
                return pair.Key;
            }
        }
        throw new Exception(String.Format("level {0} is outside of location ranges", level));
    }

    public static Vector2Int GetLevelsRange(Location location)
    {
        return locRanges[location];
    }
}
