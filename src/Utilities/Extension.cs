/*
 * Provides static helpers and extension methods: vector and colour conversions, a 2D side test,
 * child sorting, linear membership tests, resource-list shortcuts that defer to Res.instance, bulk
 * activation of GameObjects, and lookups of animation clips and event times by name.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public static class Extension
{
    /// <summary>
    /// Returns 1 if v2 vector is on left from v1, -1 if right;
    /// </summary>
    public static int GetSign(Vector3 v1, Vector3 v2)
    {
        // Takes the sign of the y component of the cross product. Example: v1 = (1,0,0) and v2 =
        // (0,0,1) give 1·1 − 0·0 = 1, so the result is 1. Parallel vectors give 0, which is not
        // greater than 0, so the result is -1.
        return v1.x * v2.z - v1.z * v2.x > 0f ? 1 : -1;
    }

    public static Vector2 ToV2(this Vector3 v)
    {
        return new Vector2(v.x, v.z);
    }

    public static Color WithAlpha(this Color c, float alpha)
    {
        return new Color(c.r, c.g, c.b, alpha);
    }

    public static Vector3 WithY(this Vector3 v, float y)
    {
        return new Vector3(v.x, y, v.z);
    }

    public static void SortChildren(this GameObject gameObject)
    {
        // Active objects come first, then objects sorted by name. Descendants at every depth are
        // included, and the root itself is filtered out. The query is lazy, so Count and ElementAt
        // run it again on every pass of the loop.
        var children = gameObject.GetComponentsInChildren<Transform>(true).OrderByDescending(child => child.gameObject.activeInHierarchy).ThenBy(child => child.name).Where(child => child != gameObject.transform);

        for (int i = 0; i < children.Count(); i++)
            children.ElementAt(i).SetSiblingIndex(i);
    }

    public static bool InArray(this string text, string[] inArray)
    {
        for (int i = 0; i < inArray.Length; i++)
            if (inArray[i] == text)
                return true;

        return false;
    }

    public static bool Contain(this int[] array, int value)
    {
        for (int i = 0; i < array.Length; i++)
            if (array[i] == value)
                return true;

        return false;
    }

    public static int Amount(this List<ResItem> list)
    {
        int amount = 0;

        foreach (ResItem res in list)
            amount += res.amount;

        return amount;
    }

    public static bool Have(this List<ResItem> list)
    {
        return Res.instance.Have(list);
    }

    /// <summary>
    /// Each entry is checked against Res on its own, so two entries of the same type are not added
    /// together before the check.
    /// </summary>
    public static List<ResItem> Lacked(this List<ResItem> list)
    {
        List<ResItem> lacked = new List<ResItem>();

        foreach (ResItem res in list)
        {
            if (!Res.instance.Have(res.type, res.amount))
                lacked.Add(res);
        }

        return lacked;
    }

    public static void Spend(this List<ResItem> list)
    {
        Res.instance.Spend(list);
    }

    public static void ActivateAll(this List<GameObject> list)
    {
        foreach (GameObject go in list)
            go.SetActive(true);
    }

    public static void DeactivateAll(this List<GameObject> list)
    {
        foreach (GameObject go in list)
            go.SetActive(false);
    }

    public static AnimationClip GetClip(this Animator anim, string name)
    {
        foreach (AnimationClip clip in anim.runtimeAnimatorController.animationClips)
            if (clip.name == name)
                return clip;

        return null;
    }

    /// <summary>
    /// Returns the time of the first event whose function name matches, or -1 when no event
    /// matches.
    /// </summary>
    public static float GetEventTime(this AnimationClip anim, string name)
    {
        float time = -1f;

        foreach (AnimationEvent evt in anim.events)
            if (evt.functionName == name)
                return evt.time;

        return time;
    }
}
