/*
 * Shows one inventory slot: a tool icon, a hover name with a drop shadow, and an optional
 * found/total pieces counter, all built as child objects at runtime. Awake builds the name labels
 * once and hides them. Assigning the tool property destroys the old icon and calls
 * CreateToolRepresentation to build the new one. Mouse enter and leave toggle the name, and
 * DoUpdate hides the name and this slot's counter while the inventory panel has an active tool.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

public class InventorySlot: Sprite {
    //----------------------------------------------------------
    TextMesh m_titleShadow;
    //----------------------------------------------------------
	Tool    m_tool;
	Sprite  m_toolIcon;
	GameObject m_toolRep;
    //----------------------------------------------------------
	TextMesh m_title;
	TextMesh m_piecesCountTitle;

	/// <summary>
	/// Shared by every slot and loaded on first use by dummyIcon, for tools that have no icon of
	/// their own.
	/// </summary>
	static Texture s_toolDummyIcon = null;

    private void OnAwake(){
        GameObject go=new GameObject("title");
        m_title=go.AddComponent<TextMesh>();
        // Parented to the slot so it moves with it, and placed below the slot centre.
        go.transform.parent=transform;
        go.transform.localPosition=new Vector3(0,-80,-175);
        m_title.text=string.Empty;
        m_title.font = (Font) Resources.Load("gui/font/nrkis");
        m_title.anchor=TextAnchor.MiddleCenter;
        m_title.characterSize=16;
        m_title.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        MeshRenderer mr=go.AddComponent<MeshRenderer>();
        mr.castShadows = false;
        mr.receiveShadows = false;
        mr.material.shader=Shader.Find("evnodor/Sprites/Normal");
        m_title.renderer.sharedMaterial=m_title.font.material;
        // Reading mr.material after the font material is set as shared gives this renderer its own
        // copy, so this blue tint affects only this label.
        mr.material.color=new Color(151/255f,211/255f,247/255f,255/255f);

        go=new GameObject("shadow");
        m_titleShadow=go.AddComponent<TextMesh>();
        // Parenting the shadow to the title makes it follow the title and hide whenever the title
        // is deactivated; (3,-3,1) offsets it down-right and slightly behind in the title's local
        // space.
        m_titleShadow.transform.parent=m_title.transform;
        m_titleShadow.transform.localPosition=new Vector3(3,-3,1);
        m_titleShadow.text=string.Empty;
        m_titleShadow.font = (Font) Resources.Load("gui/font/nrkis");
        m_titleShadow.anchor=TextAnchor.MiddleCenter;
        m_titleShadow.characterSize=16;
        m_titleShadow.transform.localScale = Vector3.one;
        mr=go.AddComponent<MeshRenderer>();
        mr.castShadows = false;
        mr.receiveShadows = false;
        mr.material.shader=Shader.Find("evnodor/Sprites/Normal");
        m_titleShadow.renderer.sharedMaterial=m_titleShadow.font.material;
        mr.material.color=new Color(0,0,0,255/255f);

        // The name stays hidden until MouseEntered, and the shadow is hidden with it as a child.
        m_title.gameObject.SetActive(false);
    }

	private void CreateToolRepresentation(Tool tool){
		string name=tool.name;
        m_toolRep=new GameObject("tool_"+name);
		m_toolIcon=m_toolRep.AddComponent<Sprite>();
        // Falls back to the shared placeholder when the tool has no icon.
        m_toolIcon.Init(null,tool.icon ? tool.icon : dummyIcon());
		// The hot spot is half of the 100x82 size, which is the icon centre.
		m_toolIcon.hotSpot=new Vector2(50,41);
		m_toolIcon.width=100;
		m_toolIcon.height=82;
        m_toolIcon.Resize();
        Destroy(m_toolRep.GetComponent<MeshCollider>());
        m_toolRep.transform.parent=transform;
		// Copying the slot's layer keeps the icon under the same layer-based camera culling as the
		// slot; the labels below get the same layer.
		m_toolRep.layer = gameObject.layer;
        m_toolRep.transform.localPosition=new Vector3(0,0,-25);
        m_title.text = tool.localizedName;
        m_title.gameObject.layer = gameObject.layer;
        m_titleShadow.text = tool.localizedName;
        m_titleShadow.gameObject.layer = gameObject.layer;

        // Multi-piece tools get a counter; for example, piecesFound 2 and pieces 5 show "2/5". The
        // label is created once and reused when another multi-piece tool is set.
        if (tool.pieces > 1) {
            if (m_piecesCountTitle == null) {
                GameObject go = new GameObject("pctitle");
                m_piecesCountTitle = go.AddComponent<TextMesh>();

                go.transform.parent = transform;
                go.layer = gameObject.layer;
                go.transform.localPosition=new Vector3(32,-55,-75);
                m_piecesCountTitle.text=string.Empty;
                m_piecesCountTitle.font = (Font) Resources.Load("gui/font/nrkis");
                m_piecesCountTitle.anchor=TextAnchor.LowerRight;
                m_piecesCountTitle.characterSize=16;
                m_piecesCountTitle.transform.localScale = new Vector3(0.5f, 0.5f, 1);
                
                MeshRenderer mr=go.AddComponent<MeshRenderer>();
                mr.castShadows = false;
                mr.receiveShadows = false;
                mr.material.shader=Shader.Find("evnodor/Sprites/Normal");
                m_piecesCountTitle.renderer.sharedMaterial=m_piecesCountTitle.font.material;
                mr.material.color=new Color(151/255f,211/255f,247/255f,255/255f);
            }

            m_piecesCountTitle.text = tool.piecesFound + "/" + tool.pieces;
        } else if (m_piecesCountTitle != null) { // single piece tool
            // Single-piece tools drop any counter left over from the previous tool.
            Destroy(m_piecesCountTitle.gameObject);
            m_piecesCountTitle = null;
        }

        if (App.isPhone) {
            // Applied after Resize, this enlarges the icon by 30% on phones.
            m_toolIcon.scale *= 1.3f;
        }
	}

	private static Texture dummyIcon(){	    
        // Unity's bool test also treats a destroyed texture as missing, so the texture is fetched
        // again.
        if (!s_toolDummyIcon) {
            s_toolDummyIcon = WebPTexturesCache.GetTextureEx("tools/dummy_item_icon");
        }

		return s_toolDummyIcon;
	}
	public TextMesh title {
		get {
			return m_title;
		}
	}
	
	public override void Awake(){
        OnAwake();
	}

	public Sprite toolIcon {
		get {
			return m_toolIcon;
		}
	}
	
	public Tool tool {
		get {
			return m_tool;
		}
		set {
			// Assigning the same tool again does nothing, so the icon is not rebuilt.
			if(m_tool != value){
				if (m_toolRep) {
					// Destroy is deferred to the end of the frame, so the icon reference is
					// dropped at once.
					Destroy(m_toolRep);
					m_toolIcon = null;
					// Only a clear to null needs the labels reset here, because a new tool
					// overwrites them in CreateToolRepresentation.
					if (value == null) {
						if (m_title != null) {
							m_title.text=string.Empty;
						}
						if (m_piecesCountTitle != null) {
							Destroy(m_piecesCountTitle.gameObject);
							m_piecesCountTitle=null;
						}
					}
				}
				m_tool=value;
				if(m_tool!=null){
						CreateToolRepresentation(m_tool);
				}
			}
		}
	}
	
	public override void MouseEntered(Vector2 mp){
		base.MouseEntered(mp);
		// The name only appears when the slot holds a tool.
		if(m_title != null && tool != null){
			m_title.gameObject.SetActive(true);
		}
	}
	public override void MouseLeft(Vector2 mp){
		base.MouseLeft(mp);
		if(m_title!=null){
			m_title.gameObject.SetActive(false);
		}
	}
	
	public override void DoUpdate (float timeDelta){
		// While the panel has an active tool, hover names are suppressed on all slots.
		if (InventoryPanel.instance!=null && InventoryPanel.instance.activeTool!=null) {
			if (m_title!=null) {
				m_title.gameObject.SetActive(false);
			}
			if(m_piecesCountTitle!=null){
				// Hides the counter only on the slot whose tool is the active one, compared by
				// reference; other slots keep their counters visible.
				bool v = !ReferenceEquals(InventoryPanel.instance.activeTool,tool);
					m_piecesCountTitle.renderer.enabled=v;
				foreach(Renderer r in m_piecesCountTitle.GetObjects<Renderer>(true)){
					r.enabled = v;
				}
			}
		} else if (m_piecesCountTitle!=null && tool!=null) {
			// With no active tool the counter is shown again, except while the tool is flying.
			if (!tool.flying) {
				{
					m_piecesCountTitle.renderer.enabled=true;
					foreach(Renderer r in m_piecesCountTitle.GetObjects<Renderer>(true)){
						r.enabled = true;
					}
				}
			}
		}
		
		base.DoUpdate(timeDelta);
	}
}
