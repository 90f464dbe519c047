/*
 * Runs a wide zoom view of a waterside. Awake hides most zones and layers, then Start registers
 * tasks for pushing a bottle, taking two tools, applying a hook and hauling a chest, each
 * revealing the next zone. Task callbacks either play the step for the first time (sound,
 * animation, then a reveal in onFinish) or, for an already complete task, rewind the animation and
 * show zones at once. ValidateLayers reads GameState flags for the labyrinth minigame and the
 * chest, and runs after Start and on every OnZoomClose. Clicking the water plays a fading leeches
 * animation at the cursor.
 */
using UnityEngine;

public class Scene_18_zoom_waterside : ZoomSceneWide
{
  [SerializeField] private ActiveZone m_portalMgLabyrinth;
  [SerializeField] private ActiveZone m_zoneApplyGraplingHook;
  [SerializeField] private ActiveZone m_zoneClickWater;
  [SerializeField] private ActiveZone m_zoneGetChest;
  [SerializeField] private ActiveZone m_zonePushBottle;
  [SerializeField] private ActiveZone m_zoneTakeGlassShard;
  [SerializeField] private ActiveZone m_zoneTakePlank;
  [SerializeField] private ActiveZone m_zoneZoomChest;

  [SerializeField] private Sprite m_layerGlassShard;
  [SerializeField] private Sprite m_layerGraplingHook;
  [SerializeField] private Sprite m_layerPlank;
  [SerializeField] private Sprite m_layerPartOfLabyrinth;

  [SerializeField] private CompositionSequence m_animationChestMove;
  [SerializeField] private CompositionSequence m_animationChestMoveWater;
  [SerializeField] private CompositionSequence m_animationChestOpen;
  [SerializeField] private CompositionSequence m_animationLeechesAction;
  [SerializeField] private CompositionSequence m_animationPushBottle;

  const float FADE_TIME = .5f;

  public override void Awake()
  {
    base.Awake();

    CreateMGLink(m_portalMgLabyrinth, "18_mg_labyrinth_sw", Cursor.Type.Zoom);
    CreateZoomLink(m_zoneZoomChest, "18_zoom_chest");
    ShowTipOnClick(m_zoneApplyGraplingHook, "18_no_grapling_hook");

    m_portalMgLabyrinth.Hide();
    m_zoneGetChest.Hide();
    m_zoneTakeGlassShard.Hide();
    m_zoneZoomChest.Hide();
    m_zoneClickWater.cursor = Cursor.Type.HandAnimated;
    // The water zone uses a custom click handler rather than a task, so it can be clicked
    // repeatedly.
    m_zoneClickWater.onMouseClick = OnWaterClick;

    m_layerGraplingHook.Hide();
    m_layerPartOfLabyrinth.Hide();

    m_animationChestMove.Stop();
    m_animationChestMoveWater.Stop();
    m_animationChestOpen.StopAndHide();
    m_animationLeechesAction.StopAndHide();
    m_animationPushBottle.Stop();
  }


  public override void Start()
  {
    base.Start();

    // The bottle zone is hidden on both branches; on a first push the glass shard zone appears
    // only once the push animation finishes.
    AddTriggerTask(m_zonePushBottle, (task) => 
    {
      m_zonePushBottle.Hide();
      if (!task.complete)
      {
        PlaySound("18/18_push_bottle");
        m_animationPushBottle.Play();
        m_animationPushBottle.onFinish = (_) => 
        {
          m_zoneTakeGlassShard.Show();
        };
      }
      else
      {
        m_animationPushBottle.Rewind(false);
        m_animationPushBottle.Rewind(true);
        m_zoneTakeGlassShard.Show();
      }
    }, Cursor.Type.HandAnimated);
      
    AddFindToolTask("18_glass_shard", m_layerGlassShard.gameObject, m_zoneTakeGlassShard, (task) => 
    {
    });

    AddFindToolTask("18_plank", m_layerPlank.gameObject, m_zoneTakePlank, (task) => 
    {
    });

    
    // The hook layer and chest zone are shown on both branches, so reloading a completed task
    // restores the scene; the tip and sound play only the first time.
    AddApplyToolTask("19_grapling_hook", m_zoneApplyGraplingHook, (task) => 
    {
      m_zoneApplyGraplingHook.Hide();
      m_zoneGetChest.Show();
      m_layerGraplingHook.Show();
      if (!task.complete)
      {
        ShowTip("18_after_apply_grapling_hook");
        PlaySound("18/18_apply_grapling_hook");
      }
    }, Cursor.Type.Apply, false);

    AddTriggerTask(m_zoneGetChest, (task) => 
    {
      m_zoneGetChest.Hide();
      if (!task.complete)
      {
        m_animationChestMoveWater.Play();
        m_animationChestMoveWater.onFinish = (_) =>
        {
          m_animationChestMoveWater.Hide();
        };
        PlaySound("18/18_chest_move");
        m_animationChestMove.Play();
        m_animationChestMove.onFinish = (_) =>
        {
          m_portalMgLabyrinth.Show();
        };
      }
      else
      {
        m_animationChestMoveWater.Hide();
        m_animationChestMove.Rewind(false);
        m_animationChestMove.Rewind(true);
        // The portal stays hidden once the labyrinth is complete, matching what ValidateLayers
        // does for that flag.
        if (GameState.Has("18_mg_labyrinth_sw_complete") == false) 
        {
          m_portalMgLabyrinth.Show();
        }
      }

    }, Cursor.Type.HandAnimated);

    ValidateLayers();
  }

