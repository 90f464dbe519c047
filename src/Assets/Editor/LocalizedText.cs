/*
 * Keeps a TextMesh's text filled from a localization lookup and lays it out within a given width
 * and height. Build runs once: it fetches the string for TextId, from TableName when one is given,
 * and caches the TextMesh that Text reads and writes. Autoalign then runs once and passes the two
 * sizes to the mesh's AlignWords, and Start calls the two in that order. Create makes a new object
 * that is ready to use, Clone copies the look of an existing one onto a new sibling, and
 * OnDrawGizmos outlines the layout box in the editor.
 */
using UnityEngine;

public class LocalizedText : GameElement {
    /// <summary>
    /// Set once Build has run, after which later Build calls return at once. Because Create calls
    /// Build early, Start's own call to Build then does nothing.
    /// </summary>
    private bool m_built;
    /// <summary>
    /// Set once Autoalign has run. Changing alignWords or calling ShoudAutoAlign(true) clears it,
    /// so the next Autoalign lays the text out again.
    /// </summary>
    private bool m_autoaligned;

	/// <summary>
	/// Cached by Build, so Text needs Build to have run first; before that this field is null.
	/// </summary>
	private TextMesh mTextMesh = null;
	
    public string TextId = string.Empty;
    public string TableName = string.Empty;
	
    public string Text {
        get
        {
            return mTextMesh.text;
        }
        set
        {
            mTextMesh.text = value;
        }
    }
	
    /// <summary>
    /// Width and height handed to AlignWords; the editor gizmo box uses the same sizes in local
    /// units. The box is drawn only while the height is above zero, so the default of -1 hides it.
    /// </summary>
    [SerializeField] private float AlignWords = 340;
    [SerializeField] private float AlignHeight = -1;
    public float alignWords
    {
        get
        {
            return AlignWords;
        }
        set
        {
            // A changed width marks the text as not yet aligned, so the next Autoalign call uses
            // the new width; setting the same width keeps the current layout. The height setter
            // has no such reset.
            if ( AlignWords != value )
                m_autoaligned = false;
            AlignWords = value;
        }
    }

    public float alignHeight
    {
        get
        {
            return AlignHeight;
        }
        set
        {
            AlignHeight = value;
        }
    }
	
    public virtual void Start()
    {
        Build();
        Autoalign();
    }

    public void Build()
    {
        if ( m_built )
            return;

        TextMesh tm = gameObject.GetComponent<TextMesh>();

        // With no TextMesh or an empty TextId, the current text is left as it is. An empty
        // TableName picks the one-argument lookup.
        if ( tm != null && TextId != string.Empty )
        {
            if ( TableName == string.Empty )
            {
                tm.text = Localization.GetString( TextId );
            }
            else
            {
                tm.text = Localization.GetString( TextId, TableName );
            }
        }

        // Stored even when null, and m_built is set either way, so a TextMesh added later is not
        // picked up by Build.
        mTextMesh = tm;
        m_built = true;
    }
	
    public void Autoalign()
    {
        if ( m_autoaligned )
            return;

        // The TextMesh must exist here, because the result of GetComponent is used without a null
        // check.
        gameObject.GetComponent<TextMesh>().AlignWords( AlignWords, AlignHeight );
        m_autoaligned = true;
    }
	
    public void ShoudAutoAlign( bool flag )
    {
        // Passing true clears the done flag so the next Autoalign runs; passing false marks it
        // done so Autoalign is skipped.
        m_autoaligned = !flag;
    }

    public static LocalizedText Create(string textId, string tableName)
    {
        GameObject gameObject = new GameObject( textId );

        // The TextMesh is added before this component so that the Build call below finds it. Build
        // sets the text straight away, and Start's later Build call returns early.
        gameObject.AddComponent<TextMesh>();
        gameObject.AddComponent<MeshRenderer>();

        LocalizedText lt = gameObject.AddComponent<LocalizedText>();
        lt.TextId = textId;
        lt.TableName = tableName;
        lt.Build();

        return lt;
    }

    public override GameElement CloneElement()
    {
        return Clone();
    }

    public LocalizedText Clone()
    {
        // Creates a sibling with the same parent and local transform, carrying over the ids and
        // width. The height is set to -1, so the copy shows no gizmo box until a height is given.
        GameObject gameObject = new GameObject( name + "(clone)" );

        gameObject.transform.parent = transform.parent;
        gameObject.transform.localPosition = transform.localPosition;
        gameObject.transform.localScale = transform.localScale;
        gameObject.transform.localRotation = transform.localRotation;

        LocalizedText ltc = gameObject.AddComponent<LocalizedText>();
        ltc.TextId = TextId;
        ltc.TableName = TableName;
        ltc.AlignHeight = -1;
        ltc.AlignWords = AlignWords;


        // Fills the cache here when Build has not run, since every style value below is read from
        // it.
        if(mTextMesh == null)
        {
            this.mTextMesh = this.gameObject.GetComponent<TextMesh>();
        }

        // Only the text and its style are copied. When the copy's Start runs, its Build localizes
        // the text again if TextId is set.
        TextMesh tm = gameObject.AddComponent<TextMesh>();
        tm.text = mTextMesh.text;
        tm.font = mTextMesh.font;
        tm.fontSize = mTextMesh.fontSize;
        tm.characterSize = mTextMesh.characterSize;
        tm.lineSpacing = mTextMesh.lineSpacing;
        tm.anchor = mTextMesh.anchor;
        tm.alignment = mTextMesh.alignment;

        MeshRenderer mr = gameObject.AddComponent<MeshRenderer>();
        mr.castShadows = mTextMesh.renderer.castShadows;
        mr.receiveShadows = mTextMesh.renderer.receiveShadows;
        // The renderer takes the font's material, and its color is then set from the source
        // renderer's material.
        mr.sharedMaterial = mTextMesh.font.material;
        mr.material.color = mTextMesh.renderer.material.color;
        mr.enabled = mTextMesh.renderer.enabled;

        return ltc;
    }

