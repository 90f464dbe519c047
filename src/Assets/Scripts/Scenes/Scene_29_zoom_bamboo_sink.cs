/*
 * Handles a zoomed sink view with a belt to pick up and a spot for bamboo, with a looping water
 * sound started in Awake. Applying the bamboo the first time plays its animation, shows a tip and
 * disables the scene when the animation ends. If the task is already complete, the scene is
 * disabled at once.
 */
using UnityEngine;

public class Scene_29_zoom_bamboo_sink : ZoomSceneBig
{
    [SerializeField] private ActiveZone m_zoneApplyBamboo;
    [SerializeField] private ActiveZone m_zoneTakeBelt;
    [SerializeField] private Sprite m_layerBelt;
    [SerializeField] private CompositionSequence m_animationApplyBamboo;

    #region UnityLifecycle
    public override void Awake()
    {
        base.Awake();
        this.ShowTipOnClick(m_zoneApplyBamboo, "29_no_bamboo_1", "29_no_bamboo_2");
        m_animationApplyBamboo.StopAndHide();
        PlaySound("29/29_water_idle", true);
    }
    
    public override void Start()
    {
        base.Start();
        this.AddFindToolTask("29_belt_transmission",
                             m_layerBelt.gameObject,
                             m_zoneTakeBelt,
                             (task) =>
                             {
                                 if (!task.complete)
                                 {
                                     GameState.Set("29_take_belt_transmission",
                                                   true);
                                 }
                             });
        this.AddApplyToolTask("28_bamboo", m_zoneApplyBamboo,
                              (task) =>
                              {
                                m_zoneApplyBamboo.Hide();
                                if (!task.complete)
                                {
                                    GameState.Set("29_bamboo_applied", true);
                                    PlaySound("29/29_apply_bamboo", false);
                                    m_animationApplyBamboo.ShowAndPlay();
                                    // DisableAt is given the animation duration so the scene stays
                                    // active until the animation finishes.
                                    DisableAt(m_animationApplyBamboo.duration);
                                    this.ShowTip("29_after_apply_bamboo");
                                }
                                else
                                {
                                    Disable();
                                }
                              }, Cursor.Type.Apply, false);
    }

    /// <summary>
    /// A bamboo stalk used on the bamboo zone gets its own tip and is dropped from hand; every
    /// other wrong tool falls back to the base handling.
    /// </summary>
    public override void OnWrongTool(ApplyToolTask task)
    {
        string activeTool = GenericPanel<InventoryPanel>.instance.activeTool.name;
        if (task.trigger == m_zoneApplyBamboo && activeTool == "29_bamboo_stalk")
        {
            this.ShowTip("29_wrong_apply_bamboo_stalk");
            GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
        }
        else
        {
            base.OnWrongTool(task);
        }
    }
    #endregion
    
}
