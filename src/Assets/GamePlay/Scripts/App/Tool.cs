/*
 * Describes an inventory item: its name, texture paths for icon and image, a numeric state, and a
 * piece count with how many pieces were found; textures are fetched on each access, with bundled
 * placeholders as fallback.
 */
using UnityEngine;

public class Tool {
    private string m_imagePath;
    private string m_iconPath;

	private string m_name;
    private string m_localizedName;

    private int m_state = 1;

    private int m_pieces = 1;
    private int m_piecesFound;

    private bool m_flying;

	public Tool(string name, string iconTextureName, string imageTextureName) {
		m_name = name;
		m_localizedName = name;
		m_iconPath = iconTextureName;
		m_imagePath = imageTextureName;
	}

    private Tool() {

    }

    /// <summary>
    /// Copies name, localized name, texture paths and piece count, but resets state to 1 and leaves
    /// piecesFound at 0 and flying false, so each clone starts fresh.
    /// </summary>
    public Tool Clone() {
        return new Tool() {
            m_name = m_name,
            m_localizedName = m_localizedName,
            m_state = 1,
            m_imagePath = m_imagePath,
            m_iconPath = m_iconPath,
            pieces = pieces
        };
    }

    public string name {
        get { return m_name; }
        set { m_name = value; }
    }

    public string localizedName {
        get { return m_localizedName; }
        set { m_localizedName = value; }
    }

    public int state {
        get { return m_state; }
        set { m_state = value; }
    }

    public Texture icon {
        get {
            // Looked up in WebPTexturesCache on every access; a missing texture falls back to a
            // placeholder loaded from Resources.
            Texture icon = WebPTexturesCache.GetTextureEx(m_iconPath);
            if (icon == null)
                icon = Resources.Load("zaldano_shared_res/tools/dummy_item_icon") as Texture;
            return icon;
        }
    }

    public Texture image {
        get {
            Texture image = WebPTexturesCache.GetTextureEx(m_imagePath); 
            if (image == null)
                image = Resources.Load("zaldano_shared_res/tools/dummy_item") as Texture;
            return image;
        }
    }

    /// <summary>
    /// For pieceID 2 and image path "axe" it looks up "axe_p2"; a zero or negative ID, or a missing
    /// piece texture, falls back to the full image.
    /// </summary>
    public Texture imageForPiece(int pieceID) {
        
        Texture image = null;
        if (pieceID > 0) {
            image = WebPTexturesCache.GetTextureEx(m_imagePath + "_p" + pieceID.ToString());  
        } 
        if (image == null) {
            image = this.image; //default  
        }

        return image;
        
    }

    public int pieces {
        get { return m_pieces; }
        set { m_pieces = value; }
    }

    public int piecesFound {
        get { return m_piecesFound; }
        set { m_piecesFound = value; }
    }

    public bool flying {
        get { return m_flying; }
        set { m_flying = value; }
    }
}
