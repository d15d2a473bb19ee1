using System.Collections.Generic;

/// <summary>
/// Информация о потенции агента сделать работу
/// </summary>
public class FindInfo
{
    public float distance;
    public List<int> path;
    public GoalNode goal;
    public bool used = false;

    /// <summary>
    /// Only goal and used are cleared. Distance and path keep their old values.
    /// </summary>
    public void Reset()
    {
        used = false;
        goal = null;
    }
}
