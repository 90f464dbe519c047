/*
 * Holds a list of Vector3 points for one path, drawn in the editor as 10-unit white cubes joined
 * by lines. AddRengeToPathFolower appends these points to a ChangePath follower and asks it to
 * resample as an open curve at granularity 16.
 */
using UnityEngine;
using System.Collections.Generic;

public class TD_Path : MonoBehaviourEx {
    public int[] m_canGoToPathAfterAnd;
    [SerializeField]
    private int m_index;
    [SerializeField]
    private ChangePath m_path_folower;
    public List<Vector3> path;

    [SerializeField]
    private Color m_ConnetionLinesColor = Color.blue;

    public void AddRengeToPathFolower() {
        // Appends rather than replaces, so each call adds this path's points to the follower
        // again.
        m_path_folower.mBasePoints.AddRange(path);
        m_path_folower.Curvize(16.0f, false);
    }

    public Vector3 this[int i] {
        get {return path[i];}
        set {path[i] = value;}
    }

    public int index { get { return m_index; } }
    public int length { get { return path.Count; } }

    public void Awake() {
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.white;

        foreach (Vector3 vec in (this.path))
        {
            Gizmos.DrawCube(vec, Vector3.one * 10);
        }

        Gizmos.color = m_ConnetionLinesColor;
        if (path.Count >= 2) {
            for ( int i = 0; i < (path.Count - 1); i++ )
            {
                Gizmos.DrawLine(path[i], path[i + 1]);
            }
        }
    }
}
