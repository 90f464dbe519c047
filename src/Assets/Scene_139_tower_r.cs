/*
 * Sets up the tower location: level, minigame and zoom links, tips, a clickable frog and two item
 * tasks, then adjusts its layers from saved GameState flags. Applying the wooden handle removes
 * the frog, opens the way to the dome tower and, on first application, plays the lift movie. Once
 * the vegetables minigame has set its completion flag, the door opens, the kitchen portal appears
 * and the chapter achievement is checked. A flag from location 140 triggers a one-time frog exit
 * animation.
 */
using UnityEngine;

public class Scene_139_tower_r : QuestScene
{
    [SerializeField]
    private ActiveZone m_portalForwardDomeTower;
    [SerializeField]
    private ActiveZone m_portalForwardKitchen;
    [SerializeField]
    private ActiveZone m_portalMgVegetables;
    [SerializeField]
    private ActiveZone m_zoneApplyWoodenHandle;
    [SerializeField]
    private ActiveZone m_zoneClickFrog;
    [SerializeField]
    private ActiveZone m_zoneTakeDolphinStatue;
    [SerializeField]
    private ActiveZone m_zoneTipDomeTower;
    [SerializeField]
    private ActiveZone m_zoneTipPrincess;
    [SerializeField]
    private ActiveZone m_zoneZoomWindow;
    [SerializeField]
    private Sprite m_layerDolphinStatue;
    [SerializeField]
    private Sprite m_layerDoorClose;
    [SerializeField]
    private Sprite m_layerDoorOpen;
    [SerializeField]
    private Sprite m_layerFrogExit;
    [SerializeField]
    private GameContainer m_layerWoodenHandle;
    [SerializeField]
    private CompositionSequence m_animationLadder;
    [SerializeField]
    private UnityEngine.Animator m_animatorFrog;

    /// <summary>
    /// Portals, the zoom zone, the open door and the later layers start hidden; Start and
    /// ValidateLayers reveal them from GameState.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "138_island_tower_r";

        CreateLevelLink("portal_back", "138_island_tower_r", Cursor.Type.MoveDown);
        CreateLevelLink(m_portalForwardDomeTower, "140_dome_tower_r", Cursor.Type.MoveUp);
        CreateLevelLink(m_portalForwardKitchen, "142_kitchen_r", Cursor.Type.MoveRightUp);
        CreateMGLink(m_portalMgVegetables, "139_mg_vegetables_r", Cursor.Type.Zoom);
        CreateZoomLink(m_zoneZoomWindow, "139_zoom_window");

        ShowTipOnClick(m_zoneApplyWoodenHandle, "139_no_wooden_handle");
        ShowTipOnClick(m_zoneTipDomeTower, "139_tip_dome_tower");
        ShowTipOnClick(m_zoneTipPrincess, "139_tip_princess");

        m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
        m_zoneClickFrog.onMouseClick = OnClickFrog;

        m_portalForwardDomeTower.Hide();
        m_portalForwardKitchen.Hide();
        m_zoneZoomWindow.Hide();
        m_layerDoorOpen.Hide();

        m_layerFrogExit.Hide();
        m_layerWoodenHandle.Hide();
        m_animationLadder.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        // The idle frog sound loops only while the handle has not been applied.
        if (!GameState.Has("139_wooden_handle_applied"))
            PlaySound("139/139_frog_idle", true);

        AddFindToolTask("139_dolphin_statue", m_layerDolphinStatue.gameObject, m_zoneTakeDolphinStatue, (task) =>
        {
        });

        // Sets up the applied-handle state. The block under !task.complete adds the one-time flag,
        // sounds and lift movie.
        AddApplyToolTask("138_wooden_handle", m_zoneApplyWoodenHandle, (task) =>
        {
            m_zoneApplyWoodenHandle.Hide();
            m_zoneClickFrog.Hide();
            m_zoneTipDomeTower.Hide();
            m_portalForwardDomeTower.Show();
            // The zoom window stays hidden once 139_zoom_window_disabled is set.
            if (!GameState.Has("139_zoom_window_disabled"))
                m_zoneZoomWindow.Show();

            // The frog object is destroyed here, so m_animatorFrog cannot be used afterwards in
            // this scene instance.
            Destroy(m_animatorFrog.gameObject);
            m_layerWoodenHandle.Show();
            m_animationLadder.ShowAndPlay();

            if (!task.complete)
            {
                GameState.Set("139_wooden_handle_applied");
                StopSound("139/139_frog_idle");
                StopSound("139/139_frog_click");
                PlaySound("139/139_apply_wooden_handle");
                // The fade layer is fully opaque while the lift movie plays and fades out in the
                // movie's finish handler.
                m_movieFade.Show();
                m_movieFade.opacity = 1f;
                Movie anim = PlayMovie("139_lift", 10.56f, () => { PlaySound("139/139_lift"); });
                anim.onFinish = () =>
                {
                    m_movieFade.FadeOutAndHide();
                    StopSound("139/139_lift");
                    ShowTip("139_lift_up");
                };
            }
        });

        ValidateLayers();
    }

    private void ValidateLayers()
    {
        if (GameState.Has("139_mg_vegetables_r_complite"))
        {
            m_portalMgVegetables.Hide();

            // 139_open_door marks that the door animation has played. The first visit after the
            // minigame waits one second and plays the door sound; later visits open the door at
            // once.
            if (!GameState.Has("139_open_door"))
            {
                GameState.Set("139_open_door");

                AddTimer(1f, (t) =>
                {
                    PlaySound("09/09_door_open");
                    m_layerDoorClose.Hide();
                    m_layerDoorOpen.Show();
                    m_portalForwardKitchen.Show();
                    CheckChapterMinigames();
                });
            }
            else
            {
                m_layerDoorClose.Hide();
                m_layerDoorOpen.Show();
                m_portalForwardKitchen.Show();
                CheckChapterMinigames();
            }

        }

        // Runs once: it needs the flag from location 140 and sets its own flag so the exit is not
        // replayed.
        if (GameState.Has("140_frog_getout") && !GameState.Has("139_frog_getout"))
        {
            GameState.Set("139_frog_getout");

            m_layerFrogExit.Show();

            AddTimer(1f, (t) =>
            {
                PlaySound("139/139_frog_getout");
                m_layerFrogExit.PlayAnimation(ChangeType.StartToEnd).onFinish = () => { m_layerFrogExit.Hide(); };
            });
        }
    }

    /// <summary>
    /// Awards the achievement at most once, guarded by its own flag, and only when
    /// AtLeastOneSkipped(132, 139) reports no skipped minigame.
    /// </summary>
    private void CheckChapterMinigames()
    {
        if (!GameState.Has("139_check_chapter_minigames"))
            if (!AtLeastOneSkipped(132, 139))
            {
                GameState.Set("139_check_chapter_minigames");
                AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.yellow, 2);
            }
    }

    /// <summary>
    /// Hides the click zone during the animation so it cannot restart. When the animation ends, the
    /// idle sound and the zone return unless the handle was applied in the meantime.
    /// </summary>
    private void OnClickFrog(MouseResponder m)
    {
        m_zoneClickFrog.Hide();
        StopSound("139/139_frog_idle");
        PlaySound("139/139_frog_click");
        PlayFrogAnimation(m_animatorFrog, "click", 4.12f, () =>
        {
            if (!GameState.Has("139_wooden_handle_applied"))
            {
                PlaySound("139/139_frog_idle", true);
                m_zoneClickFrog.Show();
            }
        });
        // The tip key gets a random numeric suffix.
        ShowTip("139_tip_frog_" + Randomizer.Int(1, 2));
    }
}
