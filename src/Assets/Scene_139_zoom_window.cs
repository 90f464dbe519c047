/*
 * Wires a zoomed scene where applying the "142_mop_stick" tool to a zone plays an animation that
 * awards "139_eggs", and a tip is registered for clicks on that zone.
 */
using UnityEngine;

public class Scene_139_zoom_window : ZoomSceneTall
{
    [SerializeField]
    private ActiveZone m_zoneApplyMopStick;
    [SerializeField]
    private CompositionSequence m_animationApplyMopStick;

    public override void Awake()
    {
        base.Awake();
        ShowTipOnClick(m_zoneApplyMopStick, "139_no_mop_stick");
        // Stopped here so the animation only runs once the tool is applied.
        m_animationApplyMopStick.Stop();
    }

    public override void Start()
    {
        base.Start();
        AddApplyToolTask("142_mop_stick", m_zoneApplyMopStick, (task) =>
        {
            m_zoneApplyMopStick.Hide();

            if (!task.complete)
            {
                PlaySound("139/139_apply_mop_stick");
                m_animationApplyMopStick.Play();
                // Once the animation ends, the eggs tool is added and shown, then the inventory
                // panel reloads.
                m_animationApplyMopStick.onFinish = (a) => { ToolFoundScreen.Show( Tools.Add("139_eggs"), (tfs) => { InventoryPanel.Reload(true); }); };
                // Scheduled for the animation's duration, so the scene is not disabled before it
                // finishes.
                this.DisableAt(m_animationApplyMopStick.duration);
            }
            else
            {
                // The task is already complete, so the animation is skipped and the scene is
                // disabled at once.
                Disable();
            }
        });
    }
}
