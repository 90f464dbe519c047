/*
 * A sprite button with a child TextMesh. The text can be localised from m_textID, shrunk to fit a
 * box, and recoloured to match the sprite frame for each state. The static Create methods build
 * the sprite and the child text from scratch, and Clone copies an existing button together with
 * its text. The text's alpha follows the button's opacity.
 */
using UnityEngine;

public class TextButton : Button {
	public TextMesh m_text;
	public Color m_defaultColor = Color.white;
	public Color m_overColor = Color.white;
	public Color m_pressedColor = Color.white;
	public Color m_disableColor = Color.white;
	public string m_textID = string.Empty;
	
	/// <summary>
	/// A value of 0 or less turns fitting off for that axis; both default to -1.
	/// </summary>
	[SerializeField]
	private float m_alignWidth = -1;
	[SerializeField]
	private float m_alignHeight = -1;
	public float alignWidth { set{m_alignWidth = value;} get{return m_alignWidth;} }
	public float alignHeight { set{m_alignHeight = value;} get{return m_alignHeight;} }

	public override void Start () {
		base.Start();
		// Text is localised and fitted only when a text id is set; otherwise whatever the TextMesh
		// already holds is kept.
		if(m_text != null && m_textID != null && m_textID.Length > 0) {
			m_text.text = Localization.GetString(m_textID);
			Autoalign();
		}
	}

	/// <summary>
	/// Fits the text into the align box. Rotation is cleared so the renderer bounds are
	/// axis-aligned, and it is restored afterwards. The smaller per-axis ratio is applied to x and
	/// y alike, and z is left alone. E.g. scale 1, bounds 200x40 and a box of 100x50 give ratios
	/// 0.5 and 1, so the scale becomes 0.5.
	/// </summary>
	public void Autoalign() {
		if(m_text != null) {
			Vector3 scale = m_text.transform.localScale;
			m_text.transform.SetGlobalScale(scale);
			Quaternion rotation = m_text.transform.rotation;
			m_text.transform.rotation = Quaternion.identity;
			float scaleY = scale.y;
			float scaleX = scale.x;
			bool isNeedFit = false;

			//Auto sclaing
			if(m_alignHeight > 0) {
				if(m_text.renderer.bounds.size.y > m_alignHeight) {
					scaleY = m_alignHeight/m_text.renderer.bounds.size.y;
					isNeedFit = true;
				}
			}

			if(m_alignWidth > 0) {
				if(m_text.renderer.bounds.size.x > m_alignWidth) {
					scaleX = m_alignWidth/m_text.renderer.bounds.size.x;
					isNeedFit = true;
				}
			}

			if(isNeedFit) {
				float scaleK = Mathf.Min(scaleX, scaleY);
				scale.x *= scaleK;
				scale.y *= scaleK;
			}

			m_text.transform.localScale = scale;			
			m_text.transform.rotation = rotation;
		}
	}

	public override void DoUpdate (float timeDelta) {
		// The frame index selects the sprite row: 3 disabled, 2 pressed, 1 hover, 0 default.
		// Disabled takes priority over pressed, and pressed over hover.
		if (!m_enabled) {
			frame = 3;
			ChangeTextColor(m_disableColor);
		}
		else if(m_mouseDown) {
			frame = 2;
			ChangeTextColor(m_pressedColor);
		}
		else if(m_mouseOver) {
			frame = 1;
			ChangeTextColor(m_overColor);
		}
		else {
			frame = 0;
			ChangeTextColor(m_defaultColor);
		}
	}

	private void ChangeTextColor(Color clr) {
		if(m_text) {
			// The alpha always comes from the button's opacity, whatever the alpha of the
			// configured colour. Writing to sharedMaterial changes every renderer that shares the
			// font material.
			clr.a = opacity;
			m_text.renderer.sharedMaterial.color = clr;
		}
	}	
		
	public override void OnWillRenderObject() {
		base.OnWillRenderObject();
		Color clr = m_text.renderer.material.color;
		// Each frame before rendering, the text takes the button material's alpha, so fades
		// applied to the button reach the label.
		clr.a = renderer.sharedMaterial.color.a;
		m_text.renderer.sharedMaterial.color = clr;
	}
	
	public override bool visible {
		get {
			if(renderer != null) {
				return renderer.enabled;				
			}
			return false;
		}
		set {
			// Acts only on a real change. The text renderer is toggled only when the button has a
			// renderer, and hiding the button also makes it ignore the mouse.
			if(visible != value) {
				if(renderer) {
					renderer.enabled = value;
					if(m_text) {
						m_text.renderer.enabled = value;
					}
				}
				ignoreMouse = !value;
				if(onToggleVisible != null) {
					onToggleVisible(this);
				}
			}
		}
	}

	private void OnDrawGizmos() {
		// Editor-only outline of the align box in the text's local space, moved 10 units toward -z
		// and drawn only when both sizes are positive.
		if(m_alignWidth > 0 && m_alignHeight > 0 && m_text != null) {
			Vector3 a = new Vector3(-m_alignWidth/2, m_alignHeight/2);
			Vector3 b = new Vector3(m_alignWidth/2, m_alignHeight/2);
			Vector3 c = new Vector3(-m_alignWidth/2, -m_alignHeight/2);
			Vector3 d = new Vector3(m_alignWidth/2, -m_alignHeight/2);
			float up = 10;
			a.z -= up;
			b.z -= up;
			c.z -= up;
			d.z -= up;
			a = m_text.transform.TransformPoint(a);
			b = m_text.transform.TransformPoint(b);
			c = m_text.transform.TransformPoint(c);
			d = m_text.transform.TransformPoint(d);
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(a, b);
			Gizmos.DrawLine(b, d);
			Gizmos.DrawLine(d, c);
			Gizmos.DrawLine(c, a);
		}
	}
	#region Static
	/// <summary>
	/// Builds a four-row button centred on its hot spot, with a white text child placed one unit
	/// toward -z and using a font loaded from Resources.
	/// </summary>
	public static TextButton Create(string name, Shader shader, Texture texture, Transform parent = null) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		
		TextButton so = go.AddComponent<TextButton>();
		so.Init(shader, texture);
		so.rowsCount = 4;
		so.HotSpotToCenter();
		so.Resize();
		
