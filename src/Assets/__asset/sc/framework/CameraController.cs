using UnityEngine;

/**
* Moves a scene's render camera within the bounds its subclass gives, unless locked.
*/

public class CameraController : MonoBehaviourEx
{
	protected Vector3 m_startPos;
	private bool m_locked;

	public virtual void Awake()
	{
		m_startPos = transform.localPosition;
	}

	public Vector3 startPos
	{
		get { return m_startPos; }
	}

	public void Lock()
	{
		m_locked = true;
	}

	public void Unlock()
	{
		m_locked = false;
	}

	// how far the camera may go from its start position
	protected virtual Rect bounds
	{
		get { return new Rect(0f, 0f, 0f, 0f); }
	}

	public Vector3 CorrectDestination(Vector3 destination)
	{
		Rect b = bounds;
		destination.x = Mathf.Clamp(destination.x, m_startPos.x - b.xMin, m_startPos.x + b.xMax);
		destination.y = Mathf.Clamp(destination.y, m_startPos.y - b.yMin, m_startPos.y + b.yMax);
		return destination;
	}

	public void MoveTo(Vector2 pos)
	{
		if (!m_locked)
		{
			transform.localPosition = CorrectDestination(new Vector3(pos.x, pos.y, transform.localPosition.z));
		}
	}

	public void MoveBy(Vector3 offset)
	{
		MoveTo(transform.localPosition + offset);
	}

	public void CorrectPos()
	{
		transform.localPosition = CorrectDestination(transform.localPosition);
	}

	// the point of the scene that is under screen point v, the camera's view being shown across the screen
	public virtual Vector2 RecastMousePos(Vector2 v)
	{
		return (Vector2)transform.position + (v - UI.middle);
	}
}
