/*
 * Drives the world-space indicators above a building. These are two progress bars and an info
 * icon, plus a character icon with a count. All of them are mesh renderers set up through shader
 * properties "_Progress", "_FG", "_BG" and "_TotalOpacity". Reading Renderer.material gives each
 * renderer its own material instance, so changes here affect only this building.
 */
using UnityEngine;

public class BuildGui : MonoBehaviour
{
    public MeshRenderer progressBarMesh;
    public MeshRenderer rentaProgressBarMesh;
    public MeshRenderer infoIconMesh;
    public MeshRenderer infoIconChar;

    public TextMesh countText;

    public Texture noWayTexture;
    public Texture brokenTexture;
    public Texture needDefenceTexture;


    private Material materialUI;

    /// <summary>
    /// Write-only switches that just activate or deactivate the bar objects; fill and icon are set
    /// separately.
    /// </summary>
    public bool ProgressBarVisible { set => progressBarMesh.gameObject.SetActive(value); }

    public bool RentaProgressBarVisible { set => rentaProgressBarMesh.gameObject.SetActive(value); }

    public void ShowNoWay()
    {
        infoIconMesh.gameObject.SetActive(true);
        // Each Show method resets opacity to full before swapping the background texture. The
        // three differ only in that texture.
        infoIconMesh.material.SetFloat("_TotalOpacity", 1f);
        infoIconMesh.material.SetTexture("_BG", noWayTexture);
    }
    public void ShowNeedDefence()
    {
        infoIconMesh.gameObject.SetActive(true);
        infoIconMesh.material.SetFloat("_TotalOpacity", 1f);
        infoIconMesh.material.SetTexture("_BG", needDefenceTexture);
    }
    public void ShowBroken()
    {
        infoIconMesh.gameObject.SetActive(true);
        infoIconMesh.material.SetFloat("_TotalOpacity", 1f);        
        infoIconMesh.material.SetTexture("_BG", brokenTexture);
    }


    public void HideIcon()
    {
        // Hides both the status icon and the character icon together.
        infoIconMesh.gameObject.SetActive(false);
        infoIconChar.gameObject.SetActive(false);
    }

    public void ShowInfoIconChar(DoSomething obs)
    {
        infoIconChar.gameObject.SetActive(true);
        // Only the first entry's amount is shown, so neededRes.res must hold at least one entry.
        countText.text = obs.neededRes.res[0].amount.ToString();
    }
	public void HideInfoIconChar()
	{
        infoIconChar.gameObject.SetActive(false);
    }

    public void ProgressBar(float fill)
    {
        progressBarMesh.material.SetFloat("_Progress", fill);
    }
    public void RentaProgressBar(float fill)
    {
        rentaProgressBarMesh.material.SetFloat("_Progress", fill);
    }

	public void SetDoIcon(Sprite sprite)
	{
        // Uses the sprite's whole texture, not its rectangle within it.
        progressBarMesh.material.SetTexture("_FG", sprite.texture);
    }
    public void SetRentaIcon(Sprite sprite)
    {
        rentaProgressBarMesh.material.SetTexture("_FG", sprite.texture);
    }

    public void SetCharOdsIcon(Sprite sprite)
    {
        infoIconChar.material.SetTexture("_FG", sprite.texture);
    }
}
