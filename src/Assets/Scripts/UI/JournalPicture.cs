/*
 * A sprite for journal images that starts from its assigned texture and, when a WebP path is set,
 * loads that image and resizes.
 */
using UnityEngine;

public class JournalPicture : Sprite {
	public override void Awake() {
		base.Awake();
		Init(null, Texture);
		if(webpTexturePath != string.Empty) {
			loadWebPTexture();
			Resize();
		}
	}
	
	//Texture
	[HideInInspector]
	public Texture m_Texture;
	public Texture Texture {
		get		{ return m_Texture; }
		// Assigning the texture reinitialises the sprite with it.
		set		{ m_Texture = value; Init(null, m_Texture); }
	}

	//FUNCTIONS
	public void changePageTexture(Texture texture) {
		Texture = texture;
	}

	public void resetPageTexture() {
		m_Texture = null;
		resetTexture();
	}
}
