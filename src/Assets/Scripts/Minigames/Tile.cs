/*
 * Holds a tile's grid index and a four-item shape list, returned as a 2x2 matrix whose second row
 * takes list items 3 then 2.
 */
using System.Collections.Generic;

using UnityEngine;

public class Tile : MonoBehaviourEx
{
	[SerializeField] List<int> m_shape = null;
	[SerializeField] Vector2 m_index   = new Vector2();

	public int[,] shape
	{
		get { return TransformListToMatrix (m_shape); }
	}

	public Vector2 index
	{
		get { return m_index; }
		set { m_index = value; }
	}

	int[,] TransformListToMatrix(List<int> shape)
	{
		int[,] iShape = new [,]{ { shape[0], shape[1] }, { shape[3],shape[2] } };

		return iShape;
	}
}
