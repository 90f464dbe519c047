/*
 * Represents one cell of a grid field as a GameObject with a BoxCollider, and the collider's size
 * is the cell's size. Create builds the object, names it after its grid position and stores that
 * position. Field_component.GenerateMap calls Create for each cell, and ReInit later reads each
 * cell's type and cellPos back. A nonzero type marks the cell, and the editor draws such a cell as
 * a red cube.
 */
using MelsaZa;
using UnityEngine;

public class Cells_mg : MonoBehaviourEx
{
    [SerializeField]
    private int m_type = 0;

    public Vector3 size
    {
        get
        {
            return GetComponent<BoxCollider>().size;
        }
        set
        {
            GetComponent<BoxCollider>().size = value;
        }
    }

    public int type
    {
        get
        {
            return m_type;
        }
        set
        {
            m_type = value;
        }
    }

    [SerializeField]
    private Vector2 m_cellPos = new Vector2(-1, -1);
    public Point cellPos
    {
        get {
            return new Point((int)m_cellPos.x, (int)m_cellPos.y);
        }
    }

    public static Cells_mg Create(int x, int y)
    {
        GameObject go = new GameObject("Cell[" + x + ":" + y + "]");
        go.AddComponent<Cells_mg>();
        go.AddComponent<BoxCollider>();

        Cells_mg cell = go.GetComponent<Cells_mg>();
        cell.m_cellPos = new Vector2(x, y);
        return cell;
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(new Vector3(transform.position.x + size.x / 2, transform.position.y + size.y / 2, transform.position.z), new Vector3(transform.position.x + size.x / 2, transform.position.y - size.y / 2, transform.position.z));
        Gizmos.DrawLine(new Vector3(transform.position.x + size.x / 2, transform.position.y + size.y / 2, transform.position.z), new Vector3(transform.position.x - size.x / 2, transform.position.y + size.y / 2, transform.position.z));

        Gizmos.DrawLine(new Vector3(transform.position.x - size.x / 2, transform.position.y - size.y / 2, transform.position.z), new Vector3(transform.position.x + size.x / 2, transform.position.y - size.y / 2, transform.position.z));
        Gizmos.DrawLine(new Vector3(transform.position.x - size.x / 2, transform.position.y - size.y / 2, transform.position.z), new Vector3(transform.position.x - size.x / 2, transform.position.y + size.y / 2, transform.position.z));
        if (type != 0)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawCube(transform.position, size);
        }
    }

    public bool Cast(Vector2 mousePos)
    {
        return MG_Tool_Functions.MeshCast(gameObject, mousePos);
    }
}
