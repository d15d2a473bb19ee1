/*
 * On Start, walks the transform tree depth-first from this object, adding each node's
 * MeshRenderers to rendList in visit order.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetComp : MonoBehaviour
{
    public List<MeshRenderer> rendList = new List<MeshRenderer>();
    List<MeshRenderer> renderers = new List<MeshRenderer>();

    private void Start()
    {
        GrabRenderers(transform);
    }

    void GrabRenderers (Transform t)
    {
        Debug.Log("Grab " + t.name);
        // GetComponents refills the reused renderers list, so AddRange adds only this node's
        // renderers.
        t.gameObject.GetComponents<MeshRenderer>(renderers);
        rendList.AddRange(renderers);

        int c = t.childCount;
        if (c == 0)
            return;

        for (int i=0; i<c; i++)
        {
            Transform child = t.GetChild(i);
            GrabRenderers(child);
        }
    }
}
