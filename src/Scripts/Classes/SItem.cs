/*
 * Holds one draggable piece: a lazily cached Sprite from the same GameObject, the cell it
 * occupies, the items it must neighbor, and the web sprites joining it to them.
 */
using System.Collections.Generic;

public class SItem : MonoBehaviourEx {
    private Sprite m_selfSprite;
    public SCell occupiedCell;
    
    public Sprite selfSprite {
        get {
            if (m_selfSprite == null) {
                m_selfSprite = gameObject.GetComponent<Sprite>();
            }
            return m_selfSprite;
        }
    }
    public List<SItem> closeinItems = new List<SItem>();
    public List<Spring> closeinWebs = new List<Spring>();
}
