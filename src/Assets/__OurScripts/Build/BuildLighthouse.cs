/*
 * Mesh-based build stages for a lighthouse that also reshape this object's own BoxCollider from
 * colliderState at each stage and switch colliders off at the end.
 */
using UnityEngine;

public class BuildLighthouse : MeshBuildSystem
{
    public CapsuleCollider cCollider;
    public BoxCollider bCollider;
    public ColliderSizeCenter[] colliderState;
    protected override void ChangeState()
    {
        var boxCol = GetComponent<BoxCollider>();
        // The capsule collider turns on at stage 3 and stays on until the final state disables it.
        if (State == 3)
        {
            cCollider.enabled = true;
        }
        if (State == 0)
        {
            mesh.gameObject.SetActive(true);
            boxCol.size = colliderState[0].size;
            boxCol.center = colliderState[0].center;
        }

        if (State < states.Length)
        {
            mesh.mesh = states[State];
            boxCol.size = colliderState[State].size;
            boxCol.center = colliderState[State].center;
        }
        else
        {
            mesh.gameObject.SetActive(false);
            finalState.SetActive(true);
            cCollider.enabled = false;
            bCollider.enabled = false;
        }
        onChangeState();
    }
    /// <summary>
    /// This nested type shadows the top-level ColliderSizeCenter inside this class, so
    /// colliderState uses this one.
    /// </summary>
    [System.Serializable]
    public class ColliderSizeCenter
    {
        public Vector3 center;
        public Vector3 size;
    }
}
