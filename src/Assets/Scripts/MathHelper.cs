/*
 * Stateless helpers for interpolation, rounding, tolerant comparison and 2D geometry. These cover
 * compass-style angles, rotation, points along a line and projecting a point onto a segment.
 */
using UnityEngine;

public static class MathHelper {
	
	public const float PiOver2 = (float)(System.Math.PI / 2);
	
	public static int intIterpolate(int v1, int v2, float time)
	{
		float fv1 = v1;
		float fv2 = v2;		
		// The cast truncates toward zero: 0 to 3 at time 0.5 gives 1.5, which becomes 1.
		return (int)(fv1 + ((fv2 - fv1) * time));
	}
	
	public static float floatIterpolate(float v1, float v2, float time)
	{
		return (v1 + ((v2 - v1) * time));
	}
	
	public static float formatDouble(double d, int dz)
	{
		double pwd = System.Math.Pow(10.0f, dz);
		// Rounds to dz decimals by scaling: 3.14159 with dz 2 becomes 314.159, rounds to 314, then
		// gives 3.14.
		return (float)(System.Math.Round(d * pwd) / pwd);
	}
	
	public static bool IsSame(float val1, float val2, float eps = 0.001f)
	{
		// The comparison is strict, so a difference exactly equal to eps counts as different.
		return Mathf.Abs(val1 - val2) < eps;
	}
	
	public static bool IsSame(Vector3 v1, Vector3 v2, float eps = 0.001f)
	{
		return IsSame(v1.x, v2.x, eps) && IsSame(v1.y, v2.y, eps) && IsSame(v1.z, v2.z, eps);
	}
	
	
	static public float GetAndleDeg(GameObject anchor, GameObject item) 
	{
		return GetAndleDeg(anchor.transform.position, item.transform.position);
	}
	static public float GetAndleDeg(Vector2 anchor, Vector2 item) 
	{
		float deg = 0;
        Vector2 v = item - anchor;
		deg = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
		// Converts the math angle into degrees clockwise from +y. Item to the right gives 90,
		// above gives 0, below gives 180, and left gives -90, which becomes 270.
		deg = deg < 0 ? -deg + 90 : 90 - deg;
		deg = deg < 0 ? deg + 360 : deg;
		return deg;
	}
	
	/// <summary>
	/// Returns the point at the given distance from `from` toward `to`. Atan gives an angle
	/// pointing rightward, so when `to` lies left of `from` it steps rightward from `to` by the
	/// remaining length instead.
	/// </summary>
	static public Vector2 GetContainedPoint(Vector2 from, Vector2 to, float distance)
	{
		Vector2 res = new Vector2();
		
		float angle = 0.0f;
		if(to.x < from.x) {
			distance = Vector2.Distance(to, from) - distance;
			angle = Mathf.Atan((to.y - from.y) / (to.x - from.x));

			res.x = distance * Mathf.Cos(angle) + to.x;
			res.y = distance * Mathf.Sin(angle) + to.y;
		}
		else if(to.x > from.x) {
			angle = Mathf.Atan((to.y - from.y) / (to.x - from.x));
			
			res.x = distance * Mathf.Cos(angle) + from.x; 
			res.y = distance  * Mathf.Sin(angle) + from.y;
		}
		else {
			angle = PiOver2;
			res.x = to.x;
			res.y = to.x + distance;
		}
	
		return res;
	}
	
	static public float AngleToRadians(float angle)
	{
        return angle * Mathf.PI / 180f;
	}
	
	static public Vector2 RotateVector2(Vector2 vector, float angle)
	{
		Vector2 res = new Vector2();
		float rad = AngleToRadians(angle);
		
		res.x = Mathf.Cos(rad) * vector.x - Mathf.Sin(rad) * vector.y;
		res.y = Mathf.Sin(rad) * vector.x + Mathf.Cos(rad) * vector.y;
		
		return res;
	}
	
	static public Vector2 PointOnLine(Vector2 start, Vector2 end, Vector2 point)
	{
		float Ax = end.x - start.x; 
		float Ay = end.y - start.y; 
		float Cx = point.x - start.x; 
		float Cy = point.y - start.y;
	
		// r is the projection parameter along the segment. Clamping to the segment's bounding box
		// keeps the result on the segment: start (0,0), end (2,0) and point (3,1) give r 1.5, so
		// (3,0) is clamped to (2,0).
		float r = (Cx * Ax + Cy * Ay) / (Ax * Ax + Ay * Ay);
			
		Vector2 res = new Vector2(start.x + Ax * r, start.y + Ay * r);
	
		Vector2 min = Vector2.zero;
		Vector2 max = Vector2.zero;
		
		if(end.x < start.x) {
			min.x = end.x;
			max.x = start.x;
		}
		else {
			min.x = start.x;
			max.x = end.x;	
		}
		
		if(end.y < start.y) {
			min.y = end.y;
			max.y = start.y;
		}
		else {
			min.y = start.y;
			max.y = end.y;	
		}
		
		res.x = Mathf.Clamp(res.x, min.x, max.x);
		res.y = Mathf.Clamp(res.y, min.y, max.y);
		
		return res;
	}
}
