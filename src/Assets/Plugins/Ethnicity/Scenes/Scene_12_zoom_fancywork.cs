/*
 * Runs an embroidery minigame in a tall zoom. Each of three needles is dragged onto one of four
 * embroidery zones. Every zone maps to a list of stitch sprites indexed by needle, and dropping
 * needle c inside zone i makes that sprite fully opaque once and records it under
 * 12_embroidery_show_i_c. It also increments 12_embroidery_count_c, and the game is won once each
 * needle's count reaches its required value. A win or a skip reveals the pennant, and taking the
 * pennant disables the zoom.
 */
#region Using Directives

using UnityEngine;
using System.Collections.Generic;

#endregion

public class Scene_12_zoom_fancywork : ZoomSceneTall
{
    #region Constants

    /// <summary>
    /// Required drops per needle, in the order used by m_embroideryCount: needle 0 needs 1, needle
    /// 1 needs 3, needle 2 needs 4.
    /// </summary>
    private const int c_embroidery_blue_count = 1, c_embroidery_white_count = 3, c_embroidery_yellow_count = 4;

    #endregion

    #region Serialize Fields

    [SerializeField]
    private ActiveZone          m_zoneTakePennant;

    [SerializeField]
    private Sprite              m_layerPennant;

    [SerializeField]
    private List<ActiveZone>    m_zoneEmbroidery;

    [SerializeField]
    private List<ActiveZone>    m_zoneTakeNeedle;

    /// <summary>
    /// Each list is indexed by needle index; a null entry in an embroidery list means that needle
    /// has no stitch on that zone.
    /// </summary>
    [SerializeField]
    private List<Sprite>        m_layerEmbroideryDown, m_layerEmbroideryUp,
                                m_layerEmbroideryRight, m_layerEmbroideryLeft,
                                m_layerNeedleDown,
                                m_layerNeedleUp;
    #endregion

    #region Non-Serialize Fields

    /// <summary>
    /// Keys are the first four embroidery zones, each paired with its direction's sprite list, and
    /// it is built in StartInit.
    /// </summary>
    private Dictionary<ActiveZone, List<Sprite>> m_embroidery;

    private List<int> m_embroideryCount;

    /// <summary>
    /// The single zone currently showing a half-opacity preview, or null when none is.
    /// </summary>
    private ActiveZone m_zoneOver;

    /// <summary>
    /// Index of the needle being dragged; -1 means no drag, and every handler that indexes sprite
    /// lists checks this first.
    /// </summary>
    private int m_colorIndex = -1;
    #endregion

    #region Unity Methods 

    public override void Awake()
    {
        base.Awake();

        AddMiniQuest();
        
        m_zoneTakePennant.Hide();
        
        foreach (ActiveZone z in m_zoneEmbroidery)
        {
            ShowTipOnClick(z, "12_tip_embroidery");
        }

        foreach(var embroideryUp in m_layerNeedleUp)
        {
            embroideryUp.Hide();
        }
         
    }

    public override void Start()
    {

        base.Start();

        // StartInit must come first: StartGame's CheckWin reads m_embroideryCount, and the drag
        // handlers read m_embroidery.
        StartInit();
        StartGame(); 
        
        AddFindToolTask("12_pennant", m_layerPennant.gameObject, m_zoneTakePennant, (task) =>
        {
            if (!task.complete)
            {
                GameState.Set("12_take_pennant", true);

                // Both branches disable the zoom once the pennant is taken.
                Disable();
            }
            else
            {
                Disable();
            }
        });
    }

    public override void OnSkip()
    {
        for (int i = 0; i < m_zoneEmbroidery.Count; i++)
        {
            var zone = m_zoneEmbroidery[i];
            for (int j = 0; j < m_embroidery[zone].Count; j++)
            {
                if (m_embroidery[zone][j] != null && !GameState.Has("12_embroidery_show_" + i + "_" + j))
                {
                    GameState.Set("12_embroidery_show_" + i + "_" + j, true);
                    m_embroidery[zone][j].opacity = 1f;
                }
            }
        }
        for(int i = 0; i < m_zoneTakeNeedle.Count; i++)
        {
            // Each count is set straight to its required value, so the CheckWin condition is met
            // for every needle.
            GameState.Set("12_embroidery_count_" + i, (float)m_embroideryCount[i]);
            m_zoneTakeNeedle[i].Hide();
        }
        IfWin();
    }
    #endregion

