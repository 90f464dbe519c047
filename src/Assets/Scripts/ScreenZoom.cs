using System;
using UnityEngine;

public class ZoomedScreen : MonoBehaviourEx
{
	private const float ZOOM_REVERT_SPEED = 0.5f;
	
	private float m_startScale;
	private Vector2 m_startPos;
	private Vector2 m_zoomCenter;
	private float m_minZoomScale = 1f;
	private float m_maxZoomScale = 1.5f;
	private Action<Vector2> m_scaleDidChange;
	
	private bool m_isLock;
	private bool m_lockZoomIn;
	private bool m_lockZoomOut;
	private bool m_userLock;

	private float m_prevFactor = 1f;
	
	public Action<Vector2> scaleDidChange
	{
		get { return m_scaleDidChange; }
		set { m_scaleDidChange = value; }
	}
	
	public float minZoomScale
	{
		get { return m_minZoomScale; }
		set { m_minZoomScale = value; }
	}

	public float maxZoomScale
	{
		get { return m_maxZoomScale; }
		set { m_maxZoomScale = value; }
	}

	public bool IsLock
	{
		get { return m_isLock; }
		set { m_isLock = value; }
	}
	
	void Start ()
	{
		m_startScale = transform.localScale.x;
	}
	
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		Screen screen = gameObject.GetComponent<Screen>();
		if(screen != null && screen.screenStack.Top() != screen)
			return;//if more than one screen, do not respond
		
		if (App.trackingMouse || (GenericPanel<InventoryPanel>.instance != null && GenericPanel<InventoryPanel>.instance.activeTool != null))
		{
			return;
		}
		
		if (Input.MultiTap(/*tapCount:*/ 2, /*touchCount:*/ 1, /*timeDelta:*/ -1f))
		{
			m_startScale = transform.localScale.x;
			m_startPos = transform.localPosition;
			Vector2 point1 = Input.touchPositions[0];
			Vector2 point2 = Input.touchPositions[1];
			m_zoomCenter = new Vector2(Mathf.Min(point1.x, point2.x) + (Mathf.Max(point1.x, point2.x) - Mathf.Min(point1.x, point2.x)),
				Mathf.Min(point1.y, point2.y) + (Mathf.Max(point1.y, point2.y) - Mathf.Min(point1.y, point2.y)));
		}
		
		float curFactor, curScale;
		if (App.ZoomGestur(out curFactor, out curScale))
		{
			if( (m_prevFactor > curFactor && m_lockZoomOut)||
				(m_prevFactor < curFactor && m_lockZoomIn ))
			{
				return;
			}
			
			if (!m_isLock)
			{
				float newScaleValue = Mathf.Clamp(m_startScale * curFactor, m_minZoomScale, m_maxZoomScale);
				transform.localScale = new Vector3(newScaleValue, newScaleValue, transform.localScale.z);
				CorrectScreenPosition();

				if (scaleDidChange != null)
				{
					scaleDidChange(transform.localScale);
				}
			}
			m_prevFactor = curFactor;
		}
		else
		{
			m_prevFactor = 1f;
		}
	}

	private void CorrectScreenPosition()
	{
		float correctedX;
		float correctedY;
		if (m_startScale <= transform.localScale.x)
		{
			correctedX = m_startPos.x - (m_zoomCenter.x * transform.localScale.x - m_zoomCenter.x * m_startScale);
			correctedY = m_startPos.y - (m_zoomCenter.y * transform.localScale.y - m_zoomCenter.y * m_startScale);
		}
		else
		{
			Vector2 correctedPos = GetCorrectedPosition(m_startScale, transform.localScale.x, m_startPos);
			correctedX = correctedPos.x;
			correctedY = correctedPos.y;
			
		}
		transform.localPosition = new Vector3(correctedX, correctedY, transform.localPosition.z);
	}
	
	private Vector2 GetCorrectedPosition(float scaleFrom, float scaleTo, Vector2 positionFrom)
	{
		if (scaleFrom == scaleTo)
		{
			return positionFrom;
		}
		float zeroPoint = 0;
		float maxScalePoint = scaleFrom - 1f;
		
		float p = scaleFrom - scaleTo;
		float R = (p - zeroPoint)/(maxScalePoint - zeroPoint);
		
		return new Vector2(positionFrom.x - positionFrom.x * R, positionFrom.y - positionFrom.y * R);
	}

	/// <summary>
	/// Lock zoom. Only program can unlock it.
	/// </summary>
	public void Lock()
	{
		m_isLock = true;
		m_userLock = true;
	}
	
	/// <summary>
	/// Unlock zoom.
	/// </summary>
	public void Unlock()
	{
		m_isLock = false;
		m_userLock = false;
	}
	
	/// <summary>
	/// Lock zoom out wich produce an reduce of the content size.Set facilitate the decreasing of content rendering.
	/// </summary>
	public void LockZoomIn()
	{
		m_lockZoomIn = true;
	}
	
	/// <summary>
	/// Unlock zoom out wich produce an reduce of the content size.
	/// </summary>
	public void UnlockZoomIn()
	{
		m_lockZoomIn = false;
	}
	
	/// <summary>
	/// Lock zoom in wich produce an augmentation of the content size. Set facilitate the increasing of content rendering.
	/// </summary>
	public void LockZoomOut()
	{
		m_lockZoomOut = true;
	}
	
	/// <summary>
	/// Unlock zoom in wich produce an augmentation of the content size.
	/// </summary>
	public void UnlockZoomOut()
	{
		m_lockZoomOut = false;
	}
	
	/// <summary>
	/// Zooms to minimum scale.
	/// </summary>
	/// <returns>Duration of animation.</returns>
	/// <param name="waitToUnlock">Seconds to wait before unlock zooming when animation finish.</param>
	public float ZoomToMinScale(float waitToUnlock)
	{
		return ZoomTo(m_minZoomScale, waitToUnlock);
	}
	
	/// <summary>
	/// Zooms to minimum scale without unlocking.
	/// </summary>
	/// <returns>Duration of animation.</returns>
	public float ZoomToMinScale()
	{
		return ZoomTo(m_minZoomScale, 0f);
	}
	
	/// <summary>
	/// Zooms to specified scale with unlocking after waitToUnlock time.
	/// </summary>
	/// <returns>Duration of animation.</returns>
	/// <param name="scale">Destination scale.</param>
	/// <param name="waitToUnlock">Time to wait until unlocking.</param>
	public float ZoomTo(float scale, float waitToUnlock = 0)
	{
		m_isLock = true;
		
		float speed = 0.5f * Mathf.Abs(transform.localScale.x - scale);
		Actions.ScaleTo scaleToAction = Actions.ScaleTo.Create(speed, scale);
		Actions.MoveTo moveToAction = Actions.LocalMoveTo.Create(speed, GetCorrectedPosition(transform.localScale.x, scale, transform.localPosition));
		
		Actions.SingleAction resultSeq = Actions.Sequence.Create(
			Actions.Spawn.Create(scaleToAction, moveToAction),
			Actions.Nop.Create(waitToUnlock),
			Actions.CallFunc.Create(delegate()
			{
				m_isLock = m_userLock;
			}));
		
		RunAction(resultSeq);
		
		return speed;
	}
}
