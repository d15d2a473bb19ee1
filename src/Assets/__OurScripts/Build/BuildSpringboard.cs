/*
 * Object-swapping build stages that also resize this object's BoxCollider for each stage listed in
 * colliderState. Stages beyond the array keep the last size that was set.
 */
using UnityEngine;

public class BuildSpringboard : GoBuildSystem
{
    public ColliderSizeCenter[] colliderState;
    protected override void ChangeState()
    {
        base.ChangeState();
        var boxCol = GetComponent<BoxCollider>();
        if (State < colliderState.Length)
        {
            boxCol.size = colliderState[State].size;
            boxCol.center = colliderState[State].center;
        }
    }
}
