/*
 * Holds one item for the panel's strip and keeps a child icon that matches the item's state.
 * Setting a different item destroys the old icon and builds a new one, parented to the slot, on
 * the slot's layer and with its mesh collider removed.
 */
using UnityEngine;

public class SymbolHOSlot : Sprite
{
	private SymbolHOItem m_item;
	private Sprite m_itemIcon;

	public SymbolHOItem item
	{
		get { return m_item; }
		set
		{
			// Assigning the same item does nothing; otherwise the old icon is destroyed before the
			// new item is stored.
			if(m_item != value)
            {
				if(m_itemIcon != null)
                {
					Destroy(m_itemIcon.gameObject);
					m_itemIcon = null;
				}

				m_item = value;

				if(m_item != null)
                {
					CreateItemIcon(m_item);
				}
            }
		}
	}
	public Sprite itemIcon { get { return m_itemIcon; } }

	private void CreateItemIcon(SymbolHOItem item)
	{
		if(item.foundPiecesID.Count > 0)
        {
			// For a partly found item there is one sprite per found piece, stacked with z =
			// -pieceID so higher IDs sit in front; m_itemIcon ends up holding the last sprite
			// created.
			if (!item.readyToUse)
			{
				foreach (var pieceID in item.foundPiecesID)
				{
					m_itemIcon = Sprite.Create("piece_" + pieceID, null, item.GetPieceIcon(pieceID), new Vector2(136, 116));
					m_itemIcon.m_omitColliderAutoCreation = true;
					Destroy(m_itemIcon.GetComponent<MeshCollider>());

					m_itemIcon.transform.parent = transform;
					m_itemIcon.gameObject.layer = gameObject.layer;
					m_itemIcon.transform.localPosition = new Vector3(0, 0, -1 * pieceID);
				}
			}
			else
			{
				// A ready item uses the shiny shader and gets a highlight.
				m_itemIcon = Sprite.Create("item_" + item.name, Shader.Find("evnodor/Sprites/NormalShiny"), item.GetReadyIcon(), new Vector2(136, 116));
				m_itemIcon.m_omitColliderAutoCreation = true;
				Destroy(m_itemIcon.GetComponent<MeshCollider>());

				m_itemIcon.transform.parent = transform;
				m_itemIcon.gameObject.layer = gameObject.layer;
				m_itemIcon.transform.localPosition = new Vector3(0, 0, -1);

				HighlightIcon(m_itemIcon);
			}
		}
		else
        {
			m_itemIcon = Sprite.Create("item_" + item.name, null, item.GetEmptyIcon(), new Vector2(136, 116));
			m_itemIcon.m_omitColliderAutoCreation = true;
			Destroy(m_itemIcon.GetComponent<MeshCollider>());

			m_itemIcon.transform.parent = transform;
			m_itemIcon.gameObject.layer = gameObject.layer;
			m_itemIcon.transform.localPosition = new Vector3(0, 0, -1);
		}
	}
	private void HighlightIcon(Sprite icon)
    {
		// The GameState flag keyed by the icon name means the 0.5 s glow up and back and the sound
		// happen only the first time that icon is shown.
		if (!GameState.Has("ho_panel_highlight_" + icon.name))
		{
			GameState.Set("ho_panel_highlight_" + icon.name, true);

			var illuminateTo = Actions.IlluminateTo.Create(0.5f, 1.0f);
			var illuminateFrom = Actions.IlluminateTo.Create(0.5f, 0.0f);
			icon.RunAction(Actions.Sequence.Create(illuminateTo, illuminateFrom));

			AudioSystem.PlaySound("common/tool_found");
		}
	}
}
