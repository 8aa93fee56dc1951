/*
 * Moves a GameObject along a PathSystem chain, either on the main path (channel -1) or on a
 * subpath. Its state is followPercent, a 0–1 position across the whole system, together with
 * channel and followDirection. Start snaps the object onto the path when autoMove is set. Update
 * then calls Follow, which turns followSpeed into a percent step using the path's baked full
 * length and the spline's speed multiplier. Follow wraps the percent or moves to a neighbouring
 * system, then calls Move to place and orient the object. Advance jumps a set distance, and the
 * Project variants snap to the nearest point and choose a channel. crashPause is set by
 * OnCollisionStay and cleared in LateUpdate.
 */
using System;
using UnityEngine;

[Serializable]
public class PathSystemFollower : MonoBehaviour
{
	public PathSystem path;

	public bool moveAlongPath;

	public bool orientAlongPath;

	public bool autoMove;

	/// <summary>
	/// Offset along the object's own right, up and forward axes, added to the path point only when
	/// autoMove is set.
	/// </summary>
	public Vector3 autoMoveOffset;

	public float followSpeed;

	public float radius;

	public Vector3 point;

	public Vector3 orientation;

	/// <summary>
	/// -1 follows the main path; 0 or more indexes path.subPaths and must stay in range whenever
	/// path changes.
	/// </summary>
	public int channel;

	/// <summary>
	/// 1 moves forward and -1 backward; Follow and Advance turn 0 into 1.
	/// </summary>
	public int followDirection;

	public bool crashPause;

	private PathFollowerBridge bridge;

	/// <summary>
	/// Always measured in the main path's 0–1 range, even on a channel; SubPath.Walk maps it into
	/// the branch.
	/// </summary>
	private float followPercent;

	public PathSystemFollower()
	{
		followSpeed = 10f;
		point = Vector3.zero;
		channel = -1;
		followDirection = 1;
	}

	public virtual void SetPath(PathSystem p)
	{
		path = p;
	}

	public virtual void SetPath(PathSystem p, float percent)
	{
		path = p;
		followPercent = percent;
	}

	public virtual void Start()
	{
		if (autoMove)
		{
			// Snaps onto the path before the first Follow, using 20 projection steps and no
			// neighbouring systems.
			ProjectPrecise(transform.position, 20, false);
		}
		bridge = (PathFollowerBridge)GetComponent(typeof(PathFollowerBridge));
	}

	/// <summary>
	/// True only when sitting exactly at 0 with no prevSystem while moving backward, or exactly at
	/// 1 with no nextSystem while moving forward.
	/// </summary>
	public virtual bool IsDone()
	{
		bool done = followPercent == 0;
		if (done)
		{
			done = !path.prevSystem;
		}
		if (done)
		{
			done = followDirection == -1;
		}
		if (!done)
		{
			done = followPercent == 1f;
			if (done)
			{
				done = !path.nextSystem;
			}
			if (done)
			{
				done = followDirection == 1;
			}
		}
		return done;
	}

	public virtual void Update()
	{
		if (autoMove && !crashPause)
		{
			Follow(followSpeed);
		}
		if (bridge)
		{
			// The bridge gets followSpeed every frame, even while paused or not auto-moving.
			bridge.speed = followSpeed;
		}
	}

	public virtual void OnCollisionStay(Collision col)
	{
		if (!autoMove)
		{
			return;
		}
		PathSystemFollower pathSystemFollower = (PathSystemFollower)col.gameObject.GetComponent(typeof(PathSystemFollower));
		// Pauses only for another follower whose position lies in front of this object (positive
		// local z). A follower that is already paused doesn't pause the one behind it.
		if (pathSystemFollower && transform.InverseTransformPoint(col.transform.position).z > 0)
		{
			if (!pathSystemFollower.crashPause)
			{
				crashPause = true;
			}
		}
	}

	/// <summary>
	/// Maps followPercent into the current subpath's span and returns true outside (0,1]. With 11
	/// points and a subpath from 2 to 6, span is 0.4 and start is 0.2: a percent of 0.5 gives 0.75
	/// (false), and 0.7 gives 1.25 (true). channel must be a valid subpath index.
	/// </summary>
	public virtual bool CanChangeChannel()
	{
		bool result = false;
		float span = (path.subPaths[channel].endPoint - path.subPaths[channel].startPoint) / (path.path.points.Length - 1f);
		float start = path.subPaths[channel].startPoint / (path.path.points.Length - 1f);
		float localPercent = (followPercent - start) / span;
		if (!(localPercent > 0f) || !(localPercent <= 1f))
		{
			result = true;
		}
		return result;
	}

