/*
 * Checks how a path system combines its main path with its lanes. Lanes leave the main path and
 * rejoin it at given points, channel -1 is the main path and 0 the first lane, and sampling
 * returns world positions. The straight roads have five points 10 apart, so percents convert
 * easily to x.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PathSystemTests
{
	static PathSystem Straight(Vector3 position)
	{
		return Scene.Road(position, new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(20, 0, 0), new Vector3(30, 0, 0), new Vector3(40, 0, 0));
	}

	[Fact]
	public void A_lane_leaves_the_parent_at_its_start_point_and_rejoins_it_at_its_end_point()
	{
		Path road = Straight(Vector3.zero).path;
		SubPath lane = new SubPath(road, 1, 3);
		lane.points = Scene.Points(new Vector3(20, 0, 4));
		lane.ConstructSpline();
		lane.spline.BakeLengths();
		lane.BakeLengths();
		// Lane percents cover the whole route: 0.25 is the start point at x 10 and 0.75 the end
		// point at x 30, and outside these the lane walks the parent.
		Scene.Near(new Vector3(10, 0, 0), lane.Walk(0.25f).point);
		Scene.Near(new Vector3(20, 0, 4), lane.Walk(0.5f).point);
		Scene.Near(new Vector3(30, 0, 0), lane.Walk(0.75f).point);
		Scene.Near(road.Walk(0.1f).point, lane.Walk(0.1f).point);
		Scene.Near(new Vector3(35, 0, 0), lane.Walk(0.875f).point);
		Assert.Equal(40f, road.spline.GetLength(), 0);
		Assert.True(lane.spline.GetLength() > 21);
		// fullLength is the 20 units of parent outside the lane plus the lane's own curve, which
		// bows 4 units out and so is longer than the straight 20.
		Assert.Equal(20f + lane.spline.GetLength(), lane.fullLength, 0);
	}

	[Fact]
	public void A_path_system_walks_and_samples_in_world_space_and_finds_the_lanes_ahead()
	{
		PathSystem system = Straight(new Vector3(100, 0, 0));
		system.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
		Scene.Lane(system, 1, 3, new Vector3(20, 0, 4));
		Scene.Near(new Vector3(20, 0, 0), system.Walk(0.5f, -1).point);
		Scene.Near(new Vector3(20, 0, 4), system.Walk(0.5f, 0).point);
		// Walk answers in the path's own coordinates, while ReturnPathSampled applies the system's
		// position and quarter turn, so local (20,0,0) comes out at (100,0,-20). A step of 0.5
		// samples 0, 0.5 and 1, which gives three points.
		Vector3[] road = system.ReturnPathSampled(0.5f);
		Assert.Equal(3, road.Length);
		Scene.Near(new Vector3(100, 0, 0), road[0]);
		Scene.Near(new Vector3(100, 0, -20), road[1]);
		Scene.Near(new Vector3(100, 0, -40), road[2]);
		Vector3[] lane = system.ReturnPathSampled(0, 0.5f);
		Scene.Near(new Vector3(104, 0, -20), lane[1]);
		Assert.Equal(new[] { 0 }, system.GetChannelsAhead(0, 0, 5));
		Assert.Empty(system.GetChannelsAhead(1, 0, 5));
	}

	[Fact]
	public void Channels_ahead_are_looked_for_within_max_move_of_the_current_point()
	{
		PathSystem system = Straight(Vector3.zero);
		Scene.Lane(system, 2, 4, new Vector3(30, 0, 4));
		Assert.Equal(new[] { 0 }, system.GetChannelsAhead(1, 2, 5));
		Assert.Empty(system.GetChannelsAhead(1, 1, 5));
		// From point 1, only the call that passes 2 finds the lane starting at point 2; passing 1,
		// or 0 as the last argument, finds none.
		Assert.Empty(system.GetChannelsAhead(1, 0, 0));
	}

	[Fact]
	public void Walking_a_channel_out_of_range_logs_an_error_and_walks_the_last_lane()
	{
		PathSystem system = Straight(Vector3.zero);
		Scene.Lane(system, 1, 3, new Vector3(20, 0, 4));
		TextWriter standardError = System.Console.Error;
		StringWriter log = new StringWriter();
		// Console.Error is swapped for a buffer to capture the log, and the finally block restores
		// it even if the check fails.
		System.Console.SetError(log);
		try
		{
			// Channel 3 with only one lane falls back to lane 0, whose bulge is at (20,0,4).
			Scene.Near(new Vector3(20, 0, 4), system.Walk(0.5f, 3).point);
		}
		finally
		{
			System.Console.SetError(standardError);
		}
		Assert.Contains("Channel index out of range", log.ToString());
	}
}
