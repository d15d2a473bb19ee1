/*
 * One assignment for an agent: its node path, goal, tool, arrival callback and the state it
 * enters.
 */
using System.Collections.Generic;

public class Job
{
    public List<int> path;
    public GoalNode goal;
    public Agent.Tool tool;
    public Agent.AgentCome OnAgentCome;
    public Agent.State state;

    public override string ToString() => string.Format("[{0}, {1}, pathcount {2}]", state, goal, path.Count);

}
