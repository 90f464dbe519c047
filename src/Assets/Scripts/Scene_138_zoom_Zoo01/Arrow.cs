/*
 * Switches an arrow between a disabled sprite and an active container; Awake hides the active one,
 * so each arrow starts disabled.
 */
using UnityEngine;

public class Arrow : GameContainer
{
	[SerializeField] private Sprite m_arrowDisable;
	[SerializeField] private GameContainer m_arrowActive;

	
	public override void Awake()
	{
		base.Awake();
		m_arrowActive.Hide();
	}
	public Sprite ArrowDisableS
	{
		get
		{
			return m_arrowDisable;
		}
	}
	public void ArrowDisable()
	{
		m_arrowDisable.Show();
		m_arrowActive.Hide();
	}
	public void ArrowActive()
	{
		m_arrowDisable.Hide();
		m_arrowActive.Show();
	} 
}
