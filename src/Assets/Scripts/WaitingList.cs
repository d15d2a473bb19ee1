using System.Collections.Generic;

/// <summary>
/// Список ожидающих выполнения работы
/// </summary>
public class WaitingList
{
    public int come => arrived.Count;
    public int count => list.Count;
    /// <summary>
    /// Also true for an empty list, since 0 ≥ 0.
    /// </summary>
    public bool allCome => come >= list.Count;
    public bool empty => list.Count == 0;
    public int last => list.Count - 1;
    public Agent this[int i] => list[i];

    private List<Agent> list    = new List<Agent>();
    private List<Agent> arrived = new List<Agent>();

    public IEnumerable<Agent> GetEnumerable() => list;

    /// <summary>
    /// Отправить агента и выполнить работу инструментом tool
    /// </summary>
    public void Send(Agent agent, Agent.AgentCome OnAgentCome, Agent.Tool tool)
    {
        Send(new Agent[] { agent }, OnAgentCome, tool);
    }

    /// <summary>
    /// Отправить несколько агентов и выполнить работу инструментом tool
    /// </summary>
    public void Send(Agent[] agents, Agent.AgentCome OnAgentCome, Agent.Tool tool)
    {
        // Replaces the list and clears arrivals before any agent is dispatched.
        Set(agents);
        foreach (var a in list)
        {
            a.DoWork(OnAgentCome, tool, null);
        }
    }

    public void Set(Agent agent)
    {
        Set(new Agent[] { agent });
    }

    public void Set(Agent[] agents)
    {
        arrived.Clear();        
        list.Clear();

        list.AddRange(agents);
    }

    /// <summary>
    /// Добавить агента в список
    /// </summary>
    public void Add(Agent agent)
    {
        // Does not dispatch the agent and does not check for duplicates.
        list.Add(agent);        
    }

    public void Remove(Agent agent)
    {
        list.Remove(agent);
        arrived.Remove(agent);
    }

    /// <summary>
    /// Агент пришел в точку фронта работ
    /// </summary>
    public void Come(Agent agent)
    {
        // No duplicate check. A repeated Come counts the agent twice toward allCome.
        arrived.Add(agent);

        // Only earlier arrivals are put into waiting. The arrival that completes the set keeps its
        // state.
        if(!allCome)
            agent.ToWaitState();
    }

    /// <summary>
    /// Кто пришел начинают работать
    /// </summary>
    public void ToWork()
    {
        foreach(var a in arrived)
        {
            // Agents already working are skipped, so ToWorkState is not re-entered.
            if(a.state != Agent.State.atWork)
                a.ToWorkState();
        }
    }

    /// <summary>
    /// Кто пришел переходят в ожидание
    /// </summary>
    public void ToWait()
    {
        foreach(var a in arrived)
            a.ToWaitState();
    }

    /// <summary>
    /// Оповестить агентов что они закончили работу
    /// </summary>
    public void WorkIsDone()
    {
        foreach(var a in list)
            a.WorkIsDone();

        // The lists are cleared only after every agent in the list has been notified.
        list.Clear();
        arrived.Clear();
    }

    /// <summary>
    /// Отменить задачу у агентов
    /// </summary>
    public void CancelWork()
    {
        for (int i = 0; i < list.Count; i++)
            list[i].CancelWork();
        
        list.Clear();
        arrived.Clear();
    }

    /// <summary>
    /// Отправить всех агентов из списка домой на базу
    /// </summary>
    public void SendEveryoneToBase(float delay = 0)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if(delay == 0)
                list[i].ReturnToHome();
            else
                list[i].Invoke("ReturnToHome", delay * i);
        }
        
        arrived.Clear();
        list.Clear();        
    }

    /// <summary>
    /// Отправить домой на базу последнего агента из списка
    /// </summary>
    public void SendLastToBase()
    {
        // The loop runs at most once and removes only the last agent. It does nothing on an empty
        // list.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if(list[i].InWork)
                arrived.Remove(list[i]);

            list[i].ReturnToHome();
            list.RemoveAt(i);

            break;
        }
    }
}
