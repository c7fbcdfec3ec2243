/*
 * Moves this object along the straight line from startPos to endPos, looping every
 * originalLoopCycleTime of managed time; the master manager sets that cycle length and
 * speedMultiplier every frame.
 */
using UnityEngine;

public class BGA_SharedTunnelCameraLoop : MonoBehaviour
{
	public Transform startPos, endPos;

	private float timeInLoop = 0;

	[HideInInspector]
	public float originalLoopCycleTime = 5;
	
	[HideInInspector]
	public float speedMultiplier = 1;
	
	private BGA_SharedTunnelMasterManager masterManager;

	// Update is called once per frame
	void Update ()
	{
		if (!masterManager)
		{
			masterManager = CSingleton<BGA_SharedTunnelMasterManager>.Instance;
		}

		float loopPercentage = timeInLoop / originalLoopCycleTime;
		transform.position = Vector3.Lerp(startPos.position, endPos.position, loopPercentage);

		timeInLoop += masterManager.ManagedDeltaTime * speedMultiplier;
		// Wrapping snaps the object back to startPos.
		timeInLoop %= originalLoopCycleTime;
	}
}
