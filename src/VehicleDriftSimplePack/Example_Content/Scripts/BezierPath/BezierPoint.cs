/*
 * Control point data for the Bezier path splines. It holds a position, a tangent, a local tangent,
 * a radius and a baked length, plus hidden last-position and last-tangent copies. Path and SubPath
 * keep arrays of these points, and Path.ConstructSpline feeds them into a Spline, copying the
 * first point when a path is closed.
 */
using System;
using UnityEngine;

[Serializable]
public class BezierPoint
{
	public Vector3 position;

	public Vector3 localPosition;

	public Vector3 tangent;

	public Vector3 localTangent;

	public float radius;

	[HideInInspector]
	public Vector3 lastPosition;

	[HideInInspector]
	public Vector3 lastTangent;

	[HideInInspector]
	public float bakedLength;

	/// <summary>
	/// Each new instance starts with this false, so the zeroing block in every constructor always
	/// runs before the constructor's own assignments.
	/// </summary>
	private bool initialized;

	public BezierPoint()
	{
		if (!initialized)
		{
			position = Vector3.zero;
			localPosition = Vector3.zero;
			tangent = Vector3.zero;
			localTangent = Vector3.zero;
			lastPosition = Vector3.zero;
			lastTangent = Vector3.zero;
			initialized = true;
		}
		position = Vector3.zero;
		tangent = Vector3.zero;
		localTangent = Vector3.zero;
	}

	/// <summary>
	/// Copies every field, including the hidden last values and the baked length;
	/// Path.ConstructSpline relies on this to duplicate the first point of a closed path.
	/// </summary>
	public BezierPoint(BezierPoint p)
	{
		if (!initialized)
		{
			position = Vector3.zero;
			localPosition = Vector3.zero;
			tangent = Vector3.zero;
			localTangent = Vector3.zero;
			lastPosition = Vector3.zero;
			lastTangent = Vector3.zero;
			initialized = true;
		}
		position = p.position;
		localPosition = p.localPosition;
		tangent = p.tangent;
		localTangent = p.localTangent;
		radius = p.radius;
		bakedLength = p.bakedLength;
		lastPosition = p.lastPosition;
		lastTangent = p.lastTangent;
	}

	public BezierPoint(Vector3 p, Vector3 t)
	{
		if (!initialized)
		{
			position = Vector3.zero;
			localPosition = Vector3.zero;
			tangent = Vector3.zero;
			localTangent = Vector3.zero;
			lastPosition = Vector3.zero;
			lastTangent = Vector3.zero;
			initialized = true;
		}
		position = p;
		tangent = t;
		// The local tangent is position minus tangent: position (2,0,0) and tangent (1,0,0) give
		// (1,0,0). localPosition keeps its zero value here.
		localTangent = position - tangent;
	}

	public BezierPoint(Vector3 p, Vector3 t, float bl, float rad)
	{
		if (!initialized)
		{
			position = Vector3.zero;
			localPosition = Vector3.zero;
			tangent = Vector3.zero;
			localTangent = Vector3.zero;
			lastPosition = Vector3.zero;
			lastTangent = Vector3.zero;
			initialized = true;
		}
		position = p;
		tangent = t;
		localTangent = position - tangent;
		bakedLength = bl;
		radius = rad;
	}

	/// <summary>
	/// Updates position and tangent and recomputes the local tangent the same way the constructors
	/// do; radius and baked length are left as they were.
	/// </summary>
	public virtual void Set(Vector3 p, Vector3 t)
	{
		position = p;
		tangent = t;
		localTangent = position - tangent;
	}
}