	public virtual float GetPercent()
	{
		return followPercent;
	}

	public virtual void SetPercent(float per)
	{
		followPercent = per;
	}

	public virtual void Follow(float speed)
	{
		if (followDirection == 0)
		{
			followDirection = 1;
		}
		// World distance for this frame, signed by direction: speed 10 at 0.02 s forward gives
		// 0.2.
		float delta = speed * Time.deltaTime * followDirection;
		float fullLength = 0f;
		float segmentLength = 0f;
		float localPercent = 0f;
		float speedMultiplier;
		if (channel >= 0)
		{
			fullLength = path.subPaths[channel].fullLength;
			float span = (path.subPaths[channel].endPoint - path.subPaths[channel].startPoint) / (path.path.points.Length - 1f);
			float start = path.subPaths[channel].startPoint / (path.path.points.Length - 1f);
			localPercent = (followPercent - start) / span;
			// Inside the branch span, the subpath spline's values apply; outside it, the main
			// spline's apply. This is the same split SubPath.Walk uses.
			if (!(localPercent <= 0f) && !(localPercent > 1f))
			{
				segmentLength = path.subPaths[channel].spline.GetSegmentLength(localPercent);
			}
			else
			{
				segmentLength = path.path.spline.GetSegmentLength(followPercent);
			}
		}
		else
		{
			fullLength = path.path.spline.fullLength;
			segmentLength = path.path.spline.GetSegmentLength(followPercent);
		}
		if (!(segmentLength > 0f))
		{
			segmentLength = 1f;
		}
		if (channel >= 0 && !(localPercent <= 0f) && !(localPercent > 1f))
		{
			speedMultiplier = path.subPaths[channel].spline.GetSpeedMultiplier(localPercent);
		}
		else
		{
			speedMultiplier = path.path.spline.GetSpeedMultiplier(followPercent);
		}
		// Distance over full length gives a percent step: 0.2 / 400 = 0.0005, then scaled by the
		// spline's speed multiplier. On a channel, fullLength is the lap through that branch.
		float step = delta / fullLength * speedMultiplier;
		followPercent += step;
		if (followDirection > 0)
		{
			if (!(followPercent <= 1f))
			{
				// The follower moves to nextSystem only if this path's spline is not closed. The
				// channel is clamped so it stays a valid index on the new system.
				if (path.nextSystem && !path.path.spline.closed)
				{
					path = path.nextSystem;
					channel = Mathf.Clamp(channel, -1, path.subPaths.Length - 1);
				}
				// Carries the overshoot, so 1.003 becomes 0.003 on the next system. With no move
				// to another system, the follower wraps to the start of the same one.
				followPercent--;
			}
		}
		else if (!(followPercent >= 0f))
		{
			if (path.prevSystem && !path.path.spline.closed)
			{
				path = path.prevSystem;
				channel = Mathf.Clamp(channel, -1, path.subPaths.Length - 1);
			}
			// Mirror of the forward case: -0.002 becomes 0.998 on the previous system or the same
			// one.
			followPercent++;
		}
		Move(followPercent);
	}