    private void StartInit()
    {
        // Fixed mapping: zone 0 is up, zone 1 down, zone 2 left, zone 3 right; the scene needs at
        // least four embroidery zones.
        m_embroidery = new Dictionary<ActiveZone, List<Sprite>>()
        {
            { m_zoneEmbroidery[0], m_layerEmbroideryUp },
            { m_zoneEmbroidery[1], m_layerEmbroideryDown },
            { m_zoneEmbroidery[2], m_layerEmbroideryLeft },
            { m_zoneEmbroidery[3], m_layerEmbroideryRight }
        };
        m_embroideryCount = new List<int>()
        {
            c_embroidery_blue_count, c_embroidery_white_count, c_embroidery_yellow_count
        };
        for (int i = 0; i < m_zoneEmbroidery.Count; i++)
        {
            var zone = m_zoneEmbroidery[i];
            for (int j = 0; j < m_embroidery[zone].Count; j++)
            {
                if (m_embroidery[zone][j] != null && !GameState.Has("12_embroidery_show_" + i + "_" + j))
                {
                    // Unplaced stitches are made invisible by opacity rather than hidden, so the
                    // preview and commit steps can fade them in.
                    m_embroidery[zone][j].opacity = 0f;
                }
            }
        }
        
    }
    
    private void StartGame()
    {
        isMinigameZoom = true;
        
        // If saved counts already meet the target, no drag handlers are attached and the win state
        // is shown at once.
        if(!CheckWin())
        {
            foreach(var needle in m_zoneTakeNeedle)
            {
                needle.cursor = Cursor.Type.HandAnimated;
                needle.onMouseDown =  m =>
                {
                    m_colorIndex = m_zoneTakeNeedle.IndexOf(m as ActiveZone);
                    m_layerNeedleDown[m_colorIndex].Hide();
                    m_layerNeedleUp[m_colorIndex].Show();
                    TrackMouse(
                        v1 =>
                        {
                            // The raised needle follows the clamped position, while the hover
                            // preview uses the raw mouse position.
                            m_layerNeedleUp[m_colorIndex].pos = CheckMoveOut(v1);
                            UpdateZoneEmbroidery(v1);
                        },
                        v2 =>
                        {
                            // Order matters: the drop is committed at opacity 1 first, so
                            // CheckZoneEmbroidery's opacity != 1 test then clears only an
                            // uncommitted preview. Both calls run before m_colorIndex is reset,
                            // because each one indexes sprite lists with it.
                            CheckTargetPos(CheckMoveOut(v2));
                            CheckZoneEmbroidery(v2);
                            m_layerNeedleUp[m_colorIndex].Hide();
                            m_layerNeedleDown[m_colorIndex].Show();
                            m_colorIndex = -1;
                            if (CheckWin())
                                IfWin();
                        }
                    );
                };
            }
        }
        else 
        {
            IfWin();
        }        
    }

    private void UpdateZoneEmbroidery(Vector2 mp)
    {        
        if (m_colorIndex != -1)
        {
            // At most one zone previews at a time: a new zone is looked for only while none is
            // active, and the first zone holding an unplaced stitch for this needle is taken.
            if (m_zoneOver == null)
            {
                int i;
                for (i = 0; i < m_zoneEmbroidery.Count; i++)
                {
                    var zone = m_zoneEmbroidery[i];
                    if (zone.collider.bounds.Contains(new Vector3(mp.x, mp.y, zone.transform.position.z)))
                    {
                        var embroidery = m_embroidery[zone][m_colorIndex];
                        if (embroidery != null && embroidery.opacity != 1f)
                        {
                            embroidery.opacity = 0.5f;
                            m_zoneOver = zone;
                            break; //"m_zoneOver = null" will be executed at CheckZoneEmbroidery.
                        }
                    }
                }
            }
            else if (!m_zoneOver.collider.bounds.Contains(
                        new Vector3(mp.x, mp.y, m_zoneOver.transform.position.z)))
            {
                // On leaving the previewed zone, the preview fades back to 0. If that stitch is
                // already placed, m_zoneOver stays set until the drop.
                var embroidery = m_embroidery[m_zoneOver][m_colorIndex];
                if (embroidery != null && embroidery.opacity != 1f)
                {
                    embroidery.opacity = 0f;
                    m_zoneOver = null;
                }
            }
        }
    }
    