    private void OnDrawGizmos()
    {
        // Nothing is drawn unless the height is above zero.
        if ( AlignHeight > 00 )
        {
            Gizmos.color = Color.blue;

            MeshRenderer mr = GetComponent<MeshRenderer>();
            TextMesh tm = GetComponent<TextMesh>();

            if ( mr != null && tm != null && mr.enabled )
            {
                Vector3 p0 = Vector3.zero, p1 = Vector3.zero, p2 = Vector3.zero, p3 = Vector3.zero;

                // Corner positions of a box AlignWords wide and AlignHeight tall, placed around
                // the anchor; p0 and p1 form the top edge and p2 and p3 the bottom. For LowerLeft
                // with width 340 and height 50, the corners are (0,50), (340,50), (0,0) and
                // (340,0).
                switch ( tm.anchor )
                {
                case TextAnchor.LowerCenter:
                    p0 = new Vector3( -AlignWords / 2, AlignHeight, 0 );
                    p1 = new Vector3( AlignWords / 2, AlignHeight, 0 );
                    p2 = new Vector3( -AlignWords / 2, 0, 0 );
                    p3 = new Vector3( AlignWords / 2, 0, 0 );
                    break;
                case TextAnchor.LowerLeft:
                    p0 = new Vector3( 0, AlignHeight, 0 );
                    p1 = new Vector3( AlignWords, AlignHeight, 0 );
                    p2 = new Vector3( 0, 0, 0 );
                    p3 = new Vector3( AlignWords, 0, 0 );
                    break;
                case TextAnchor.LowerRight:
                    p0 = new Vector3( -AlignWords, AlignHeight, 0 );
                    p1 = new Vector3( 0, AlignHeight, 0 );
                    p2 = new Vector3( -AlignWords, 0, 0 );
                    p3 = new Vector3( 0, 0, 0 );
                    break;
                case TextAnchor.MiddleCenter:
                    p0 = new Vector3( -AlignWords / 2, AlignHeight / 2, 0 );
                    p1 = new Vector3( AlignWords / 2, AlignHeight / 2, 0 );
                    p2 = new Vector3( -AlignWords / 2, -AlignHeight / 2, 0 );
                    p3 = new Vector3( AlignWords / 2, -AlignHeight / 2, 0 );
                    break;
                case TextAnchor.MiddleLeft:
                    p0 = new Vector3( 0, AlignHeight / 2, 0 );
                    p1 = new Vector3( AlignWords, AlignHeight / 2, 0 );
                    p2 = new Vector3( 0, -AlignHeight / 2, 0 );
                    p3 = new Vector3( AlignWords, -AlignHeight / 2, 0 );
                    break;
                case TextAnchor.MiddleRight:
                    p0 = new Vector3( -AlignWords, AlignHeight / 2, 0 );
                    p1 = new Vector3( 0, AlignHeight / 2, 0 );
                    p2 = new Vector3( -AlignWords, -AlignHeight / 2, 0 );
                    p3 = new Vector3( 0, -AlignHeight / 2, 0 );
                    break;
                case TextAnchor.UpperCenter:
                    p0 = new Vector3( -AlignWords / 2, 0, 0 );
                    p1 = new Vector3( AlignWords / 2, 0, 0 );
                    p2 = new Vector3( -AlignWords / 2, -AlignHeight, 0 );
                    p3 = new Vector3( AlignWords / 2, -AlignHeight, 0 );
                    break;
                case TextAnchor.UpperLeft:
                    p0 = new Vector3( 0, 0, 0 );
                    p1 = new Vector3( AlignWords, 0, 0 );
                    p2 = new Vector3( 0, -AlignHeight, 0 );
                    p3 = new Vector3( AlignWords, -AlignHeight, 0 );
                    break;
                case TextAnchor.UpperRight:
                    p0 = new Vector3( -AlignWords, 0, 0 );
                    p1 = new Vector3( 0, 0, 0 );
                    p2 = new Vector3( -AlignWords, -AlignHeight, 0 );
                    p3 = new Vector3( 0, -AlignHeight, 0 );
                    break;
                }

                float gizmoReduceZ = 10.0f;
                // The box is moved 10 units along local -z before it is transformed.
                p0.z -= gizmoReduceZ;
                p1.z -= gizmoReduceZ;
                p2.z -= gizmoReduceZ;
                p3.z -= gizmoReduceZ;

                Vector3 curScale = transform.localScale;
                // The object's own scale is set to one for the transform and then restored, so the
                // box keeps its local-unit size; the parent's scale still applies.
                transform.localScale = Vector3.one;
                p0 = transform.TransformPoint( p0 );
                p1 = transform.TransformPoint( p1 );
                p2 = transform.TransformPoint( p2 );
                p3 = transform.TransformPoint( p3 );
                transform.localScale = curScale;

                // Edges run p0-p1-p3-p2 and back to p0, tracing the rectangle's outline.
                Gizmos.DrawLine( p0, p1 );
                Gizmos.DrawLine( p1, p3 );
                Gizmos.DrawLine( p3, p2 );
                Gizmos.DrawLine( p2, p0 );
            }
        }
    }
}
