/*
 * Drives one stage of a beam relay, a reflector socket with a lever, numbered by m_beamNumber. Any
 * of the three reflector items can be placed in the socket. After that, the lever either only
 * plays a click, when no beam has arrived yet (19_show_beam_<m_beamNumber> unset), or becomes
 * pushable. Pushing it sets the beam flag for m_beamNumber + 1, which a stage with that number,
 * such as the gem 2 zoom, reads in its Start to show its incoming beam. The flags
 * 19_apply_reflector_<n> and 19_show_beam_<n> are the state shared between the handlers here and
 * with other stages.
 */
using UnityEngine;

public class Scene_19_zoom_gem_1 : ZoomSceneWide
{
    #region Inspector

    [SerializeField]
    ActiveZone m_zoneApplyReflector;
    [SerializeField]
    ActiveZone m_zoneClickLever;
    [SerializeField]
    ActiveZone m_zonePushLever;

    [SerializeField]
    CompositionSequence m_animationApplyReflector;
    [SerializeField]
    CompositionSequence m_animationBeam;
    [SerializeField]
    CompositionSequence m_animationBeamReflector;
    [SerializeField]
    CompositionSequence m_animationMount;
    [SerializeField]
    CompositionSequence m_animationMountReflector;
    [SerializeField]
    CompositionSequence m_animationMountReflectorBeam;

    [SerializeField]
    int m_beamNumber;
    #endregion

    #region Zoom implementation
    /// <summary>
    /// Инициализация
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        //МиниКвест Инициализация
        AddMiniQuest();
        
        ShowTipOnClick(m_zoneApplyReflector, new[] { "19_no_reflector" });
        m_zoneClickLever.cursor = Cursor.Type.HandAnimated;
        m_zoneClickLever.onMouseClick = OnLeverClick;
        m_zonePushLever.Hide();

        m_animationApplyReflector.StopAndHide();
        m_animationBeam.StopAndHide();
        m_animationBeamReflector.StopAndHide();
        // The bare mount stays visible, while every reflector variant starts hidden.
        m_animationMount.Stop();
        m_animationMountReflector.StopAndHide();
        m_animationMountReflectorBeam.StopAndHide();
    }

    /// <summary>
    /// Зум инициализирован
    /// </summary>
    public override void Start()
    {
        base.Start();

        // A beam already delivered by the previous stage is shown arriving here.
        if (GameState.Has("19_show_beam_" + m_beamNumber))
        {
            m_animationBeam.ShowAndPlay();
        }

        // One apply task per reflector item, all on the same zone, so whichever reflector is held
        // fits.
        for (int i = 1; i <= 3; i++)
        {
            AddApplyToolTask("18_reflector_" + i, m_zoneApplyReflector, task =>
            {

                m_zoneApplyReflector.Hide();
                m_animationMount.Hide();
                m_zoneClickLever.Hide();

                if (!task.complete)
                {
                    // Recorded under this stage's number, not the reflector item's number i.
                    GameState.Set("19_apply_reflector_" + m_beamNumber, true);

                    PlaySound("19/19_apply_reflector_1");

                    m_animationApplyReflector.ShowAndPlay();

                    m_animationApplyReflector.onFinish = a =>
                    {
                        m_animationApplyReflector.Hide();
                        ShowTip("19_tip_reflector");
                        // The beam may have arrived before the reflector; in that case the lever
                        // can be pushed straight away.
                        if (!GameState.Has("19_show_beam_" + m_beamNumber))
                        {
                            m_animationMountReflector.Show();
                            m_zoneClickLever.Show();
                        }
                        else
                        {
                            m_animationMountReflectorBeam.Show();
                            m_zonePushLever.Show();
                        }
                    };
                }
                else if (!GameState.Has("19_show_beam_" + m_beamNumber))
                {
                    // Revisit after the reflector was placed: the same end state as the onFinish
                    // above, without the animation.
                    m_animationMountReflector.Show();
                    m_zoneClickLever.Show();
                }
                else
                {
                    m_animationMountReflectorBeam.Show();
                    m_zonePushLever.Show();
                }
            },
            Cursor.Type.Apply,
            false);
        }


        AddTriggerTask(m_zonePushLever, task =>
        {
            m_zonePushLever.Hide();

            if (!task.complete)
            {
                //Запускаем анимацию луча
                GameState.Set("19_show_beam_" + (m_beamNumber + 1), true);
                // Example: with m_beamNumber = 1 the line above sets 19_show_beam_2, and the gem 2
                // mini-quest flag is raised only if reflector 2 is already in place.
                if (GameState.Has("19_apply_reflector_2"))
                {
                    GameState.Set("19_mq_need_use_gem_2", true);
                }

                PlaySound("19/19_lever_push_1");
                m_animationMountReflectorBeam.ShowAndPlay();

                // The plain incoming beam is swapped for the beam bouncing off the reflector.
                m_animationBeam.StopAndHide();

                m_animationBeamReflector.ShowAndPlay();

                // Closes once the reflected-beam animation has played its full length.
                DisableAt(m_animationBeamReflector.duration);
            }
            else
            {
                // On revisit the push is already done, so the zoom closes at once.
                Disable();
            }
        },
        Cursor.Type.HandAnimated);
    }

    /// <summary>
    /// Обработчик события: клик по рычагу
    /// </summary>
    /// <param name="m"></param>
    void OnLeverClick(MouseResponder m)
    {
        // Input stays blocked until the chosen animation ends and its tip is shown.
        m_inputBlocker.Show();
        CompositionSequence sequence = null;
        string tip = string.Empty;

        // With a reflector in place, the mount-with-reflector animation plays; without one, the
        // bare mount plays with one of the random lever tips.
        switch (GameState.Has("19_apply_reflector_" + m_beamNumber))
        {
            case true:
                sequence = m_animationMountReflector;
                tip = "19_tip_reflector";
                break;

            case false:
                sequence = m_animationMount;
                tip = "19_tip_lever_" + Randomizer.Int(1, 2);
                break;
        }

        PlaySound("19/19_lever_click_1");

        sequence.Play();

        sequence.onFinish = a =>
        {
            ShowTip(tip);
            m_inputBlocker.Hide();
        };
    }

    /// <summary>
    /// Обработка использования не верного инструмента
    /// </summary>
    /// <param name="task"></param>
    public override void OnWrongTool(ApplyToolTask task)
    {
        string toolName = GenericPanel<InventoryPanel>.instance.activeTool.name;
        // All three apply tasks share this zone, so any reflector tool returns here before the
        // base wrong-tool handling.
        if (task.trigger == m_zoneApplyReflector)
        {
            if (toolName == "18_reflector_1"
                || toolName == "18_reflector_2" 
                || toolName == "18_reflector_3")
            {
                return;
            }
        }

        base.OnWrongTool(task);
    }

    //MiniQuest GetQuest Добавление в ГГ ответственный объект
    void AddMiniQuest()
    {
        // Registers the push-lever zone as the target for this mini-quest flag, then clears the
        // flag if it is set, so each Awake starts with it false.
        GlobalHint.RegisterMiniQuestInfo(name, m_zonePushLever.name, "19_mq_need_use_gem_1", true);
        if ((bool)GameState.Get("19_mq_need_use_gem_1", false)) GameState.Set("19_mq_need_use_gem_1", false); 
    }
    #endregion
}
