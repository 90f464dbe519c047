/*
 * Runs the box close-up. Applying the "142_tail" tool opens the box and reveals take zones for
 * butter, milk and a toy. On the first application the zones appear after the apply animation,
 * together with a tip; on a later visit the animation is rewound and the zones are shown at once.
 * The three find tasks are grouped into a composite task, and completing it disables the scene.
 */
using UnityEngine;

public class Scene_142_zoom_box : ZoomSceneQuadrateBig
{
    [SerializeField] private ActiveZone m_zoneApplyTail;
    [SerializeField] private ActiveZone m_zoneTakeButter;
    [SerializeField] private ActiveZone m_zoneTakeMilk;
    [SerializeField] private ActiveZone m_zoneTakeToyKitchenBoy;

    [SerializeField] private Sprite m_layerButter;
    [SerializeField] private Sprite m_layerMilk;
    [SerializeField] private Sprite m_layerToyKitchenBoy;

    [SerializeField] private CompositionSequence m_animationApplyTail;

    public override void Awake()
    {
        base.Awake();

        // Before the tail is applied, clicking this zone shows the given tip keys.
        ShowTipOnClick(m_zoneApplyTail, "142_no_tail_1", "142_no_tail_2");
        m_zoneTakeButter.Hide();
        m_zoneTakeMilk.Hide();
        m_zoneTakeToyKitchenBoy.Hide();
        // Stopped here so that the apply-tool callback can either play the animation or rewind it.
        m_animationApplyTail.Stop();
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("142_tail", m_zoneApplyTail, task =>
        {
            //This zone can be visited on whatever task status
            m_zoneApplyTail.Hide();
            // The take zones appear only in the animation's onFinish, so nothing can be taken
            // while the box is still opening.
            if(!task.complete)
            {
                GameState.Set("142_tail_applied", true);
                PlaySound("142/142_apply_tail");
                m_animationApplyTail.Play();
                m_animationApplyTail.onFinish = a =>
                {
                    m_zoneTakeButter.Show();
                    m_zoneTakeMilk.Show();
                    m_zoneTakeToyKitchenBoy.Show();
                    ShowTip("142_after_apply_tail");
                };
            }
            else
            {
                m_animationApplyTail.Rewind(true);
                m_zoneTakeButter.Show();
                m_zoneTakeMilk.Show();
                m_zoneTakeToyKitchenBoy.Show();
            }
        }, 
        Cursor.Type.Apply, false);

        // Each find task records its own take in GameState; the toy's callback does nothing. The
        // composite's onComplete disables the scene.
        MakeCompositeTask("142_zoom_box_unused", 
            AddFindToolTask("142_butter", m_layerButter.gameObject, m_zoneTakeButter, task =>
            {
                if(!task.complete)
                {
                    GameState.Set("142_take_butter");
                }
            }),
            AddFindToolTask("142_milk", m_layerMilk.gameObject, m_zoneTakeMilk, task =>
            {
                if(!task.complete)
                {
                    GameState.Set("142_take_milk");
                }
            }),
            AddFindToolTask("142_toy_kitchen_boy", m_layerToyKitchenBoy.gameObject, m_zoneTakeToyKitchenBoy, task =>
            {
            }))
        .onComplete += a => { Disable(); };
    }
}
