/*
 * Runs the overgrown-grille zoom, which links back to the swamp scene and holds one apply-tool
 * task. Applying the glass shard sets 18_glass_shard_applied, which the swamp scene reads to hide
 * its barrel layer, and adds the 18_barrel tool to the inventory.
 */
using UnityEngine;
using System.Collections.Generic;

// Заросшая деревом решетка

public class Scene_18_zoom_grille : QuestScene
{
    [SerializeField] private ActiveZone m_zoneApplyGlassShard;
    [SerializeField] private ActiveZone m_zoneTipLever;
    [SerializeField] private CompositionSequence m_animationApplyGlassShard;
    [SerializeField] private List<CompositionSequence> m_animRandom;

    public override void Awake()
    {
        base.Awake();
        // The return location is set to the same swamp scene as the back portal.
        m_returnLocationID = "18_swamp_sw";
        CreateLevelLink("portal_back", "18_swamp_sw", Cursor.Type.MoveDown);
        ShowTipOnClick(m_zoneApplyGlassShard, "18_no_glass_shard");
        ShowTipOnClick(m_zoneTipLever, "18_tip_lever_1", "18_tip_lever_2");
        m_animationApplyGlassShard.Stop();
        PlayRandomAnimations(m_animRandom);
    }

    public override void Start()
    {
        base.Start();
        AddApplyToolTask("18_glass_shard", m_zoneApplyGlassShard, delegate (Task task) {
            m_zoneApplyGlassShard.Hide();
            if (!task.complete) {
                GameState.Set("18_glass_shard_applied", true);
                PlaySound("18/18_apply_glass_shard", false);
                m_animationApplyGlassShard.Play();
                m_animationApplyGlassShard.onFinish = delegate (CompositionSequence a) {
                    m_animationApplyGlassShard.Hide();
                    // Once the tool screen closes, the inventory panel is reloaded so the new
                    // barrel appears.
                    ToolFoundScreen.Show(Tools.Add("18_barrel"), delegate (ToolFoundScreen tfs) {
                        InventoryPanel.Reload(true);
                    });
                };
            }
            else {
                m_animationApplyGlassShard.Hide();
                // On restore the barrel is added only if it is not already held, so revisiting
                // doesn't add it a second time.
                if (!Tools.Have("18_barrel")) {
                    ToolFoundScreen.Show(Tools.Add("18_barrel"), delegate (ToolFoundScreen tfs) {
                        InventoryPanel.Reload(true);
                    });
                }
            }
        }, Cursor.Type.Apply, false);
    }
}
