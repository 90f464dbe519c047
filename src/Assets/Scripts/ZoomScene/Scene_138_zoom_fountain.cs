/*
 * Drives a fountain zoom in stages. The dolphin statue is applied, a wheel appears after its
 * animation, pushing the wheel starts the fountain, and only then can the vegetable chip and
 * wooden handle be taken. Each callback rebuilds its visual end state whether or not its task was
 * already complete. Flags, sounds, tips and start-up animations run only when task.complete is
 * false. The chameleon is taken separately, and once the chip and handle tasks both complete,
 * their composite task disables the scene.
 */
using UnityEngine;

public class Scene_138_zoom_fountain : ZoomSceneBig
{
    [SerializeField] private ActiveZone m_zoneApplyDolphinStatue;
    [SerializeField] private ActiveZone m_zonePushWheel;
    [SerializeField] private ActiveZone m_zoneTakeChameleon;
    [SerializeField] private ActiveZone m_zoneTakeVegetableChip;
    [SerializeField] private ActiveZone m_zoneTakeWoodenHandle;

    [SerializeField] private Sprite m_layerChameleon;
    [SerializeField] private Sprite m_layerDolphinStatue;
    [SerializeField] private Sprite m_layerVegetableChip;
    [SerializeField] private Sprite m_layerWheel;
    [SerializeField] private Sprite m_layerWoodenHandle;

    [SerializeField] private CompositionSequence m_animationFountain;
    [SerializeField] private CompositionSequence m_animationFountainOn;
    [SerializeField] private CompositionSequence m_animationWheel;

    //==========================================================================================================
    public override void Awake()
    {
        base.Awake();
        // Clicking the statue zone without the statue shows this tip.
        ShowTipOnClick(m_zoneApplyDolphinStatue, "138_no_dolphin_statue");

        // Later stages start hidden and are revealed by earlier task callbacks.
        m_zonePushWheel.Hide();
        m_zoneTakeVegetableChip.Hide();
        m_zoneTakeWoodenHandle.Hide();

        m_layerDolphinStatue.Hide();
        m_layerWheel.Hide();

        // The looping fountain stays hidden until the start-up animation ends.
        m_animationFountain.StopAndHide();
        m_animationFountainOn.Stop();
        m_animationWheel.Stop();
    }

    public override void Start()
    {
        base.Start();
        //==========
        AddFindToolTask("136_chameleon#5", m_layerChameleon.gameObject, m_zoneTakeChameleon, (task) =>
        {
            if (!task.complete)
                GameState.Set("138_take_chameleon", true);
        });
        //==========
        AddApplyToolTask("139_dolphin_statue", m_zoneApplyDolphinStatue, (task) =>
        {
            m_zoneApplyDolphinStatue.Hide();
            m_layerDolphinStatue.Show();

            if (!task.complete)
            {
                GameState.Set("138_dolphin_statue_applied", true);

                PlaySound("138/138_apply_dolphin_statue");

                m_animationWheel.Play();
                // The wheel layer and push zone appear only after the animation ends, so the wheel
                // cannot be pushed while it plays.
                m_animationWheel.onFinish = delegate(CompositionSequence a)
                    {
                        m_animationWheel.Hide();
                        m_layerWheel.Show();
                        m_zonePushWheel.Show();
                        ShowTip("138_after_apply_dolphin_statue");
                    };
            }
            else
            {
                // When the task is already done, the animation is skipped and the finished wheel
                // state is shown directly.
                m_animationWheel.Hide();
                m_layerWheel.Show();
                m_zonePushWheel.Show();
            }
        });
        //==========
        AddTriggerTask(m_zonePushWheel, (task) =>
            {
                // The zone is hidden at once, so the wheel can be pushed only once.
                m_zonePushWheel.Hide();

                if (!task.complete)
                {
                    GameState.Set("138_push_wheel", true);

                    // The looping water sound starts only after the push sound ends.
                    PlaySound("138/138_push_wheel").onFinish = delegate(AudioItem a)
                        {
                            PlaySound("138/138_water_idle", true);
                        };

                    m_animationFountainOn.Play();
                    // The chip and handle become takeable only once the fountain is running.
                    m_animationFountainOn.onFinish = delegate(CompositionSequence a)
                        {
                            m_animationFountainOn.Hide();
                            m_animationFountain.ShowAndPlay();

                            m_zoneTakeVegetableChip.Show();
                            m_zoneTakeWoodenHandle.Show();

                            ShowTip("138_push_wheel");
                        };
                }
                else
                {
                    // On re-entry after the push, the looping sound, the fountain and the take
                    // zones are restored without the start-up animation.
                    PlaySound("138/138_water_idle", true);
                    m_animationFountainOn.Hide();
                    m_animationFountain.ShowAndPlay();

                    m_zoneTakeVegetableChip.Show();
                    m_zoneTakeWoodenHandle.Show();
                }
            }, Cursor.Type.HandAnimated);
        //==========
        MakeCompositeTask("138_zoom_fountain_unused",
            AddFindToolTask("138_vegetable_chip#1", m_layerVegetableChip.gameObject, m_zoneTakeVegetableChip, (task) =>
                {
                    if (!task.complete)
                        GameState.Set("138_take_vegetable_chip", true);
                }),
            AddFindToolTask("138_wooden_handle#3", m_layerWoodenHandle.gameObject, m_zoneTakeWoodenHandle, (task) =>
            {
                if (!task.complete)
                {
                }
            })
        ).onComplete += delegate(Task a) { Disable(); };
    }
}
