/*
 * Runs the dyeworks close-up, which holds two separate tool chains. The helmet chain goes oiler,
 * then brush, then helmet part, then ostrich feather, and each step reveals the next zone and ends
 * with a helmet that can be taken. The corkscrew chain reveals a sword after a delay, and the horn
 * can be taken at any time. The part, feather and helmet steps set 12_part_of_helmet_applied,
 * 12_ostrich_feather_applied and 12_take_helmet, which the workshop's ValidateLayer reads. Taking
 * the sword and the helmet completes a composite task whose handler calls Disable.
 */
#region Using Directives

using UnityEngine;

#endregion

public class Scene_12_zoom_dyeworks : ZoomSceneWide
{
    #region Serialize Fields

    [SerializeField]
    private ActiveZone  m_zoneApplyBrush, m_zoneApplyCorkscrew, m_zoneApplyOiler, m_zoneApplyOstrichFeather,
                        m_zoneApplyPartOfHelmet, m_zoneTakeHelmet, m_zoneTakeHorn, m_zoneTakeSword;

    [SerializeField]
    private Sprite   m_layerHorn, m_layerSword;
    
    [SerializeField]
    private CompositionSequence m_animationApplyBrush, m_animationApplyCorkscrew, m_animationCorkscrew,
                                m_animationApplyOiler, m_animationApplyOstrichFeather, m_animationApplyPartOfHelmet,
                                m_animationBrushWithoutOil, m_animationLiquidIdle, m_animationOilOnHelmet;

    #endregion
    
