/*
 * Plays the ship's animation states. Moving sets shipMoving, the two bridge parts open or close
 * together, and the lift carries the ship with particle effects.
 */
using UnityEngine;

public class ShipCtrl : MonoBehaviour
{
	public Animator shipAnimator;
	public Animator bridgePart1;
	public Animator bridgePart2;
	public Animator liftShipAnimator;
	public GameObject conectPoint;
	public GameObject shipGO;
	public bool shipMoving;
	public ParticleSystem[] onLiftPS;

	public void ShipMove()
	{
		shipMoving = true;
		shipAnimator.Play("ShipAnimation");
	}

	public void OpenBridge()
	{
		bridgePart1.Play("Open");
		bridgePart2.Play("Open");
	}

	public void CloseBridge()
	{
		bridgePart1.Play("Close");
		bridgePart2.Play("Close");
	}

	public void StartLift()
	{
		// Parenting first makes the ship follow the connect point as the lift animates.
		shipGO.transform.SetParent(conectPoint.transform);
		liftShipAnimator.Play("StartLift");
		foreach (var ps in onLiftPS)
		{
			ps.Play();
		}
	}
}
