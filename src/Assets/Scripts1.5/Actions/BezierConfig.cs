/*
 * Plain data for a Bezier move: end position and two control points.
 */
using UnityEngine;

namespace Actions
{
	public struct BezierConfig
	{
		public Vector3 endPosition;
		public Vector3 controlPoint1;
		public Vector3 controlPoint2;
	}
}