	/// <summary>
	/// Moves about distance world units along the current spline and returns the new percent, which
	/// snaps to multiples of step. Chord lengths between consecutive samples are summed, starting
	/// from the current point, and stepping stops before the sample that would exceed distance. If
	/// even the first sample is too far, result keeps its initial 0.
	/// </summary>
	public virtual float Advance(float distance, float step)
	{
		if (followDirection == 0)
		{
			followDirection = 1;
		}
		float travelled = 0f;
		Vector3 lastPoint = Vector3.zero;
		int sampleCount = (int)Mathf.Round(1f / step);
		// Forward rounds and backward floors: with step 0.01 and percent 0.236, forward starts at
		// sample 24 and backward at 23.
		int startIndex = ((followDirection <= 0) ? Mathf.FloorToInt(followPercent / step) : Mathf.RoundToInt(followPercent / step));
		float stepDistance = 0f;
		int index = 0;
		SplineResult sample = null;
		float result = 0f;
		if (channel >= 0)
		{
			lastPoint = path.subPaths[channel].Walk(followPercent).point;
			if (followDirection > 0)
			{
				index = Mathf.Clamp(startIndex, 0, sampleCount);
				while (index <= sampleCount)
				{
					sample = path.subPaths[channel].Walk(index * 1f / sampleCount);
					stepDistance = Vector3.Distance(sample.point, lastPoint);
					lastPoint = sample.point;
					if (!(travelled + stepDistance > distance))
					{
						travelled += stepDistance;
						result = index * 1f / sampleCount;
						index++;
						continue;
					}
					break;
				}
			}
			else
			{
				index = Mathf.Clamp(startIndex, 0, sampleCount);
				while (index >= 0)
				{
					sample = path.subPaths[channel].Walk(index * 1f / sampleCount);
					stepDistance = Vector3.Distance(sample.point, lastPoint);
					lastPoint = sample.point;
					if (!(travelled + stepDistance > distance))
					{
						travelled += stepDistance;
						result = index * 1f / sampleCount;
						index--;
						continue;
					}
					break;
				}
			}
		}
		else
		{
			lastPoint = path.path.spline.Walk(followPercent).point;
			if (followDirection > 0)
			{
				index = Mathf.Clamp(startIndex, 0, sampleCount);
				while (index <= sampleCount)
				{
					sample = path.path.spline.Walk(index * 1f / sampleCount);
					stepDistance = Vector3.Distance(sample.point, lastPoint);
					lastPoint = sample.point;
					if (!(travelled + stepDistance > distance))
					{
						travelled += stepDistance;
						result = index * 1f / sampleCount;
						index++;
						continue;
					}
					break;
				}
			}
			else
			{
				index = Mathf.Clamp(startIndex, 0, sampleCount);
				while (index >= 0)
				{
					sample = path.path.spline.Walk(index * 1f / sampleCount);
					stepDistance = Vector3.Distance(sample.point, lastPoint);
					lastPoint = sample.point;
					if (!(travelled + stepDistance > distance))
					{
						travelled += stepDistance;
						result = index * 1f / sampleCount;
						index--;
						continue;
					}
					break;
				}
			}
		}
		followPercent = result;
		// Reaching exactly the end with a next system available restarts at 0 there. The remaining
		// distance is advanced recursively, and that call does its own Move.
		if (followPercent == 1f && path.nextSystem && followDirection > 0)
		{
			path = path.nextSystem;
			channel = Mathf.Clamp(channel, -1, path.subPaths.Length - 1);
			followPercent = 0f;
			result = Advance(distance - travelled, step);
		}
		else if (followPercent == 0f && path.prevSystem && followDirection < 0)
		{
			path = path.prevSystem;
			channel = Mathf.Clamp(channel, -1, path.subPaths.Length - 1);
			followPercent = 1f;
			result = Advance(distance - travelled, step);
		}
		else
		{
			Move(followPercent);
		}
		// The final percent is whatever the last recursive level reached.
		followPercent = result;
		return result;
	}

	public virtual void LateUpdate()
	{
		crashPause = false;
	}