  private void ValidateLayers()
  {
    if (GameState.Has("18_mg_chip_applied"))
    {
      m_layerPartOfLabyrinth.Show();
    }

    if (GameState.Has("18_mg_labyrinth_sw_complete"))
    {
      m_portalMgLabyrinth.Hide();
      m_animationChestMove.Hide();
      m_animationChestOpen.Show();
      // The flag is set before the timer starts, so a second ValidateLayers call (for example from
      // OnZoomClose) within that second cannot schedule the opening animation twice.
      if (!GameState.Has("18_open_chest"))
      {
        GameState.Set("18_open_chest", true);
        AddTimer(1.0f, (t) => 
        {
          PlaySound("18/18_chest_open");
          m_animationChestOpen.Play();
          m_animationChestOpen.onFinish = (_) =>
          {
            m_zoneZoomChest.Show();
          };
        });
      }
      else
      {
        m_animationChestOpen.Rewind(false);
        m_animationChestOpen.Rewind(true);
        if (GameState.Has("18_zoom_chest_disabled") == false) 
        {
          m_zoneZoomChest.Show();
        }
      }
    }

    // This runs independently of the labyrinth branch, so the chest-zoom flag alone is enough to
    // call Disable.
    if (GameState.Has("18_zoom_chest_disabled"))
    {
      Disable();
    }
  }

  public override void OnZoomClose(ZoomScene zoom)
  {
    base.OnZoomClose(zoom);
    ValidateLayers();
  }


  private void OnWaterClick(MouseResponder m)  
  {
    // The zone stays hidden while the leeches play and returns only after the fade-out, so
    // repeated clicks cannot restart the animation midway.
    m_zoneClickWater.Hide();
    Tool activeTool = InventoryPanel.instance.activeTool;

    // With no tool a tip appears; the fishing rod gets its own tip and is dropped; any other tool
    // gets no tip, but the animation plays in every case.
    if (activeTool == null)
    {
      ShowTip("18_tip_water");
    }
    else if (activeTool.name == "19_fishing_rod")
    {
      ShowTip("18_wrong_apply_fishing_rod");
      InventoryPanel.instance.DropActiveTool(true, true);
    }

    Vector2 p = App.mousePosition2D;
    // The offset places the animation relative to the cursor: a click at (300, 200) gives a
    // position of (191, 158.5).
    m_animationLeechesAction.pos = p - new Vector2(109.0f, 41.5f);

    m_animationLeechesAction.RunAction(Actions.FadeIn.Create(FADE_TIME));
    m_animationLeechesAction.ShowAndPlay();
    // When playback ends, the animation fades out over FADE_TIME, and only then is it hidden and
    // the water zone shown again.
    m_animationLeechesAction.onFinish = (_) =>
    {
      m_animationLeechesAction.RunAction(Actions.Sequence.Create(Actions.FadeOut.Create(FADE_TIME),
        Actions.CallFunc.Create(() => 
        {
          m_animationLeechesAction.Hide();
          m_zoneClickWater.Show();
        })));
    };
  }
}
