/*
 * Shows a list of sprites one at a time, with left and right buttons for paging. Images are loaded
 * either as textures from m_resourcesPath, m_namePrefix and a numeric suffix from 1 to
 * m_textureCount, or, when either string is empty, gathered from existing Sprite objects through
 * GetObjects. Start initializes once, sets button and image visibility, then wires the buttons.
 * Subclasses override texture loading and the show and hide hooks, and CurrentImage and
 * CurrentIndex let screens act on the shown item.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using System.IO;
using UnityEngine;

public class ImageViewer : MonoBehaviourEx
{
	[SerializeField]
	private string m_resourcesPath = string.Empty;
    [SerializeField]
    private string m_namePrefix = string.Empty;
	[SerializeField]
	private Button m_btnLeft;
	[SerializeField]
	private Button m_btnRight;
	[SerializeField]
	private Vector2 m_imageSize;
	[SerializeField]
	private Vector3 m_imagePos;
	[SerializeField]
    private string m_nameFilter;
	[SerializeField]
	private int m_textureCount;
	[SerializeField]
	private bool m_neededZeroSymbol;

	private bool m_resourcesInitialized = false;
	private List<Sprite> m_images;
	private int m_index = 0;

	/// <summary>
	/// Throws if the list is empty.
	/// </summary>
	public Sprite CurrentImage {
		get {
			return m_images[ m_index ];
		}
	}
	public int CurrentIndex {
		get {
			return m_index;
		}
	}


	protected virtual void Start() {
		Initialize();
		CastVisibleCondition();

		// Each press moves the index by one and fades the new image in and the old one out. A
		// button disables itself at the end of the range and re-enables the opposite one.
		m_btnLeft.onMouseClick += delegate( MouseResponder a ) {
			if ( m_index > 0 ) {
				m_btnRight.Enable();
				m_index--;
				SwitchSprites( m_images[ m_index ], m_images[ m_index + 1 ] );
				if ( m_index == 0 ) {
					m_btnLeft.Disable();
				}
			}
		};

		m_btnRight.onMouseClick += delegate( MouseResponder a ) {
			if ( m_index < m_images.Count - 1 ) {
				m_btnLeft.Enable();
				m_index++;
				SwitchSprites( m_images[ m_index ], m_images[ m_index - 1 ] );
				if ( m_index == m_images.Count - 1 ) {
					m_btnRight.Disable();
				}
			}
		};
	}

	protected virtual void SwitchSprites( Sprite forShow, Sprite forHide ) {
		forShow.FadeIn();
		forHide.FadeOut();
	}
	
	protected virtual void ActivateImage( Sprite image ) {
		image.opacity = 1f;
	}
	
	protected virtual void DeactivateImage( Sprite image ) {
		image.opacity = 0f;
	}

	/// <summary>
	/// With a single image, both buttons end up disabled. All images are made invisible, then only
	/// the current one is activated.
	/// </summary>
	private void CastVisibleCondition() {
		if ( null == m_images || !m_resourcesInitialized ) {
			return;
		}
		
		m_btnLeft.Enable();
		m_btnRight.Enable();
		if ( m_index >= m_images.Count - 1 ) {
			m_btnRight.Disable();
		}
		if ( m_index <= 0 ) {
			m_btnLeft.Disable();
		}
		if ( m_images.Count > 0 ) {
			for ( int i = 0; i < m_images.Count; i++ ) {
				DeactivateImage( m_images[ i ] );
			}
			
			ActivateImage( m_images[ m_index ] );
		}
	}

	private void Initialize() {
		if ( !m_resourcesInitialized ) {
			if ( m_resourcesPath != string.Empty && m_namePrefix != string.Empty ) {
				m_images = new List<Sprite>();
				string texturePath = m_resourcesPath + "/" + m_namePrefix; 
				for ( int i = 1; i <= m_textureCount; i++ ) {
					Object resource = GetTexture( texturePath + GetNameSufix(i) );
					if ( null != resource ) {
						Texture texture = resource as Texture;
						if ( null != texture ) {
	            			// An empty filter passes every name, because string.Contains returns
	            			// true for an empty string.
	            			if ( null != m_nameFilter ) {
		            			if ( texture.name.Contains( m_nameFilter ) ) {
			            			AddImage( texture );
		            			}
	            			} else {
		            			AddImage( texture );
	            			}
						}
					}
				}
			} else {
				// Without a path and prefix, existing Sprite objects are used and no textures are
				// loaded.
				m_images = this.GetObjects<Sprite>( this );
			}
			m_resourcesInitialized = true;
		}
	}
	
	protected virtual Object GetTexture( string path ) {
		return WebPTexturesCache.GetTextureEx( path );
	}

	/// <summary>
	/// With m_neededZeroSymbol the suffix is padded to the width of m_textureCount. For example, a
	/// count of 120 and index 7 give two zeros and "007"; without the flag the suffix is "7".
	/// </summary>
	private string GetNameSufix( int index ) {
		if ( !m_neededZeroSymbol ) {
			return index.ToString();
		}
		
		string temp = string.Empty;
		int maxIndexSymbols = m_textureCount.ToString().Length;
		int indexSymbols = index.ToString().Length;
		for ( int i = 0, n = ( maxIndexSymbols - indexSymbols ); i < n; i++ ) {
			// Concatenating the int 0 appends the character '0'.
			temp += 0;
		}
		return temp + index;
	}

	private void AddImage( Texture texture ) {
        Sprite image = Sprite.Create( texture.name, Shader.Find( "evnodor/Sprites/Normal" ), texture, m_imageSize );
        image.transform.parent = this.transform;
		image.transform.localScale = Vector3.one;
        image.HotSpotToCenter();
		image.transform.localPosition = m_imagePos;
		image.Resize();
		// Images are appended in load order, so an index follows the suffix order of the textures
		// that were found.
		m_images.Add( image );
	}

}
