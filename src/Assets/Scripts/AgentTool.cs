using UnityEngine;

/// <summary>
/// Предмет в инвентаре у агента
/// </summary>
public class AgentTool
{
    public Transform transform;

    protected GameObject gameObject;
    protected Transform hand;

    public AgentTool(GameObject gameObject, Transform hand)
    {
        this.gameObject = gameObject;
        this.hand = hand;

        // The transform is cached once here. PutInHand and SetScale both work on this cached
        // reference.
        transform = gameObject.GetComponent<Transform>();
    }

    /// <summary>
    /// Поместить предмет в руку
    /// </summary>
    public void PutInHand()
    {
        // With worldPositionStays set to false, the local values below are relative to the hand
        // bone. Resetting them puts the tool at the bone origin, whatever its previous parent was.
        transform.SetParent(hand, false);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale    = Vector3.one;
    }

    /// <summary>
    /// Включить визуальное отображение предмета в руке
    /// </summary>
    public void Show()
    {
        PutInHand();
        gameObject.SetActive(true);
        // PutInHand has just set scale 1. Setting it to 0 makes the tool appear invisible, and
        // Body.Update then grows it from the animator scale parameter.
        SetScale(0f);
    }

    /// <summary>
    /// Выключить визуальное отображение предмета в руке
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Установить масштаб пред
    /// </summary>
    public void SetScale(float scale)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
