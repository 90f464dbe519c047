using UnityEngine;

public static class Util
{
	// The point at t (0..1) of the cubic Bezier curve from start to end with the control points c1 and c2.
	public static Vector3 PointOnCubicCurve(Vector3 start, Vector3 end, Vector3 c1, Vector3 c2, float t)
	{
		float u = 1 - t;
		return u * u * u * start + 3 * u * u * t * c1 + 3 * u * t * t * c2 + t * t * t * end;
	}
}
