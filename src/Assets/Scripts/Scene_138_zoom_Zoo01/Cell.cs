/*
 * Holds one grid cell's item, type, colour, linked cells and a list of arrows. The cell lights or
 * dims those arrows as a group. BestDistance lights only the arrows whose disabled sprite lies
 * nearest to a given item.
 */
using UnityEngine;
using System.Collections.Generic;

public class Cell
{
	private Item m_item;
	private List<Cell> m_bisades = new List<Cell>();
	private List<Arrow> m_animArrows = new List<Arrow>();
	private enType m_cellType = enType.None; 
	private enColor m_cellColor = enColor.None;
	
	public Item Item
	{
		get
		{
			return m_item;
		}
		set
		{
			m_item = value;
		}
	}
	public List<Arrow> AnimArrow
	{
		get
		{
			return m_animArrows;
		}
		set
		{
			m_animArrows = value;
		}
	}
	public enType TypeCell
	{
		get
		{
			return m_cellType;
		}
		set
		{
			m_cellType = value;
		}
	}
    public enColor ColorCell
	{
		get
		{
			return m_cellColor;
		}
		set
		{
			m_cellColor = value;
		}
	}
	public List<Cell> Bisades
	{
		get
		{
			return m_bisades;
		}
	}
	public void AddBisade(Cell c)
	{
		m_bisades.Add(c);
	}
	public void AddArrow(Arrow arrow)
	{
		m_animArrows.Add(arrow);
	}
	public void PlayAnimArrow()
	{
		foreach(Arrow arrow in m_animArrows)
		{
			 arrow.ArrowActive();
		}
	}
	public void StopAnimArrow()
	{
			foreach(Arrow arrow in m_animArrows)
		{
			arrow.ArrowDisable();
		}
	}
	public void BestDistance(Item element)
	{
		// The search starts at 3000, so if every arrow is 3000 or farther away, none is lit. For
		// example, distances 40, 25 and 25 leave dist at 25.
		float dist = 3000;
		foreach(Arrow arrow in m_animArrows)
		{
			if(Vector2.Distance(element.pos, arrow.ArrowDisableS.pos) < dist)
			{
				dist = Vector2.Distance(element.pos, arrow.ArrowDisableS.pos);
			}
		}
		// The second pass lights every arrow at exactly the minimum, so ties all light: with 40,
		// 25 and 25, two arrows light. An empty list does nothing.
		foreach(Arrow arrow in m_animArrows)
		{
			if(Vector2.Distance(element.pos, arrow.ArrowDisableS.pos) == dist)
			{
				arrow.ArrowActive();
			}
		}
	}

}
