/*
 * Handles an osier tree zoom with three tasks: taking the chameleon, taking a wooden handle and
 * cutting willow twigs with the secateurs. Random animations start in Awake, and the scene
 * disables itself once the composite of all three tasks completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_138_zoom_osier_tree : ZoomSceneTall
{
    [SerializeField] private ActiveZone m_zoneApplySecateurs;
    [SerializeField] private ActiveZone m_zoneTakeChameleon;
    [SerializeField] private ActiveZone m_zoneTakeWoodenHandle;

    [SerializeField] private Sprite m_layerChameleon;
    [SerializeField] private Sprite m_layerWillowTwigs;
    [SerializeField] private Sprite m_layerWoodenHandle;

    [SerializeField] private List<CompositionSequence> m_animRandom;

    public override void Awake()
    {
        base.Awake();

        // Clicking the secateurs zone without the secateurs shows these tips.
        ShowTipOnClick(m_zoneApplySecateurs, "138_no_secateurs_1", "138_no_secateurs_2");
        PlayRandomAnimations(m_animRandom);

    }

    public override void Start()
    {
        base.Start();
        //==========
        MakeCompositeTask("138_zoom_osier_tree_unused", 
            AddFindToolTask("136_chameleon#4", m_layerChameleon.gameObject, m_zoneTakeChameleon,
            (task) =>
            {
                if (!task.complete)
                    { }
            }),
            AddFindToolTask("138_wooden_handle#1", m_layerWoodenHandle.gameObject, m_zoneTakeWoodenHandle, task =>
                {
                    if(!task.complete)
                    {
                    }
                }),
            AddApplyToolTask("134_secateurs", m_zoneApplySecateurs, (task) =>
            {
                m_zoneApplySecateurs.Hide();

                // The twigs layer is hidden on every run, so the tree looks cut on re-entry.
                m_layerWillowTwigs.Hide();

                // Only while the task is not yet complete are the twigs added to the tools and the
                // found screen shown; closing it reloads the inventory panel.
                if (!task.complete)
                    ToolFoundScreen.Show(Tools.Add("138_willow_twigs"), tfs => { InventoryPanel.Reload(true); });
            })
        ).onComplete += delegate(Task a) { Disable(); };
        
    }
}
