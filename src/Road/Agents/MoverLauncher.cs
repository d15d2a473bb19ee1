/*
 * Starts a Mover along the road path between the first nodes of link tagged startNode and endNode.
 * In Start it subscribes to dialogue changes. On stage 0, when the entry equals dialogIndex or is
 * -1, it launches once; launched blocks repeats from dialogue. Launch can also be called directly,
 * and onLunch runs after the movement starts.
 */
using UnityEngine;

public class MoverLauncher : MonoBehaviour
{
    public System.Action onLunch = () => { };
    public Mover mover;
    public RoadLink link;

    public int dialogIndex;
    public string startNode;
    public string endNode;

    bool launched;

    public void Launch()
    {
        launched = true;
        GoalNode sN = link.FirstWithTag(startNode);
        GoalNode eN = link.FirstWithTag(endNode);
        var path = Road.instance.FindPathV3(sN.realNode, eN.realNode);
        mover.MoveOnPath(path);

        onLunch();
    }

    private void Start()
    {
        Gui.instance.dialogues.OnChangeDialog += OnChangeDialog;
    }
    private void OnChangeDialog(int stage, int entry)
    {
        if (stage != 0)
            return;
        if (launched)
            return;
        if(entry == dialogIndex || entry == -1)
        {
            Launch();
        }
    }
}
