/*
 * Chooses which curve formula Spline evaluates: Catmull-Rom or tangent-driven cubic.
 */
using UnityEngine;


[System.Serializable]
public enum SplineType{
	CatmullRom=0,
	Cardinal=1
}
