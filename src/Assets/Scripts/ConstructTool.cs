using UnityEngine;

/// <summary>
/// Инструмент, который держит в руке строящий агент. Становится родителем для строительного робота
/// </summary>
public class ConstructTool : AgentTool
{
    Animator anim;

    public ConstructTool(GameObject gameObject, Transform hand, RuntimeAnimatorController animatorController) : base(gameObject, hand)
    {
        anim = gameObject.GetComponent<Animator>();
        // The controller is assigned at runtime, so one prefab can take different controllers.
        anim.runtimeAnimatorController = animatorController;
        // The tool starts in the hand and inactive until Inventory.ShowTool activates it.
        PutInHand();
        gameObject.SetActive(false);
    }

    public void Open()
    {
        anim.Play(AnimHash.openState);
        // The tool is detached so it stays in place in the world while the hand moves. Close does
        // not reattach it; PutInHand does.
        transform.parent = null;
    }

    public void Close()
    {
        anim.Play(AnimHash.closeState);
    }
}
