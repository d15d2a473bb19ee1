/*
 * One goal: a task type, its target count and an optional text key.
 */
using System;
using UnityEngine;

[Serializable]
public class TaskItem
{
    public Task type;
    public int need;
    [LocKey]
    public string overrideTextId;
}