    #region Unity Methods 
    
    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyBrush, "12_helmet_no_brush");
        ShowTipOnClick(m_zoneApplyCorkscrew, "12_no_corkscrew");
        ShowTipOnClick(m_zoneApplyOiler, "12_helmet_no_oiler");
        ShowTipOnClick(m_zoneApplyOstrichFeather, "12_no_ostrich_feather");
        ShowTipOnClick(m_zoneApplyPartOfHelmet, "12_no_part_of_helmet");

        // Later steps in the helmet chain start hidden; the oiler, corkscrew and horn zones are
        // the only interactive entry points at load.
        m_zoneApplyBrush.Hide();
        m_zoneApplyOstrichFeather.Hide();
        m_zoneApplyPartOfHelmet.Hide();
        m_zoneTakeHelmet.Hide();
        m_zoneTakeSword.Hide();
        
        m_animationApplyBrush.StopAndHide();        
        m_animationApplyOiler.StopAndHide();        
        m_animationApplyOstrichFeather.StopAndHide();
        // Unlike most animations here, the part-of-helmet and brush-without-oil sequences are only
        // stopped, not hidden.
        m_animationApplyPartOfHelmet.Stop();
        m_animationBrushWithoutOil.Stop();
        m_animationLiquidIdle.StopAndHide();
        m_animationApplyCorkscrew.Stop();
        m_animationCorkscrew.Hide();
        m_animationOilOnHelmet.StopAndHide();
    }

    public override void Start()
    {
        base.Start();
        
        // Also hides the brush-without-oil animation, so it no longer shows once the oiler has
        // been used. On the first use the oil overlay loops and the brush zone appears only after
        // the oiler animation finishes; the else branch starts the overlay and opens the brush
        // zone at once.
        AddApplyToolTask("11_oiler", m_zoneApplyOiler, (task) =>
        {
            m_zoneApplyOiler.Hide();
            m_animationBrushWithoutOil.Hide();

            if (!task.complete)
            {
                GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);

                PlaySound("12/12_apply_oiler_helmet");
                m_animationApplyOiler.ShowAndPlay();
                m_animationApplyOiler.onFinish = (a) =>
                {
                    m_animationApplyOiler.Hide();
                    m_animationOilOnHelmet.ShowAndPlay();
                    m_zoneApplyBrush.Show();
                };
            }
            else
            {
                m_animationOilOnHelmet.ShowAndPlay();
                m_zoneApplyBrush.Show();
            }
        }, Cursor.Type.Apply, true);

        AddApplyToolTask("11_brush", m_zoneApplyBrush, (task) =>
        {
            m_zoneApplyBrush.Hide();
            // Brushing removes the looping oil overlay in both branches. No DropActiveTool call is
            // made in this task.
            m_animationOilOnHelmet.StopAndHide();
            
            if (!task.complete)
            {
                PlaySound("12/12_apply_brush_helmet");
                m_animationApplyBrush.ShowAndPlay();
                m_animationApplyBrush.onFinish = (a) =>
                {
                    m_animationApplyBrush.Hide();
                    m_zoneApplyPartOfHelmet.Show();
                };
            }
            else
            {
                m_zoneApplyPartOfHelmet.Show();
            }
        }, Cursor.Type.Apply, false);
        
        // The flag is set only on the first application; the else branch restores the end pose and
        // reopens the feather zone.
        AddApplyToolTask("13_part_of_helmet", m_zoneApplyPartOfHelmet, (task) =>
        {
            m_zoneApplyPartOfHelmet.Hide();

            if (!task.complete)
            {
                GameState.Set("12_part_of_helmet_applied", true);
                
                PlaySound("12/12_apply_part_of_helmet");
                m_animationApplyPartOfHelmet.Play();
                m_animationApplyPartOfHelmet.onFinish = (a) =>
                {
                    m_zoneApplyOstrichFeather.Show();
                };
            }
            else
            {
                m_animationApplyPartOfHelmet.Rewind(false);
                m_animationApplyPartOfHelmet.Rewind(true);
                m_zoneApplyOstrichFeather.Show();
            }
        }, Cursor.Type.Apply, false);
        
        // The part-of-helmet sequence is swapped for the feather sequence. That feather sequence's
        // object is later the thing taken as the helmet.
        AddApplyToolTask("11_ostrich_feather", m_zoneApplyOstrichFeather, (task) =>
        {
            m_zoneApplyOstrichFeather.Hide();
            m_animationApplyPartOfHelmet.Hide();
            m_animationApplyOstrichFeather.Show();

            if (!task.complete)
            {
                GameState.Set("12_ostrich_feather_applied", true);
                
                PlaySound("12/12_apply_ostrich_feather");
                m_animationApplyOstrichFeather.Play();
                m_animationApplyOstrichFeather.onFinish = (a) =>
                {
                    m_zoneTakeHelmet.Show();
                };
            }
            else
            {
                m_animationApplyOstrichFeather.Rewind(true);
                m_zoneTakeHelmet.Show();
            }
        }, Cursor.Type.Apply, false);
        
        AddFindToolTask("12_horn", m_layerHorn.gameObject, m_zoneTakeHorn, (task) =>
        {
            if (!task.complete)
            {
            }
        });
        
        AddApplyToolTask("13_corkscrew", m_zoneApplyCorkscrew, (task) =>
        {
            m_zoneApplyCorkscrew.Hide();

            if (!task.complete)
            {
                PlaySound("12/12_apply_corkscrew");
                m_animationCorkscrew.Show();
                m_animationApplyCorkscrew.Play();
                m_animationApplyCorkscrew.onFinish = (a) =>
                                                     {
                                                         m_animationApplyCorkscrew.Hide();
                                                         m_animationLiquidIdle.ShowAndPlay();

                                                     };
                // The sword zone appears on its own 2-second timer, separate from the corkscrew
                // animation's finish handler.
                AddTimer(2f, (t) =>
                {
                    m_zoneTakeSword.Show();
                });
            }
            else
            {
                m_animationApplyCorkscrew.Hide();
                m_animationLiquidIdle.ShowAndPlay();
                m_zoneTakeSword.Show();
            }
        }, Cursor.Type.Apply, false);

        // The sword and helmet find tasks are grouped into one composite task, and the composite's
        // onComplete handler calls Disable.
        MakeCompositeTask("12_zoom_dyeworks_unused",
            AddFindToolTask("12_sword", m_layerSword.gameObject, m_zoneTakeSword, (task) =>
            {
                if (!task.complete)
                {
                }
            }),
            AddFindToolTask("12_helmet", m_animationApplyOstrichFeather.gameObject, m_zoneTakeHelmet, (task) =>
            {
                // 12_take_helmet makes the workshop hide the helmet, part and feather layers.
                if (!task.complete)
                    GameState.Set("12_take_helmet", true);
            })
        ).onComplete += (a) =>
        {
            Disable();
        };
    }
    
    public override void OnWrongTool(ApplyToolTask task)
    {
        var toolName = GenericPanel<InventoryPanel>.instance.activeTool.name;
        
        // Brush on the oiler zone: the brush is dropped, the zone hides while the animation plays,
        // and it returns with a tip.
        if (task.trigger == m_zoneApplyOiler && toolName == "11_brush")
        {
            m_zoneApplyOiler.Hide();

            PlaySound("12/12_wrong_apply_brush_helmet");
            m_animationBrushWithoutOil.Play();
            m_animationBrushWithoutOil.onFinish = (a) =>
            {
                m_zoneApplyOiler.Show();

                ShowTip("12_helmet_wrong_apply_brush");
            };

            GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
        }
        else if (toolName == "13_part_of_helmet")
        {
            // The helmet part used on the brush or oiler zone gets a tip and is dropped; on any
            // other zone it falls back to the base handling.
            if (task.trigger == m_zoneApplyBrush || task.trigger == m_zoneApplyOiler)
            {
                ShowTip("12_wrong_apply_part_of_helmet");
                GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
            }
            else
            {
                base.OnWrongTool(task);
            }
        }
        else
        {
            base.OnWrongTool(task);
        }
    }

    #endregion
}
