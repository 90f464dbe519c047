/*
 * Stores one serialized boolean per chip, which the pair minigame sets true when that chip is
 * matched.
 */
using UnityEngine;

public class ChipState : MonoBehaviourEx
{
	[SerializeField]bool m_state;

	public bool State
	{
		set { m_state = value; }
		get { return m_state; }
	}
}
