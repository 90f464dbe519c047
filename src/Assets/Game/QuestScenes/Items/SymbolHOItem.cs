/*
 * Tracks one hidden-object item that is assembled from sprite pieces: which piece IDs have been
 * found, whether all of them have been found, and whether the finished item has been used. Found
 * IDs and the used flag are saved in GameState under keys built from the item name. The
 * constructor rebuilds the found list from the saved underscore-joined string, and FindPiece
 * extends both that string and the list. Icons are looked up by a path built from the name, with a
 * shared dummy icon used when a texture is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SymbolHOItem
{
    public SymbolHOItem(string name, List<Sprite> pieces, MouseResponder zoneUse, Action<bool, int> onUseFinish)
    {
        m_name = name;
        m_pieces = pieces;
        m_zoneUse = zoneUse;
        m_onUseFinish = onUseFinish;
        m_foundPiecesID = new List<int>();

        // The saved value is piece IDs joined by '_', for example "1_3", which gives [1, 3]; an
        // empty string means no pieces have been found yet.
        string idList = GameState.Get(name + @"_ho_item_pieces_id", string.Empty).ToString();
        if (idList.Length > 0)
        {
            string[] IDSplit = idList.Split('_');
            foreach (string id in IDSplit)
            {
                // int.Parse throws if any token is not a plain integer.
                m_foundPiecesID.Add(int.Parse(id));
            }
        }

        // Restored progress can make the item ready to use straight away.
        CheckReadyToUse();
    }

    private string m_name = string.Empty;
    public string name
    {
        get { return m_name; }
        set { m_name = value; }
    }

    private List<Sprite> m_pieces;
    public List<Sprite> pieces
    {
        get { return m_pieces; }
        set { m_pieces = value; }
    }

    private MouseResponder m_zoneUse;
    public MouseResponder zoneUse
    {
        get { return m_zoneUse; }
        set { m_zoneUse = value; }
    }

    private Action<bool, int> m_onUseFinish;
    public Action<bool, int> onUseFinish
    {
        get { return m_onUseFinish; }
        set { m_onUseFinish = value; }
    }

    /// <summary>
    /// Null until the first read, which loads the value from GameState once; the setter updates
    /// both the cache and the saved value.
    /// </summary>
    private bool? m_alreadyUsed;
    public bool alreadyUsed
    {
        get
        {
            if (!m_alreadyUsed.HasValue)
                m_alreadyUsed = (bool)GameState.Get(name + @"_already_used_ho_item", false);

            return m_alreadyUsed.Value;
        }
        set
        {
            m_alreadyUsed = value;
            GameState.Set(name + @"_already_used_ho_item", value);
        }
    }

    private List<int> m_foundPiecesID;
    public List<int> foundPiecesID
    {
        get { return m_foundPiecesID; }
    }

    private bool m_readyToUse;
    public bool readyToUse
    {
        get { return m_readyToUse; }
    }

    private bool m_isFlying;
    public bool isFlying
    {
        get { return m_isFlying; }
        set { m_isFlying = value; }
    }

    public void FindPiece(int pieceID)
    {
        // A duplicate ID only logs, so the saved string never holds an ID twice.
        if (!m_foundPiecesID.Contains(pieceID))
        {
            string idList = GameState.Get(m_name + @"_ho_item_pieces_id", string.Empty).ToString();
            // Appends with a separator only when the string is not empty: "" with 2 gives "2",
            // then "2" with 3 gives "2_3".
            idList = idList + (idList.Length > 0 ? @"_" : string.Empty) + pieceID;
            GameState.Set(m_name + @"_ho_item_pieces_id", idList);
            m_foundPiecesID.Add(pieceID);

            CheckReadyToUse();
        }
        else
        {
            Debug.Log(m_name + @"_p" + pieceID + @" already found");
        }
    }

    private void CheckReadyToUse()
    {
        // Only the counts are compared, not which IDs were found. The flag is only ever set to
        // true and is never reset.
        if (m_foundPiecesID.Count == m_pieces.Count)
        {
            m_readyToUse = true;
        }
    }

    private string iconPath
    {
        // The folder is the part of the name before the first '_': "key_gold" gives
        // "ho_items/key/key_gold".
        get { return @"ho_items/" + m_name.Split('_')[0] + @"/" + m_name; }
    }

    private Texture GetIcon(string path)
    {
        Texture icon = WebPTexturesCache.GetTextureEx(path);
        if (ReferenceEquals(icon, null))
        {
            icon = Resources.Load(@"zaldano_shared_res/tools/dummy_item_icon") as Texture;
        }
        return icon;
    }

    public Texture GetReadyIcon()
    {
        return GetIcon(iconPath + @"_ready");
    }

    public Texture GetEmptyIcon()
    {
        return GetIcon(iconPath);
    }

    /// <summary>
    /// Piece icons add "_p" and the 1-based piece ID, for example "..._p2".
    /// </summary>
    public Texture GetPieceIcon(int pieceID)
    {
        return GetIcon(iconPath + @"_p" + pieceID);
    }
}
