/*
 * A ball whose speed is above the physics sleep threshold counts as moving; ForceStopMove zeroes
 * its velocity and puts the body to sleep.
 */
using UnityEngine;

public partial class BallScr : MonoBehaviour {
	public bool IsBallMoving()
	{
		if (rRigidbody.velocity.magnitude <= Physics.sleepThreshold)
		{
			return false;
		}

		return true;
	}

	public void ForceStopMove()
	{
		rRigidbody.velocity = new Vector3(0,0,0);
		rRigidbody.Sleep();
	}
}
