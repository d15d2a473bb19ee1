/*
 * Relays mouse enter, exit and click from this collider to the entity, the mine's outline and the
 * SPMine, and switches input between two box colliders as the mine's build state changes.
 */
using UnityEngine;

public class ColliderRedirect : MonoBehaviour
{
    public Entity entityDirect;
    public Mine mine;
    public BoxCollider directCollder, thisCollider;
    public OnOutLine onOutLine;
    public SPMine spMine;

    void Awake()
    {
        onOutLine = mine.GetComponent<OnOutLine>();

        // Until building starts, input comes through this collider; the onStartBuild handler then
        // hands it back to directCollder. Clicks go only to the entity, not to the outline or
        // SPMine.
        if (mine.needToBuild)
        {
            thisCollider.enabled = true;
            directCollder.enabled = false;
        }

        mine.onStartBuild += () =>
        {
            thisCollider.enabled = false;
            directCollder.enabled = true;
        };
    }

    public void OnMouseEnter()
    {
        entityDirect.OnMouseEnter();
        onOutLine.OnMouseEnter();
        spMine.OnMouseEnter();
    }

    public void OnMouseExit()
    {
        entityDirect.OnMouseExit();
        onOutLine.OnMouseExit();
        spMine.OnMouseExit();
    }

    public void OnMouseDown()
    {
        entityDirect.OnMouseDown();
    }
}
