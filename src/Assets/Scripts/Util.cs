using UnityEngine;

public static class Util {

	// Point of the cubic Bezier curve from start to end with control points c1 (near start) and c2 (near end).
	public static Vector3 PointOnCubicCurve(Vector3 start, Vector3 end, Vector3 c1, Vector3 c2, float t)
	{
		float u = 1f - t;
		return u * u * u * start + 3f * t * u * u * c1 + 3f * t * t * u * c2 + t * t * t * end;
	}
}
