/*
 * A horizontal slider whose Value, held between 0 and 1, moves a knob across range units centred
 * on the bar and stretches an optional progress sprite. Dragging the knob sets Value from the
 * mouse x, and every real change calls onChange.
 */
using UnityEngine;

public class ScrollBar : MonoBehaviourEx
{
    public Sprite slider;
    public Sprite progressScale;

    public float range = 200.0f;

    private bool m_isEnabled = true;

    /// <summary>
    /// Starts at -1, outside the clamped range, so the first assignment always counts as a change,
    /// even when it is 0.
    /// </summary>
    private float m_value = -1;
    public float Value
    {
        get { return m_value; }
        set
        {
            float val = Mathf.Clamp01( value );

            if ( m_value != val )
            {
                m_value = val;
                UpdateKnobPosition();
                RecalcProgressScale();

                if ( onChange != null )
                    onChange( this );
            }
        }
    }

    private float m_progressScaleStartX;
    private float m_prevValue = 0;

    public System.Action<ScrollBar> onChange;

    public void Start()
    {
        if ( progressScale != null )
            m_progressScaleStartX = progressScale.transform.localPosition.x;

        slider.onMouseDown += delegate( MouseResponder responder ) 
        {
            if ( !m_isEnabled )
                return;

            App.OverrideCursor( Cursor.Type.Hand );
            App.TrackMouse( UpdateTracking, FinishTracking );
        };
    }

    private void UpdateTracking( Vector2 mp )
    {
        // The bar's centre maps to 0.5: with range 200, a mouse 100 units to its left gives 0 and
        // 100 to its right gives 1.
        Value = Mathf.Clamp01( ( mp.x - transform.position.x ) / range + 0.5f );
    }
    
    private void FinishTracking( Vector2 mp )
    {
        App.OverrideCursor( null );
    }

    protected virtual void UpdateKnobPosition()
    {
        // A Value of 0.25 with range 200 puts the knob at x = -50.
        slider.x = ( m_value - 0.5f ) * range;
    }

    protected virtual void RecalcProgressScale()
    {
        if ( progressScale == null )
            return;

        // With range 200, a sprite width of 20 and Value 0.5, the scale is 5 and the sprite moves
        // 10 units right of its start.
        float scaleX = range / progressScale.width * Value;
        progressScale.transform.localScale = new Vector3( scaleX, 1, 1 );

        Vector3 pos = progressScale.transform.localPosition;
        progressScale.transform.localPosition = new Vector3( m_progressScaleStartX + scaleX * 2, pos.y, pos.z );
    }

    public void Enable()
    {
        m_isEnabled = true;
    }

    /// <summary>
    /// Disabling only blocks new drags from starting; Value can still be set directly.
    /// </summary>
    public void Disable()
    {
        m_isEnabled = false;
    }
}
