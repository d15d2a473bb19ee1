/*
 * Per-level settings edited in the inspector: level number, location and tasks, starting resources
 * and workers, a time limit with gold, silver and bronze marks, mine build costs, lock flags and
 * market policy. Initialize publishes it as SceneSetup.instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneSetup : Editable
{
    static public SceneSetup instance;
    public void Initialize()
    {
        instance = this;
    }

    [Header("Level №")]
    public int level;
    public LevelsOrder.Location location;
    public TaskItem[] task;

    [Header("Start Resources")]
    public int credits;
    public int quartz;
    public int metal;
    public int crystal;
    public int workers;
    /// <summary>
    /// Starting amounts for resource ids beyond the four named above.
    /// </summary>
    public List<ResItem> specRes;

    [Header("Time Setting")]
    public float time;

    public float goldTime;
    public float silverTime;
    public float bronzeTime;

    [Header("Cost Settings")]
    public CallRes goldMineBuildCost;
    public CallRes metalMineBuildCost;
    public CallRes quartzMineBuildCost;

    [Header("Locks")]
    public bool noPlantsOnBroken;
    public bool noRentWithoutDefence;
    public bool lockUpgrade;
    public bool lockDefence;
    public bool lockDestroy;
    public bool lockHouseRepair;
    public bool[] buildLocks;

    /// <summary>
    /// The inspector limits this to 1 or 2.
    /// </summary>
    [Range(1, 2)]
    public int marketPolicy = 1;
}
