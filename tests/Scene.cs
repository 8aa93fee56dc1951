using System;
using UnityEngine;
using Xunit;

// The scripts share Unity's static Time and scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds scenes as a user does in Unity's editor: objects, components and the fields set in the Inspector.
static class Scene
{
	public static BezierPoint[] Points(params Vector3[] positions)
	{
		return Array.ConvertAll(positions, p => new BezierPoint(p, p));
	}

	/// <summary>
	/// Point positions are local to the system placed at position.
	/// </summary>
	public static PathSystem Road(Vector3 position, params Vector3[] points)
	{
		PathSystem system = new GameObject().AddComponent<PathSystem>();
		system.transform.position = position;
		system.path = new Path();
		system.path.points = Points(points);
		system.subPaths = new SubPath[0];
		// Update builds the splines from the fields set above, so Lane calls it again after
		// changing the lanes.
		system.Update();
		return system;
	}

	public static SubPath Lane(PathSystem system, int start, int end, params Vector3[] points)
	{
		SubPath lane = new SubPath(system.path, start, end);
		lane.points = Points(points);
		// This replaces any lane already there, so a system never holds more than one lane.
		system.subPaths = new SubPath[] { lane };
		system.Update();
		return lane;
	}

	/// <summary>
	/// Start is not called here, so each test calls Start or Project when it needs the car placed.
	/// </summary>
	public static PathSystemFollower Car(PathSystem system, Vector3 position, Quaternion rotation)
	{
		GameObject car = new GameObject();
		car.transform.position = position;
		car.transform.rotation = rotation;
		PathSystemFollower follower = car.AddComponent<PathSystemFollower>();
		follower.path = system;
		follower.autoMove = true;
		follower.moveAlongPath = true;
		follower.orientAlongPath = true;
		return follower;
	}

	public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
	{
		// Vectors are compared by distance, so any float error within the tolerance passes.
		Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, got {actual}");
	}
}
