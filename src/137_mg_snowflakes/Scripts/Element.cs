/*
 * Holds one movable piece of the snowflake minigame: its start, win and local positions, its
 * angle, and whether it may move. Backlight calls pass recursively down through the child elements
 * added with AddChildren, so lighting a parent lights its whole subtree. The child links must not
 * form a cycle, or the recursion never ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class Element : GameElement 
{
	[SerializeField]
	private Sprite m_layerBacklight = null;
	[SerializeField]
	private Vector2 m_satartPos = Vector2.zero;
	[SerializeField]
	private Vector2 m_winPos = Vector2.zero;
	[SerializeField]
	private float m_angle = 0;
	/// <summary>
	/// m_isWinPos is not serialized, so every load starts it at false.
	/// </summary>
	private bool m_isWinPos = false;
	[SerializeField]
	private Vector2 m_localPos = Vector2.zero;
	private List<Element> m_childrenElenets = new List<Element>();

	[SerializeField]
	private bool m_isMove = true;

	public bool IsMove
	{
		get
		{
			return m_isMove;
		}
		set
		{
			m_isMove = value;
		}
	}

	public Vector2 LocalPos
	{
		set
		{
			m_localPos = value;
		}
		get
		{
			return m_localPos;
		}
	}

	public Vector2 StartPos
	{
		set
		{
			m_satartPos = value;
		}
		get
		{
			return m_satartPos;
		}
	}

	public bool IsWinPos
	{
		set
		{
			m_isWinPos = value;
		}
		get
		{
			return m_isWinPos;
		}
	}

	public Vector2 WinPos
	{
		set
		{
			m_winPos = value;
		}
		get
		{
			return m_winPos;
		}
	}

	public float Angle
	{
		set
		{
			m_angle = value;
		}
		get
		{
			return m_angle;
		}
	}

	public void ShowBacklight()
	{
		m_layerBacklight.Show();

		if(m_childrenElenets.Count > 0)
		{
			foreach(Element child in m_childrenElenets)
			{
				child.ShowBacklight();
			}
		}
	}

	public void HideBacklight()
	{
		m_layerBacklight.Hide();

		if(m_childrenElenets.Count > 0)
		{
			foreach(Element child in m_childrenElenets)
			{
				child.HideBacklight();
			}
		}
	}

	public void AddChildren(Element children)
	{
		m_childrenElenets.Add(children);
	}
}
