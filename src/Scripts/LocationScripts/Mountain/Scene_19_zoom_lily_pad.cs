/*
 * Runs a chain of plants that are pushed aside one after another, followed by a sealed bottle and
 * a labyrinth piece to take. Awake leaves only the first plant zone visible. Each plant's trigger
 * task plays its animation, and PlantAnimFinish then opens the next plant zone, or shows the
 * bottle zone after the last plant. Taking the bottle reveals the piece zone, and taking the piece
 * disables the scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_19_zoom_lily_pad : ZoomSceneQuadrateBig
{
    [SerializeField] private List<ActiveZone> m_zonePushPlant;
    [SerializeField] private ActiveZone m_zoneTakePartOfLabyrinth;
    [SerializeField] private ActiveZone m_zoneTakeSealedBottle;

    [SerializeField] private Sprite m_layerPartOfLabyrinth;
    [SerializeField] private Sprite m_layerSealedBottle;

    [SerializeField] private List<CompositionSequence> m_animationPushPlant;
    [SerializeField] private List<CompositionSequence> m_animRandom;
    
    // Awake is called when the script instance is being loaded.
    public override void Awake()
    {
        base.Awake();

        // Starts at 1 so the first plant zone stays visible; each later zone waits for the push
        // before it.
        for (int i = 1; i < m_zonePushPlant.Count; ++i)
            m_zonePushPlant[i].Hide();

        m_zoneTakePartOfLabyrinth.Hide();
        m_zoneTakeSealedBottle.Hide();

        foreach (CompositionSequence c in m_animationPushPlant)
            c.Stop();
                
        PlayRandomAnimations(m_animRandom);
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        // m_zonePushPlant and m_animationPushPlant are indexed together, so both lists need the
        // same order and length.
        for (int i = 0; i < m_zonePushPlant.Count; ++i)
        {
            // Copies the loop index so each callback keeps its own plant rather than the loop
            // variable's final value.
            int plantID = i;

            AddTriggerTask(m_zonePushPlant[plantID], (task) =>
            {
                m_zonePushPlant[plantID].Hide();

                if (!task.complete)
                {
                    PlaySound("19/19_push_plant");
                    m_animationPushPlant[plantID].Play();
                    m_animationPushPlant[plantID].onFinish = (a) =>
                    {
                        PlantAnimFinish(plantID);
                    };
                }
                else
                {
                    // A completed push skips the animation and goes straight to opening the next
                    // zone, so a reload rebuilds the chain up to where it stopped.
                    PlantAnimFinish(plantID);
                }
            }, Cursor.Type.HandAnimated);
        }

        AddFindToolTask("19_sealed_bottle", m_layerSealedBottle.gameObject, m_zoneTakeSealedBottle, (task) =>
        {
            // The piece zone appears once the bottle is taken, whether on the first take or on a
            // reload.
            m_zoneTakePartOfLabyrinth.Show();

            if(!task.complete)
                GameState.Set("19_zoom_lily_pad_take_sealed_bottle", true);
        });

        AddFindToolTask("19_part_of_labyrinth#2", m_layerPartOfLabyrinth.gameObject, m_zoneTakePartOfLabyrinth, (task) =>
        {
            if (!task.complete)
            {
                GameState.Set("19_zoom_lily_pad_take_part_of_labyrinth", true);
                Disable();
            }
            else Disable();
        });
    }

    // PlantAnimFinish
    private void PlantAnimFinish(int index)
    {
        // Example with three plants: finishing index 0 shows zone 1, index 1 shows zone 2, and
        // index 2 (Count - 1) sets the water-plant flag and shows the bottle zone.
        m_animationPushPlant[index].Rewind(true);
        if (index == m_zonePushPlant.Count - 1)
        {
            GameState.SetIfNot("19_zoom_lily_pad_push_water_plant", true);
            m_zoneTakeSealedBottle.Show();
        }
        else
        {
            m_zonePushPlant[index + 1].Show();
        }
    }
}
