/*
 * Runs a lever mechanism in a technical room. Before the energy crystal is applied, clicking the
 * lever plays the mechanism forward and then backward as a failed try. After the crystal is
 * applied, a push-lever trigger runs the mechanism for real, starts the crystal and gears, and
 * then either disables the zoom or loads "31_crystal_coffin_intro". The puzzle and wrench pickups
 * set flags that, together with "30_energy_crystal_work", let NeedDisable decide when the room is
 * finished. m_isMechanismWrong and m_onWrongMechanismFinish handle a crystal applied while a
 * failed lever run is still animating.
 */
using System;
using UnityEngine;

#region auto generated
/* auto generated code */
public class Scene_30_zoom_technical_room : ZoomSceneBig
{
#pragma warning disable 414, 168, 219
	[SerializeField] private ActiveZone m_zoneApplyEnergyCrystal = null;
	[SerializeField] private ActiveZone m_zoneClickLever = null;
	[SerializeField] private ActiveZone m_zonePushLever = null;
	[SerializeField] private ActiveZone m_zoneTakePuzzle = null;
	[SerializeField] private ActiveZone m_zoneTakeWrench = null;
	[SerializeField] private Sprite m_layerPuzzle = null;
	[SerializeField] private Sprite m_layerWrench = null;
	[SerializeField] private CompositionSequence m_animationApplyEnergyCrystal = null;
	[SerializeField] private CompositionSequence m_animationBeetle = null;
	[SerializeField] private CompositionSequence m_animationCrystalWork = null;
	[SerializeField] private CompositionSequence m_animationGears = null;
	[SerializeField] private CompositionSequence m_animationMechanism = null;
	[SerializeField] private CompositionSequence m_animationRope = null;
#pragma warning restore 414, 168, 219
#endregion

