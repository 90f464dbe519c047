/*
 * Runs the workshop location, where a rusty door has to be cleared before the rooms behind it can
 * be reached. Awake sets up the links and hides everything that depends on progress. Start
 * registers an oiler task and then a brush task on the door, and the brush removes the rust and
 * reveals the pair-finding minigame portal. ValidateLayer rebuilds the room from GameState flags:
 * a completed minigame opens the door and reveals the feather and the three zooms, while flags set
 * inside those zooms add or remove the helmet and pennant layers. ValidateLayer runs on Start and
 * again each time a zoom closes.
 */
#region Using Directives

using UnityEngine;

#endregion

public class Scene_12_workshop_sb : QuestScene
{
    #region Serialize Fields

    [SerializeField]
    private ActiveZone  m_portalMgFindPair, m_zoneApplyBrush, m_zoneApplyOiler, m_zoneTakeOstrichFeather,
                        m_zoneZoomDyeworks, m_zoneZoomLoom, m_zoneZoomNeedlework;
    
    [SerializeField]
    private Sprite  m_layerClothPennants, m_layerDoorClose, m_layerFeathers, m_layerHelmet, m_layerOstrichFeather,
                    m_layerPartOfHelmet, m_layerPennant, m_layerPuzzle, m_layerRust;

    [SerializeField]
    private CompositionSequence m_animationApplyBrush, m_animationApplyOiler, m_animationBrushWithoutOil, m_animationDoorOpen;

    #endregion
    
    #region Unity Methods 
    
    public override void Awake()
    {
        base.Awake();
        
        m_returnLocationID = "11_castle_courtyard_sb";
        
        CreateLevelLink("portal_back", "11_castle_courtyard_sb", Cursor.Type.MoveDown);

        CreateMGLink(m_portalMgFindPair, "12_mg_find_pair_sb", Cursor.Type.Zoom);
        CreateZoomLink(m_zoneZoomDyeworks, "12_zoom_dyeworks");
        CreateZoomLink(m_zoneZoomLoom, "12_zoom_loom");
        CreateZoomLink(m_zoneZoomNeedlework, "12_zoom_needlework");

        ShowTipOnClick(m_zoneApplyBrush, "12_no_brush");
        ShowTipOnClick(m_zoneApplyOiler, "12_no_oiler");

        m_portalMgFindPair.Hide();
        m_zoneApplyBrush.Hide();
        m_zoneTakeOstrichFeather.Hide();
        
        m_zoneZoomDyeworks.Hide();
        m_zoneZoomLoom.Hide();
        m_zoneZoomNeedlework.Hide();

        m_layerClothPennants.Hide();        
        m_layerFeathers.Hide();        
        m_layerPartOfHelmet.Hide();        
        m_layerPennant.Hide();        

        m_animationApplyBrush.StopAndHide();
        // The rust starts visible; only the brush task's two branches hide it.
        m_layerRust.Show();
        m_animationApplyOiler.StopAndHide();
        m_animationBrushWithoutOil.StopAndHide();        
        m_animationDoorOpen.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        // On the first use, the oiler is consumed and the brush zone appears only after the oiler
        // animation finishes. The else branch shows the same end state directly, with no sound and
        // no playback, so the brush zone can only become reachable through this task.
        AddApplyToolTask("11_oiler", m_zoneApplyOiler, (task) =>
        {
            m_zoneApplyOiler.Hide();
            m_animationApplyOiler.Show();

            if (!task.complete)
            {
                GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);

                PlaySound("12/12_apply_oiler_door");
                m_animationApplyOiler.Play();
                m_animationApplyOiler.onFinish = (a) => { m_zoneApplyBrush.Show(); };   
            }
            else
            {
                m_animationApplyOiler.Rewind(true);
                m_zoneApplyBrush.Show();
            }
        }, Cursor.Type.Apply, true);

