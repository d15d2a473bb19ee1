/*
 * Build stages that swap the mesh on a MeshFilter at each stage, optionally ending with a separate
 * finalState object. A box collider can also be resized per stage before onChangeState is raised.
 */
using UnityEngine;

public class MeshBuildSystem : BuildSystem
{
    public MeshFilter mesh;
    public Mesh[] states;
    public GameObject finalState;
    public ColliderSizeCenter[] ColSizeState;
    public BoxCollider boxCollider;
    protected override int GetStatesNum()
    {
        // With a finalState, one extra step past the last mesh reaches it; without one, stages
        // stop at the last mesh. For example, 4 meshes give 4 steps with a finalState and 3
        // without.
        int statesNum = states.Length;
        if (finalState == null)
            statesNum--;
        return statesNum;
    }

    protected override void ChangeState()
    {
        if(State == 0)
        {
            mesh.gameObject.SetActive(true);
        }

        if (State < states.Length)
        {
            mesh.mesh = states[State];
        }
        else
        {
            mesh.gameObject.SetActive(false);
            finalState.SetActive(true);
        }
        if(boxCollider != null && State < ColSizeState.Length)
        {
            boxCollider.size = ColSizeState[State].size;
            boxCollider.center = ColSizeState[State].center;
        }

        onChangeState();
    }
}