		MeshCollider collider = go.GetComponent<MeshCollider>();
		collider.enabled = false;
		collider.enabled = true;
		
		GameObject childGO = new GameObject("name");
		childGO.transform.parent = go.transform;
		childGO.transform.localPosition = new Vector3(0, 0, -1f);
		TextMesh mesh = childGO.AddComponent<TextMesh>();
		mesh.text = "name";
		mesh.font = (Font)Resources.Load("gui/font/psicopatologia");
		mesh.anchor = TextAnchor.MiddleCenter;
		mesh.alignment = TextAlignment.Center;
		mesh.characterSize = 15;
		so.m_text = mesh;
		
		MeshRenderer meshRend = childGO.AddComponent<MeshRenderer>();
		meshRend.castShadows = true;
		meshRend.receiveShadows = true;
		meshRend.material = mesh.font.material;
		meshRend.material.color = new Color32(255, 255, 255, 255);
		return so;
	}

	/// <summary>
	/// Same as the other Create, but with no parent; the hot spot is half the given size, so the
	/// sprite is centred on it.
	/// </summary>
	public static TextButton Create(string name, Shader shader, Texture texture, Vector2 iSize) {
		GameObject go = new GameObject(name);
		TextButton so = go.AddComponent<TextButton>();
		so.Init(shader, texture);
		
		so.rowsCount = 4;
		so.hotSpot = iSize/2;
		so.width = iSize.x;
		so.height = iSize.y;
		so.Resize();
		
		MeshCollider collider = go.GetComponent<MeshCollider>();
		collider.enabled = false;
		collider.enabled = true;
		
		GameObject childGO = new GameObject("name");
		childGO.transform.parent = go.transform;
		childGO.transform.localPosition = new Vector3(0, 0, -1f);	
		TextMesh mesh = childGO.AddComponent<TextMesh>();
		mesh.text = "name";
		mesh.font = (Font)Resources.Load("gui/font/psicopatologia");
		mesh.anchor = TextAnchor.MiddleCenter;
		mesh.alignment = TextAlignment.Center;
		mesh.characterSize = 15;
		so.m_text = mesh;

		MeshRenderer meshRend = childGO.AddComponent<MeshRenderer>();
		meshRend.castShadows = true;
		meshRend.receiveShadows = true;
		meshRend.material = mesh.font.material;
		meshRend.material.color = new Color32(255, 255, 255, 255);
		return so;
	}

	public override GameElement CloneElement() {
		return Clone();
	}
	
	/// <summary>
	/// Copies the sprite settings and the state colours. Frame is set before Resize and visibility
	/// after it. m_textID and the align sizes are not copied, so the clone keeps their defaults.
	/// </summary>
	public TextButton Clone() {
		GameObject go = new GameObject(name + "(clone)");
		go.transform.parent = transform.parent;
		go.transform.localPosition = transform.localPosition;
		go.transform.localScale = transform.localScale;
		go.transform.localRotation = transform.localRotation;
		
		TextButton so = go.AddComponent<TextButton>();
		so.Init(material.shader, texture);
		so.material.color = material.color;
		so.width = width;
		so.height = height;
		so.hotSpot = hotSpot;
		so.framesCount = framesCount;
		so.frame = frame;
		so.FPS = FPS;
		so.gameObject.layer = gameObject.layer;
		so.autoPlayType = autoPlayType;
		so.enabled = enabled;
		so.Resize();
		so.visible = visible;
		
		
		so.m_defaultColor = m_defaultColor;
		so.m_overColor = m_overColor;
		so.m_pressedColor = m_pressedColor;
		so.m_disableColor = m_disableColor;
		
		//Clone text
		GameObject childGO = new GameObject(m_text.name);
		childGO.transform.parent = so.transform;
		childGO.transform.localPosition = m_text.transform.localPosition;
		childGO.transform.localScale = m_text.transform.localScale;
		childGO.transform.localRotation = m_text.transform.localRotation;

		so.m_text = childGO.AddComponent<TextMesh>();
		so.m_text.text = m_text.text;
		so.m_text.font = m_text.font;
		so.m_text.fontSize = m_text.fontSize;
		so.m_text.characterSize = m_text.characterSize;
		so.m_text.anchor = m_text.anchor;
		so.m_text.alignment = m_text.alignment;
		so.m_text.characterSize = m_text.characterSize;


		MeshRenderer meshRend = childGO.AddComponent<MeshRenderer>();
		meshRend.castShadows = m_text.renderer.castShadows;
		meshRend.receiveShadows = m_text.renderer.receiveShadows;
		// Reading material after assigning sharedMaterial makes Unity create a per-renderer copy,
		// so the colour set here affects only the clone.
		meshRend.sharedMaterial = m_text.font.material;
		meshRend.material.color = m_text.renderer.material.color;
		meshRend.enabled = m_text.renderer.enabled;
		return so;
	}
	
#endregion
}