    /// <summary>
    /// Set when the crystal finishes applying during a failed lever run; the reverse run's finish
    /// calls it instead of showing the click lever again.
    /// </summary>
    private Action m_onWrongMechanismFinish;
    /// <summary>
    /// True from a lever click until the backward mechanism animation finishes.
    /// </summary>
    private bool m_isMechanismWrong;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyEnergyCrystal, "30_no_energy_crystal");
        m_zoneClickLever.cursor = Cursor.Type.HandAnimated;
        m_zoneClickLever.onMouseClick = OnClickLever;
        m_zonePushLever.Hide();
        m_animationApplyEnergyCrystal.StopAndHide();
        m_animationCrystalWork.StopAndHide();
        m_animationGears.Stop();
        m_animationMechanism.Stop();
        m_animationRope.Stop();
        PlayRandomAnimation(m_animationBeetle);
    }

    public override void Start()
    {
        base.Start();

        // The first-visit tip is shown only once, guarded by its own flag.
        if (!GameState.Has("30_technical_room_first"))
        {
            GameState.Set("30_technical_room_first", true);
            ShowTip("30_technical_room_first");
        }
        
        // The crystal animation is shown in both branches. On first application, the push lever
        // replaces the click lever when the animation ends, unless a failed run is in progress, in
        // which case the swap is deferred through m_onWrongMechanismFinish; OnClickLever has
        // already hidden the click lever in that case.
        AddApplyToolTask("28_energy_crystal", m_zoneApplyEnergyCrystal, task =>
        {
            m_zoneApplyEnergyCrystal.Hide();
            m_animationApplyEnergyCrystal.Show();
            if (!task.complete)
            {
                PlaySound("30/30_apply_energy_crystal");
                m_animationApplyEnergyCrystal.Play();
                m_animationApplyEnergyCrystal.onFinish = a =>
                    {
                        if (m_isMechanismWrong)
                        {
                            m_onWrongMechanismFinish = () =>
                            {
                                m_zonePushLever.Show();
                            };
                        }
                        else
                        {
                            m_zoneClickLever.Hide();
                            m_zonePushLever.Show();
                        }
                        ShowTip("30_after_apply_energy_crystal");
                    };
            }
            else
            {
                m_animationApplyEnergyCrystal.Rewind(true);
                m_zoneClickLever.Hide();
                m_zonePushLever.Show();
            }
        });

        // The first push stores "30_energy_crystal_work", runs the mechanism forward and then
        // switches to the working crystal and gears. In a restored state, the mechanism is rewound
        // and the working crystal, gears and electric sound start at once.
        AddTriggerTask(m_zonePushLever, task =>
        {
            m_zonePushLever.Hide();
            if (!task.complete)
            {
                GameState.Set("30_energy_crystal_work", true);
                PlaySound("30/30_mechanism_right");
                PlayAnimMechanism(() =>
                    {
                        m_animationApplyEnergyCrystal.Hide();
                        m_animationCrystalWork.ShowAndPlay();
                        m_animationGears.Play();
                    });

                // Example: with a mechanism duration of 2, the zoom waits 3.5 before being
                // disabled or before loading the next level.
                var desiredPlayingTime = m_animationMechanism.duration + 1.5f;
                // If the puzzle and wrench were already taken, the room is finished and is
                // disabled; otherwise the game moves on to the crystal coffin intro and sets
                // "30_load_crystal_coffin" first.
                if (NeedDisable())
                {
                    DisableAt(desiredPlayingTime);
                }
                else
                {
                    AddTimer(desiredPlayingTime, t =>
                        {
                            GameState.Set("30_load_crystal_coffin", true);
                            App.LoadLevel("31_crystal_coffin_intro");
                        });
                }
            }
            else
            {
                m_animationMechanism.Rewind(true);
                m_animationApplyEnergyCrystal.Hide();
                m_animationCrystalWork.ShowAndPlay();
                m_animationGears.Play();
                PlaySound("30/30_electic", true);
            }
        }, Cursor.Type.HandAnimated);

        AddFindToolTask("29_puzzle#3", m_layerPuzzle.gameObject, m_zoneTakePuzzle, task =>
        {
            if (!task.complete)
            {
                GameState.Set("30_take_puzzle");
                DisableIfNeeded();
            }
        });

        AddFindToolTask("30_wrench", m_layerWrench.gameObject, m_zoneTakeWrench, task =>
        {
            if (!task.complete)
            {
                GameState.Set("30_take_wrench");
                DisableIfNeeded();
            }
        });

        // Checked once on start, so a room whose three flags are all set is disabled as soon as it
        // opens.
        DisableIfNeeded();
    }

    private bool NeedDisable()
    {
        return GameState.Has("30_energy_crystal_work") && GameState.Has("30_take_puzzle") && GameState.Has("30_take_wrench");
    }

    private void DisableIfNeeded()
    {
        if (NeedDisable())
        {
            Disable();
        }
    }

    /// <summary>
    /// Plays the mechanism forward, then from its finish handler rewinds it and plays the mechanism
    /// and rope backwards. When the backward run ends, the flag is cleared and the rope stopped,
    /// and then either the click lever returns or the deferred crystal action runs; the mechanism
    /// tip follows either way.
    /// </summary>
    private void OnClickLever(MouseResponder m)
    {
        m_zoneClickLever.Hide();
        m_isMechanismWrong = true;
        PlaySound("30/30_mechanism_wrong");
        PlayAnimMechanism(() =>
            {
                m_animationMechanism.Rewind(true);
                m_animationRope.PlayBackwards();
                m_animationMechanism.PlayBackwards();
                m_animationMechanism.onFinish = a =>
                {
                    m_isMechanismWrong = false;
                    m_animationRope.Stop();
                    if (m_onWrongMechanismFinish == null)
                    {
                        m_zoneClickLever.Show();
                    }
                    else
                    {
                        m_onWrongMechanismFinish();
                    }
                    ShowTip("30_tip_mechanism");
                };
            });
    }

    /// <summary>
    /// Starts the rope and mechanism together and replaces the mechanism's onFinish, so any earlier
    /// handler is dropped; at the end the rope stops and the optional callback runs. OnClickLever
    /// reassigns onFinish again inside that callback for its backward run.
    /// </summary>
    private void PlayAnimMechanism(Action onFinish)
    {
        m_animationRope.Play();
        m_animationMechanism.Play();
        m_animationMechanism.onFinish = a =>
            {
                m_animationRope.Stop();
                if (onFinish != null)
                {
                    onFinish();
                }
            };
    }
}
