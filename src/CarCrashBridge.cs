/*
 * Holds a crash report, a flag and a velocity, which CarCrasher reads and clears.
 */
using System;
using UnityEngine;

[Serializable]
public class CarCrashBridge : MonoBehaviour
{
	public bool impact;

	public Vector3 crashVelocity;
}
