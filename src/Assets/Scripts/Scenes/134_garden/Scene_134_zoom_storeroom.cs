/*
 * Runs the storeroom close-up as a chain. Taking the bamboo stalk reveals the key zone, the key
 * opens the door, and the open door reveals three pickups. When all three are found, their
 * composite task disables the zoom. Each step's callback has a fresh branch that animates and a
 * completed branch that sets the end state directly. The garden scene reads the flags
 * "134_take_bamboo_stalk" and "134_door_open" to update its layers.
 */
using UnityEngine;

using System.Collections.Generic;

public class Scene_134_zoom_storeroom : ZoomSceneTall
{
    [SerializeField] private ActiveZone m_zoneApplyKey;
    [SerializeField] private ActiveZone m_zoneDoorOpen;
    [SerializeField] private ActiveZone m_zoneTakeBambooStalk;
    [SerializeField] private ActiveZone m_zoneTakeKettlebell;
    [SerializeField] private ActiveZone m_zoneTakeLadle;
    [SerializeField] private ActiveZone m_zoneTakeSecateurs;
    [SerializeField] private Sprite m_layerBambooStalk;
    [SerializeField] private Sprite m_layerKettlebell;
    [SerializeField] private Sprite m_layerLadle;
    [SerializeField] private Sprite m_layerSecateurs;
    [SerializeField] private CompositionSequence m_animationApplyKey;
    [SerializeField] private CompositionSequence m_animationDoorOpen;
    [SerializeField] private List<CompositionSequence> m_animRandom;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyKey, "134_no_key");

        // Everything past the bamboo stalk starts hidden; each zone is shown only by the previous
        // step's callback.
        m_zoneApplyKey.Hide();
        m_zoneDoorOpen.Hide();

        m_zoneTakeKettlebell.Hide();
        m_zoneTakeLadle.Hide();
        m_zoneTakeSecateurs.Hide();

        m_animationApplyKey.Stop();
        m_animationDoorOpen.StopAndHide();

        PlayRandomAnimations(m_animRandom);
  }

    public override void Start()
    {
        base.Start();

        AddFindToolTask("134_bamboo_stalk", m_layerBambooStalk.gameObject, m_zoneTakeBambooStalk, (task) =>
        {
            // Shown in both branches, so the key zone appears whether the bamboo task completes
            // now or was already complete.
            m_zoneApplyKey.Show();

            if (!task.complete)
            {
                GameState.Set("134_take_bamboo_stalk", true);
            }
        });

        AddApplyToolTask("133_key", m_zoneApplyKey, (task) =>
        {
            m_zoneApplyKey.Hide();

            if (!task.complete)
            {
                PlaySound("134/134_apply_key", false);

                m_animationApplyKey.Play();
                // The door zone appears only after the key animation finishes, so the door cannot
                // be opened mid-animation.
                m_animationApplyKey.onFinish = delegate(CompositionSequence a)
                {
                    m_animationApplyKey.Hide();
                    m_animationDoorOpen.Show();

                    m_zoneDoorOpen.Show();
                };
            } 
            else
            {
                m_animationApplyKey.Hide();
                m_animationDoorOpen.Show();

                m_zoneDoorOpen.Show();
            }
        }, Cursor.Type.Apply, false);

        // Opening the door is a trigger task on a plain click and needs no tool.
        AddTriggerTask(m_zoneDoorOpen, (task) =>
        {
            m_zoneDoorOpen.Hide();

            if (!task.complete)
            {
                GameState.Set("134_door_open", true);
                PlaySound("134/134_door_open", false);

                m_animationDoorOpen.Play();
                m_animationDoorOpen.onFinish = delegate(CompositionSequence a)
                {
                    m_zoneTakeKettlebell.Show();
                    m_zoneTakeLadle.Show();
                    m_zoneTakeSecateurs.Show();
                };
            } 
            else
            {
                // Already opened: the door animation is rewound with Rewind(true) instead of being
                // played, and the pickups show at once.
                m_animationDoorOpen.Rewind(true);
                m_zoneTakeKettlebell.Show();
                m_zoneTakeLadle.Show();
                m_zoneTakeSecateurs.Show();
            }
        },
        Cursor.Type.HandAnimated);

        MakeCompositeTask("134_zoom_storeroom_unused", new Task[]
        {
            AddFindToolTask("134_kettlebell", m_layerKettlebell.gameObject, m_zoneTakeKettlebell, (task) =>
            {
                if (!task.complete)
                {
                }
            }),
            AddFindToolTask("134_ladle", m_layerLadle.gameObject, m_zoneTakeLadle, (task) =>
            {
                if (!task.complete)
                {
                }
            }),
            AddFindToolTask("134_secateurs", m_layerSecateurs.gameObject, m_zoneTakeSecateurs, (task) =>
            {
                if (!task.complete)
                {
                }
            })
        }).onComplete += (a) => 
        {
            // Fires once the kettlebell, ladle and secateurs are all found.
            Disable();
        };
    }
}
