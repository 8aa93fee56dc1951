/*
 * Checks Spline on its own: walking by percent, baked lengths and speed correction, baked points,
 * control-point editing, projection and closing. A spline with n control points has n-1 segments
 * of equal percent, so point i lies at i/(n-1). The corner spline has three segments of a third
 * each.
 */
using UnityEngine;
using Xunit;

public class SplineTests
{
	/// <summary>
	/// A step shape: straight along x, a diagonal up to z 10, then straight again.
	/// </summary>
	static readonly Vector3[] corner = { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(20, 0, 10), new Vector3(30, 0, 10) };

	static Spline Make(SplineType type, params Vector3[] positions)
	{
		Spline spline = new Spline(type);
		spline.InsertPositionPoints(positions);
		spline.BakeLengths();
		return spline;
	}

	[Theory]
	[InlineData(SplineType.CatmullRom)]
	[InlineData(SplineType.Cardinal)]
	public void Walk_passes_through_the_control_points_in_order(SplineType type)
	{
		Spline spline = Make(type, corner);
		spline.points[1].radius = 2;
		for (int i = 0; i < corner.Length; i++)
		{
			Scene.Near(corner[i], spline.Walk(i / 3f).point);
		}
		SplineResult middle = spline.Walk(0.5f);
		// Halfway along, the walk lies between points 1 and 2 and heads along the diagonal between
		// them.
		Assert.True(middle.point.x > 10 && middle.point.x < 20 && middle.point.z > 0 && middle.point.z < 10);
		Assert.True(Vector3.Dot(middle.orientation, Vector3.Normalize(corner[2] - corner[1])) > 0.9f);
		// At 1/6, midway through the first segment, the radius is 1, halfway up to point 1's
		// radius of 2.
		Assert.Equal(1f, spline.Walk(1 / 6f).radius, 3);
	}

	[Fact]
	public void Lengths_match_the_curve_and_the_multiplier_evens_speed()
	{
		Spline spline = Make(SplineType.Cardinal, new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(20, 0, 0), new Vector3(50, 0, 0));
		Assert.Equal(50f, spline.GetLength(), 1);
		Assert.Equal(40f, spline.ApproximateLength(3, 1, 0.99f), 1);
		Assert.Equal(10f, spline.GetSegmentLength(0.1f), 1);
		Assert.Equal(30f, spline.GetSegmentLength(0.9f), 1);
		// The segments are 10, 10 and 30 long. The speed multiplier is the mean segment length,
		// 50/3, divided by the current one: 1.67 on the first segment and 0.56 on the last, which
		// evens out the distance covered per percent.
		Assert.Equal(50f / 3f / 10f, spline.GetSpeedMultiplier(0.1f), 2);
		Assert.Equal(50f / 3f / 30f, spline.GetSpeedMultiplier(0.9f), 2);
		// Halfway through segment 2 is 2.5 of the 3 segments.
		Assert.Equal(2.5f / 3f, spline.GetWalkPercent(2, 0.5f), 4);
	}

	[Fact]
	public void Walk_uses_the_baked_points_until_the_bake_is_cleared()
	{
		Spline spline = Make(SplineType.CatmullRom, corner);
		Vector3 curved = spline.Walk(0.5f).point;
		// Samples the unbaked curve at 101 percents so the test can check that every baked point
		// lies on it.
		Vector3[] curve = new Vector3[101];
		for (int i = 0; i < curve.Length; i++)
		{
			curve[i] = spline.Walk(i / 100f).point;
		}
		spline.BakePoints(0.1f, 0.5f);
		BezierPoint[] baked = spline.GetBakedPoints();
		Assert.True(spline.IsBaked());
		Assert.True(baked.Length > 4);
		Scene.Near(corner[0], baked[0].position);
		Scene.Near(corner[3], baked[baked.Length - 1].position);
		foreach (BezierPoint b in baked)
		{
			Assert.Contains(curve, c => Vector3.Distance(b.position, c) < 0.01f);
		}
		// Baked points are walked at even percents: 1/(n-1) lands on the second baked point, and
		// the starting heading points from the first baked point to the second.
		float percent = 1f / (baked.Length - 1);
		Scene.Near(baked[1].position, spline.Walk(percent).point);
		Scene.Near(Vector3.Normalize(baked[1].position - baked[0].position), spline.Walk(0).orientation);
		spline.ClearBake();
		Assert.False(spline.IsBaked());
		Scene.Near(curved, spline.Walk(0.5f).point);
		// A zigzag of five 10-unit legs; baking keeps every control point, and the length stays
		// their sum, 50.
		Spline u = Make(SplineType.Cardinal, new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(20, 0, 10), new Vector3(20, 0, 0), new Vector3(30, 0, 0));
		u.BakePoints(0.1f, 0.5f);
		foreach (BezierPoint p in u.points)
		{
			Assert.Contains(u.GetBakedPoints(), b => Vector3.Distance(b.position, p.position) < 0.01f);
		}
		Assert.Equal(50f, u.GetLength(), 1);
	}

