/*
 * Runs a zoom where the owl key is applied to a lens, which reveals a labyrinth piece whose
 * removal starts the first light beam. The apply task shows the take zone when the key animation
 * ends, or at once for a completed task. The trigger task then sets 19_show_beam_1, plays the beam
 * and adds the piece to the inventory. Both callbacks branch on task.complete, either playing the
 * action or restoring its result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_19_zoom_lens : ZoomSceneTall
{
    [SerializeField] private ActiveZone m_zoneApplyKeyOwl;
    [SerializeField] private ActiveZone m_zoneTakePartOfLabyrinth;

    [SerializeField] private Sprite m_layerPartOfLabyrinth;

    [SerializeField] private CompositionSequence m_animationApplyKeyOwl;
    [SerializeField] private CompositionSequence m_animationBeam;
    [SerializeField] private CompositionSequence m_animationKeyOwl;
    [SerializeField] private List<CompositionSequence> m_animRandom;

    // Awake is called when the script instance is being loaded.
    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyKeyOwl, "19_no_key_owl");

        m_zoneTakePartOfLabyrinth.Hide();

        m_animationApplyKeyOwl.Stop();
        m_animationBeam.StopAndHide();
        // The inserted key stays hidden until the apply task runs, while the apply animation is
        // only stopped.
        m_animationKeyOwl.Hide();

        PlayRandomAnimations(m_animRandom);
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        AddApplyToolTask("20_key_owl", m_zoneApplyKeyOwl, (task) =>
        {
            m_zoneApplyKeyOwl.Hide();

            m_animationKeyOwl.Show();

            if (!task.complete)
            {
                GameState.Set("19_key_owl_applied", true);

                PlaySound("19/19_apply_key_owl");
                m_animationApplyKeyOwl.Play();
                m_animationApplyKeyOwl.onFinish = (a) =>
                {
                    m_zoneTakePartOfLabyrinth.Show();
                };
            }
            else
            {
                // For a completed task the key animation is put into its applied state with no
                // Play call, and the piece is offered straight away.
                m_animationApplyKeyOwl.Rewind(false);
                m_animationApplyKeyOwl.Rewind(true);

                m_zoneTakePartOfLabyrinth.Show();
            }
        });

        AddTriggerTask(m_zoneTakePartOfLabyrinth, (task) =>
        {
            m_zoneTakePartOfLabyrinth.Hide();

            if (!task.complete)
            {
                // Beam 1 starts here; the gem zooms read 19_show_beam_N to show their incoming
                // beam.
                GameState.Set("19_show_beam_1", true);

                // If reflector 1 is already mounted, the gem 1 mini-quest flag is raised so the
                // hint points there.
                if (GameState.Has("19_apply_reflector_1"))
                    GameState.Set("19_mq_need_use_gem_1", true);

                m_layerPartOfLabyrinth.Hide();
                m_animationBeam.ShowAndPlay();
                m_animationBeam.onFinish = (a) =>
                {
                    // Labyrinth pieces are also taken in other zooms, such as
                    // 19_part_of_labyrinth#2 on the lily pad, so an existing tool is reused and
                    // only its piece count goes up.
                    Tool tool = Tools.Have("19_part_of_labyrinth") ? Tools.Get("19_part_of_labyrinth") : Tools.Add("19_part_of_labyrinth");
                    tool.piecesFound++;

                    ToolFoundScreen.Show(tool, (tfs) =>
                    {
                        InventoryPanel.Reload(true);
                    });
                };

                // Disables the scene once the beam animation's duration has passed, while the
                // found-tool screen opens from onFinish.
                DisableAt(m_animationBeam.duration);
            }
            else Disable();
        }, Cursor.Type.HandAnimated);
    }
}
