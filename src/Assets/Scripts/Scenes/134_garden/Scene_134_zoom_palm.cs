/*
 * Runs the palm close-up. Applying the fruit picker plays a one-shot animation, awards
 * "134_flammable_fruit" and disables the zoom. Clicking the palm empty-handed drops a fruit in a
 * short animation that cannot be restarted while it plays.
 */
using UnityEngine;


public class Scene_134_zoom_palm : ZoomSceneTall
{
    [SerializeField] private ActiveZone m_zoneApplyFruitPicker;
    [SerializeField] private CompositionSequence m_animationApplyFruitPicker;
    [SerializeField] private CompositionSequence m_animationFruitDown;
    [SerializeField] private CompositionSequence m_animationPalm;

    /// <summary>
    /// Guards OnApplyFruitPickerClick so a click during the fruit-down animation is ignored; the
    /// animation's onFinish resets it.
    /// </summary>
    private bool m_canPlayAnim = true;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyFruitPicker, "134_no_fruit_picker_1", "134_no_fruit_picker_2");

        m_zoneApplyFruitPicker.onMouseClick += OnApplyFruitPickerClick;

        m_animationApplyFruitPicker.Stop();
        m_animationFruitDown.StopAndHide();
  }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("133_fruit_picker", m_zoneApplyFruitPicker, (task) =>
        {
            m_zoneApplyFruitPicker.Hide();

            if (!task.complete)
            {
                GameState.Set("134_fruit_picker_applied", true);

                // Runs after the flag is set. It drops the tool from the cursor, and the other
                // scene's flag decides whether the picker is spent.
                CheckApplyFruitPicker();

                PlaySound("134/134_apply_fruit_picker", false);

                m_animationApplyFruitPicker.Play();
                m_animationApplyFruitPicker.onFinish = delegate(CompositionSequence a)
                {
                    ToolFoundScreen.Show(Tools.Add("134_flammable_fruit"), delegate(ToolFoundScreen tfs)
                    {
                        InventoryPanel.Reload(true);
                    });
                };

                // The disable is timed by the animation's duration, separately from the onFinish
                // that shows the found-tool screen.
                DisableAt(m_animationApplyFruitPicker.duration);
            } 
            else
            {
                // Already applied on entry, so nothing is left here and the zoom disables at once.
                Disable();
            }
        }, Cursor.Type.Apply, true);
    }

    private void OnApplyFruitPickerClick(MouseResponder m)
    {
        if(GenericPanel<InventoryPanel>.instance.activeTool == null && m_canPlayAnim)
        {
            m_canPlayAnim = false;

            PlaySound("134/134_fruit_down", false);

            m_animationPalm.StopAndHide();

            m_animationFruitDown.ShowAndPlay();
            m_animationFruitDown.onFinish = delegate(CompositionSequence a)
            {
                m_animationFruitDown.Hide();
                m_animationPalm.ShowAndPlay();

                m_canPlayAnim = true;
            };
        }
    }

    private void CheckApplyFruitPicker()
    {
        GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);

        // The tool's state is zeroed only when both "134_fruit_picker_applied" and
        // "135_fruit_picker_applied" are set; after only one of them it is left unchanged.
        if(GameState.Has("135_fruit_picker_applied"))
        {
            // the boat has had the fruit picker too: it is spent
            Tools.Get("133_fruit_picker").state = 0;

            InventoryPanel.Reload(true);
        }
    }
}
