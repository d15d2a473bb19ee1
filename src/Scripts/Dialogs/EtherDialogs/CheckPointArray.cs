/*
 * One route: its ordered check points and the finish point it leads to.
 */
using UnityEngine;

[System.Serializable]
public class CheckPointArray 
{
    public CheckPoint[] cheackPoints;
    public FinishPoint FinishPoint;
}
