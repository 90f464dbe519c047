/*
 * Sets up the jewelry table scene: a back portal to 19_entrance_cave_sw, four zoom links, and a
 * spot where the sealed bottle from the lily pad zoom is opened. Awake hides the layers that
 * belong to later states. Start shows the first-visit tip, registers the bottle task and calls
 * ValidateLayers, which redraws sprites from GameState flags. OnZoomClose runs ValidateLayers
 * again, so changes made inside a zoom appear once it closes. The bottle zoom link stays hidden
 * until the cork animation ends or a completed task restores it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_20_jewelry_table_sw : QuestScene
{
    [SerializeField] private ActiveZone m_zoneApplySealedBottle;
    [SerializeField] private ActiveZone m_zoneZoomBag;
    [SerializeField] private ActiveZone m_zoneZoomBottle;
    [SerializeField] private ActiveZone m_zoneZoomCalendar;
    [SerializeField] private ActiveZone m_zoneZoomCasket;

    [SerializeField] private Sprite m_layerBagClose;
    [SerializeField] private Sprite m_layerBagOpen;
    [SerializeField] private Sprite m_layerBagStrip;
    [SerializeField] private Sprite m_layerBottle;
    [SerializeField] private Sprite m_layerClockHands;
    [SerializeField] private Sprite m_layerCork;
    [SerializeField] private Sprite m_layerCoverClose;
    [SerializeField] private Sprite m_layerCoverOpen;
    [SerializeField] private Sprite m_layerForgedStars;
    [SerializeField] private Sprite m_layerGemstoneApple;
    [SerializeField] private Sprite m_layerLockClose;
    [SerializeField] private Sprite m_layerLockOpen;
    [SerializeField] private Sprite m_layerPartOfLabyrinth;
    [SerializeField] private Sprite m_layerSlingshot;
    [SerializeField] private Sprite m_layerTweezers;

    [SerializeField] private CompositionSequence m_animationBeam;
    [SerializeField] private CompositionSequence m_animationOpenCork;
    [SerializeField] private List<CompositionSequence> m_animRandom;

    // Use this for initialization
    public override void Awake()
    {
        base.Awake();

        // Also used as the target of the back portal created below.
        m_returnLocationID = "19_entrance_cave_sw";

        CreateLevelLink("portal_back", m_returnLocationID, Cursor.Type.MoveDown);

        CreateZoomLink(m_zoneZoomBag, "20_zoom_bag");
        CreateZoomLink(m_zoneZoomBottle, "20_zoom_bottle");
        CreateZoomLink(m_zoneZoomCalendar, "20_zoom_calendar");
        CreateZoomLink(m_zoneZoomCasket, "20_zoom_casket");

        ShowTipOnClick(m_zoneApplySealedBottle, "20_no_sealed_bottle");

        // The bottle zoom can be entered only after the sealed bottle has been opened.
        m_zoneZoomBottle.Hide();

        m_layerBagOpen.Hide();
        m_layerBagStrip.Hide();
        m_layerCork.Hide();
        m_layerCoverOpen.Hide();
        m_layerBottle.Hide();
        m_layerLockOpen.Hide();

        m_animationBeam.StopAndHide();
        m_animationOpenCork.Stop();

        PlayRandomAnimations(m_animRandom);
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        // The flag is set before the tip is shown, so later visits skip the intro tip.
        if (!GameState.Has("20_first_in"))
        {
            GameState.Set("20_first_in", true);
            ShowTip("20_first_in");
        }

        AddApplyToolTask("19_sealed_bottle", m_zoneApplySealedBottle, (task) =>
        {
            m_zoneApplySealedBottle.Hide();

            m_layerCork.Show();
            m_layerBottle.Show();

            if (!task.complete)
            {
                PlaySound("20/20_apply_sealed_bottle");
                m_animationOpenCork.Play();
                m_animationOpenCork.onFinish = (a) =>
                {
                    m_zoneZoomBottle.Show();
                };
            }
            else
            {
                m_animationOpenCork.Rewind(false);
                m_animationOpenCork.Rewind(true);

                // A reload keeps the bottle zoom closed once 20_zoom_bottle_disabled is set.
                if(!GameState.Has("20_zoom_bottle_disabled"))
                    m_zoneZoomBottle.Show();
            }
        });

        // Runs after task setup so the layers match saved progress on entry.
        ValidateLayers();
    }

    // ValidateLayers
    private void ValidateLayers()
    {
        if (GameState.Has("20_take_tweezers"))
            m_layerTweezers.Hide();

        if (GameState.Has("20_take_part_of_labyrinth"))
            m_layerPartOfLabyrinth.Hide();

        if (GameState.Has("20_gold_miners_symbol_applied"))
        {
            m_layerCoverClose.Hide();
            m_layerCoverOpen.Show();

            m_layerLockClose.Hide();
            m_layerLockOpen.Show();
        }

        if (GameState.Has("20_take_forged_stars"))
            m_layerForgedStars.Hide();

        if (GameState.Has("20_clock_hands"))
            m_layerClockHands.Hide();

        // Set by the lever push in Scene_19_zoom_gem_3 when its m_beamNumber is 3.
        if (GameState.Has("19_show_beam_4"))
            m_animationBeam.ShowAndPlay();

        // This check must come after the beam check, so an opened bag hides the beam even while
        // 19_show_beam_4 is set.
        if (GameState.Has("20_open_bag"))
        {
            m_animationBeam.StopAndHide();
            m_layerBagClose.Hide();
            m_layerBagOpen.Show();
            m_layerBagStrip.Show();
        }

        if (GameState.Has("20_take_gemstone_apple"))
            m_layerGemstoneApple.Hide();

        if (GameState.Has("20_take_slingshot"))
            m_layerSlingshot.Hide();
    }

    // OnZoomClose
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);

        // Zooms such as the bag set flags like 20_open_bag and 20_take_slingshot while open, and
        // this redraws the table to match them.
        ValidateLayers();
    }
}
