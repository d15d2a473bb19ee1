/*
 * Per-building economy data for metal, quartz and university: tiered costs with matching exchange
 * results, build, repair and destroy costs, and demolish returns.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarketPolicy : ScriptableObject 
{
    /// <summary>
    /// Header attributes only group these fields in the inspector.
    /// </summary>
    [Header("Metal")]
    public CallRes[] metalCosts;
    public ResList[] metalExchangeResult;

    public CallRes metalBuild;
    public CallRes metalRepair;
    public CallRes metalDestroy;
    public List<ResItem> metalDemolishReturn;

    [Header("Quartz")]
    public CallRes[] quartzCosts;
    public ResList[] quartzExchangeResult;

    public CallRes quartzBuild;
    public CallRes quartzRepair;
    public CallRes quartzDestroy;
    public List<ResItem> quartzDemolishReturn;

    [Header("University")]
    public CallRes[] univerCosts;
    public ResList[] univerExchangeResult;

    public CallRes univerBuild;
    public CallRes univerRepair;
    public CallRes univerDestroy;
    public List<ResItem> univerDemolishReturn;
}
