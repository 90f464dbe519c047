/*
 * On first entry, records that the intro was seen, plays the intro movie with its sound and loads
 * the swamp scene when the movie ends; later entries load that scene at once.
 */
using UnityEngine;
using System;

public class Scene_18_swamp_intro : QuestScene
{
    [SerializeField] private ActiveZone m_portalForwardSwamp; // Portal to main scene

    public override void Awake()
    {
        base.Awake();

        CreateLevelLink(m_portalForwardSwamp, "18_swamp_sw", Cursor.Type.MoveUp);
    }

    public override void Start()
    {
        base.Start();

        if (!GameState.Has("18_swamp_intro"))
        {
            GameState.Set("18_swamp_intro", true);

            var movie = PlayMovie("18_intro", 3.6f, () =>
            {
                PlaySound("18/18_intro");
            });

            movie.onFinish += () =>
            {
                StopSound("18/18_intro");
                IngamePanel.Hide();
                App.LoadLevel("18_swamp_sw");
            };

            // Returning here leaves the scene change to the movie's onFinish handler.
            return;
        }

        App.LoadLevel("18_swamp_sw");
    }
}
