/*
 * Contract for a grid field set up from a BoxCollider: an integer map with cell sizes and bounds,
 * plus conversions between world positions and grid Points, and direction checks.
 */
using UnityEngine;
using MelsaZa;

namespace MelsaZa
{
	public interface IField
	{
		int height { get; }
		int width { get; }
		float cellHeight { get; }
		float cellWidth { get; }
		int[,] map { get; }
		/// <summary>
		/// The row index y comes first, then x.
		/// </summary>
		int this [int yPos, int xPos] { get; }
		int this [Point pos] { get; }
		Rect rect { get; }

		void Init(BoxCollider collider);
		int RevertCoordY(int val);
		Vector3 GetNearestPos(Point coord);
		Vector2 PositionOnField(Vector3 m_currentCoord);
		Point GetCoordByCenter(Vector3 m_currentCoord);
		bool IsInBounds(Point p);
		Point GetCoordByDir(Vector3 m_currentCoord, Direction dir);
		bool IsAllowDirection(Vector3 partPos, Direction dir, int type);
		Direction CurrDirection(Vector2 startPos, Vector2 nextPos, ref float distance);
		void ShowMap();
	}
}
