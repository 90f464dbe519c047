/*
 * Places this object halfway between two GameObjects and turns it about z to lie along the line
 * between them. When stretchable, it also scales one axis so the sprite spans their distance.
 * DoUpdate runs this every update unless manualUpdate is set, and AddSpring or SetEdges supply the
 * two end objects.
 */
using System;
using UnityEngine;

public class Spring : GameElement {
    [SerializeField]
    private GameObject m_point1;

    [SerializeField]
    private GameObject m_point2;

    [SerializeField]
    private Boolean m_stretchable;

    [SerializeField]
    private Boolean m_isHorizontal = true;

    public Sprite selfSprite { get { return GetComponent<Sprite>(); } }

    public bool isStretchable {
        get {
            return m_stretchable;
        }
        set {
            // The flag can change only while a Sprite component is present, and Start forces it
            // off when there is none.
            if (selfSprite != null)
                m_stretchable = value;
        }
    }

    public void Start() {
        manualUpdate = false;
        if (selfSprite == null)
            m_stretchable = false;
    }

    public void UpdateSpring() {
        if (m_point1 == null || m_point2 == null)
            return;
        // Passing half the distance gives the midpoint. For ends (0,0) and (10,0),
        // CalculateContainedPoint turns distance 5 into 10-5=5 at angle 0, which returns (5,0).
        Vector2 tCenterOnSpring = MelsaZa.MG_Tool_Functions.CalculateContainedPoint(m_point1.transform.position, m_point2.transform.position, ((Vector2)m_point1.transform.position - (Vector2)(m_point2.transform.position)).magnitude / 2);
        Vector2 tLength = (Vector2)m_point2.transform.position - (Vector2)m_point1.transform.position;
        // Vector2.Angle is unsigned, from 0 to 180. With point1 at (0,10) and point2 at (10,0) it
        // gives 45, and because point1 is higher the result becomes -45. A vertical spring adds 90
        // before that sign flip.
        float angle = Vector2.Angle(tLength, Vector2.right);
        if (m_isHorizontal == false)
            angle += 90;
        if (m_point1.transform.position.y > m_point2.transform.position.y)
            angle = -angle;

        if (m_stretchable) {
            Vector3 scale = new Vector3(1, 1, 1);
            // Scale along the chosen axis is distance over sprite size, so distance 200 with width
            // 100 gives 2. The other axes reset to 1.
            if (m_isHorizontal)
                scale.x = ((Vector2)m_point1.transform.position - (Vector2)m_point2.transform.position).magnitude / (selfSprite.width);
            else
                scale.y = ((Vector2)m_point1.transform.position - (Vector2)m_point2.transform.position).magnitude / (selfSprite.height);
            transform.localScale = scale;
        }

        transform.eulerAngles = new Vector3(0, 0, angle);
        transform.position = new Vector3(tCenterOnSpring.x, tCenterOnSpring.y, transform.position.z);
    }

    public override void DoUpdate(float timeDelta) {
        base.DoUpdate(timeDelta);
        if (!manualUpdate)
            UpdateSpring();
    }

    public static Spring AddSpring(GameObject tGoAditingSpring, GameObject tPoint1, GameObject tPoint2, Boolean tIsHorizontal = true) {
        Spring tSpring = tGoAditingSpring.AddComponent<Spring>();
        tSpring.SetEdges(tPoint1, tPoint2);
        return tSpring;
    }

    public void SetEdges(GameObject tPoint1, GameObject tPoint2) {
        m_point1 = tPoint1;
        m_point2 = tPoint2;
    }

    public void ResetEdges() {
        m_point1 = null;
        m_point2 = null;
    }
}
