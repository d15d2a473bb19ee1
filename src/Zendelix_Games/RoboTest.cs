/*
 * Drives a MoveStrategy by hand. G or R restarts movement along the segment between p1 and p2 in
 * either direction, the strategy advances every frame, and the transform turns smoothly toward the
 * current end point.
 */
using UnityEngine;

public class RoboTest : MonoBehaviour
{
	public Transform p1;
	public Transform p2;

	private MoveStrategy move;
	private bool rotated;
	private Vector3 next;
	private Vector3 goalDir;
	
	private void Awake()
	{
		move = MoveStrategy.Create(transform);
	}

	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.G))
		{
			move.Start();
			move.SetSegment(p1.position, p2.position, true);
			next = p2.position;
			rotated = true;
		}
		if (Input.GetKeyDown(KeyCode.R))
		{
			move.Start();
			move.SetSegment(p2.position, p1.position, true);
			next = p1.position;
			rotated = true;
		}

		// MUpdate runs every frame, even before any key has been pressed.
		move.MUpdate(Time.deltaTime);

		if (rotated)
		{
			goalDir = next - transform.position;
			// Lerping by deltaTime times 7 closes a fraction of the remaining angle each frame, so
			// turning slows as the facing nears goalDir.
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(goalDir), Time.deltaTime * 7);
		}
    }
}
