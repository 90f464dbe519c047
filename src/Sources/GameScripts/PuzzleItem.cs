/*
 * Component that stores a Direction and a cell index, and caches its own Sprite component once it
 * has been found.
 */
using UnityEngine;

public class PuzzleItem : MonoBehaviourEx
{
	public Direction direction;
	
	private Sprite m_selfSprite;
	public Vector2 cellIndex = Vector2.zero;
	
	public Sprite selfSprite {
		get {
			// A missing component leaves the cache null, so GetComponent is tried again on every
			// access until one is found.
			if (m_selfSprite == null) {
				m_selfSprite = gameObject.GetComponent<Sprite>();
			}
			
			return m_selfSprite;
		}
	}
}
