/*
 * Carries one Walk sample: segment index, position, interpolated radius, travel direction and
 * length figures; both constructors reset the length fields to zero.
 */
using UnityEngine;

[System.Serializable]
public class SplineResult{
	public int pointIndex=0;
	public Vector3 point=Vector3.zero;
	public float radius=0;
	public float sectionLength=0;
	public Vector3 orientation=Vector3.zero;
	public float segmentLength=0;
	public SplineResult() {
		pointIndex=0;
		point=Vector3.zero;
		orientation=Vector3.zero;
		sectionLength=0;
		segmentLength=0;
	}
	public SplineResult(int i,Vector3 pos) {
		pointIndex=i;
		point=pos;
		sectionLength=0;
		segmentLength=0;
	}
}
