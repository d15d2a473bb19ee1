/*
 * Build stages made of prebuilt GameObjects. Each stage shows its own object and hides the
 * previous one, optionally applies a collider size from ColSizeState, then fires onChangeState.
 */
using UnityEngine;

[System.Serializable]
public class ColliderSizeCenter
{
    public Vector3 center;
    public Vector3 size;
}

public class GoBuildSystem : BuildSystem
{
    public GameObject[] states;
    public ColliderSizeCenter[] ColSizeState;
    public BoxCollider boxCollider;
    protected override int GetStatesNum()
    {
        // The first object counts as stage 0, so the step count is one less than the object count.
        return states.Length - 1;
    }

    protected override void ChangeState()
    {
        if(State > 0)
            states[State - 1].SetActive(false);
        states[State].SetActive(true);

        if (boxCollider != null && State < ColSizeState.Length)
        {
            boxCollider.size = ColSizeState[State].size;
            boxCollider.center = ColSizeState[State].center;
        }
        onChangeState();
    }
}
