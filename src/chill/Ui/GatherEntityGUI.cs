/*
 * GatherGUI implementation built from world-space mesh renderers. It toggles the no-way and
 * agent-incoming icons and drives the progress bar through the "_Progress" and "_FG" shader
 * properties.
 */
using UnityEngine;
using UnityEngine.UI;

public class GatherEntityGUI : GatherGUI
{
    public Image agentIncoming, noWay;
    public ProgressBar progressBar;

    public MeshRenderer noWayMesh;
    public MeshRenderer agentIncomingMesh;
    public MeshRenderer progressBarMesh;

    public override void ShowAngentIncoming(bool show, Vector3 iconPosition)
	{
        agentIncomingMesh.gameObject.SetActive(show);
        // The icon is moved to the given position even when it is being hidden.
        agentIncomingMesh.gameObject.transform.position = iconPosition;
	}

	public override void HideNoWay()
	{
        noWayMesh.gameObject.SetActive(false);
	}

	public override void ShowNoWay()
	{
        noWayMesh.gameObject.SetActive(true);
	}

	public override void ShowProgressBar()
	{
        progressBarMesh.gameObject.SetActive(true);
    }

	public override void HideProgressBar()
	{
        progressBarMesh.gameObject.SetActive(false);
	}

	public override void SetFillAmount(float fillAmount)
	{
        progressBarMesh.material.SetFloat("_Progress", fillAmount);
    }

	public override void SetDoIcon(Sprite sprite)
	{
        progressBarMesh.material.SetTexture("_FG", sprite.texture);
    }
}
