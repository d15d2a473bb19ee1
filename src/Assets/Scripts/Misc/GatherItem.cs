/*
 * One box of a GatherShell: a click forwards to the shell's OnEntityClick, hover toggles an
 * outline, and Hide removes it.
 */
using UnityEngine;

public class GatherItem : MonoBehaviour 
{
    private GatherShell shell;
    public OnOutLine onOutLine;
    public void SetShell(GatherShell shell)
    {
        this.shell = shell;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        // The box collider is disabled too, if present.
        if (GetComponent<BoxCollider>() != null)
            GetComponent<BoxCollider>().enabled = false;
    }

    void OnMouseDown()
    {
        shell.OnEntityClick();
    }

    void OnMouseEnter()
    {
        onOutLine.OnMouseEnter();
    }

    void OnMouseExit()
    {
        onOutLine.OnMouseExit();
    }
}