        AddApplyToolTask("11_brush", m_zoneApplyBrush, (task) =>
        {
            m_zoneApplyBrush.Hide();
            m_animationApplyOiler.Hide();

            if (!task.complete)
            {
                GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);

                PlaySound("12/12_apply_brush_door");
                m_animationApplyBrush.ShowAndPlay();
                // The rust is removed and the minigame portal revealed only once the brush
                // animation has finished.
                m_animationApplyBrush.onFinish = (a) =>
                {
                    m_animationApplyBrush.Hide();
                    m_layerRust.Hide();
                    m_portalMgFindPair.Show();
                };
            }
            else
            {
                m_layerRust.Hide();
                
                // The portal comes back only while the minigame is unfinished; after it is
                // finished, ValidateLayer keeps the portal hidden as well.
                if (!GameState.Has("12_mg_find_pair_sb_complete"))
                    m_portalMgFindPair.Show();
            }
        }, Cursor.Type.Apply, true);

        ValidateLayer();

        AddFindToolTask("11_ostrich_feather#2", m_layerOstrichFeather.gameObject, m_zoneTakeOstrichFeather, task =>
        {
            if (!task.complete)
                GameState.Set("12_take_ostrich_feather", true);
        });
    }

    /// <summary>
    /// Can run many times, from Start and from every zoom close, so each step only shows or hides
    /// by flag; the one step with a lasting effect, opening the door, is guarded by 12_door_open.
    /// </summary>
    private void ValidateLayer()
    {
        if (GameState.Has("12_puzzle_applied"))
            m_layerPuzzle.Show();
        
        if (GameState.Has("12_mg_find_pair_sb_complete"))
        {
            m_portalMgFindPair.Hide();
            
            if (!GameState.Has("12_door_open"))
            {
                // The flag is set before the timer, so a second ValidateLayer call made before the
                // animation ends takes the else branch and does not schedule a second opening.
                GameState.Set("12_door_open", true);

                AddTimer(0.5f, (t) =>
                {
                    m_layerDoorClose.Hide();
                    m_layerPuzzle.Hide();

                    PlaySound("12/12_door_open");
                    m_animationDoorOpen.ShowAndPlay();
                    m_animationDoorOpen.onFinish = (a) =>
                    {
                        // The feather and zoom zones, and the tip, appear only after the door
                        // animation ends, which is about half a second plus the animation's length
                        // after the minigame completes.
                        m_zoneTakeOstrichFeather.Show();
                        m_zoneZoomDyeworks.Show();
                        m_zoneZoomLoom.Show();
                        m_zoneZoomNeedlework.Show();
                        
                        ShowTip("12_after_open_door");
                    };
                });     
            }
            else
            {
                m_layerDoorClose.Hide();
                m_layerPuzzle.Hide();
                
                // Door already open: the finished door is shown without sound, and only the zones
                // whose take or disabled flags are unset are restored.
                m_animationDoorOpen.Show();
                m_animationDoorOpen.Rewind(true);
                
                if (!GameState.Has("12_take_ostrich_feather"))
                    m_zoneTakeOstrichFeather.Show();
                if (!GameState.Has("12_zoom_dyeworks_disabled"))
                    m_zoneZoomDyeworks.Show();
                if (!GameState.Has("12_zoom_loom_disabled"))
                    m_zoneZoomLoom.Show();
                if (!GameState.Has("12_zoom_needlework_disabled"))
                    m_zoneZoomNeedlework.Show();
            }
        }
        
        if (GameState.Has("12_part_of_helmet_applied"))
            m_layerPartOfHelmet.Show();
        if (GameState.Has("12_ostrich_feather_applied"))
            m_layerFeathers.Show();
        // Placed after the two Show calls above, so a taken helmet overrides the applied part and
        // feather flags and all three layers stay hidden.
        if (GameState.Has("12_take_helmet"))
        {
            m_layerHelmet.Hide();
            m_layerPartOfHelmet.Hide();
            m_layerFeathers.Hide();
        }
        
        if (GameState.Has("12_cloth_pennants_applied"))
            m_layerClothPennants.Show();
        // Checked after the Show above, so a taken pennant wins over the applied one.
        if (GameState.Has("12_take_pennant"))
            m_layerClothPennants.Hide();
    }
    
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // Zooms set the flags that ValidateLayer reads, so the room is refreshed as soon as one
        // closes.
        ValidateLayer();
    }
    
    public override void OnWrongTool(ApplyToolTask task)
    {
        // Only using the brush on the oiler zone gets its own reaction here: the brush is dropped,
        // the zone hides while the brush-without-oil animation plays, and it returns with a tip
        // afterwards.
        var toolName = GenericPanel<InventoryPanel>.instance.activeTool.name;
        
        if (task.trigger == m_zoneApplyOiler && toolName == "11_brush")
        {
            m_zoneApplyOiler.Hide();
            
            PlaySound("12/12_wrong_apply_brush_door");
            m_animationBrushWithoutOil.ShowAndPlay();
            m_animationBrushWithoutOil.onFinish = (a) =>
            {
                m_animationBrushWithoutOil.Hide();
                m_zoneApplyOiler.Show();
                
                ShowTip("12_wrong_apply_brush");
            };
            
            GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
        }
        else
        {
            base.OnWrongTool(task);
        }
    }
    
    #endregion
}