	[Fact]
	public void Control_points_are_set_grown_and_trimmed_without_losing_the_others()
	{
		Vector3 a = new Vector3(1, 0, 0), b = new Vector3(2, 0, 0), c = new Vector3(3, 0, 0), d = new Vector3(4, 0, 0), e = new Vector3(5, 0, 0);
		Spline spline = new Spline(SplineType.CatmullRom);
		spline.InsertPositionPoints(new[] { a, b });
		// Setting index 2 on a two-point spline appends a point, the next two calls each add one
		// more, and index 0 replaces the first point without shifting the rest.
		spline.SetControlPoint(2, c);
		spline.SetControlPoint(3, new BezierPoint(d, d));
		spline.SetControlPoint(4, e, Vector3.up);
		spline.SetControlPoint(0, e);
		Assert.Equal(new[] { e, b, c, d, e }, System.Array.ConvertAll(spline.points, p => p.position));
		Assert.Equal(Vector3.up, spline.points[4].tangent);
		// Keeps indices 1 through 2, which are b and c.
		spline.TrimPoints(1, 2);
		Assert.Equal(new[] { b, c }, System.Array.ConvertAll(spline.points, p => p.position));
	}

	[Fact]
	public void Project_gives_the_percent_of_the_nearest_point()
	{
		Spline spline = Make(SplineType.Cardinal, new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(20, 0, 0));
		// Points off the line project to a quarter of the 20-unit line at x 5 and to three
		// quarters at x 15.
		Assert.Equal(0.25f, spline.Project(new Vector3(5, 3, 0), 10), 3);
		Assert.Equal(0.75f, spline.ProjectPrecise(new Vector3(15, -3, 0), 10), 3);
	}

	[Fact]
	public void Project_with_a_layer_mask_passes_over_points_hidden_behind_colliders()
	{
		Spline spline = Make(SplineType.Cardinal, new Vector3(0, 0, 500), new Vector3(10, 0, 500), new Vector3(20, 0, 500), new Vector3(30, 0, 500));
		GameObject wall = new GameObject();
		wall.layer = 8;
		// A sphere on layer 8 sits between point 1 and the eye placed above it.
		wall.transform.position = new Vector3(10, 2.5f, 500);
		wall.AddComponent<SphereCollider>().radius = 1;
		Vector3 eye = new Vector3(10, 5, 500);
		// Masking only layer 9 ignores the wall and picks point 1 at 1/3; masking layer 8 makes
		// Project pass over the hidden point for one in clear view.
		Assert.Equal(1f / 3f, spline.Project(eye, 10, 1 << 9), 3);
		float seen = spline.Project(eye, 10, 1 << 8);
		Assert.True(seen < 0.3f, $"hidden point chosen: {seen}");
		Assert.False(Physics.Linecast(eye, spline.Walk(seen).point, 1 << 8));
	}

	[Fact]
	public void A_closed_catmull_rom_loop_rounds_the_corner_at_its_start()
	{
		Path path = new Path();
		path.points = Scene.Points(new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10), Vector3.up);
		path.Close();
		path.ConstructSpline();
		Assert.True(path.IsClosed());
		// Closing the path makes Walk(1) return to the origin and turns the starting heading
		// toward -z; Break reopens the path and undoes that heading.
		Scene.Near(Vector3.zero, path.Walk(1).point);
		Assert.True(path.Walk(0).orientation.z < -0.5f, $"{path.Walk(0).orientation}");
		path.Break();
		Assert.False(path.IsClosed());
		Assert.True(path.Walk(0).orientation.z > -0.5f, $"{path.Walk(0).orientation}");
	}
}
