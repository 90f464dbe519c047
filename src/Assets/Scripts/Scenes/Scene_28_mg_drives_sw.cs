/*
 * Runs a rotating-disc lock puzzle in which each MgCircle keeps a saved position index. The scene
 * turns a disc one step per click when its neighbouring discs allow it. A disc may turn only while
 * every neighbour in its m_closeinCircles sits at the position whose index equals this disc's
 * index in that neighbour's own list, so neighbour lists must reference each other. After each
 * turn, the scene opens the lock with that disc's index if the disc reached its win position. Once
 * every lock but the last disc's is open, the win sequence slides the lock plane away and loads
 * the next level.
 */
using System.Collections.Generic;
using UnityEngine;
public class MgCircle : MonoBehaviourEx
{
    [SerializeField] private List<float> m_positions;
    [SerializeField] private List<MgCircle> m_closeinCircles;
    [SerializeField] private Sprite m_fishGlow;
    [SerializeField] private int m_winPos = -1;
    private bool m_canTurn;
    /// <summary>
    /// Null until first read, then cached from GameState so later reads skip the lookup.
    /// </summary>
    private int? m_currentPos;
    private Sprite m_selfSprite;
    public Sprite selfSprite
    {
        get
        {
            if (m_selfSprite == null)
            {
                m_selfSprite = this.gameObject.GetComponent<Sprite>();
            }
            return m_selfSprite;
        }
    }
    private int currentPos
    {
        get
        {
            if (m_currentPos == null)
            {
                // Stored as a float under "28_pos_" plus the object name, so objects with the same
                // name share one saved position; a missing key gives index 0.
                m_currentPos = (int) (float) GameState.Get("28_pos_" + this.name, 0.0f);
            }
            return m_currentPos.Value;
        }
        set
        {
            // Writes to GameState only when the index actually changes.
            if (m_currentPos != value)
            {
                m_currentPos = value;
                GameState.Set("28_pos_" + this.name, (float) value);
            }
        }
    }

    private System.Action<MgCircle> m_onTurn;
    public System.Action<MgCircle> onTurn
    {
        get { return m_onTurn; }
        set { m_onTurn = value; }
    }

    private void Start()
    {
        // Restores the saved rotation before input is hooked up; m_positions holds z angles in
        // degrees, indexed by position.
        this.selfSprite.transform.eulerAngles =
            new Vector3(0, 0, m_positions[currentPos]);
        ValidateCheckTurn();
        
        // The fish glow shows on hover only while the disc can turn, but leaving always hides it.
        this.selfSprite.onMouseEnter =
            delegate(MouseResponder m)
            {
                (m as Sprite).renderer.material.SetFloat("_Shininess", 0.8f);
                if (m_canTurn)
                {
                    m_fishGlow.Show();
                }
            };
        
        this.selfSprite.onMouseLeave =
            delegate(MouseResponder m)
            {
                (m as Sprite).renderer.material.SetFloat("_Shininess", 0f);
                m_fishGlow.Hide();
            };

        this.selfSprite.onMouseClick = 
            delegate(MouseResponder a)
            {
                // Clicks do nothing until the scene assigns onTurn, which it skips once the puzzle
                // is solved.
                if (m_canTurn && m_onTurn != null)
                {
                    m_onTurn(this);
                }
            };
    }

    /// <summary>
    /// Example: if this disc is entry 2 in a neighbour's list, that neighbour must be at position
    /// 2; with no neighbours the disc can always turn.
    /// </summary>
    private void ValidateCheckTurn()
    {
        bool b = true;
        for (int i = 0; i < m_closeinCircles.Count; i++)
        {
            if (m_closeinCircles[i].currentPos != 
                m_closeinCircles[i].m_closeinCircles.IndexOf(this))
            {
                b = false;
                break;
            }
        }
        this.selfSprite.cursor = b ? Cursor.Type.Hand : Cursor.Type.Default;
        m_canTurn = b;
    }

    /// <summary>
    /// Advances the position, wrapping from the last index to 0 (with 4 positions, 3 becomes 0),
    /// and returns the new angle; neighbours are re-checked too because their permission depends on
    /// this disc's position.
    /// </summary>
    public float GetNextAngle()
    {
        if (currentPos < m_positions.Count - 1)
        {
            currentPos++;
        }
        else
        {
            currentPos = 0;
        }
        ValidateCheckTurn();
        foreach (MgCircle circle in m_closeinCircles)
        {
            circle.ValidateCheckTurn();
        }
        return m_positions[currentPos];
    }
    
