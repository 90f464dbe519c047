/*
 * Holds one board cell: a lazily cached ActiveZone from the same GameObject, the item placed on
 * it, and the cells it must neighbor in the active figure.
 */
using System.Collections.Generic;

public class SCell : MonoBehaviourEx {
    private ActiveZone m_selfZone;

    public ActiveZone selfZone {
        get {
            if (m_selfZone == null) {
                m_selfZone = gameObject.GetComponent<ActiveZone>();
            }
            return m_selfZone;
        }
    }
    public SItem currentItem;
    public List<SCell> closeinCells = new List<SCell>();
}
