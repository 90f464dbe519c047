/*
 * Pairs two layer sprites with the arrows between them. InitCell reads the cell of each layer's
 * Item, and it must run before EnableArrow, which compares against those two cells.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class BisadePair {
	public Sprite m_layer1;
	public Sprite m_layer2;
	public List<Arrow> m_arows;
	private Cell m_cell1;
	private Cell m_cell2;

	public void InitCell()
	{
		m_cell1 = m_layer1.GetComponent<Item>().Cell;
		m_cell2 = m_layer2.GetComponent<Item>().Cell;
	}
	public void EnableArrow(Cell a, Cell b)
	{
		// Order matters: the arrows light for (cell1, cell2) but not for (cell2, cell1).
		if(m_cell1 == a && m_cell2 == b)
		{
			foreach(Arrow arr in m_arows)
			{
				arr.ArrowActive();
			}
		}
	}
	public void DisableArrow()
	{
		foreach(Arrow arr in m_arows)
		{
			arr.ArrowDisable();
		}
	}
}