    /// <summary>
    /// With the default m_winPos of -1 this never holds.
    /// </summary>
    public bool InWinPos()
    {
        return currentPos == m_winPos;
    }
}
public class Scene_28_mg_drives_sw : MinigameScene
{
    [SerializeField] private List<CompositionSequence> m_animationLockOpen;
    /// <summary>
    /// Order matters: the disc at index i selects m_animationLockOpen[i] and the "28_lock_open_" +
    /// i flag.
    /// </summary>
    [SerializeField] private List<MgCircle> m_circles;
    [SerializeField] private Sprite m_layerLockPlane;

    #region Unity lifecycle
    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "28_boat_sw";
        foreach (CompositionSequence animation in m_animationLockOpen)
        {
            animation.Stop();
        }
    }

    public override void Start()
    {
        base.Start();
        for (int i = 0; i < m_animationLockOpen.Count; i++)
        {
            // Locks opened in a saved game are rewound instead of played.
            if (GameState.Has("28_lock_open_" + i))
            {
                m_animationLockOpen[i].Rewind(false);
                m_animationLockOpen[i].Rewind(true);
            }
        }
        // Once solved, discs get no onTurn handler, so the puzzle stays inert and IfWin runs
        // again.
        if (!this.CheckWinPos())
        {
            foreach (MgCircle circle in m_circles)
            {
                circle.onTurn = this.OnCircleClick;
            }
        }
        else
        {
            this.IfWin();
        }
    }
    #endregion

    public override void OnSkip()
    {
        m_inputBlocker.Show();
        foreach (CompositionSequence animation in m_animationLockOpen)
        {
            animation.Play();
        }
        // IfWin runs after a fixed delay rather than from lock onFinish callbacks, and no lock
        // flags are set here.
        this.AddTimer(1.133f, delegate(Timer t)
        {
            IfWin();
        });
    }
    
    private void OnCircleClick(MgCircle circle)
    {
        float fromAngle = circle.transform.eulerAngles.z;
        // The saved position changes here, before the turn animation starts.
        float toAngle = circle.GetNextAngle();
        float addAngle = toAngle - fromAngle;
        // Keeps every turn in the negative direction: going from 90 to 180 degrees gives 90, then
        // -270, while going from 180 to 90 stays -90.
        if (fromAngle < toAngle)
        {
            addAngle -= 360.0f;
        }
        Actions.SingleAction circleTurn = Actions.RotateBy.Create(0.5f, addAngle);
        Actions.SingleAction actionTurn = Actions.Sequence.Create(
            Actions.CallFunc.Create(
            delegate ()
            {
                m_inputBlocker.Show();
            }),
            circleTurn,
            Actions.CallFunc.Create(
            delegate ()
            {
                int i = m_circles.IndexOf(circle);
                // The last disc never opens a lock, and each lock opens only once; input stays
                // blocked through the lock animation and is released only if the puzzle is not yet
                // won.
                if (i < m_circles.Count - 1 && circle.InWinPos() 
                    && !GameState.Has("28_lock_open_" + i))
                {
                    GameState.Set("28_lock_open_" + i, true);
                    PlaySound("28_mg/28_mg_lock_open", false);
                    m_animationLockOpen[i].Play();
                    m_animationLockOpen[i].onFinish = delegate(CompositionSequence a)
                    {
                        if (CheckWinPos())
                        {
                            IfWin();
                        }
                        else
                        {
                            m_inputBlocker.Hide();
                        }
                    };
                }
                else
                {
                    m_inputBlocker.Hide();
                }
            }));
        circle.RunAction(actionTurn);
        PlaySound("28_mg/28_mg_disk_turn", false);
    }

    
    private bool CheckWinPos()
    {
        bool b = true;
        // Only the first Count-1 discs own locks, so with zero or one disc this returns true.
        for (int i = 0; i < m_circles.Count - 1; i++)
        {
            if (!GameState.Has("28_lock_open_" + i))
            {
                b = false;
                break;
            }
        }
        return b;
    }
    
    private void IfWin()
    {
        // On the first win the plane animates down and then the level loads; on later visits the
        // plane snaps into place and the level loads at once.
        if (!GameState.Has(this.name + "_complete"))
        {
            GameState.Set(this.name + "_complete", true);
            m_inputBlocker.Show();
            Vector3 v = m_layerLockPlane.transform.localPosition;
            v.y = -550;
            Actions.SingleAction actionMove = Actions.LocalMoveTo.Create(1f, v);
            Actions.SingleAction actionSequence = Actions.Sequence.Create(
                actionMove,
                Actions.CallFunc.Create(delegate
                {
                    App.LoadLevel("29_trap_hammers_intro");
                }));
            m_layerLockPlane.RunAction(actionSequence);
            PlaySound("28_mg/28_mg_resolve", false);
        }
        else
        {
            m_layerLockPlane.y = -550;
            App.LoadLevel("29_trap_hammers_intro");
        }
    }
}
