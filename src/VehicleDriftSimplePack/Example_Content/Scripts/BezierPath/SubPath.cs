/*
 * A branch of a parent Path between two parent control indices. Its spline runs from the parent's
 * start point through its own points to the parent's end point. Walk takes a percent over the
 * whole parent, using the branch spline inside the span and the parent spline outside it.
 * BakeLengths adds the parent segments before the branch, the branch segments and the parent
 * segments after it, so fullLength is a full run through this branch.
 */
using System;
using UnityEngine;

[Serializable]
public class SubPath : Path
{
	public Color color;

	public Path parentPath;

	public int startPoint;

	public int endPoint;

	public float fullLength;

	private bool initialized;

	public SubPath()
	{
		if (!initialized)
		{
			color = Color.white;
			initialized = true;
		}
		points = new BezierPoint[0];
		parentPath = new Path();
	}

	public SubPath(Path parent, int start, int end)
	{
		if (!initialized)
		{
			color = Color.white;
			initialized = true;
		}
		points = new BezierPoint[0];
		parentPath = parent;
		// Start is kept within the parent's indices and end is kept at or after start: with 5
		// parent points, start 7 and end 2 both become 4.
		startPoint = Mathf.Clamp(start, 0, parent.points.Length - 1);
		endPoint = Mathf.Clamp(end, startPoint, parent.points.Length - 1);
	}

	public override void ConstructSpline()
	{
		// The spline holds two more points than the array because of the borrowed parent ends.
		if (points.Length < spline.points.Length - 2)
		{
			spline.TrimPoints(0, points.Length);
		}
		spline.SetControlPoint(0, parentPath.points[startPoint]);
		for (int i = 0; i < points.Length; i++)
		{
			spline.SetControlPoint(i + 1, points[i]);
		}
		spline.SetControlPoint(points.Length + 1, parentPath.points[endPoint]);
	}

	public virtual void BakeLengths()
	{
		fullLength = 0f;
		for (int i = 0; i < startPoint; i++)
		{
			fullLength += parentPath.spline.ApproximateLength(i, i + 1, 0.99f);
		}
		for (int j = 0; j < spline.points.Length - 1; j++)
		{
			fullLength += spline.ApproximateLength(j, j + 1, 0.99f);
		}
		for (int k = endPoint; k < parentPath.points.Length - 1; k++)
		{
			fullLength += parentPath.spline.ApproximateLength(k, k + 1, 0.99f);
		}
	}

	public override SplineResult Walk(float percent)
	{
		// With 11 parent points, start 2 and end 6, span is 0.4 and start is 0.2, so a percent of
		// 0.3 maps to 0.25. A percent of exactly 0.2 maps to 0 and uses the parent spline.
		float span = (endPoint - startPoint) / (parentPath.points.Length - 1f);
		float start = startPoint / (parentPath.points.Length - 1f);
		float localPercent = (percent - start) / span;
		SplineResult result = null;
		if (!(localPercent <= 0f) && !(localPercent > 1f))
		{
			result = spline.Walk(localPercent);
		}
		else
		{
			result = parentPath.spline.Walk(percent);
		}
		return result;
	}
}
