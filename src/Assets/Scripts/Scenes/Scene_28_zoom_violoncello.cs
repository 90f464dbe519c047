/*
 * Drives a zoomed view whose content depends on saved progress. The rudder tip and the water and
 * rudder layers follow whether the steering wheel was applied, and once the boat has moved, the
 * cello, the string zone and the stingray pickup appear. Breaking the string reveals the pliers
 * zone, and applying the pliers gives a cello string item. The pliers, stingray and mold tasks are
 * grouped, and when all three complete the scene disables itself.
 */
using UnityEngine;
public class Scene_28_zoom_violoncello : ZoomSceneTall
{
    [SerializeField] private ActiveZone m_zoneApplyPliers;
    [SerializeField] private ActiveZone m_zoneStringDestroy;
    [SerializeField] private ActiveZone m_zoneTakeMetalStingray;
    [SerializeField] private ActiveZone m_zoneTakeMoldForChess;
    [SerializeField] private ActiveZone m_zoneTipRudder;
    [SerializeField] private Sprite m_layerBoat;
    [SerializeField] private Sprite m_layerMetalStingray;
    [SerializeField] private Sprite m_layerMoldForChess;
    [SerializeField] private Sprite m_layerRudderEnd;
    [SerializeField] private Sprite m_layerRudderStart;
    [SerializeField] private CompositionSequence m_animationStringDestroy;
    [SerializeField] private CompositionSequence m_animationVioloncello;
    [SerializeField] private CompositionSequence m_animationWaterWavesEnd;
    [SerializeField] private CompositionSequence m_animationWaterWavesStart;
    #region Unity lifecycle
    public override void Awake()
    {
        base.Awake();
        this.AddMiniQuest();
        // The rudder tip text is fixed at Awake from the steering wheel flag.
        this.ShowTipOnClick(m_zoneApplyPliers, "28_no_pliers");
        this.ShowTipOnClick(m_zoneTipRudder, GameState.Has("28_steering_wheel_applied") ? "28_tip_rudder_second" : "28_tip_rudder_first");
        m_zoneApplyPliers.Hide();
        m_zoneStringDestroy.Hide();
        m_zoneTakeMetalStingray.Hide();
        m_layerRudderEnd.Hide();
        m_animationStringDestroy.StopAndHide();
        m_animationVioloncello.StopAndHide();
        m_animationWaterWavesEnd.StopAndHide();
    }

    public override void Start()
    {
        base.Start();
        if (GameState.Has("28_steering_wheel_applied"))
        {
            m_layerRudderStart.Hide();
            m_layerRudderEnd.Show();
            m_animationWaterWavesStart.StopAndHide();
            m_animationWaterWavesEnd.ShowAndPlay();
        }
        // Runs after the steering wheel block, so a moved boat hides the rudder end and the end
        // waves again.
        if (GameState.Has("28_boat_move"))
        {
            m_layerBoat.Hide();
            m_layerRudderEnd.Hide();
            m_animationWaterWavesEnd.StopAndHide();
            m_animationVioloncello.ShowAndPlay();
            m_animationStringDestroy.Show();
            m_zoneTipRudder.Hide();
            m_zoneStringDestroy.Show();
            m_zoneTakeMetalStingray.Show();
        }
        this.AddTriggerTask(m_zoneStringDestroy, (task) =>
        {
            m_zoneStringDestroy.Hide();
            // The first trigger plays the break with sound and a tip; the complete branch only
            // rewinds to the end and shows the pliers zone.
            if (!task.complete)
            {
                GameState.Set("28_string_destroy", true);
                PlaySound("28/28_string_destroy", false);
                m_animationStringDestroy.Play();
                m_animationStringDestroy.onFinish = delegate (CompositionSequence a)
                {
                    m_zoneApplyPliers.Show();
                    ShowTip("28_string_destroy");
                };
            }
            else
            {
                m_animationStringDestroy.Rewind(true);
                m_zoneApplyPliers.Show();
            }
        }, Cursor.Type.HandAnimated);

        // Its onComplete fires when all three grouped tasks are complete.
        MakeCompositeTask("28_zoom_violoncello_unused",
            base.AddApplyToolTask("25_pliers", m_zoneApplyPliers,
                                 (task) =>
            {
                m_zoneApplyPliers.Hide();
                m_animationStringDestroy.Hide();
                if (!task.complete)
                {
                    GameState.Set("28_pliers_applied", true);
                    // The inventory panel is reloaded in the found-tool screen's callback so the
                    // new string appears.
                    ToolFoundScreen.Show(Tools.Add("28_string_cello"), delegate (ToolFoundScreen tfs)
                    {
                        InventoryPanel.Reload(true);
                    });
                }
            }, Cursor.Type.Apply, false),
            AddFindToolTask("28_metal_stingray", m_layerMetalStingray.gameObject,
                            m_zoneTakeMetalStingray,
                            (task) =>
            {
                if (!task.complete)
                {
                    GameState.Set("28_take_metal_stingray", true);
                }
            }),
            AddFindToolTask("21_mold_for_chess#5", m_layerMoldForChess.gameObject,
                            m_zoneTakeMoldForChess,
                            (task) =>
            {
                if (!task.complete)
                {
                    GameState.Set("28_take_mold_for_chess", true);
                }
            })).onComplete += (task) =>
                {
                    this.Disable();
                };
    }
    #endregion
    private void AddMiniQuest()
    {
        GlobalHint.RegisterMiniQuestInfo(this.name,
                                        m_zoneStringDestroy.name,
                                        "28_mq_show_violoncello",
                                        true);
        // A set show-violoncello flag is cleared every time the scene wakes, after the mini quest
        // is registered for the string zone.
        if ((bool) GameState.Get("28_mq_show_violoncello", false))
        {
            GameState.Set("28_mq_show_violoncello", false);
        }
    }
}
