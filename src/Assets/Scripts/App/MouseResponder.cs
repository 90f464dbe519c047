/*
 * Tracks one object's mouse state and turns pointer calls into callbacks, sounds and cursor
 * changes. The virtual entry points set the over and pressed flags, play a sound when one is
 * named, and invoke any callback assigned through the properties. A left or right click fires from
 * the matching Up only when that button went down and the pointer is still over the object;
 * leaving clears both pressed flags. The cursor is pushed on enter and popped on leave, with
 * m_cursorPushed pairing the two, and Zoom and BegamZoom raise the two events through overridable
 * On methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Carries the factor passed to Zoom to the zoomed subscribers.
/// </summary>
public class ZoomedEventArgs : System.EventArgs
{
    private readonly float m_factor;

    public ZoomedEventArgs(float factor)
    {
        m_factor = factor;
    }

    public float Factor
    {
        get { return m_factor; }
    }
}

public class MouseResponder : MonoBehaviourEx
{
    public event MouseEventHandler<ZoomedEventArgs> zoomed;
    public event MouseEventHandler<System.EventArgs> beganZoomed;

    public bool m_ignoreMouse = false;
    protected bool m_mouseOver = false;
    /// <summary>
    /// True only while this object's cursor sits on the cursor stack, so a pop happens only after a
    /// push.
    /// </summary>
    protected bool m_cursorPushed = false;
    protected bool m_mouseDown = false;
    protected bool m_rightMouseDown = false;

    /// <summary>
    /// None means no cursor is pushed on enter.
    /// </summary>
    public Cursor.Type m_cursor = Cursor.Type.None;

    protected Action<MouseResponder> m_onMouseEnter;
    protected Action<MouseResponder> m_onMouseLeave;
    protected Action<MouseResponder> m_onLeftMouseDown;
    protected Action<MouseResponder> m_onLeftMouseUp;
    protected Action<MouseResponder> m_onLeftMouseClick;
    protected Action<MouseResponder> m_onRightMouseDown;
    protected Action<MouseResponder> m_onRightMouseUp;
    protected Action<MouseResponder> m_onRightMouseClick;
    protected Action<MouseResponder, Vector2> m_onMouseMoved;

    /// <summary>
    /// Per-instance store for any data that callers attach; it is created with the object and never
    /// replaced.
    /// </summary>
    private Dictionary<string,object> m_userInfo = new Dictionary<string, object>();

    public string MouseEnterSound = string.Empty;
    public string MouseLeaveSound = string.Empty;
    public string MouseDownSound = string.Empty;
    public string MouseUpSound = string.Empty;
    public string MouseClickSound = string.Empty;
    
    public virtual void MouseEntered( Vector2 mp )
    {
        m_mouseOver = true;

        PushCurrentCursor ();
        if( MouseEnterSound != string.Empty ) AudioSystem.PlaySound( MouseEnterSound, false );

        if ( m_onMouseEnter != null )
            m_onMouseEnter( this );
    }

    public virtual void MouseLeft( Vector2 mp )
    {
        m_mouseOver = false;
        // Clearing both pressed flags here means a button released after leaving produces no
        // click.
        m_mouseDown = false;
        m_rightMouseDown = false;

        PopCurrentCursor ();
        if( MouseLeaveSound != string.Empty ) AudioSystem.PlaySound( MouseLeaveSound, false );
        
        if ( m_onMouseLeave != null )
            m_onMouseLeave( this );
    }

    public virtual void MouseMoved( Vector2 mp )
    {
        if ( m_onMouseMoved != null )
            m_onMouseMoved( this, mp );
    }

    public virtual void LeftMouseDown( Vector2 mp )
    {
        m_mouseDown = true;
        
        if( MouseDownSound != string.Empty ) AudioSystem.PlaySound( MouseDownSound, false );

        if ( m_onLeftMouseDown != null )
            m_onLeftMouseDown( this );
    }

    public virtual void LeftMouseUp( Vector2 mp )
    {
        // The up sound and callback happen before the click check, so listeners see the up first
        // and then the click.
        if( MouseUpSound != string.Empty ) AudioSystem.PlaySound( MouseUpSound, false );

        if ( m_onLeftMouseUp != null )
            m_onLeftMouseUp( this );

        // A click needs the press to have started here (m_mouseDown) and the pointer still to be
        // over the object.
        if ( m_mouseDown && m_mouseOver )
        {
            LeftMouseClick( mp );
        }

        // Reset after every release, including one that produced no click.
        m_mouseDown = false;
    }

    public virtual void LeftMouseClick( Vector2 mp )
    {
        if ( m_onLeftMouseClick != null )
            m_onLeftMouseClick( this );

        // The click sound plays after the callback, whereas the down and up sounds play before
        // theirs.
        if( MouseClickSound != string.Empty ) AudioSystem.PlaySound( MouseClickSound, false );
    }

    public virtual void RightMouseDown( Vector2 mp )
    {
        m_rightMouseDown = true;

        if ( m_onRightMouseDown != null )
            m_onRightMouseDown( this );
    }

    public virtual void RightMouseUp( Vector2 mp )
    {
        if ( m_onRightMouseUp != null )
            m_onRightMouseUp( this );
        // A right click plays no sound and fires only when a callback is set.
        if ( m_rightMouseDown && m_mouseOver && m_onRightMouseClick != null )
            m_onRightMouseClick( this );

        m_rightMouseDown = false;
    }

    public void Zoom( float factor )
    {
        OnZoomed( new ZoomedEventArgs( factor ) );
    }

    public void BegamZoom()
    {
        OnBeganZoomed( System.EventArgs.Empty );
    }
    
    /// <summary>
    /// The base version accepts every hit; subclasses override it to reject part of their area.
    /// </summary>
    public virtual bool HitTest( RaycastHit hit )
    {
        return true;
    }

    public bool ignoreMouse
    {
        get { return m_ignoreMouse; }
        set { m_ignoreMouse = value; }
    }
    
    public Cursor.Type cursor
    {
        get { return m_cursor; }
        set
        {
            // Setting the same value does nothing. While the pointer is over the object, the old
            // cursor is popped and the new one pushed so the change shows at once, and choosing
            // None then leaves nothing pushed. Otherwise the value waits for the next enter.
            if ( m_cursor != value )
            {
                if ( m_mouseOver )
                {
                    PopCurrentCursor();
                    m_cursor = value;
                    PushCurrentCursor();
                }
                else
                {
                    m_cursor = value;
                }
            }
        }
    }
    
    public Action<MouseResponder> onMouseEnter
    {
        get { return m_onMouseEnter; }
        set { m_onMouseEnter = value; }
    }
    
    public Action<MouseResponder> onMouseLeave
    {
        get { return m_onMouseLeave; }
        set { m_onMouseLeave = value; }
    }
    
    public Action<MouseResponder> onMouseDown
    {
        get { return m_onLeftMouseDown; }
        set { m_onLeftMouseDown = value; }
    }
    
    public Action<MouseResponder> onMouseUp
    {
        get { return m_onLeftMouseUp; }
        set { m_onLeftMouseUp = value; }
    }

    public Action<MouseResponder> onMouseClick
    {
        get { return m_onLeftMouseClick; }
        set { m_onLeftMouseClick = value; }
    }

    public Action<MouseResponder> onRightMouseDown
    {
        get { return m_onRightMouseDown; }
        set { m_onRightMouseDown = value; }
    }

    public Action<MouseResponder> onRightMouseUp
    {
        get { return m_onRightMouseUp; }
        set { m_onRightMouseUp = value; }
    }
    
    public Action<MouseResponder> onRightMouseClick
    {
        get { return m_onRightMouseClick; }
        set { m_onRightMouseClick = value; }
    }
    
    public Action<MouseResponder, Vector2> onMouseMoved
    {
        get { return m_onMouseMoved; }
        set { m_onMouseMoved = value; }
    }
    
    public Dictionary<string,object> userInfo
    {
        get { return m_userInfo; }
    }
    
    public bool mouseOver
    {
        get { return m_mouseOver; }
    }

    protected virtual void OnZoomed( ZoomedEventArgs e )
    {
        if ( zoomed != null )
            zoomed( this, e );
    }

    protected virtual void OnBeganZoomed( System.EventArgs e )
    {
        if ( beganZoomed != null )
            beganZoomed( this, e );
    }

    protected void PushCurrentCursor()
    {
        // None is never pushed and leaves the flag false, so the matching pop does nothing.
        if ( m_cursor != Cursor.Type.None )
        {
            App.PushCursor( m_cursor );
            m_cursorPushed = true;
        }
    }

    protected void PopCurrentCursor()
    {
        if ( m_cursorPushed )
        {
            App.PopCursor();
            m_cursorPushed = false;
        }
    }
}
