/*
 * An ordered array of control points drives a Catmull-Rom Spline. Close and Break switch the
 * looped state, ConstructSpline copies the points into the spline, and Walk samples it.
 */
using System;

[Serializable]
public class Path
{
	public BezierPoint[] points;

	public BezierPoint[] bakedPoints;

	public Spline spline;

	private bool closed;

	public Path()
	{
		spline = new Spline(SplineType.CatmullRom);
	}

	public virtual void Close()
	{
		closed = true;
		spline.closed = true;
		if (points.Length > 2)
		{
			// Makes the last point match the first so the loop meets itself; arrays of two points
			// or fewer are left unchanged.
			points[points.Length - 1] = new BezierPoint(points[0].position, points[0].tangent);
		}
	}

	public virtual void Break()
	{
		closed = false;
		spline.closed = false;
	}

	public virtual bool IsClosed()
	{
		return closed;
	}

	public virtual SplineResult Walk(float percent)
	{
		return spline.Walk(percent);
	}

	public virtual void ConstructSpline()
	{
		// Drops surplus spline control points when the array has shrunk, so stale points don't
		// stay in the curve.
		if (points.Length < spline.points.Length)
		{
			spline.TrimPoints(0, points.Length);
		}
		if (closed && points.Length > 2)
		{
			points[points.Length - 1] = new BezierPoint(points[0]);
		}
		for (int i = 0; i < points.Length; i++)
		{
			spline.SetControlPoint(i, points[i]);
		}
	}
}
