/*
 * Describes costs: ResItem is one resource id and amount checked against Res.instance, CallRes
 * adds a number of free workers needed, and ResList wraps a plain list. The list-level checks and
 * spends go through Have and Spend called on the List of ResItem.
 */
using System.Collections.Generic;

abstract public class ResChecker
{
    public int amount;
    abstract public bool Check();
}

[System.Serializable]
public class ResItem : ResChecker
{
    [ResAttribute]
    public int type;

    public ResItem(int type, int amount)
    {
        this.type = type;
        this.amount = amount;
    }

    public override bool Check()
    {
        return Res.instance.Amount(type) >= amount;
    }
    /// <summary>
    /// Formats as type then amount, so metal 5 gives "(2, 5)".
    /// </summary>
    public override string ToString()
    {
        return ("(" + type + ", " + amount + ")");
    }
}

[System.Serializable]
public class CallRes
{
    public int workers;
    public List<ResItem> res = new List<ResItem>();

    /// <summary>
    /// One static instance shared by every user.
    /// </summary>
    public static readonly CallRes oneWorker = new CallRes() { workers = 1 };

    public CallRes()
    {
    }

    /// <summary>
    /// Keeps the given list itself rather than a copy, and needs no workers.
    /// </summary>
    public CallRes(List<ResItem> res)
    {
        this.workers = 0;
        this.res = res;
    }

    /// <summary>
    /// Workers are checked before resources; Spend and Return touch resources only.
    /// </summary>
    public bool Have()
    {
        if (AgentService.instance.freeWorkersNum < workers)
            return false;
        return res.Have();
    }
    public bool HaveWorkers()
    {
        return AgentService.instance.freeWorkersNum >= workers;
    }

    public void Spend()
    {
        res.Spend();
    }

    public void Return()
    {
        // Goes through Res.Add, so addListener fires once per item.
        Res.instance.Add(res);
    }
}

[System.Serializable]
public class ResList
{
    public bool Have()
    {
        return res.Have();
    }

    public List<ResItem> res = new List<ResItem>();
}