	/// <summary>
	/// Samples the main spline or the subpath at percent and converts it into world space through
	/// the PathSystem's transform. It stores point, radius and orientation, with orientation
	/// flipped by followDirection. The object is moved only if moveAlongPath is set, and rotated
	/// only if orientAlongPath is set as well.
	/// </summary>
	public virtual void Move(float percent)
	{
		SplineResult splineResult = null;
		if (channel < 0)
		{
			splineResult = path.path.spline.Walk(percent);
		}
		else
		{
			splineResult = path.subPaths[channel].Walk(percent);
		}
		orientation = path.transform.TransformDirection(splineResult.orientation) * followDirection;
		point = path.transform.TransformPoint(splineResult.point);
		radius = splineResult.radius;
		Vector3 position = point;
		if (autoMove)
		{
			// Uses the object's current axes, so the offset turns with the object rather than with
			// the path.
			position += transform.right * autoMoveOffset.x + transform.up * autoMoveOffset.y + transform.forward * autoMoveOffset.z;
		}
		if (moveAlongPath)
		{
			transform.position = position;
		}
		if (orientAlongPath && moveAlongPath)
		{
			if (autoMove)
			{
				// Auto-moving objects turn gradually: followSpeed 10 at 60 fps gives a blend of
				// about 0.083 per frame. Other objects snap to the path direction.
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(orientation), Time.deltaTime * followSpeed * 0.5f);
			}
			else
			{
				transform.rotation = Quaternion.LookRotation(orientation);
			}
		}
	}

	/// <summary>
	/// Projects point onto the main spline in the PathSystem's local space, then rounds to a
	/// control index: with 11 points, 0.43 gives index 4. Each subpath spanning that index is
	/// projected with floor(steps/points) steps per span. A subpath wins if its point is nearer
	/// than the best so far and the main path point is farther from this object than that subpath
	/// point. The winner's percent is mapped back to the whole system as start + span × percent.
	/// When checkOtherPaths is set and the result lands exactly on 0 or 1 next to a neighbouring
	/// system, that system is re-projected once with the unmasked overload.
	/// </summary>
	public virtual void Project(Vector3 point, int steps, LayerMask layerMask, bool checkOtherPaths)
	{
		followPercent = path.path.spline.Project(path.transform.InverseTransformPoint(point), steps, layerMask);
		int bestChannel = -1;
		float bestPercent = 0f;
		if (path.subPaths.Length > 0)
		{
			int stepsPerPoint = Mathf.FloorToInt(steps * 1f / (path.path.spline.points.Length * 1f));
			int nearestPoint = Mathf.RoundToInt((path.path.spline.points.Length - 1f) * followPercent);
			int subSteps = 0;
			float bestDistance = float.PositiveInfinity;
			float subPercent = 0f;
			Vector3 pathPoint = path.transform.TransformPoint(path.path.spline.Walk(followPercent).point);
			for (int i = 0; i < path.subPaths.Length; i++)
			{
				if (path.subPaths[i].startPoint <= nearestPoint && path.subPaths[i].endPoint >= nearestPoint)
				{
					subSteps = stepsPerPoint * (path.subPaths[i].endPoint - path.subPaths[i].startPoint);
					subPercent = path.subPaths[i].spline.Project(path.transform.InverseTransformPoint(point), subSteps, layerMask);
					float subDistance = Vector3.Distance(point, path.transform.TransformPoint(path.subPaths[i].spline.Walk(subPercent).point));
					if (!(Vector3.Distance(pathPoint, transform.position) <= subDistance) && !(subDistance >= bestDistance))
					{
						bestDistance = subDistance;
						bestChannel = i;
						bestPercent = subPercent;
					}
				}
			}
		}
		channel = bestChannel;
		if (bestChannel >= 0)
		{
			float span = (path.subPaths[bestChannel].endPoint - path.subPaths[bestChannel].startPoint) / (path.path.points.Length - 1f);
			float start = path.subPaths[bestChannel].startPoint / (path.path.points.Length - 1f);
			followPercent = start + span * bestPercent;
		}
		if (checkOtherPaths && followPercent == 0f && path.prevSystem)
		{
			path = path.prevSystem;
			Project(point, steps, false);
		}
		else if (checkOtherPaths && followPercent == 1f && path.nextSystem)
		{
			path = path.nextSystem;
			Project(point, steps, false);
		}
		else
		{
			Move(followPercent);
			// The sign of the dot product between the object's forward and the computed
			// orientation sets the direction of travel.
			if (!(Vector3.Dot(transform.forward, orientation) >= 0f))
			{
				followDirection = -1;
			}
			else
			{
				followDirection = 1;
			}
		}
	}

	/// <summary>
	/// Same steps as the masked overload, but both spline projections run without a layer mask.
	/// </summary>
	public virtual void Project(Vector3 point, int steps, bool checkOtherPaths)
	{
		followPercent = path.path.spline.Project(path.transform.InverseTransformPoint(point), steps);
		int bestChannel = -1;
		float bestPercent = 0f;
		if (path.subPaths.Length > 0)
		{
			int stepsPerPoint = Mathf.FloorToInt(steps * 1f / (path.path.spline.points.Length * 1f));
			int nearestPoint = Mathf.RoundToInt((path.path.spline.points.Length - 1f) * followPercent);
			int subSteps = 0;
			float bestDistance = float.PositiveInfinity;
			float subPercent = 0f;
			Vector3 pathPoint = path.transform.TransformPoint(path.path.spline.Walk(followPercent).point);
			for (int i = 0; i < path.subPaths.Length; i++)
			{
				if (path.subPaths[i].startPoint <= nearestPoint && path.subPaths[i].endPoint >= nearestPoint)
				{
					subSteps = stepsPerPoint * (path.subPaths[i].endPoint - path.subPaths[i].startPoint);
					subPercent = path.subPaths[i].spline.Project(path.transform.InverseTransformPoint(point), subSteps);
					float subDistance = Vector3.Distance(point, path.transform.TransformPoint(path.subPaths[i].spline.Walk(subPercent).point));
					if (!(Vector3.Distance(pathPoint, transform.position) <= subDistance) && !(subDistance >= bestDistance))
					{
						bestDistance = subDistance;
						bestChannel = i;
						bestPercent = subPercent;
					}
				}
			}
		}
		channel = bestChannel;
		if (bestChannel >= 0)
		{
			float span = (path.subPaths[bestChannel].endPoint - path.subPaths[bestChannel].startPoint) / (path.path.points.Length - 1f);
			float start = path.subPaths[bestChannel].startPoint / (path.path.points.Length - 1f);
			followPercent = start + span * bestPercent;
		}
		if (checkOtherPaths && followPercent == 0f && path.prevSystem)
		{
			path = path.prevSystem;
			Project(point, steps, false);
		}
		else if (checkOtherPaths && followPercent == 1f && path.nextSystem)
		{
			path = path.nextSystem;
			Project(point, steps, false);
		}
		else
		{
			Move(followPercent);
			if (!(Vector3.Dot(transform.forward, orientation) >= 0f))
			{
				followDirection = -1;
			}
			else
			{
				followDirection = 1;
			}
		}
	}

	/// <summary>
	/// Same steps as Project, but uses the splines' ProjectPrecise; neighbouring systems are
	/// re-projected with ProjectPrecise too.
	/// </summary>
	public virtual void ProjectPrecise(Vector3 point, int steps, bool checkOtherPaths)
	{
		followPercent = path.path.spline.ProjectPrecise(path.transform.InverseTransformPoint(point), steps);
		int bestChannel = -1;
		float bestPercent = 0f;
		if (path.subPaths.Length > 0)
		{
			int stepsPerPoint = Mathf.FloorToInt(steps * 1f / (path.path.spline.points.Length * 1f));
			int nearestPoint = Mathf.RoundToInt((path.path.spline.points.Length - 1f) * followPercent);
			int subSteps = 0;
			float bestDistance = float.PositiveInfinity;
			float subPercent = 0f;
			Vector3 pathPoint = path.transform.TransformPoint(path.path.spline.Walk(followPercent).point);
			for (int i = 0; i < path.subPaths.Length; i++)
			{
				if (path.subPaths[i].startPoint <= nearestPoint && path.subPaths[i].endPoint >= nearestPoint)
				{
					subSteps = stepsPerPoint * (path.subPaths[i].endPoint - path.subPaths[i].startPoint);
					subPercent = path.subPaths[i].spline.ProjectPrecise(path.transform.InverseTransformPoint(point), subSteps);
					float subDistance = Vector3.Distance(point, path.transform.TransformPoint(path.subPaths[i].spline.Walk(subPercent).point));
					if (!(Vector3.Distance(pathPoint, transform.position) <= subDistance) && !(subDistance >= bestDistance))
					{
						bestDistance = subDistance;
						bestChannel = i;
						bestPercent = subPercent;
					}
				}
			}
		}
		channel = bestChannel;
		if (bestChannel >= 0 && path.subPaths.Length > 0)
		{
			float span = (path.subPaths[bestChannel].endPoint - path.subPaths[bestChannel].startPoint) / (path.path.points.Length - 1f);
			float start = path.subPaths[bestChannel].startPoint / (path.path.points.Length - 1f);
			followPercent = start + span * bestPercent;
		}
		if (checkOtherPaths && followPercent == 0f && path.prevSystem)
		{
			path = path.prevSystem;
			ProjectPrecise(point, steps, false);
		}
		else if (checkOtherPaths && followPercent == 1f && path.nextSystem)
		{
			path = path.nextSystem;
			ProjectPrecise(point, steps, false);
		}
		else
		{
			Move(followPercent);
			if (!(Vector3.Dot(transform.forward, orientation) >= 0f))
			{
				followDirection = -1;
			}
			else
			{
				followDirection = 1;
			}
		}
	}
}
