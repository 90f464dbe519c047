/*
 * Runs the cave entrance scene: links to neighbouring scenes and close-ups, a frog that moves from
 * boat to lily pad to door, a fishing rod, a door opened by a clock, and a chain of light beams
 * steered by mirrors. Awake wires the links and click handlers and hides everything that appears
 * later. Start and every zoom close call ValidateLayers, which rebuilds the visible scene from
 * GameState flags, so changes made inside a close-up show up on return. Only two tasks are
 * registered here, the push-frog trigger and the fishing rod find task.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_19_entrance_cave_sw : QuestScene
{
  [SerializeField] private ActiveZone m_portalForwardCaveTrolly;
  [SerializeField] private ActiveZone m_portalForwardJewerlyTable;
  [SerializeField] private ActiveZone m_zoneClickFrog;
  [SerializeField] private ActiveZone m_zonePushFishingRod;
  [SerializeField] private ActiveZone m_zonePushFrog;
  [SerializeField] private ActiveZone m_zoneTakeFishingRod;
  [SerializeField] private ActiveZone m_zoneZoomBoat;
  [SerializeField] private ActiveZone m_zoneZoomClock;
  [SerializeField] private ActiveZone m_zoneZoomGem1;
  [SerializeField] private ActiveZone m_zoneZoomGem2;
  [SerializeField] private ActiveZone m_zoneZoomGem3;
  [SerializeField] private ActiveZone m_zoneZoomLens;
  [SerializeField] private ActiveZone m_zoneZoomLilyPad;

  [SerializeField] private List<Sprite> m_layerArrows;
  [SerializeField] private Sprite m_layerBoatEnd;
  [SerializeField] private Sprite m_layerBoatPlank;
  [SerializeField] private Sprite m_layerBoatStart;
  [SerializeField] private Sprite m_layerFishingRod;
  [SerializeField] private Sprite m_layerMirror1;
  [SerializeField] private Sprite m_layerMirror1Mount;
  [SerializeField] private Sprite m_layerMirror2;
  [SerializeField] private Sprite m_layerMirror2Mount;
  [SerializeField] private Sprite m_layerMirror3;
  [SerializeField] private Sprite m_layerPartOfLabyrinth;
  [SerializeField] private Sprite m_layerPuzzle;
  [SerializeField] private Sprite m_layerSealedBottle;
  [SerializeField] private Sprite m_layerWaterPlant;
  [SerializeField] private Sprite m_layerWingClose;
  [SerializeField] private Sprite m_layerWingOpen;

  [SerializeField] private CompositionSequence m_animationBeam1;
  [SerializeField] private CompositionSequence m_animationBeam1Reflector;
  [SerializeField] private CompositionSequence m_animationBeam2;
  [SerializeField] private CompositionSequence m_animationBeam2Reflector;
  [SerializeField] private CompositionSequence m_animationBeam3;
  [SerializeField] private CompositionSequence m_animationBeam3Reflector;
  [SerializeField] private CompositionSequence m_animationBeam4;
  [SerializeField] private CompositionSequence m_animationClockHands;
  [SerializeField] private CompositionSequence m_animationDoorOpen;
  [SerializeField] private CompositionSequence m_animationFishingRod;
  [SerializeField] private UnityEngine.Animator m_animatorFrog;
  [SerializeField] private UnityEngine.Animator m_animatorFrogShadow;
  [SerializeField] private List<Light> m_lightFrog;
  [SerializeField] private Transform m_transformBoat;
  [SerializeField] private Transform m_transformDoor;
  [SerializeField] private Transform m_transformDoorShadow;
  [SerializeField] private Transform m_transformLily;


  public override void Awake()
  {
    base.Awake();
    AudioSystem.PlayInternoise("19/19_idle");
    scrolled = true;
    m_returnLocationID = "18_swamp_sw";
    CreateLevelLink("portal_back", "18_swamp_sw", Cursor.Type.MoveLeftUp);
    CreateLevelLink(m_portalForwardCaveTrolly, "21_cave_trolly_sw", Cursor.Type.MoveRightUp);
    CreateLevelLink(m_portalForwardJewerlyTable, "20_jewelry_table_sw", Cursor.Type.MoveRightUp);
    CreateZoomLink(m_zoneZoomBoat, "19_zoom_boat");
    CreateZoomLink(m_zoneZoomClock, "19_zoom_clock");
    CreateZoomLink(m_zoneZoomGem1, "19_zoom_gem_1");
    CreateZoomLink(m_zoneZoomGem2, "19_zoom_gem_2");
    CreateZoomLink(m_zoneZoomGem3, "19_zoom_gem_3");
    CreateZoomLink(m_zoneZoomLens, "19_zoom_lens");
    CreateZoomLink(m_zoneZoomLilyPad, "19_zoom_lily_pad");

    // The frog and fishing rod zones use plain click handlers rather than tasks, so clicking them
    // records no state.
    m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
    m_zoneClickFrog.onMouseClick = OnFrogClick;

    m_zonePushFishingRod.cursor = Cursor.Type.HandAnimated;
    m_zonePushFishingRod.onMouseClick = OnPushFishingRodClick;

    // These stay hidden until ValidateLayers or the push-frog task finds the flags that reveal
    // them.
    m_portalForwardCaveTrolly.Hide();
    m_zoneClickFrog.Hide();
    m_zonePushFrog.Hide();
    m_zoneTakeFishingRod.Hide();
    m_zoneZoomLilyPad.Hide();

    m_layerBoatEnd.Hide();
    m_layerBoatPlank.Hide();
    m_layerFishingRod.Hide();
    m_layerMirror1.Hide();
    m_layerMirror2.Hide();
    m_layerMirror3.Hide();
    m_layerPartOfLabyrinth.Hide();
    m_layerSealedBottle.Hide();
    m_layerWaterPlant.Hide();
    m_layerWingOpen.Hide();

    m_animationBeam1.StopAndHide();
    m_animationBeam1Reflector.StopAndHide();
    m_animationBeam2.StopAndHide();
    m_animationBeam2Reflector.StopAndHide();
    m_animationBeam3.StopAndHide();
    m_animationBeam3Reflector.StopAndHide();
    m_animationBeam4.StopAndHide();
    // The door animation is stopped but left visible, unlike the beams, so the closed door shows
    // until it plays.
    m_animationDoorOpen.Stop();
    m_animationClockHands.Hide();
    m_animationFishingRod.Stop();
  }

  public override void Start()
  {
    base.Start();

    // Runs before the tasks are added, so the frog is already placed on the boat or lily pad, and
    // the push zone is shown when needed.
    ValidateLayers();

    AddTriggerTask(m_zonePushFrog, (task) => 
    {
      m_zonePushFrog.Hide();
      // Each ShowTempElement shows its element only while the named flag is unset, so items
      // already taken or done in the lily pad close-up stay hidden.
      ShowTempElement(m_zoneClickFrog, "19_door_clock_done");
      SetTransform(m_animatorFrog, m_transformDoor);
      SetTransform(m_animatorFrogShadow, m_transformDoorShadow);
      ShowTempElement(m_zoneZoomLilyPad, "19_zoom_lily_pad_disabled");
      ShowTempElement(m_layerWaterPlant, "19_zoom_lily_pad_push_water_plant");
      ShowTempElement(m_layerSealedBottle, "19_zoom_lily_pad_take_sealed_bottle");
      ShowTempElement(m_layerPartOfLabyrinth, "19_zoom_lily_pad_take_part_of_labyrinth");
      // The swinging rod animation is swapped for the still layer, which the fishing rod find task
      // below is bound to.
      m_zonePushFishingRod.Hide();
      m_zoneTakeFishingRod.Show();

      m_animationFishingRod.StopAndHide();
      m_layerFishingRod.Show();


      if (!task.complete)
      {
        GameState.Set("19_push_frog", true);

        // The fade is put at full opacity before the movie and faded out in onFinish, at the point
        // where the swim sound stops and the tip is shown.
        m_movieFade.Show();
        m_movieFade.opacity = 1;
        Movie movie = PlayMovie("19_frog_swim", 7.5f, () => {
          PlaySound("19/19_frog_swim");
        });
        movie.onFinish = () => 
        {
          m_movieFade.FadeOutAndHide();
          StopSound("19/19_frog_swim");
          ShowTip("19_after_frog_swim");
          PlaySound("19/19_frog_blue_idle", true);
        };
      }
      else if (!GameState.Has("19_door_clock_done"))
      {
        PlaySound("19/19_frog_blue_idle", true);
      }
    }, Cursor.Type.HandAnimated);

    AddFindToolTask("19_fishing_rod", m_layerFishingRod.gameObject, m_zoneTakeFishingRod, (task) => 
    {
    });
  }

  
  protected override void OnZoomOpen(ZoomScene zoom)
  {
    base.OnZoomOpen(zoom);
    // The frog's lights are off while any close-up is open and back on when it closes.
    SetLightEnable(m_lightFrog, false);
  }

  public override void OnZoomClose(ZoomScene zoom)
  {
    base.OnZoomClose(zoom);
    SetLightEnable(m_lightFrog, true);
    ValidateLayers();
  }

  
  /// <summary>
  /// Blocks run in a fixed order, and later ones can undo earlier ones: the plank shown for
  /// 19_plank_applied is hidden again once 19_move_boat is set, and each beam stage hides the plain
  /// beam before it. The Show and Hide steps give the same result when repeated, since the method
  /// runs at Start and on every zoom close; the door opening and the first beam tip set their own
  /// flags so they play once.
  /// </summary>
  private void ValidateLayers()
  {
    if (GameState.Has("19_plank_applied"))
    {
      m_layerBoatPlank.Show();
    }

    // Until the boat has moved, the frog sits on the boat; afterwards it waits on the lily pad to
    // be pushed, unless that push is already recorded.
    if (!GameState.Has("19_move_boat"))
    {
      SetTransform(m_animatorFrog, m_transformBoat);
    }
    else
    {
      m_layerBoatPlank.Hide();
      m_layerBoatStart.Hide();
      m_layerBoatEnd.Show();
      if (!GameState.Has("19_push_frog"))
      {
        SetTransform(m_animatorFrog, m_transformLily);
        m_zonePushFrog.Show();
      }
    }

    if (GameState.Has("19_zoom_lily_pad_push_water_plant"))
    {
      m_layerWaterPlant.Hide();
    }

    if (GameState.Has("19_zoom_lily_pad_take_sealed_bottle"))
    {
      m_layerSealedBottle.Hide();
    }

    if (GameState.Has("19_zoom_lily_pad_take_part_of_labyrinth"))
    {
      m_layerPartOfLabyrinth.Hide();
    }

    if (GameState.Has("19_clock_hands_applied"))
    {
      m_animationClockHands.Show();
    }

    if (GameState.Has("19_door_clock_done"))
    {
      m_zoneClickFrog.Hide();
      foreach (Sprite layer in m_layerArrows)
      {
        layer.transform.eulerAngles = Vector3.zero;
      }

      if (!GameState.Has("19_door_open"))
      {
        // The flag is set before the animation, so a zoom closing during it doesn't start the door
        // a second time.
        GameState.Set("19_door_open", true);
        PlaySound("19/19_door_open");
        m_animationDoorOpen.Play();
        m_animationDoorOpen.onFinish = _ =>
        {
          m_portalForwardCaveTrolly.Show();
          ShowTip("19_after_doo_open");
          StopSound("19/19_frog_blue_idle");
          StopSound("19/19_frog_blue_show");
          PlaySound("19/19_frog_blue_exit");
          // The frog's exit runs 2.4 s before the frog is destroyed, while its shadow is removed
          // after 1.15 s.
          PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "exit", 2.4f, () => 
          {
            Destroy(m_animatorFrog.gameObject);
          });

          AddTimer(1.15f, (t) => 
          {
            Destroy(m_animatorFrogShadow.gameObject);
          });
        };
      }
      else
      {
        m_animationDoorOpen.Rewind(true);
        m_portalForwardCaveTrolly.Show();
        if (m_animatorFrog != null)
        {
          Destroy(m_animatorFrog.gameObject);
          Destroy(m_animatorFrogShadow.gameObject);
        }
      }
    }
    
    if (GameState.Has("19_key_owl_applied"))
    {
      m_layerWingClose.Hide();
      m_layerWingOpen.Show();
    }
    
    // Beams advance one stage per flag: each later stage stops the plain beam before it, and shows
    // that beam's reflector version plus the next beam.
    if (GameState.Has("19_show_beam_1"))
    {
      m_layerPuzzle.Hide();
      m_animationBeam1.ShowAndPlay();
      if (!GameState.Has("19_after_show_beam_first"))
      {
        // Set before the tip, so the tip shows only once across all later validations.
        GameState.Set("19_after_show_beam_first", true);
        ShowTip("19_after_show_beam_first");
      }
    }

    if (GameState.Has("19_apply_reflector_1"))
    {
      m_layerMirror1Mount.Hide();
      m_layerMirror1.Show();
    }

    if (GameState.Has("19_show_beam_2"))
    {
      m_animationBeam1.StopAndHide();
      m_animationBeam1Reflector.ShowAndPlay();
      m_animationBeam2.ShowAndPlay();
    }

    if (GameState.Has("19_apply_reflector_2"))
    {
      m_layerMirror2Mount.Hide();
      m_layerMirror2.Show();
    }

    if (GameState.Has("19_show_beam_3")) 
    {
      m_animationBeam2.StopAndHide();
      m_animationBeam2Reflector.ShowAndPlay();
      m_animationBeam3.ShowAndPlay();
    }

    if (GameState.Has("19_apply_reflector_3"))
    {
      m_layerMirror3.Show();
    }

    if (GameState.Has("19_show_beam_4"))
    {
      m_animationBeam3.StopAndHide();
      m_animationBeam3Reflector.ShowAndPlay();
      m_animationBeam4.ShowAndPlay();
    }


    // Once 20_open_bag is set, the reflected beams and the last beam are turned off and the wing
    // is shown closed again.
    if (GameState.Has("20_open_bag"))
    {
      m_animationBeam1Reflector.StopAndHide();
      m_animationBeam2Reflector.StopAndHide();
      m_animationBeam3Reflector.StopAndHide();
      m_animationBeam4.StopAndHide();
      m_layerWingOpen.Hide();
      m_layerWingClose.Show();
    }
  }

  private void OnPushFishingRodClick(MouseResponder m)
  {
    // The zone is hidden while the rod swings so clicks can't restart it, and it is shown again
    // with a tip when the swing ends.
    m_zonePushFishingRod.Hide();
    m_animationFishingRod.Play();
    m_animationFishingRod.onFinish = _ => 
    {
      m_zonePushFishingRod.Show();
      ShowTip("19_tip_fishing_rod");
    };
  }

  private void OnFrogClick(MouseResponder m)
  {
    // As with the rod, the frog can't be clicked again until its 4 s show animation ends; if the
    // door opened meanwhile, it stays unclickable and silent.
    m_zoneClickFrog.Hide();
    ShowTip("19_tip_frog");
    StopSound("19/19_frog_blue_idle");
    PlaySound("19/19_frog_blue_show");
    PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "show", 4.0f, () => {
      if (!GameState.Has("19_door_clock_done"))
      {
        PlaySound("19/19_frog_blue_idle", true);
        m_zoneClickFrog.Show();
      }
    });
  }


  private void SetTransform(UnityEngine.Animator animator, Transform transform)
  {
    // The frog may have been destroyed after the door opened, so a null animator is skipped.
    if (animator != null) 
    {
      // The marker's world position and rotation become the animator's local values, and its local
      // scale becomes the local scale.
      animator.transform.localPosition = transform.position;
      animator.transform.localEulerAngles = transform.eulerAngles;
      animator.transform.localScale = transform.localScale;
    }
  }



  private void ShowTempElement(GameElement elem, string state)
  {
    // Only ever shows; an element whose flag is set is left as it is, not hidden.
    if (GameState.Has(state) == false) 
    {
      elem.Show();
    }
  }
}
