/*
 * Builds the garden location. Awake wires the back portal, four zoom links and the idle
 * animations. Start, and every zoom close, then re-read GameState flags that this garden's zooms
 * set, so the layers here match what the player did inside them. The frog runs as a loop that
 * reschedules itself, alternating idle cycles and one-shot jumps, and ends once the
 * "134_wooden_wheel_down" flag appears.
 */
using UnityEngine;

using System.Collections.Generic;

public class Scene_134_garden_r : QuestScene
{
    [SerializeField] private ActiveZone m_zoneTakeGrapes;
    [SerializeField] private ActiveZone m_zoneZoomCatFlower;
    [SerializeField] private ActiveZone m_zoneZoomPalm;
    [SerializeField] private ActiveZone m_zoneZoomStoreroom;
    [SerializeField] private ActiveZone m_zoneZoomTimber;
    [SerializeField] private Sprite m_layerBambooStalk;
    [SerializeField] private Sprite m_layerCats;
    [SerializeField] private Sprite m_layerDoorOpen;
    [SerializeField] private Sprite m_layerFrog;
    [SerializeField] private Sprite m_layerFrogIdle;
    [SerializeField] private Sprite m_layerSaw;
    [SerializeField] private CompositionSequence m_animationCats;
    [SerializeField] private CompositionSequence m_animationGrapes;
    [SerializeField] private List<CompositionSequence> m_animRandom1;
    [SerializeField] private List<Sprite> m_animRandom2;

    public override void Awake()
    {
        base.Awake();

        AudioSystem.PlayInternoise("134/134_idle");

        m_returnLocationID = "132_lake_r";

        CreateLevelLink("portal_back", "132_lake_r", Cursor.Type.MoveDown);

        CreateZoomLink(m_zoneZoomCatFlower, "134_zoom_cat_flower");
        CreateZoomLink(m_zoneZoomPalm, "134_zoom_palm");
        CreateZoomLink(m_zoneZoomStoreroom, "134_zoom_storeroom");
        CreateZoomLink(m_zoneZoomTimber, "134_zoom_timber");

        // These layers start hidden and only ValidateLayers reveals them once their flags are set,
        // so a first visit shows the default garden.
        m_layerCats.Hide();
        m_layerDoorOpen.Hide();
        m_layerFrog.Hide();

        PlayRandomAnimations(m_animRandom1);
        PlayRandomAnimations(m_animRandom2);

        PlayFrogAnim();
    }

    public override void Start()
    {
        base.Start();

        ValidateLayers();

        AddFindToolTask("134_grapes", m_animationGrapes.gameObject, m_zoneTakeGrapes, (task) =>
        {
            if (!task.complete)
            {
            }
        }
        );
  }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);

        // The zooms set the flags read below (bamboo taken, door opened, wheel down, fish applied)
        // while they are open, so the layers are refreshed on close instead of on the next visit.
        ValidateLayers();
    }

    private void ValidateLayers()
    {
        if (!GameState.Has("134_first_in"))
        {
            GameState.Set("134_first_in", true);
            ShowTip("134_first_in");
        }

        if (GameState.Has("134_take_bamboo_stalk"))
        {
            m_layerBambooStalk.Hide();
        }

        if (GameState.Has("134_door_open"))
        {
            m_layerDoorOpen.Show();
        }

        // With the wheel down, both frog layers are stopped and hidden; PlayFrogAnim and its timer
        // check the same flag, which ends the frog loop.
        if (GameState.Has("134_wooden_wheel_down"))
        {
            m_layerSaw.Hide();
            m_layerFrog.StopAnimation();
            m_layerFrog.Hide();
            m_layerFrogIdle.StopAnimation();
            m_layerFrogIdle.Hide();
        }

        if (GameState.Has("134_fish_applied"))
        {
            m_animationCats.StopAndHide();
            m_layerCats.Show();
        }
    }

    private void PlayFrogAnim()
    {
        if (!GameState.Has("134_wooden_wheel_down"))
        {
            m_layerFrogIdle.Show();
            m_layerFrogIdle.PlayAnimation(ChangeType.StartToEndCycled);

            // Waits a whole number of idle cycles: e.g. 2 cycles of a 24-frame idle at 12 FPS
            // gives 2 * 24 / 12 = 4 seconds.
            float timeToFire = Randomizer.Int(1, 3) * m_layerFrogIdle.framesCount / m_layerFrogIdle.FPS;

            AddTimer(timeToFire, (t) =>
            {
                // Checked again because the timber zoom may set the flag while this timer is
                // pending.
                if (!GameState.Has("134_wooden_wheel_down"))
                {
                    m_layerFrogIdle.StopAnimation();
                    m_layerFrogIdle.Hide();
                    m_layerFrog.Show();
                    m_layerFrog.PlayAnimation(ChangeType.StartToEnd).onFinish = delegate ()
                    {
                        m_layerFrog.Hide();

                        // Recursing restarts the idle layer, so idle and jump keep alternating
                        // until the flag is set.
                        PlayFrogAnim();
                    };
                }
            });
        }
    }

}
