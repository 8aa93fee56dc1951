/*
 * Stores a chain of control points and evaluates a curve through them, either a cubic Bezier built
 * from each point's position and tangent or a Catmull-Rom spline, addressed by one global percent
 * where every segment gets an equal share. BakePoints samples that curve through Walk into a
 * pruned polyline in bakedPoints. While bakedPoints is non-empty, Walk, the Project methods and
 * the length helpers work on straight lines between baked points instead of the curve. BakeLengths
 * stores approximate arc lengths on the control points, which the unbaked speed multiplier reads,
 * so run it after editing points. ClearBake switches back to curve evaluation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class Spline
{
	/// <summary>
	/// Segment i runs from points[i] to points[i+1], so n points make n-1 segments and percent
	/// k/(n-1) lands exactly on point k.
	/// </summary>
	public BezierPoint[] points;
	public bool closed;
	/// <summary>
	/// Picks CardinalGetPoint, the tangent-driven cubic Bezier, or CatGetPoint wherever the curve
	/// is evaluated unbaked.
	/// </summary>
	public SplineType type = SplineType.Cardinal;
	
	/// <summary>
	/// An empty array means unbaked; any entries switch Walk, Project and the length helpers to
	/// polyline mode.
	/// </summary>
	public BezierPoint[] bakedPoints=new BezierPoint[0];
	/// <summary>
	/// Sum of control-segment lengths after BakeLengths, or total polyline length after BakePoints,
	/// whichever ran last.
	/// </summary>
	public float fullLength;
	
	/// <summary>
	/// Walk records its point and percent here after every call.
	/// </summary>
	private Vector3 lastWalkPoint;
	private bool lastWalk;
	private float lastWalkPercent;
	
	public Spline(SplineType t){
		type=t;
		points=new BezierPoint[1];
		bakedPoints=new BezierPoint[0];
	}
	
	public virtual float GetLength(){
		return fullLength;
	}
	
	/// <summary>
	/// Each segment's length is stored on its starting point, so the last point gets none;
	/// resolution 0.99 means a step of 0.01, about 100 chords per segment.
	/// </summary>
	public virtual void BakeLengths(){
		fullLength=0;
		for(var a=0;a<points.Length-1;a++){
			points[a].bakedLength=ApproximateLength(a,a+1,0.99f);
			fullLength+=points[a].bakedLength;
		}
	}
	
	/// <summary>
	/// Returns the average segment length divided by the length of the segment under percent, so a
	/// follower can scale its percent speed to keep world speed even. Example: 4 baked points,
	/// fullLength 30, average 10; percent 0.5 gives idx floor(3*0.5)=1, and a 5-long segment there
	/// yields 2.
	/// </summary>
	public virtual float GetSpeedMultiplier(float percent){
		percent=Mathf.Clamp01(percent);
		var idx=0;
		var amul=0f;
		if(IsBaked()){
			idx=Mathf.FloorToInt((bakedPoints.Length-1)*percent);
			// At percent 1 the floor lands on the last point, which starts no segment, so the
			// final segment is used.
			if(percent>=1)
				idx=bakedPoints.Length-2;
			var dist=fullLength/(bakedPoints.Length-1f);
			amul=dist/bakedPoints[idx].bakedLength;
		}else{
			idx=Mathf.FloorToInt((points.Length-1)*percent);
			if(percent>=1)
				idx=points.Length-2;
			// Relies on BakeLengths having run; with all lengths zero the ratio is 0/0 and falls
			// back to 1 below.
			var length=0f;
			for(var a=0;a<points.Length-1;a++){
				length+=points[a].bakedLength;
			}
			var dist=length/(points.Length-1f);
			amul=dist/points[idx].bakedLength;	
		}
		// The negated test also catches NaN from 0/0, not only zero or negative ratios.
		if(!(amul>0))
			amul=1;
		return amul;
	}
	
	public virtual void GetSegmentLength(int index){
		var val=0f;
		if(IsBaked())
			val=bakedPoints[index].bakedLength;
		else
			val=points[index].bakedLength;
	}
	
	/// <summary>
	/// Maps percent to a segment the same way Walk does and returns that segment's stored length.
	/// </summary>
	public virtual float GetSegmentLength(float percent){
		percent=Mathf.Clamp01(percent);
		var idx=0;
		var val=0f;
		if(IsBaked()){
			idx=Mathf.FloorToInt((bakedPoints.Length-1)*percent);
			// Percent 1 lands on the final baked point, which BakePoints gives no length, so index
			// 0 is read instead.
			if(idx==bakedPoints.Length-1)
				idx=0;
			val=bakedPoints[idx].bakedLength;
		}else{
			idx=Mathf.FloorToInt((points.Length-1)*percent);
			val=points[idx].bakedLength;
		}
		return val;
	}
	
	/// <summary>
	/// An index past the end grows the array to index+1, keeping existing points and filling gaps
	/// with points at the origin with zero tangent; an existing index is updated in place through
	/// Set.
	/// </summary>
	public virtual void SetControlPoint(int index,Vector3 pointPos,Vector3 tanPos){
		if(index>=points.Length){
			var newpts=new BezierPoint[index+1];
			for(var a=0;a<newpts.Length;a++){
				if(a<points.Length)
					newpts[a]=points[a];
				else{
					if(a==index){
						newpts[a]=new BezierPoint(pointPos,tanPos);
					}else{
						newpts[a]=new BezierPoint(Vector3.zero,Vector3.zero);
					}	
				}
			}
			points=newpts;
		}else{
			points[index].Set(pointPos,tanPos);
		}
	}
	
	/// <summary>
	/// New gap slots and the target all get a point whose tangent equals pointPos, which gives
	/// straight Cardinal segments, as worked out for InsertPositionPoints.
	/// </summary>
	public virtual void SetControlPoint(int index,Vector3 pointPos){
		if(index>=points.Length){
			var newpts=new BezierPoint[index+1];
			for(var a=0;a<newpts.Length;a++){
				newpts[a]=a<points.Length?points[a]:new BezierPoint(pointPos,pointPos);
			}
			points=newpts;
		}else{
			points[index]=new BezierPoint(pointPos,pointPos);
		}
	}
	
	/// <summary>
	/// Every new slot, gaps included, gets new BezierPoint(p).
	/// </summary>
	public virtual void SetControlPoint(int index,BezierPoint p){
		if(index>=points.Length){
			var newpts=new BezierPoint[index+1];
			for(var a=0;a<newpts.Length;a++){
				newpts[a]=a<points.Length?points[a]:new BezierPoint(p);
			}
			points=newpts;
		}else{
			points[index]=new BezierPoint(p);
		}
	}
	
	/// <summary>
	/// Baked mode depends only on bakedPoints holding entries; null or empty means the curve is
	/// evaluated directly.
	/// </summary>
	public virtual bool IsBaked(){
		var ret=false;
		if(bakedPoints!=null&&bakedPoints.Length>0)
			ret=true;
		return ret;
	}
	
	public virtual BezierPoint[] GetBakedPoints(){
		return bakedPoints;
	}
	
	/// <summary>
	/// Replaces all points with tangent equal to position; in CardinalGetPoint that makes
	/// localTangent zero, so p1=p0 and p2=p3 and each segment is a straight line between its ends.
	/// </summary>
	public virtual void InsertPositionPoints(Vector3[] positions){
		var newpts=new BezierPoint[positions.Length];
		for(var a=0;a<newpts.Length;a++){
			newpts[a]=new BezierPoint(positions[a],positions[a]);
		}
		points=newpts;
	}
	
	/// <summary>
	/// Example: walkStep 0.01 gives amount 100, so Walk is sampled at 101 percents 0, 0.01 … 1.
	/// </summary>
	public virtual void BakePoints(float walkStep,float minDistance){
		fullLength=0;
		var amount=Mathf.RoundToInt(1f/walkStep);
		// Emptying the bake first makes Walk evaluate the curve instead of the previous polyline.
		bakedPoints=new BezierPoint[0];
		var baked=new List<Vector3>();
		var rads=new List<float>();
		SplineResult pos=null;
		for(var a=0;a<=amount;a++){
			pos=Walk(a*walkStep);
			var dist=0f;
			if(a>0)
				dist=Vector3.Distance(baked[baked.Count-1],pos.point);
			// The first and last samples are always kept; others only when at least minDistance
			// from the last kept sample.
			if(a==0||a==amount||dist>=minDistance){
				baked.Add(pos.point);
				rads.Add(pos.radius);
			}
		}
		var removeIndices=new List<int>();
		// Drops the middle point a-1 when the directions into and out of it have a dot product of
		// at least 1-walkStep/2, about 5.7 degrees apart for walkStep 0.01. The loop never reaches
		// index 0 or the last index, so both ends survive.
		for(var a=2;a<baked.Count-1;a++){
			var pos1=baked[a-1];
			var pos2=baked[a-2];
			var dir1=Vector3.Normalize(baked[a]-pos1);
			var dir2=Vector3.Normalize(pos1-pos2);
			if(Vector3.Dot(dir1,dir2)>=1-walkStep/2f){
				removeIndices.Add(a-1);
			}
		}
		// Removing from the highest index down keeps the remaining stored indices valid.
		for(var a=removeIndices.Count-1;a>=0;a--){
			baked.RemoveAt(removeIndices[a]);
			rads.RemoveAt(removeIndices[a]);
		}
		bakedPoints=new BezierPoint[baked.Count];
		for(var a=0;a<bakedPoints.Length;a++){
			bakedPoints[a]=new BezierPoint(baked[a],baked[a]);
		}
		// Each point's bakedLength is the distance to the next point, matching how segments start
		// at their lower index.
		for(var a=bakedPoints.Length-1;a>=1;a--){
			var dist=Vector3.Distance(bakedPoints[a].position,bakedPoints[a-1].position);
			bakedPoints[a-1].bakedLength=dist;
			fullLength+=dist;
			bakedPoints[a].radius=rads[a];
		}
	}
	
	/// <summary>
	/// fullLength keeps its value until BakeLengths or BakePoints runs again.
	/// </summary>
	public virtual void ClearBake(){
		bakedPoints=new BezierPoint[0];
	}
	
	/// <summary>
	/// Keeps newAmount points from start; a range running past the end shrinks to the tail.
	/// Example: 5 points, TrimPoints(3,4) keeps points 3 and 4; a start past the end keeps just the
	/// last point.
	/// </summary>
	public virtual void TrimPoints(int start,int newAmount){
		if(start+newAmount>=points.Length){
			if(start>=points.Length)
				start=points.Length-1;
			newAmount=points.Length-start;
		}
		var newpts=new BezierPoint[newAmount];
		for(var a=0;a<newpts.Length;a++){
			newpts[a]=points[start+a];
		}
		points=newpts;
	}
	
	/// <summary>
	/// Turns a segment index plus a local fraction into a global percent over the control points.
	/// Example: 5 points, index 2, fraction 0.5 gives 2.5/4 = 0.625.
	/// </summary>
	public virtual float GetWalkPercent(int index,float percent){
		var atPoint=index+percent;
		return atPoint/(points.Length-1f);
	}
	
	/// <summary>
	/// Sums chord lengths between samples spaced 1-resolution apart over segments start to end-1,
	/// swapping reversed bounds. The clamp keeps the step at least 0.001 so the inner loop ends;
	/// resolution 0 gives one chord per segment.
	/// </summary>
	public virtual float ApproximateLength(int start,int end,float resolution){
		resolution=Mathf.Clamp(resolution,0,0.999f);
		var length=0f;
		if(start>end){
			var copy=end;
			end=start;
			start=copy;
		}
		for(var a=start;a<end;a++){
			for(var div=0f;div<1f;div+=1f-resolution){
			var s1=Vector3.zero;
			var s2=Vector3.zero;
			if(type==SplineType.Cardinal){
				s1=CardinalGetPoint(div,a);
				s2=CardinalGetPoint(div+(1f-resolution),a);
			}else{
				s1=CatGetPoint(div,a);
				s2=CatGetPoint(div+(1f-resolution),a);
			}
				length+=Vector3.Distance(s1,s2);
			}
		}
		return length;
	}
	
	/// <summary>
	/// Returns the percent nearest to point. Unbaked: finds the nearest control point, then samples
	/// steps positions along only the segment after it. Baked: coarsely finds a nearest baked
	/// point, checks its neighbours, then samples the straight line to the next one. Result is
	/// (index+fraction)/(count-1); example 11 baked points, index 4, fraction 0.5 gives 0.45.
	/// </summary>
	public virtual float Project(Vector3 point,int steps){
		var sidx=0;
		var best=0f;
		var result=0f;
		var idx=0f;
		if(!IsBaked()){
			result=Vector3.Distance(point,points[0].position);
			for(var a=1;a<points.Length-1;a++){
			var temp=Vector3.Distance(point,points[a].position);
			if(temp<result){
				result=temp;
				sidx=a;
			}
			}
			for(var b=1;b<=steps;b++){
				var temp=0f;
				if(type==SplineType.Cardinal)
					temp=Vector3.Distance(point,CardinalGetPoint(b*1f/(steps*1f),sidx));
				else
					temp=Vector3.Distance(point,CatGetPoint(b*1f/(steps*1f),sidx));
				if(temp<result){
					result=temp;
					best=b*1f/(steps*1f);
				}
			}
			idx=1f/(points.Length-1f);
			return (sidx*1f+best)*idx;
		}else{
			result=Vector3.Distance(point,bakedPoints[0].position);
			// Scanning every second point halves the work; the two neighbour checks below recover
			// the skipped points.
			for(var a=0;a<bakedPoints.Length-1;a+=2){
			var temp=Vector3.Distance(point,bakedPoints[a].position);
			if(temp<result){
				result=temp;
				sidx=a;
			}
			}
			if(sidx>0){
				var temp=Vector3.Distance(point,bakedPoints[sidx-1].position);
				if(temp<result){
					result=temp;
					sidx--;
				}
			}
			if(sidx<bakedPoints.Length-1){
				var temp=Vector3.Distance(point,bakedPoints[sidx+1].position);
				if(temp<result){
					result=temp;
					sidx++;
				}
			}
			if(sidx<bakedPoints.Length-1){
			for(var b=1;b<=steps;b++){
				var lp=Vector3.Lerp(bakedPoints[sidx].position,bakedPoints[sidx+1].position,(b*1f/(steps*1f)));
				var temp=0f;
				temp=Vector3.Distance(point,lp);
				if(temp<result){
					result=temp;
					best=b*1f/(steps*1f);
				}
			}
			}else
				best=0;
			idx=1f/(bakedPoints.Length-1f);
			return (sidx*1f+best)*idx;
		}
	}
	
	/// <summary>
	/// Same search as Project, but a closer candidate is accepted only when Physics.Linecast from
	/// point to it hits nothing in layerMask, so hidden parts of the path are skipped. The starting
	/// candidate, index 0, is taken without a linecast.
	/// </summary>
	public virtual float Project(Vector3 point,int steps,LayerMask layerMask){
		var sidx=0;
		var best=0f;
		var result=0f;
		var idx=0f;
		var tempp=Vector3.zero;
		if(!IsBaked()){
			result=Vector3.Distance(point,points[0].position);
			for(var a=1;a<points.Length-1;a++){
				var temp=Vector3.Distance(point,points[a].position);
				if(temp<result)
					if(!Physics.Linecast(point,points[a].position,layerMask)){
						result=temp;
						sidx=a;
					}
			}
			for(var b=1;b<=steps;b++){
				var temp=0f;
				if(type==SplineType.Cardinal)
					tempp=CardinalGetPoint(b*1f/(steps*1f),sidx);
				else
					tempp=CatGetPoint(b*1f/(steps*1f),sidx);
				temp=Vector3.Distance(point,tempp);
				if(temp<result)
					if(!Physics.Linecast(point,tempp,layerMask)){
						result=temp;
						best=b*1f/(steps*1f);
					}
			}
			idx=1f/(points.Length-1f);
			return (sidx*1f+best)*idx;
		}else{
			result=Vector3.Distance(point,bakedPoints[0].position);
			for(var a=0;a<bakedPoints.Length-1;a+=2){
				var temp=Vector3.Distance(point,bakedPoints[a].position);
				if(temp<result)
					if(!Physics.Linecast(point,bakedPoints[a].position,layerMask)){
						result=temp;
						sidx=a;
					}
			}
			if(sidx>0){
			var temp=Vector3.Distance(point,bakedPoints[sidx-1].position);
				if(temp<result)
					if(!Physics.Linecast(point,bakedPoints[sidx-1].position,layerMask)){
						result=temp;
						sidx--;
					}
			}
			if(sidx<bakedPoints.Length-1){
			var temp=Vector3.Distance(point,bakedPoints[sidx+1].position);
				if(temp<result)
					if(!Physics.Linecast(point,bakedPoints[sidx+1].position,layerMask)){
						result=temp;
						sidx++;
					}
			}
			if(sidx<bakedPoints.Length-1){
				for(var b=1;b<=steps;b++){
					tempp=Vector3.Lerp(bakedPoints[sidx].position,bakedPoints[sidx+1].position,(b*1f/(steps*1f)));
					var temp=0f;
					temp=Vector3.Distance(point,tempp);
					if(temp<result)
						if(!Physics.Linecast(point,tempp,layerMask)){
							result=temp;
							best=b*1f/(steps*1f);
						}
				}
			}else
				best=0;
			idx=1f/(bakedPoints.Length-1f);
			return (sidx*1f+best)*idx;
		}
	}
	
	/// <summary>
	/// Like Project, but it also samples the segment before the nearest point, and baked mode scans
	/// every baked point instead of every second one.
	/// </summary>
	public virtual float ProjectPrecise(Vector3 point,int steps){
		var sidx=0;
		var best=0f;
		var result=0f;
		var idx=0f;
		if(!IsBaked()){
			result=Vector3.Distance(point,points[0].position);
			for(var a=1;a<points.Length-1;a++){
				var temp=Vector3.Distance(point,points[a].position);
				if(temp<result){
					result=temp;
					sidx=a;
				}
			}
			for(var b=1;b<=steps;b++){
				var temp=0f;
				if(type==SplineType.Cardinal)
					temp=Vector3.Distance(point,CardinalGetPoint(b*1f/(steps*1f),sidx));
				else
					temp=Vector3.Distance(point,CatGetPoint(b*1f/(steps*1f),sidx));
				if(temp<result){
					result=temp;
					best=b*1f/(steps*1f);
				}
			}
			if(sidx>0){
				var use=false;
				for(var b=1;b<=steps;b++){
					var temp=0f;
					if(type==SplineType.Cardinal)
						temp=Vector3.Distance(point,CardinalGetPoint(b*1f/(steps*1f),sidx-1));
					else
						temp=Vector3.Distance(point,CatGetPoint(b*1f/(steps*1f),sidx-1));
					if(temp<result){
						result=temp;
						use=true;
						best=b*1f/(steps*1f);
					}
				}
				if(use)
					sidx--;
			}
			idx=1f/(points.Length-1f);
			return (sidx*1f+best)*idx;
		}else{
			result=Vector3.Distance(point,bakedPoints[0].position);
			for(var a=0;a<bakedPoints.Length-1;a++){
				var temp=Vector3.Distance(point,bakedPoints[a].position);
				if(temp<result){
					result=temp;
					sidx=a;
				}
			}
			if(sidx<bakedPoints.Length-1){
			for(var b=1;b<=steps;b++){
				var temp=Vector3.Distance(point,Vector3.Lerp(bakedPoints[sidx].position,bakedPoints[sidx+1].position,(b*1f/(steps*1f))));
				if(temp<result){
					result=temp;
					best=b*1f/(steps*1f);
				}
			}
			}
			if(sidx>0){
				var use=false;
			for(var b=1;b<=steps;b++){
				var temp=Vector3.Distance(point,Vector3.Lerp(bakedPoints[sidx].position,bakedPoints[sidx-1].position,(b*1f/(steps*1f))));
				if(temp<result){
					result=temp;
					use=true;
					// Samples run from sidx back toward sidx-1, so the fraction is flipped to
					// measure from sidx-1; with steps 4 and b=1 the point lies a quarter back and
					// best becomes 0.75.
					best=1-(b*1f/(steps*1f));
				}
			}
				if(use)
					sidx--;
			}
			idx=1f/(bakedPoints.Length-1f);
			return (sidx*1f+best)*idx;
		}
	}
	
	/// <summary>
	/// Splits percent into a segment index floor((n-1)*percent) and a local fraction fadeIn.
	/// Example: 5 points, percent 0.6 gives index 2, sectionsPercentage 0.25 and fadeIn
	/// (0.6-0.5)/0.25 = 0.4. Percent 1 or above uses the last segment with fadeIn clamped to 1, its
	/// end.
	/// </summary>
	public virtual SplineResult Walk(float percent){
		if(lastWalkPercent==percent)
			lastWalk=false;
		lastWalkPercent=percent;
		var result = new SplineResult();
		var sectionIndex=0;
		var returnpoint=Vector3.zero;
		var sectionsPercentage=0f;
		if(IsBaked()){
			sectionIndex=Mathf.FloorToInt((bakedPoints.Length-1)*percent);
			if(percent>=1)
				sectionIndex=bakedPoints.Length-2;
			sectionsPercentage=1f/(bakedPoints.Length-1);
		}else{
			sectionIndex=Mathf.FloorToInt((points.Length-1)*percent);
			if(percent>=1)
				sectionIndex=points.Length-2;
			sectionsPercentage=1f/(points.Length-1);
		}
		var fadeIn=Mathf.Clamp01(((percent-(sectionIndex*sectionsPercentage))/sectionsPercentage));
		if(IsBaked()){
			returnpoint=Vector3.Lerp(bakedPoints[sectionIndex].position,bakedPoints[sectionIndex+1].position,fadeIn);
			result=new SplineResult(sectionIndex,returnpoint);
			// In baked mode sectionLength holds the whole polyline length, orientation is the
			// straight segment's direction, and radius keeps the SplineResult default 0.
			result.sectionLength=fullLength;
			if(sectionIndex<bakedPoints.Length-1)
				result.orientation=Vector3.Normalize(bakedPoints[sectionIndex+1].position-bakedPoints[sectionIndex].position);
			else
				result.orientation=Vector3.Normalize(bakedPoints[sectionIndex].position-bakedPoints[sectionIndex-1].position);
			result.segmentLength=bakedPoints[sectionIndex].bakedLength;
			lastWalk=true;
			lastWalkPoint=result.point;
		}else{
			if(type == SplineType.CatmullRom){
				returnpoint=CatGetPoint(fadeIn,sectionIndex);
			}else if(type == SplineType.Cardinal){
				returnpoint=CardinalGetPoint(fadeIn,sectionIndex);
			}
			result=new SplineResult(sectionIndex,returnpoint);
			result.sectionLength=points[sectionIndex].bakedLength;
			if(sectionIndex<=points.Length-2)
				result.radius=Mathf.Lerp(points[sectionIndex].radius,points[sectionIndex+1].radius,fadeIn);
			else
				result.radius=points[sectionIndex].radius;
			result.segmentLength=points[sectionIndex].bakedLength;
			if(lastWalk)
				result.orientation=Vector3.Normalize(result.point-lastWalkPoint);
			// Orientation is a forward difference to the curve 0.01 further along the same
			// segment, or into the next segment when fadeIn is already 1.
			if(fadeIn<1){
				if(type == SplineType.CatmullRom){
					result.orientation=Vector3.Normalize(CatGetPoint(Mathf.Clamp01(fadeIn+0.01f),sectionIndex)-result.point);
				}else{
					result.orientation=Vector3.Normalize(CardinalGetPoint(Mathf.Clamp01(fadeIn+0.01f),sectionIndex)-result.point);
				}
			}else{
				if(sectionIndex<points.Length-1){
					if(type == SplineType.CatmullRom){
						result.orientation=Vector3.Normalize(CatGetPoint(Mathf.Clamp01(fadeIn-1+0.01f),sectionIndex+1)-result.point);
					}else{
						result.orientation=Vector3.Normalize(CardinalGetPoint(Mathf.Clamp01(fadeIn-1+0.01f),sectionIndex+1)-result.point);
					}
				}else{
					if(type == SplineType.CatmullRom){
						result.orientation=Vector3.Normalize(result.point-CatGetPoint(Mathf.Clamp01(fadeIn-1+0.01f),sectionIndex-1));
					}else{
						result.orientation=Vector3.Normalize(result.point-CardinalGetPoint(Mathf.Clamp01(fadeIn-1+0.01f),sectionIndex+1));
					}
				}
			}
			lastWalk=true;
			lastWalkPoint=result.point;
		}
		return result;
	}
	
	/// <summary>
	/// Cubic Bezier from p0 = position, p1 = position mirrored through its tangent field, p2 = the
	/// next point's tangent and p3 = the next position; a point's tangent is the incoming handle
	/// and its mirror the outgoing one. It writes localTangent on points[i] as a side effect. An
	/// index with no following point returns points[0].position, or zero for an empty array.
	/// </summary>
	public virtual Vector3 CardinalGetPoint(float t,int i){
		var returnpoint=Vector3.zero;
		if(points.Length>0)
			returnpoint=points[0].position;
		if(i<points.Length-1){
			t=Mathf.Clamp01(t);
        	i=Mathf.Clamp(i,0,points.Length-2);
			points[i].localTangent = points[i].position - points[i].tangent;
			var p0 = points[i].position;
			var p1 = points[i].position + points[i].localTangent;
			var p2 = points[i + 1].tangent;
			var p3 = points[i + 1].position;
			returnpoint = (
					Mathf.Pow(1 - t, 3) * p0 +
					3 * Mathf.Pow(1 - t, 2) * t * p1 +
					3 * (1 - t) * Mathf.Pow(t, 2) * p2 +
					Mathf.Pow(t, 3) * p3
				);
		}
		return returnpoint;
	}

	/// <summary>
	/// Uniform Catmull-Rom from points[i] at t=0 to points[i+1] at t=1, shaped by the neighbours on
	/// either side. Missing neighbours at the ends are extrapolated by mirroring, so end segments
	/// keep their direction. t is not clamped here.
	/// </summary>
	public virtual Vector3 CatGetPoint(float t,int i) {
        var t2 = t * t;
		var t3 = t2 * t;
		var returnpoint=Vector3.zero;
		if(points.Length>0)
			returnpoint=points[0].position;
		if(i<points.Length){
			Vector3 PrevPos;
			if (i > 0) {
				PrevPos = points[i-1].position;
			} else {
				if ((i+1)<points.Length) {
					PrevPos = points[i].position + (points[i].position-points[i+1].position);
				} else {
					PrevPos = points[i].position;
				}
			}
			Vector3 pos1 = points[i].position;
			Vector3 pos2;
			if ((i + 1) < points.Length) {
				pos2 = points[i+1].position;
			} else {
				pos2 = pos1 + (pos1 - PrevPos);
			}
			Vector3 pos3;
			if ((i+2)<points.Length) {
				pos3 = points[i+2].position;
			} else {
				pos3 = pos2 + (pos2 - pos1);
			}
			// For a closed spline the first segment takes its previous neighbour from points[n-2]
			// and segment n-2 its following one from points[1], so the ends join smoothly when the
			// last point sits on the first.
			if(closed){
				if(i==0||i==points.Length-2){
					// The clamp keeps the index valid when there are fewer than two points.
					var lastpoint=Mathf.Clamp(points.Length-2,0,points.Length-1);
					if(i==0)
						PrevPos = points[lastpoint].position;
					else
						pos3 = points[1].position;
				}
			}
			// Standard Catmull-Rom polynomial per axis; substituting t=0 gives pos1 and t=1 gives
			// pos2, so the curve passes through every control point.
			returnpoint.x = 0.5f * ((2f * pos1.x) + (-PrevPos.x + pos2.x) * t + (2f * PrevPos.x - 5f * pos1.x + 4f * pos2.x - pos3.x) * t2 + (-PrevPos.x + 3f * pos1.x - 3 * pos2.x + pos3.x) * t3);
			returnpoint.y = 0.5f * ((2f * pos1.y) + (-PrevPos.y + pos2.y) * t + (2f * PrevPos.y - 5f * pos1.y + 4f * pos2.y - pos3.y) * t2 + (-PrevPos.y + 3f * pos1.y - 3 * pos2.y + pos3.y) * t3);
			returnpoint.z = 0.5f * ((2f * pos1.z) + (-PrevPos.z + pos2.z) * t + (2f * PrevPos.z - 5f * pos1.z + 4f * pos2.z - pos3.z) * t2 + (-PrevPos.z + 3f * pos1.z - 3 * pos2.z + pos3.z) * t3);
		}
		return returnpoint;
	}
}
