/*
 * Keeps ordered point lists and draws them as editor gizmos. Path holds Node objects and draws
 * lines along their prev or next links, and PathVector3 holds plain Vector3 points joined in list
 * order. PathCurve also keeps control points and resamples them through NaturalCubicSpline into a
 * separate, denser list, and that list is what it draws in a second color and what its indexer
 * returns. Add appends to the list that Init creates. In PathCurve, Add and the IsCurve, IsClosed
 * and Granularity setters rebuild the sampled list through Curvize.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelsaZa
{
    /// <summary>
    /// path is the list of input points and path_curve is the list used as the drawn curve.
    /// PathVector3 returns the same list for both, while PathCurve keeps them apart.
    /// </summary>
    public interface IPath<T> {
        List<T> path		{ get; set; }
        List<T> path_curve 	{ get; set; }

        void Init();
        void Clear();
        void Add(T tNew);

        void OnDrawGizmos();
        T this[int pos] { get; set; }
    }

    public class Path : GameElement
    {
        [SerializeField]
		private List<Node> m_path;

        public List<Node> path
        {
            get {return m_path;}
            set {m_path = value;}
        }

        /// <summary>
        /// An alias of path, so reading or setting it works on the same node list.
        /// </summary>
        public List<Node> path_curve
        {
            get {return path;}
            set {path = value;}
        }

        [SerializeField]
        private Color m_ConnetionLinesColor = Color.blue;

        public override void Awake()
        {
            base.Awake();
        }

        public void Init() {
            m_path = new List<Node> ();
        }

        public void Clear() {
            // Walks from the last index down to 0, destroying each node's GameObject at once, and
            // only then empties the list.
            for (int i = (path.Count - 1); i >= 0; i--)
            {
                GameObject.DestroyImmediate(path[i].gameObject);
            }
            path.Clear();
        }

        public void Add(Node tNewNode) {
            m_path.Add(tNewNode);
            tNewNode.transform.localScale = Vector3.one;
            // Appends the new count to the node's name, so the third node added and named Node
            // becomes Node3.
            tNewNode.name += m_path.Count;
        }

        public void OnDrawGizmos()
        {
            Gizmos.color = m_ConnetionLinesColor;
			
			if (path.Count >= 2)
			{
				// Visits every node except the last one.
				for ( int i = 0; i < (path.Count - 1); i++ )
			{
				// A node with a non-null prev draws lines to its predecessors and skips next. Only
				// a node whose prev is null draws lines to its next nodes.
				if ( path[i] != null && path[i].prev != null )
				{
					foreach (Node tCurrentNode in path[i].prev)
					{
						if ( tCurrentNode != null )
						{
							Gizmos.DrawLine(path[i], tCurrentNode);
						}
					}
				}
				else
				{
					if ( path[i] != null && path[i].next != null )
					{
						foreach (Node tCurrentNode in path[i].next)
						{
							if ( tCurrentNode != null )
							{
								Gizmos.DrawLine(path[i], tCurrentNode);
							}
						}
					}
				}
			}
			}
        }

        public Node this[int pos]
        {
            get {return m_path[pos];}
        }

        /// <summary>
        /// Returns the first node whose world position equals tVec under Unity's Vector3 equality,
        /// which allows only a tiny difference, or null if no node matches.
        /// </summary>
        public Node FindeByVector(Vector3 tVec) {
            for (int i = 0; i < m_path.Count; i++)
            {
                if (m_path[i].transform.position == tVec)
                    return m_path[i];
            }

            return null;
        }
    }

    public class PathVector3 : GameElement, IPath<Vector3> {
        [SerializeField]
		private List<Vector3> m_path;
        public List<Vector3> path
        {
            get {return m_path;}
            set {m_path = value;}
        }

        public List<Vector3> path_curve
        {
            get {return path;}
            set {path = value;}
        }

        [SerializeField]
        private Color m_ConnetionLinesColor = Color.blue;

        public void Init() {
            m_path = new List<Vector3> ();
        }

        public void Clear() {
            path.Clear();
        }

        public void Add(Vector3 tNew) {
            m_path.Add(tNew);
        }

        public void OnDrawGizmos()
        {
            Gizmos.color = m_ConnetionLinesColor;
            // Draws segment i to i+1, so a list with 0 or 1 points draws nothing.
            for(int i = 0; i < (path.Count - 1); i++) {
                Gizmos.DrawLine(path[i], path[i + 1]);
            }
        }

        public Vector3 this[int pos] {
            get {return m_path[pos];}
            set {m_path[pos] = value;}
        }
    }

    public class PathCurve : GameElement, IPath<Vector3> {
        [SerializeField]
		private List<Vector3> m_path;
        [SerializeField]
        private bool m_isClosed;
        [SerializeField]
        private List<Vector3> m_splinePath;

        public bool mIsCurve;

        [SerializeField]
        private Color m_ConnetionLinesColor = Color.blue;
        [SerializeField]
        private Color m_CurveLines = Color.cyan;

        [SerializeField]
        private float m_granularity = 16;

        /// <summary>
        /// Setting true resamples the control points at the current granularity, and setting false
        /// empties the sampled list.
        /// </summary>
        public bool IsCurve {
            get {
                return mIsCurve;
            }
            set {
                mIsCurve = value;
                if (value == true)
                    Curvize(m_granularity, m_isClosed);
                else
                    m_splinePath.Clear();
            }
        }

        public bool IsClosed {
            get {
                return m_isClosed;
            }
            // Setting true resamples only when IsCurve is on. Setting false empties the sampled
            // list even while IsCurve stays true.
            set {
                m_isClosed = value;
                if (value == true)
                {
                    if (IsCurve)
                        Curvize(m_granularity, m_isClosed);
                }
                else
                    m_splinePath.Clear();
            }
        }

        public float Granularity {
            get {
                return m_granularity;
            }
            set {
                // Values below 1 are ignored, which keeps the sampling step 1/granularity at no
                // more than 1.
                if (value < 1)
                    return;
                m_granularity = value;
                if (IsCurve) {
                    Curvize(m_granularity, m_isClosed);
                }
            }
        }

        public void Curvize(float granularity, bool closed) {
            // With fewer than two control points the sampled list is left as it is.
            if (m_path.Count > 1) {
                m_splinePath = new List<Vector3> ();
                m_splinePath.Clear();
                NaturalCubicSpline.Initialize(m_path, granularity, closed);
                float step = 1 / granularity;
                for (int cubicIndex = 0; cubicIndex < NaturalCubicSpline.CubicCount; cubicIndex++) {
                    float iter = 0f;
                    // Samples each cubic at 0, step, 2*step and so on while iter stays at or below
                    // 1. With granularity 16 the step is 0.0625, giving up to 17 samples per
                    // cubic, and 1.0 is included only if the float sum does not pass it.
                    while (iter <= 1) {
                        m_splinePath.Add(NaturalCubicSpline.Eval(cubicIndex, iter));
                        iter += step;
                    }
                }
            }
        }

        public List<Vector3> path
        {
            get {return m_path;}
            set {m_path = value;}
        }

        public List<Vector3> path_curve
        {
            get {return m_splinePath;}
            set {m_splinePath = value;}
        }

        public void Init() {
            m_path = new List<Vector3> ();
            m_splinePath = new List<Vector3> ();
        }

        public void Clear() {
            // Empties only the control points. The sampled list stays until the next Curvize.
            path.Clear();
        }

        public void Add(Vector3 tNew) {
            m_path.Add(tNew);
            // Resamples on every Add, whether IsCurve is on or not.
            Curvize(m_granularity, m_isClosed);
        }

        public void ReDraw() {
            Curvize(Granularity, IsClosed);
        }

        public void OnDrawGizmos()
        {
            if (m_path.Count > 0) {
                for (int i = 0; i < (m_path.Count - 1); i++)
                {
                    Gizmos.color = m_ConnetionLinesColor;
                    // Each stored point is cast to Vector4 and multiplied by the transform's
                    // localToWorldMatrix before it is drawn.
                    Vector3 l_vec = (Vector3)(transform.localToWorldMatrix * (Vector4)m_path[i]);
                    Vector3 r_vec = (Vector3)(transform.localToWorldMatrix * (Vector4)m_path [i + 1]);
                    Gizmos.DrawLine(l_vec, r_vec);
                }
            }
            // Rebuilds the sampled list when it is null, using the current granularity and closed
            // flag.
            if (m_splinePath == null)
                ReDraw();

            if (m_splinePath.Count > 0) {
                for (int i = 0; i < (m_splinePath.Count - 1); i++) {
                    Gizmos.color = m_CurveLines;
                    Vector3 l_vec = (Vector3)(transform.localToWorldMatrix * (Vector4)m_splinePath[i]);
                    Vector3 r_vec = (Vector3)(transform.localToWorldMatrix * (Vector4)m_splinePath [i + 1]);
                    Gizmos.DrawLine(l_vec, r_vec);
                }
            }
        }

        /// <summary>
        /// Indexes the sampled curve points, not the control points.
        /// </summary>
        public Vector3 this[int pos] {
            get {return m_splinePath[pos];}
            set {m_splinePath[pos] = value;}
        }
    }
}
