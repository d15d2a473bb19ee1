/*
 * Keeps resource amounts in an integer array indexed by the id constants and reports changes.
 * Every write goes through Set, which stores the value, mirrors it into the TaskService counter at
 * Task.credits plus the id and calls each registered listener. Add and Spend also report the delta
 * to addListener and spendListener. Initialize must run before Res.instance is used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Res : MonoBehaviour
{
    public const int credits = 0;
    public const int quartz = 1;
    public const int metal = 2;
    public const int crystal = 3;
    /// <summary>
    /// Special resources start at id 4, so egg shares its value with startSpecId; names follows ids
    /// 0 to 7.
    /// </summary>
    public const int startSpecId = 4;
    public const int egg = 4;
    public const int methane = 5;
    public const int special3 = 6;
    public const int special4 = 7;

    static public Res instance;

    /// <summary>
    /// Room for 20 ids; an id outside 0 to 19 throws.
    /// </summary>
    private int[] res = new int[20];
    public List<Action> listener = new List<Action>();
    static public readonly string[] names = { "Credits", "Quartz", "Metal", "Crystal", "Egg", "Methane", "Special3", "Special4" };
    public Action<int, int> addListener;
    public Action<int, int> spendListener;

    public void Initialize()
    {
        instance = this;
    }

    /// <summary>
    /// Null and already registered callbacks are ignored, so each callback runs once per change.
    /// </summary>
    public void Register(Action callBack)
    {
        if (callBack == null)
            return;

        if (listener.Contains(callBack))
            return;

        listener.Add(callBack);
    }

    public void UnRegister(Action callBack)
    {
        listener.Remove(callBack);
    }

    public int Amount(int id)
    {
        return res[id];
    }

    public void Add(List<ResItem> res)
    {
        for (int i = 0; i < res.Count; i++)
            Add(res[i]);
    }

    public void Spend(List<ResItem> res)
    {
        for (int i = 0; i < res.Count; i++)
            Spend(res[i]);
    }

    /// <summary>
    /// An empty list counts as affordable.
    /// </summary>
    public bool Have(List<ResItem> res)
    {
        for (int i = 0; i < res.Count; i++)
            if (!Have(res[i]))
                return false;
        return true;
    }

    public void Add(ResItem res)
    {
        Add(res.type, res.amount);
    }
    public void Spend(ResItem res)
    {
        Spend(res.type, res.amount);
    }
    public void Set(ResItem res)
    {
        Set(res.type, res.amount);
    }
    public bool Have(ResItem res)
    {
        return Have(res.type, res.amount);
    }
    public bool Have(int id, int val)
    {
        return res[id] >= val;
    }

    public void Add(int id, int val)
    {
        Set(id, res[id] + val);
        addListener(id, val);
    }

    /// <summary>
    /// Like Add but without calling addListener; it accepts any id.
    /// </summary>
    public void AddCredits(int id, int val)
    {
        Set(id, res[id] + val);
    }

    public void Spend(int id, int val)
    {
        // Crystal is never deducted, though spendListener still hears of it. There is no balance
        // check, so callers check Have first or the amount can go below zero.
        if (id != crystal)
            Set(id, res[id] - val);
        spendListener(id, val);
    }

    /// <summary>
    /// For metal, id 2, the counter at Task.credits plus 2 gets the new amount, which also reruns
    /// the task check.
    /// </summary>
    public void Set(int id, int val)
    {
        res[id] = val;
        TaskService.Set((int)Task.credits + id, val);
        for (int i = 0; i < listener.Count; i++)
            listener[i]();
    }
}
