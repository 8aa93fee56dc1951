/*
 * Turns a path-following car into a physics body on a crash: Update polls the CarCrashBridge
 * fetched in Start, and on an impact Crash stops auto-movement, enables physics and applies the
 * crash velocity, an upward kick and a spin.
 */
using System;
using UnityEngine;

[Serializable]
public class CarCrasher : MonoBehaviour
{
	private CarCrashBridge bridge;

	public virtual void Start()
	{
		bridge = (CarCrashBridge)GetComponent(typeof(CarCrashBridge));
	}

	public virtual void Crash(Vector3 vel)
	{
		PathSystemFollower pathSystemFollower = (PathSystemFollower)GetComponent(typeof(PathSystemFollower));
		if (pathSystemFollower)
		{
			pathSystemFollower.autoMove = false;
			pathSystemFollower.rigidbody.isKinematic = false;
			pathSystemFollower.rigidbody.useGravity = true;
			pathSystemFollower.rigidbody.AddForce(vel, ForceMode.VelocityChange);
			// The upward kick is a third of the crash speed, so a 9 m/s hit adds 3 m/s upward.
			pathSystemFollower.rigidbody.AddForce(Vector3.up * vel.magnitude / 3f, ForceMode.VelocityChange);
			pathSystemFollower.rigidbody.AddTorque(Quaternion.AngleAxis(90f, transform.up) * Quaternion.AngleAxis(90f, transform.right) * vel, ForceMode.VelocityChange);
		}
	}

	public virtual void Update()
	{
		if (bridge.impact)
		{
			Crash(bridge.crashVelocity);
			// Cleared after the crash so one impact triggers Crash only once.
			bridge.impact = false;
		}
	}
}
