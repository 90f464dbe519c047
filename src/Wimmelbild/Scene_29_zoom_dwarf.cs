/*
 * Runs the dwarf close-up: applying the wrench plays its animation and then reveals the
 * flat-spring pickup, and once both the flat spring and the gemstone apple are collected the
 * composite task disables the zoom. When the wrench task is already complete, the sequence is
 * rewound and the spring zone shown without sound.
 */
using UnityEngine;

public class Scene_29_zoom_dwarf : ZoomSceneTall
{
    [SerializeField] ActiveZone m_zoneApplyWrench;
    [SerializeField] ActiveZone m_zoneTakeFlatSpring;
    [SerializeField] ActiveZone m_zoneTakeGemstoneApple;

    [SerializeField] Sprite m_layerFlatSpring;
    [SerializeField] Sprite m_layerGemstoneApple;

    [SerializeField] CompositionSequence m_animationApplyWrench;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyWrench, "29_no_wrench");

        // Only the spring waits for the wrench; the gemstone apple zone can be taken from the
        // start.
        m_zoneTakeFlatSpring.Hide();

        m_animationApplyWrench.Stop();
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("30_wrench", m_zoneApplyWrench, (Task task) =>
            {
                m_zoneApplyWrench.Hide();
                if (!task.complete)
                {
                    PlaySound("29/29_apply_wrench");
                    m_animationApplyWrench.Play();
                    m_animationApplyWrench.onFinish = delegate(CompositionSequence a)
                        {
                            m_zoneTakeFlatSpring.Show();
                        };
                }
                else
                {
                    m_animationApplyWrench.Rewind(true);
                    m_zoneTakeFlatSpring.Show();
                }
            },
            Cursor.Type.Apply
        );

        // The find callbacks are empty; completion of both items is handled only by this
        // composite.
        MakeCompositeTask("29_zoom_dwarf_unused",
            AddFindToolTask("29_flat_spring", m_layerFlatSpring.gameObject, m_zoneTakeFlatSpring, (Task task) =>
                {
                }
            ),
            AddFindToolTask("20_gemstone_apple#6", m_layerGemstoneApple.gameObject, m_zoneTakeGemstoneApple, (Task task) =>
                {
                }
            )
        ).onComplete += delegate(Task a)
            {
                Disable();
            };
    }
}
