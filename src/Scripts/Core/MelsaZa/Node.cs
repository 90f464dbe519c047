/*
 * Scene node component that links to other nodes through serialized arrays of previous and next
 * nodes. Its position is read and written either locally or in world space, depending on a flag
 * fixed at creation. CreateNode sets that flag, calls Init so both arrays start out holding only
 * the node itself, and then places the node. The implicit Vector3 conversion follows the same
 * flag, while the Vector2 conversion always uses world x and y.
 */
using UnityEngine;

namespace MelsaZa
{
    public class Node : GameElement
    {
        [SerializeField]
        private Node[] m_jointPrev;
        [SerializeField]
        private Node[] m_jointNext;

        public Node[] prev { get { return m_jointPrev; } }
        public Node[] next { get { return m_jointNext; } }

        public Vector3 position
        {
            get
            {
                // m_islocal, which CreateNode sets, picks localPosition over the world position.
                if (lockal)
                    return transform.localPosition;
                return transform.position;
            }
            set
            {
                if (lockal)
                    transform.localPosition = value;
                else
                    transform.position = value;
            }
        }
		
		public void Start()
		{
	
		}
       

        public Vector3 globalPos { get { return transform.position; } set { transform.position = value; } }
        public Vector3 lockalPos { get { return transform.localPosition; } set { transform.localPosition = value; } }

        /// <summary>
        /// Overwrites both link arrays with a one-element array pointing back at this node, so a
        /// fresh node is its own neighbour until the arrays are replaced.
        /// </summary>
        public void Init()
        {
            m_jointNext = new Node[1];
            m_jointNext[0] = this;

            m_jointPrev = new Node[1];
            m_jointPrev[0] = this;
        }

        public enum Type
        {
            main,
            nodal,
            sub,
        }

        protected bool m_isinvalid = false;
        public bool invalid { get {return m_isinvalid;}}

        protected bool m_islocal = false;
        public bool lockal { get { return m_islocal; } }
        public Node.Type nodal;
        public Color m_handleColor = Color.white;

        public static Node CreateNode(Vector3 tPos, bool tIsLocalPos = false)
        {
            GameObject go = new GameObject("Node");
            go.AddComponent<Node>();
            Node n = go.GetComponent<Node>();
            n.m_islocal = tIsLocalPos;
            n.Init();
            // tIsLocalPos chooses whether tPos is applied as the local or the world position,
            // matching the flag stored above.
            if (tIsLocalPos)
                n.transform.localPosition = tPos;
            else
                n.transform.position = tPos;
            
            return n;
        }

        public bool IsOnPosition(Vector3 tPos)
        {
            // An exact float comparison of world x and y; z is ignored.
            return tPos.x == transform.position.x && tPos.y == transform.position.y;
        }

        public void OnDrawGizmos()
        {
            Gizmos.color = m_handleColor;
            // Draws a 10-unit cube at the node's position, local or world according to the flag.
            Gizmos.DrawCube(position, Vector3.one * 10);
        }

        public int NextConteinsNode(Node tNode)
        {
            // Returns the index of tNode in next, or -1 when it is absent or the array is empty or
            // null; PrevConteinsNode does the same for prev.
            if (next != null && next.Length > 0)
            {
                for (int i = 0; i < next.Length; i++)
                {
                    if (next[i] == tNode)
                        return i;
                }
            }
            return -1;
        }

        public int PrevConteinsNode(Node tNode)
        {
            if (prev != null && prev.Length > 0)
            {
                for (int i = 0; i < prev.Length; i++)
                {
                    if (prev[i] == tNode)
                        return i;
                }
            }
            return -1;
        }

        public static implicit operator Vector3(Node node)
        {
            if (node.lockal)
                return node.transform.localPosition;
            else
                return node.transform.position;
        }

        public static implicit operator Vector2(Node node)
        {
            return new Vector2(node.transform.position.x, node.transform.position.y);
        }
    }
}
