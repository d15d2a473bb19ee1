/*
 * UI pointer handler whose only built-in behavior is notifying SamplePlayer when the pointer
 * enters. The down, up and exit handlers are empty virtual hooks for subclasses.
 */
using UnityEngine.EventSystems;

public class SoundPlayerButton : SoundPlayer, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    bool onEnterQuiet;


    public virtual void OnPointerDown(PointerEventData eventData)
    {

    }
    public virtual void OnPointerUp(PointerEventData eventData)
    {

    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        SamplePlayer.Instance.OnButtonEnter();
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {

    }
    
}
