/*
 * Lets the user drag a Screen around with the mouse. When the button is released, the screen keeps
 * gliding in the last drag direction and slows down every frame. Update must be called once per
 * frame. Each call either moves the target to follow the pointer or applies inertia. While bound
 * limiting is on, CorrectByBound keeps the scaled content covering the width x height view.
 */
using UnityEngine;

public class DragScreen
{
	private Screen m_target;
	private Vector2 m_startDragPosition;
	private Vector2 m_prevPosition = Vector2.zero;
	private Vector2 m_direction = Vector2.zero;
	private float m_width;
	private float m_height;
	private bool m_startDrag;
	private float m_dragSpeed;
	private float m_inertiaFriction = 0.3f;

	private bool m_limitedDragByBound = true;
	
	public float inertiaFriction
	{
		get { return m_inertiaFriction; }
		// Clamping keeps friction between 0 and 1, so inertia can only slow the motion and never
		// reverses it.
		set { m_inertiaFriction = Mathf.Clamp01(value); }
	}

	public DragScreen(Screen target)
    {
		m_target = target;
        m_width = App.ScreenWidth;
        m_height = App.ScreenHeight;
    }

    public DragScreen(Screen target, float width, float height)
    {
		m_target = target;
        m_width = width;
        m_height = height;
    }
	
	public DragScreen(Screen target, float width, float height, bool limitedDragByBound, float inertiaFriction) : this(target, width, height)
	{
		m_limitedDragByBound = limitedDragByBound;
		this.inertiaFriction = inertiaFriction;
	}

    public void Update()
    {
        // While App.trackingMouse is set, no dragging or inertia happens at all.
        if (App.trackingMouse)
        {
            return;
        }

        int touchCount = 1;
        if (Input.GetMouseButtonDown(0) && touchCount == 1)
        {
            m_startDrag = true;
            // The grab offset between the pointer and the target's origin is stored, so the target
            // does not jump to put its origin under the cursor.
            m_startDragPosition = new Vector2(App.mousePosition.x - m_target.pos.x, App.mousePosition.y - m_target.pos.y);
            m_prevPosition = m_target.pos;
        }

        if (Input.GetMouseButton(0) && m_startDrag && touchCount == 1)
        {
            m_target.pos = new Vector2(App.mousePosition.x - m_startDragPosition.x, App.mousePosition.y - m_startDragPosition.y);
            CorrectByBound();
            // Speed and direction come from the position after bound correction. If the drag is
            // pushing against an edge, the stored speed is zero and no inertia follows.
            m_dragSpeed = (m_prevPosition - m_target.pos).magnitude;
            m_direction = (m_target.pos - m_prevPosition).normalized;
            m_prevPosition = m_target.pos;
        }
		if (Input.GetMouseButtonUp(0) || touchCount > 1)
		{
			m_startDrag = false;
		}

		if(!m_startDrag)
		{
			UseInertia();
		}
    }

    private bool CorrectByBound()
    {
		bool corrected = false;
		if(m_limitedDragByBound)
		{
	        // The content size is the view size times the target scale. For a width of 800 at
	        // scale 1.5, curW is 1200 and x is clamped to the range [-400, 0]. Returns true if any
	        // axis was clamped.
	        float curW = m_width * m_target.scale.x;
	        float curH = m_height * m_target.scale.y;
	        if (m_target.pos.x > 0)
	        {
	            m_target.x = 0;
				corrected = true;
	        }
	        else if (m_target.pos.x + curW < m_width)
	        {
	            m_target.x = m_width - curW;
				corrected = true;
	        }
	        if (m_target.pos.y > 0)
	        {
	            m_target.y = 0;
				corrected = true;
	        }
	        else if (m_target.pos.y + curH < m_height)
	        {
	            m_target.y = m_height - curH;
				corrected = true;
	        }
			return corrected;
		}
		return corrected;
    }
	
	private void UseInertia()
	{
		if(m_dragSpeed > 0)
		{
			// Each frame the speed is multiplied by (1 - friction). With a friction of 0.3, a
			// speed of 10 becomes 7, then 4.9, and so on.
			m_dragSpeed -= m_dragSpeed * inertiaFriction;
			m_target.pos += m_direction * m_dragSpeed;
			// Inertia stops the first time the glide reaches a bound, because CorrectByBound
			// returns true.
			if(m_dragSpeed < 0 || CorrectByBound())
			{
				m_dragSpeed = 0;
			}
		}
	}
}
