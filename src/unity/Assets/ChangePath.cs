/*
 * Holds an editor-placed path of base points that can be smoothed into a curve. The IsCurve,
 * IsClosed and Granularity setters rebuild or clear mCurvePoints, and rebuilding goes through
 * Curvize, which fits a NaturalCubicSpline and samples each segment. OnDrawGizmos draws both point
 * lists in the scene view.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangePath : MonoBehaviourEx
{
	public bool mIsCurve;
	public bool mIsClosed;
	public List<Vector3> mBasePoints = new List<Vector3>();
	public List<Vector3> mCurvePoints = new List<Vector3>();

	/// <summary>
	/// Index of the base point drawn highlighted in cyan; -1 highlights none.
	/// </summary>
	public int pos = -1;
	
	public float mGranularity = 16;
	
	public float Granularity
	{
		get { return mGranularity; }
		set
		{
			// Values below 1 are ignored, so the sampling step 1/granularity never exceeds 1.
			if(value < 1)
				return;
			mGranularity = value;
			if(IsCurve)
				Curvize(mGranularity, mIsClosed);		
		}
	}

	public bool IsCurve
	{
		get { return mIsCurve; }
		set { 
			mIsCurve = value; 
			if(value) {
				Curvize(mGranularity, mIsClosed);
			} else {
				mCurvePoints.Clear();
			}
		}
	}
	
	public bool IsClosed
	{
		get { return mIsClosed; }
		set {
			if(value) {
				if(IsCurve) {
					Curvize(mGranularity, mIsClosed);
				}
			} else {
				mCurvePoints.Clear();
			}
			mIsClosed = value;
		}
	}
		
	public void Curvize(float granularity, bool closed)
	{
		// With fewer than two base points nothing is fitted, and mCurvePoints keeps its previous
		// contents.
		if(mBasePoints.Count > 1) {
			mCurvePoints.Clear();
			
			NaturalCubicSpline.Initialize(mBasePoints, granularity, closed);
			
			// t runs from 0 up to and including 1. With granularity 16 the step 0.0625 is exact in
			// binary, so each cubic yields 17 points.
			float delta = 1.0f / granularity;
			for(int cubic = 0; cubic < NaturalCubicSpline.CubicCount; cubic++) {
				float t = 0.0f;
				while(t <= 1.0f) {
					mCurvePoints.Add(NaturalCubicSpline.Eval(cubic, t));
					t += delta;
				}	
			}
		}
	}
	
	void OnDrawGizmos() {
		for(int i = 0; i < mBasePoints.Count; i++)
		{			
			if(pos == i && pos != -1) {
				Gizmos.color = Color.cyan;
				Gizmos.DrawSphere(transform.localToWorldMatrix * mBasePoints[pos], 5.0f);
			} else {
				Gizmos.color = Color.yellow;
				Gizmos.DrawSphere(transform.localToWorldMatrix * mBasePoints[i], 5.0f);
			}
			if(i < mBasePoints.Count - 1) {
				Gizmos.color = Color.green;
				var v0 = transform.localToWorldMatrix * mBasePoints[i];
				var v1 = transform.localToWorldMatrix * mBasePoints[i + 1];
				Gizmos.DrawLine(v0, v1);
			}
		}
		
		for(int i = 0; i < mCurvePoints.Count; i++)
		{						
			if(i < mCurvePoints.Count - 1) {
				Gizmos.color = Color.blue;
				var v0 = transform.localToWorldMatrix * mCurvePoints[i];
				var v1 = transform.localToWorldMatrix * mCurvePoints[i + 1];
				Gizmos.DrawLine(v0, v1);
			}
		}			
	}
}
