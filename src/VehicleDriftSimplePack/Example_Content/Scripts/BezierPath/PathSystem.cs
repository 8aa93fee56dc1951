/*
 * Rebuilds a main path and its side branches, and samples positions along them. It runs in edit
 * mode too, so splines and baked lengths are refreshed every frame in the editor. Channel -1 means
 * the main path, and 0 or more is an index into subPaths. nextSystem and prevSystem chain systems
 * together so followers can move from one to the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[Serializable]
public class PathSystem : MonoBehaviour
{
	public Path path;

	public SubPath[] subPaths;

	private int channel;

	public PathSystem nextSystem;

	public PathSystem prevSystem;

	public PathSystem()
	{
		channel = -1;
	}

	public virtual void Update()
	{
		path.ConstructSpline();
		path.spline.BakeLengths();
		for (int i = 0; i < subPaths.Length; i++)
		{
			// The parent is reassigned before each rebuild because SubPath.ConstructSpline and
			// BakeLengths read the parent's points and spline.
			subPaths[i].parentPath = path;
			subPaths[i].ConstructSpline();
			subPaths[i].spline.BakeLengths();
			subPaths[i].BakeLengths();
		}
	}

	public virtual Vector3[] ReturnPathSampled(float step)
	{
		// A step of 0.1 gives Round(10)+1 = 11 samples at 0, 0.1 … 1.0. The last slot is then
		// forced to Walk(1) so rounding can't leave the end short. Points are returned in world
		// space.
		Vector3[] samples = new Vector3[(int)(Mathf.Round(1f / step) + 1)];
		for (int i = 0; i < samples.Length; i++)
		{
			samples[i] = transform.TransformPoint(path.spline.Walk(step * i).point);
		}
		samples[samples.Length - 1] = transform.TransformPoint(path.spline.Walk(1f).point);
		return samples;
	}

	public virtual Vector3[] ReturnPathSampled(int index, float step)
	{
		Vector3[] samples = new Vector3[(int)(Mathf.Round(1f / step) + 1)];
		for (int i = 0; i < samples.Length; i++)
		{
			samples[i] = transform.TransformPoint(subPaths[index].spline.Walk(step * i).point);
		}
		samples[samples.Length - 1] = transform.TransformPoint(subPaths[index].spline.Walk(1f).point);
		return samples;
	}

	public virtual SplineResult Walk(float percent, int channel)
	{
		if (channel >= subPaths.Length)
		{
			Debug.LogError("Channel index out of range. Not enough existing paths.");
		}
		// A too-large channel is logged and then clamped to the last subpath, and any negative
		// value falls back to the main path.
		channel = Mathf.Clamp(channel, -1, subPaths.Length - 1);
		SplineResult result = null;
		if (channel < 0)
		{
			result = path.spline.Walk(percent);
		}
		else
		{
			result = subPaths[channel].Walk(percent);
		}
		return result;
	}

	public virtual List<int> GetChannelsAhead(int currentPoint, int maxMove, int maxChannels)
	{
		currentPoint = Mathf.Clamp(currentPoint, 0, path.points.Length - 1);
		List<int> channels = new List<int>();
		int found = 0;
		// With 10 points, current point 7 and maxMove 5, the step is clamped to 2, so end is 9 and
		// only point 8 is checked. If maxMove is 0 or less, the scan runs to the last point.
		int end = ((maxMove > 0) ? currentPoint + Mathf.Clamp(maxMove, 0, path.points.Length - 1 - currentPoint) : path.points.Length);
		for (int i = currentPoint; i < end; i++)
		{
			if (i == currentPoint)
			{
				continue;
			}
			// The limit is only checked between points, so several subpaths starting at the same
			// point can push the list past maxChannels.
			if (found >= maxChannels)
			{
				break;
			}
			for (int j = 0; j < subPaths.Length; j++)
			{
				if (subPaths[j].startPoint == i)
				{
					found++;
					channels.Add(j);
				}
			}
		}
		return channels;
	}
}
