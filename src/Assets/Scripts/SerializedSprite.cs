/*
 * A Sprite whose texture comes from a serialized field. On Awake the sprite is initialised with
 * that texture. If a WebP path is set, the texture is then replaced by the loaded WebP texture and
 * the sprite is resized.
 */
using System;

using UnityEngine;

public class SerializedSprite : Sprite
{
	[HideInInspector] public Texture m_Texture;

	public override void Awake()
	{
		base.Awake();
		Init(null, Texture);
		if (webpTexturePath != String.Empty)
		{
			loadWebPTexture();
			Resize();
		}
	}
	
	public Texture Texture
	{
		get
		{
			return m_Texture;
		}
		set
		{
			Init(null, m_Texture);
			m_Texture = value;
		}
	}

	public void changePageTexture(Texture texture)
	{
		Texture = texture;
	}

	public void resetPageTexture()
	{
		m_Texture = null;
		resetTexture();
	}
}
