/*
 * Holds a cubic polynomial curve a + b·u + c·u² + d·u³ and evaluates it with Horner's rule. The
 * constructor adds up chord lengths between sampled points to approximate Length.
 */
using UnityEngine;

public class Cubic
{
	private Vector3 a, b, c, d;
	private float mLength = 1;
	private float mNormLenth = 1;
	
	
	public Cubic(Vector3 ca, Vector3 cb, Vector3 cc, Vector3 cd, float granularity)
	{
		a = ca;
		b = cb;
		c = cc;
		d = cd;
		
		mLength = 0;
		for (int k=1; k<= granularity; k++) 
		{
			float u = (float)(k) / (float)(granularity);
			mLength += Vector3.Magnitude( Eval( u+1.0f/granularity) - Eval(u));
			mNormLenth += 1 / Vector3.Magnitude( Eval( u+1.0f/granularity) - Eval(u));
		}
		
	}
	public float Length {
		get {
			return mLength;
		}
	}
	public float NormLength {
		get {
			return mNormLenth;
		}
	}
	public Vector3 Eval(float u)
	{
		return ((d*u + c)*u + b)*u + a;
	}
	public Vector3 Tangent(float u)
	{
		// This is the derivative of Eval, b + 2c·u + 3d·u², also in Horner form.
		return (3*d*u + 2*c)*u + b;
	}
}