    private void CheckZoneEmbroidery(Vector2 mp)
    {    
        if (m_colorIndex != -1 && m_zoneOver != null)
        {
            var embroidery = m_embroidery[m_zoneOver][m_colorIndex];
            if (embroidery != null && embroidery.opacity != 1f)
            {
                embroidery.opacity = 0f;
            }
        }
        m_zoneOver = null;
    }
    
    private void OnZoneEmbroideryEnter(MouseResponder m)
    {
        if(m_colorIndex != -1)
        {
            var embroidery = m_embroidery[m as ActiveZone][m_colorIndex];
            if (embroidery != null && embroidery.opacity != 1f)
            {
                embroidery.opacity = 0.5f;
            }
        }
    }

    private void OnZoneEmbroideryLeave(MouseResponder m)
    {
        if (m_colorIndex != -1)
        {
            var embroidery = m_embroidery[m as ActiveZone][m_colorIndex];
            if (embroidery != null && embroidery.opacity != 1f)
            {
                embroidery.opacity = 0f;
            }
        }
    }
    
    /// <summary>
    /// Bounds are tested with strict inequalities, so a drop exactly on an edge misses. Only the
    /// first matching zone whose stitch for this needle is unset is filled, and each zone and
    /// needle pair counts at most once because of its show flag.
    /// </summary>
    private void CheckTargetPos(Vector2 pos)
    {
        for (int i = 0; i < m_zoneEmbroidery.Count; i++)
        {
            var zone = m_zoneEmbroidery[i];
            if (pos.x > zone.collider.bounds.min.x && pos.x < zone.collider.bounds.max.x
                && pos.y > zone.collider.bounds.min.y && pos.y < zone.collider.bounds.max.y
                && m_embroidery[zone][m_colorIndex] != null
                && !GameState.Has("12_embroidery_show_" + i + "_" + m_colorIndex))
            {
                    m_embroidery[zone][m_colorIndex].opacity = 1f;
                    GameState.Set("12_embroidery_show_" + i + "_" + m_colorIndex, true);
                    IncEmbroideryCount("12_embroidery_count_" + m_colorIndex);
                    break;
            }
        }
    }

    private int GetEmbroideryCount(string state)
    {
        // Counts are stored in GameState as floats and truncated back to int; an unset count reads
        // as 0.
        return (int)((float)GameState.Get(state, 0f));
    }

    private void IncEmbroideryCount(string state)
    {
        int count = GetEmbroideryCount(state);
        count++;
        GameState.Set(state, (float)count);
    }

    /// <summary>
    /// Every needle is checked, and any needle that has reached its target is hidden. For example,
    /// counts {1, 2, 4} against {1, 3, 4} hide needles 0 and 2 and return false.
    /// </summary>
    private bool CheckWin()
    {
        bool win = true;
        for (int i = 0; i < m_zoneTakeNeedle.Count;i ++)
        {
            if (GetEmbroideryCount("12_embroidery_count_" + i) < m_embroideryCount[i])
            {
                win = false;
            }
            else
            {
                m_zoneTakeNeedle[i].Hide();
            }
        }
        return win;
    }

    private void IfWin()
    {
        isMinigameZoom = false;
        m_zoneTakePennant.Show();
        // The flag makes the completion tip show only once, while the pennant zone is revealed on
        // every call.
        if(!GameState.Has("12_pennant_done"))
        {
            GameState.Set("12_pennant_done", true);
            ShowTip("12_pennant_done");
        }
        
    }

    private Vector2 CheckMoveOut(Vector2 pos)
    {
        // Keeps the needle inside the zoom's rectangle, centred on the screen. For example, with a
        // 1920x1080 screen and a zoomSize of 800x600, x is clamped to 560..1360 and y to 240..840.
        var center = new Vector2(App.ScreenWidth / 2, App.ScreenHeight / 2);
        var offset = new Vector2(zoomSize.x / 2, zoomSize.y / 2);
        pos.x = Mathf.Clamp(pos.x, center.x - offset.x, center.x + offset.x);
        pos.y = Mathf.Clamp(pos.y, center.y - offset.y, center.y + offset.y);
        return pos;
    }

    private void AddMiniQuest()
    {
        // Registers the first needle's zone with GlobalHint under this zoom's name, then clears
        // 12_mq_can_take_needle if it was set.
        GlobalHint.RegisterMiniQuestInfo(this.name, m_zoneTakeNeedle[0].name, "12_mq_can_take_needle", true);
        if ((bool)GameState.Get("12_mq_can_take_needle", false))
            GameState.Set("12_mq_can_take_needle", false);
    }

}
