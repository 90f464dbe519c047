/*
 * A singleton panel, parented under the in-game panel, lays out one text label per find-object
 * task in a grid inside a fixed rectangle, greys out completed tasks and recolours labels on
 * request. The static entry points forward to the instance stored in Awake and do nothing when
 * there is none. Labels are keyed by the task's reference name, and that key ties
 * AddTaskDescription, GetTaskDestription and HighlightAZEnclosedItem together. The panel also owns
 * an optional return portal zone, which ReturnPortal creates lazily and Clear destroys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HiddenObjectPanel : GenericPanel< HiddenObjectPanel > {

	private Sprite m_background = null;
	private Font m_font = null;
	private Dictionary< string, TextMesh > m_taskDescriptions = new Dictionary< string, TextMesh >();
	/// <summary>
	/// Layout rectangle for the task labels; DoAddTaskDescription spreads labels over it and
	/// OnDrawGizmos outlines it.
	/// </summary>
	private Rect m_bounds = new Rect();
	
	private int m_collumns = 2;
	private int m_rows = 2;

	private Color m_ho_az_item_color = Color.black;
	private Color m_item_color = Color.black;

	/// <summary>
	/// Runs from Awake once s_instance is set; the panel starts hidden.
	/// </summary>
	private void OnAwake() {
		base.transform.parent = IngamePanel.instance.transform;
		base.transform.localPosition = new Vector3( 0, 0, -500);

		m_background = ComponentExtensions.GetObject<Sprite>(this, "ho_panel_background",true);
		Destroy( m_background.GetComponent<MeshCollider>() );

		m_font = (Font)Resources.Load("gui/font/nrkis");
		m_item_color = new Color( 0.050980393f, 0.18431373f, 0.19215687f );// Dark Green
		// Every label shares this font material through sharedMaterial, so this colour is the
		// default for all labels that have not been recoloured.
		m_font.material.color = m_item_color; 
		m_bounds = new Rect(165f,15f,715f,77f);

		// A grid of 5 columns by 3 rows replaces the field defaults.
		m_collumns = 5;
		m_rows = 3;
		m_ho_az_item_color = new Color( 0.99607843f, 0.9490196f, 0.78039217f ); // Yuellow
		m_ho_az_item_color = new Color( 0.015686275f, 0.1254902f, 0.9490196f ); // Blue

		Hide();
	}

	private void AdjustTaskDescription(TextMesh description)
	{
		description.transform.localScale = new Vector3( 0.75f, 0.75f, 1.0f );
		description.lineSpacing = 0.5f;
	}
	
	private void Awake(){
		s_instance = this;
		OnAwake();
	}
	
	/// <summary>
	/// Destroys the portal and every tracked label object. The dictionary is emptied only after the
	/// loop, because removing entries while enumerating it would throw.
	/// </summary>
	public static void Clear() {
		if(s_instance != null) {
			s_instance.RemoveReturnPortal();

			var temp = s_instance.m_taskDescriptions;
			foreach(KeyValuePair< string, TextMesh > item in temp) {
				TextMesh mhObject = item.Value;
				Destroy(mhObject.gameObject);
			}

			s_instance.m_taskDescriptions.Clear();
		}
	}

	public static void AddTaskDescription(FindObjectTask task, string localizerName = "common")
	{
		if (s_instance != null) {
			s_instance.DoAddTaskDescription(task,localizerName);
		}
	}

	/// <summary>
	/// Labels fill column by column, m_rows per column. For example, with 6 labels already present:
	/// dot_x = 6 / 3 = 2 and dot_y = 0. That gives deltaX = 2.5 * 715 / 5 = 357.5 and deltaY = 0.5
	/// * 77 / 3 ≈ 12.83, so the label centre is at (165 + 357.5, 92 - 12.83) = (522.5, 79.17).
	/// </summary>
	private void DoAddTaskDescription(FindObjectTask task, string localizerName = "common") {
		int currentTaskCount = m_taskDescriptions.Count;
		int dot_x = currentTaskCount / m_rows;
		int dot_y = currentTaskCount % m_rows;
		
		float deltaX = (dot_x + 0.5f) * m_bounds.width / m_collumns;
		float deltaY = (dot_y + 0.5f) * m_bounds.height / m_rows;

		TextMesh description = CreateTaskDescription(Localization.GetString(task.reference.name,localizerName));
		description.transform.localPosition = new Vector3(m_bounds.xMin + deltaX, m_bounds.yMax - deltaY,-200);
		// A duplicate reference name is logged instead of thrown, and the first label keeps the
		// key.
		try {
			m_taskDescriptions.Add(task.reference.name, description);
		} catch( System.ArgumentException){
			DebugUtils.Log("element \""+task.reference.name+"\" already exist.");
		}catch (Exception e) {
			DebugUtils.Log(e.ToString());
		}

		if ( task.complete ) {
			// Reading renderer.material gives this label its own material copy, so the grey leaves
			// the shared font colour of the other labels unchanged.
			description.renderer.material.color = Color.gray;
		}
	}

	/// <summary>
	/// The object name uses the current count, so the caller must create the label before adding it
	/// to the dictionary. The local position set here is replaced by the caller.
	/// </summary>
	private TextMesh CreateTaskDescription( string text ) {
		int currentTaskCount = m_taskDescriptions.Count;
		GameObject mesh_hodler = new GameObject( "title" + currentTaskCount );
		TextMesh mesh = mesh_hodler.AddComponent< TextMesh >();

		mesh_hodler.transform.parent = this.transform;
		mesh_hodler.transform.localPosition = new Vector3( 0f, 35f, -30 );
		
		mesh.text = text;
		mesh.font = m_font;
		mesh.anchor = TextAnchor.MiddleCenter;
		mesh_hodler.layer = 9;
		mesh.characterSize = 12f;
		AdjustTaskDescription(mesh);

		MeshRenderer meshRender = mesh_hodler.AddComponent< MeshRenderer >();
		meshRender.castShadows = false;
		meshRender.receiveShadows = false;
		meshRender.sharedMaterial = mesh.font.material;

		return mesh;	
	}

	/// <summary>
	/// The lookup uses the task reference name, not the localized text. It returns null when the
	/// name is unknown or no panel exists.
	/// </summary>
	public static TextMesh GetTaskDestription(string text) {
		if ( s_instance != null && s_instance.m_taskDescriptions.ContainsKey( text ) ) {
			return s_instance.m_taskDescriptions[ text ];
		} else {
			return null;
		}
	}

	/// <summary>
	/// Switches a label between the highlight colour and the normal item colour; unknown names are
	/// ignored.
	/// </summary>
	public static void HighlightAZEnclosedItem( string itemName , bool highlight ) {
		TextMesh description = GetTaskDestription(itemName);
		if( description != null)
		{
			description.renderer.material.color = highlight? s_instance.m_ho_az_item_color : s_instance.m_item_color; 
		}
	}

	private ActiveZone m_returnPortal = null;
	/// <summary>
	/// The world position is set before parenting; in Unity, assigning transform.parent keeps the
	/// world position. The 725x100 box collider makes the zone clickable.
	/// </summary>
	public ActiveZone CreateReturnPortal(){
		GameObject tempObject = new GameObject("portal_back");
	     m_returnPortal = tempObject.AddComponent<ActiveZone>();
		 m_returnPortal.transform.position = new Vector3(App.ScreenWidth/2,50,-990);
		 m_returnPortal.cursor = Cursor.Type.MoveDown;
		
		 BoxCollider tempBoxCollider =tempObject.AddComponent<BoxCollider>();
		 tempBoxCollider.size = new Vector3(725,100,0);
		 m_returnPortal.transform.parent = this.transform;
		 return m_returnPortal;
	}

	public void RemoveReturnPortal() {
		if ( m_returnPortal != null ) {
			Destroy(m_returnPortal.gameObject);
		}
	}

	/// <summary>
	/// The first access creates the portal.
	/// </summary>
	public ActiveZone ReturnPortal{
		get{return (m_returnPortal != null ? m_returnPortal : CreateReturnPortal());}
	}

	/// <summary>
	/// Gizmos.matrix is not set, so the outline is drawn at the raw m_bounds coordinates in world
	/// space.
	/// </summary>
	void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;

        Gizmos.DrawLine (new Vector3 (m_bounds.xMin, m_bounds.yMin), new Vector3(m_bounds.xMax, m_bounds.yMin));
        Gizmos.DrawLine (new Vector3 (m_bounds.xMax, m_bounds.yMin), new Vector3(m_bounds.xMax, m_bounds.yMax));
        Gizmos.DrawLine (new Vector3 (m_bounds.xMax, m_bounds.yMax), new Vector3(m_bounds.xMin, m_bounds.yMax));
        Gizmos.DrawLine (new Vector3 (m_bounds.xMin, m_bounds.yMin), new Vector3(m_bounds.xMin, m_bounds.yMax));
    }
}
