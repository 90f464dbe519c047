/*
 * Game object for one puzzle piece. It keeps the Cell it sits in, its colour and type, a grid row
 * and column, a win position, and click and enable flags. Its highlight sprite is hidden in Awake
 * and shown by EnableElement. DisableElement hides it again only while IsEnable is false, so a
 * piece with IsEnable set stays lit.
 */
using UnityEngine;
public class Item : GameContainer
{
    private Cell m_cell;
    [SerializeField]
    private Sprite m_enableElement;
    [SerializeField]
    private Sprite m_disableElement;
    [SerializeField]
    private enColor m_itemColor = enColor.None;
    [SerializeField]
    private enType m_itemType = enType.None;
    private bool m_isEnable;
    [SerializeField]
    private int m_rov = -1;
    [SerializeField]
    private int m_colum = -1;
    private Vector2 m_winPos = Vector2.zero;
    private bool m_isClick = true;

    public Vector2 WinPos
    {
        get { return m_winPos; }
        set { m_winPos = value; }
    }
    public Cell Cell
    {
        get
        {
            return m_cell;
        }
        set
        {
            m_cell = value;
        }
    }
   

    public enColor ItemColor
    {
        get 
        {
            return m_itemColor;
        }
        set 
        {
            m_itemColor = value;
        }
    }
    public enType ItemType
    {
        get
        {
            return m_itemType;
        }
        set
        {
            m_itemType = value;
        }
    }
    /// <summary>
    /// Element reads and replaces the disabled sprite, not the highlight sprite.
    /// </summary>
    public Sprite Element
    {
        get 
        {
            return m_disableElement;
        }
        set
        {
            m_disableElement = value;
        }
    }
    public bool IsClick
    {
        get
        {
            return m_isClick;
        }
        set
        {
            m_isClick = value;
        }
    }
    public bool IsEnable
    {
        get
        {
            return m_isEnable;
        }
        set
        {
            m_isEnable = value;
        }
    }
    public override void Awake()
    {
        base.Awake();
        // Base Awake runs first, and the highlight then stays hidden until EnableElement is
        // called.
        m_enableElement.Hide();
    }
    public void EnableElement()
    {
        m_enableElement.Show();
    }
    public void DisableElement()
    {
        if (m_isEnable == false)
        {
            m_enableElement.Hide();
        }
    }
    public int Rov
    {
        get { return m_rov; }
        set { m_rov = value; }
    }
    public int Colum
    {
        get { return m_colum; }
        set { m_colum = value; }
    }
}
