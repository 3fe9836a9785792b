/*
 * Treats the transform's direct children, in sibling order, as control points of a path. It
 * measures the path's length and samples positions along it with Catmull-Rom interpolation by
 * normalized arc length. GetCurvePos and GetTrailLength fill the point list on demand if Start has
 * not run yet.
 */
using System;
using UnityEngine;


[System.Serializable]
public class TrailPosition : MonoBehaviour
{
	
	public Transform[] trailPoints ;
	public float trailLength ;
	public bool hasTrailPoints ;
	
	
	
	void Start ()
	{
		GetTrailPoints();
	}
	
	
	
	void Update ()
	{
		
	}
	
	
	
	
	public virtual void GetTrailPoints ()
	{
		UnityScript.Lang.Array points = new UnityScript.Lang.Array();
		
		for(int i = 0; i < transform.childCount; i ++)
		{points.Add(transform.GetChild(i));}
		
		trailPoints = (Transform[])points.ToBuiltin(typeof(Transform));
		
		hasTrailPoints = true;
	}
	
	
	
	
	
	public virtual float GetTrailLength()
	{
		if(!hasTrailPoints) GetTrailPoints();
		
		float length = 0;
		
		for(int i = 0; i < trailPoints.Length - 1; i ++)
		{
			length += Vector3.Distance(trailPoints[i].position, trailPoints[i + 1].position);
		}
		
		return length;
	}
	
	
	
	
	/// <summary>
	/// Phase is clamped below 1 so some segment always ends at or past it. With points at 0, 1 and
	/// 3 along a line, the cumulative fractions are 0, 0.33 and 1, and phase 0.5 picks the segment
	/// from point 1 to point 2 with local t 0.25.
	/// </summary>
	public virtual Vector3 GetCurvePos ( float phase  )
	{
		if(!hasTrailPoints) GetTrailPoints();
		
		phase = Mathf.Clamp(phase, 0, 0.9999f);
		
		float totalLength = GetTrailLength();
		
		float[] nTimePoints = new float[trailPoints.Length] ;
		
		nTimePoints[0] = 0;
		float currentLength = 0;
		
		
		int point1 = 0;
		int point0 = 0;
		int point2 = 0;
		int point3 = 0;
		
		bool foundstart = false;
		for(int i = 1; i < trailPoints.Length; i ++)
		{
			currentLength += Vector3.Distance(trailPoints[i].position, trailPoints[i - 1].position);
			nTimePoints[i] = currentLength / totalLength;
			
			if(nTimePoints[i] >= phase && !foundstart)
			{
				point1 = i - 1;
				foundstart = true;
			}
		}
		
		
		// Neighbour indices are clamped at the ends, so the first and last segments reuse their
		// end point as the outer control point.
		point0 = point1 - 1;point0 = Mathf.Max(point0, 0);
		point2 = point1 + 1;point2 = Mathf.Min(point2, trailPoints.Length - 1);
		point3 = point2 + 1;point3 = Mathf.Min(point3, trailPoints.Length - 1);
		
		float localphase = (phase - nTimePoints[point1]) / (nTimePoints[point2] - nTimePoints[point1]);
		
		return ReturnCatmullRom(localphase, trailPoints[point0].position, trailPoints[point1].position, trailPoints[point2].position, trailPoints[point3].position);
		
	}
	
	
	/// <summary>
	/// This is the uniform Catmull-Rom polynomial: t 0 returns p1 and t 1 returns p2.
	/// </summary>
	public virtual Vector3 ReturnCatmullRom (float t , Vector3 p0 , Vector3 p1 , Vector3 p2 , Vector3 p3  )
	{
		Vector3 a = p1;
		Vector3 b = (p2 - p0) * 0.5f;
		Vector3 c = (p0 * 2 - p1 * 5 + p2 * 4 - p3) * 0.5f;
		Vector3 d = (-p0 + p1 * 3 - p2 * 3 + p3) * 0.5f;
		
		return a + b * t + c * t * t + d * t * t * t;
		
	}
	
}
