/*
 * Drives the tower scene, whose three floors unlock in turn. Awake sets links, tips and the frog
 * click, and hides the layers for later states. Start positions the camera with FirstInLogic and
 * then rebuilds the layers from GameState with ValidateLayers. OnZoomClose calls ValidateLayers
 * again, so flags set inside a close-up show here at once. The sundial minigame opens floor 1, the
 * first basket floor 2, and the second basket floor 3 with the bedroom portal, each with a
 * one-time movie.
 */
using System.Collections.Generic;
using UnityEngine;

using Actions;


public class Scene_14_tower_sb : QuestScene
{
  [SerializeField]
  private ActiveZone m_portalForwardBedroom;

  [SerializeField]
  private ActiveZone m_portalMgSundial;

  [SerializeField]
  private ActiveZone m_zoneClickFrog;

  [SerializeField]
  private ActiveZone m_zoneTipBalcony1;

  [SerializeField]
  private ActiveZone m_zoneTipBalcony2;

  [SerializeField]
  private ActiveZone m_zoneTipBasket;

  [SerializeField]
  private ActiveZone m_zoneTipBedroom;

  [SerializeField]
  private ActiveZone m_zoneTipLadder1;

  [SerializeField]
  private ActiveZone m_zoneZoomBalcony1;

  [SerializeField]
  private ActiveZone m_zoneZoomBalcony2;

  [SerializeField]
  private ActiveZone m_zoneZoomPictureDogs;

  [SerializeField]
  private ActiveZone m_zoneZoomPicturePrincess;


  [SerializeField]
  private Sprite m_layerBasketDone1;

  [SerializeField]
  private Sprite m_layerBasketFar1;

  [SerializeField]
  private Sprite m_layerBasketNear1;

  [SerializeField]
  private Sprite m_layerBasketDone2;

  [SerializeField]
  private Sprite m_layerBasketFar2;

  [SerializeField]
  private Sprite m_layerBasketNear2;

  [SerializeField]
  private Sprite m_layerCage;

  [SerializeField]
  private Sprite m_layerDogBone;

  [SerializeField]
  private Sprite m_layerDogClose;

  [SerializeField]
  private Sprite m_layerDogNote;

  [SerializeField]
  private Sprite m_layerDogOpen;

  [SerializeField]
  private Sprite m_layerFrogIdle1;

  [SerializeField]
  private Sprite m_layerFrogIdle2;

  [SerializeField]
  private Sprite m_layerFrogIdle3;

  [SerializeField]
  private Sprite m_layerFrogJump;

  [SerializeField]
  private GameContainer m_layerLadder1;

  [SerializeField]
  private GameContainer m_layerLadder2;

  [SerializeField]
  private GameContainer m_layerLadder3;

  [SerializeField]
  private Sprite m_layerLampClose;

  [SerializeField]
  private Sprite m_layerLampOpen;

  [SerializeField]
  private Sprite m_layerLever;

  [SerializeField]
  private Sprite m_layerLeverEnd;

  [SerializeField]
  private Sprite m_layerLeverStart;

  [SerializeField]
  private GameContainer m_layerPillarBig;

  [SerializeField]
  private Sprite m_layerPillarSmall;

  [SerializeField]
  private Sprite m_layerPrincessClose;

  [SerializeField]
  private Sprite m_layerPrincessLock;

  [SerializeField]
  private Sprite m_layerPrincessOpen;

  [SerializeField]
  private Sprite m_layerPrincessSun;


  [SerializeField]
  private CompositionSequence m_animationLampLight;


  [SerializeField]
  private List<CompositionSequence> m_animRandom;

  public override void Awake()
  {
    base.Awake();

    AudioSystem.PlayInternoise("14/14_idle");

    scrolled = true;

    m_returnLocationID = "13_mirrors_hall_sb";

    CreateLevelLink("portal_back", "13_mirrors_hall_sb", Cursor.Type.MoveDown);
    CreateLevelLink(m_portalForwardBedroom, "16_bedroom_sb", Cursor.Type.MoveUp);
    CreateMGLink(m_portalMgSundial, "15_mg_sundial_sb", Cursor.Type.Zoom);

    CreateZoomLink(m_zoneZoomBalcony1, "14_zoom_balcony_1");
    CreateZoomLink(m_zoneZoomBalcony2, "14_zoom_balcony_2");
    CreateZoomLink(m_zoneZoomPictureDogs, "14_zoom_picture_dogs");
    CreateZoomLink(m_zoneZoomPicturePrincess, "14_zoom_picture_princess");

    ShowTipOnClick(m_zoneTipBalcony1, new string[] { "14_tip_balcony_1" });
    ShowTipOnClick(m_zoneTipBalcony2, new string[] { "14_tip_balcony_2" });
    ShowTipOnClick(m_zoneTipBasket,   new string[] { "14_tip_basket_1", "14_tip_basket_2" });
    ShowTipOnClick(m_zoneTipBedroom,  new string[] { "14_tip_bedroom_1", "14_tip_bedroom_2" });
    ShowTipOnClick(m_zoneTipLadder1,  new string[] { "14_tip_ladder_1" });

    m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
    m_zoneClickFrog.onMouseClick = OnClickFrog;

    // These start hidden; ValidateLayers shows only the ones whose GameState flags are set.
    m_portalForwardBedroom.Hide();
    m_zoneZoomBalcony1.Hide();
    m_zoneZoomBalcony2.Hide();

    m_layerBasketDone1.Hide();
    m_layerBasketNear1.Hide();

    m_layerBasketDone2.Hide();
    m_layerBasketNear2.Hide();

    m_layerCage.Hide();

    m_layerDogOpen.Hide();

    m_layerFrogIdle2.Hide();
    m_layerFrogIdle3.Hide();
    m_layerFrogJump.Hide();

    m_layerLadder1.Hide();
    m_layerLadder2.Hide();
    m_layerLadder3.Hide();

    m_layerLampOpen.Hide();

    m_layerLeverEnd.Hide();

    m_layerPillarBig.Hide();

    m_layerPrincessOpen.Hide();

    m_animationLampLight.StopAndHide();

    PlayRandomAnimations(m_animRandom);
  }

  public override void Start()
  {
    base.Start();

    FirstInLogic();

    ValidateLayers();
  }

  /// <summary>
  /// Checks run in order, and later blocks override earlier ones. For example, 15_lizard_applied
  /// shows the cage, then 15_take_lizard hides it again and returns the lamp to its closed look.
  /// Reordering them changes what appears when several flags are set. The method reruns on every
  /// close-up close, so each block must give the same result when applied twice.
  /// </summary>
  private void ValidateLayers()
  {
    if (GameState.Has("14_take_note"))
    {
      m_layerDogNote.Hide();
    }

    if (GameState.Has("14_take_bone"))
    {
      m_layerDogBone.Hide();
    }

    if (GameState.Has("14_dog_medal_applied"))
    {
      m_layerDogClose.Hide();
      m_layerDogOpen.Show();
    }

    if (GameState.Has("14_take_sun"))
    {
      m_layerPrincessSun.Hide();
    }

    if (GameState.Has("14_key_crown_applied"))
    {
      m_layerPrincessClose.Hide();
      m_layerPrincessLock.Show();
    }

    // Both princess flags can be set. Because this block runs after the lock one, the open picture
    // replaces the lock.
    if (GameState.Has("14_open_picture_princess"))
    {
      m_layerPrincessLock.Hide();
      m_layerPrincessOpen.Show();
    }

    if (GameState.Has("15_lamp_open"))
    {
      m_layerLampClose.Hide();
      m_layerLampOpen.Show();
    }

    if (GameState.Has("15_lizard_applied"))
    {
      m_layerCage.Show();
    }

    if (GameState.Has("15_take_lizard"))
    {
      m_layerCage.Hide();
      m_layerLampOpen.Hide();
      m_layerLampClose.Show();
      m_animationLampLight.ShowAndPlay();
    }

    // Once the sundial minigame is complete, floor 1 is shown: the big pillar, the moved lever and
    // the first ladder. The balcony 1 zoom appears unless 14_zoom_balcony_1_disabled is set, and
    // the frog switches to its second idle.
    if (GameState.Has("15_mg_sundial_sb_complete"))
    {
      m_portalMgSundial.Hide();

      m_zoneTipBalcony1.Hide();
      m_zoneClickFrog.Hide();
      m_zoneTipLadder1.Hide();

      if (!GameState.Has("14_zoom_balcony_1_disabled"))
      {
	m_zoneZoomBalcony1.Show();
      }

      m_layerPillarSmall.Hide();
      m_layerPillarBig.Show();

      m_layerLeverStart.Hide();
      m_layerLeverEnd.Show();

      m_layerLadder1.Show();

      m_layerFrogIdle1.StopAnimation();
      m_layerFrogIdle1.Hide();

      m_layerFrogIdle2.Show();
      m_layerFrogIdle2.PlayAnimation(ChangeType.StartToEndCycled);

      // Setting 14_move_floor_1 before the movie makes it play once. Later ValidateLayers calls,
      // such as after a close-up closes, skip it.
      if (!GameState.Has("14_move_floor_1"))
      {
	GameState.Set("14_move_floor_1", true);

	// The camera jumps at once to the movie's spot, and the 0.5 s timer then rechecks zone
	// visibility for the new scroll position.
	ScrollTo(new Vector2(960.0f, 180.0f), 0.0f);

	AddTimer(0.5f, delegate(Timer t) {
	  ValidateZoneScrolledVisible();
	});

	// The fade layer starts fully opaque and is faded out in onFinish. The sound is played from
	// the delegate passed to PlayMovie and stopped in onFinish.
	m_movieFade.Show();
	m_movieFade.opacity = 1.0f;

	Movie movie = PlayMovie("14_move_floor_1", 7.0f, delegate {
	  PlaySound("14/14_move_floor_1");
	});

	movie.onFinish += delegate {
	  m_movieFade.FadeOutAndHide();

	  StopSound("14/14_move_floor_1");

	  ShowTip("14_after_floor_1");
	};
      }
    }

    if (GameState.Has("14_balcony_1_push_lever"))
    {
      m_zoneTipBasket.Hide();

      m_layerLever.Hide();
      m_layerBasketFar1.Hide();

      m_layerBasketNear1.Show();

      // Parenting the frog to the near basket makes it follow the basket, at a local offset of (0,
      // -50, 1).
      m_layerFrogIdle2.transform.parent = m_layerBasketNear1.transform;
      m_layerFrogIdle2.transform.localPosition = new Vector3(0.0f, -50.0f, 1.0f);
    }

    // With basket 1 done, floor 2 opens. The lever reappears, the basket shows its done layer, and
    // the second ladder and balcony 2 zoom appear. The frog changes from its second idle to its
    // third.
    if (GameState.Has("14_balcony_1_basket_done"))
    {
      m_layerLever.Show();
      m_layerBasketNear1.Hide();
      m_layerBasketDone1.Show();

      m_layerLadder2.Show();

      m_zoneTipBalcony2.Hide();

      if (!GameState.Has("14_zoom_balcony_2_disabled"))
      {
	m_zoneZoomBalcony2.Show();
      }

      m_layerFrogIdle2.StopAnimation();
      m_layerFrogIdle2.Hide();

      m_layerFrogIdle3.Show();
      m_layerFrogIdle3.PlayAnimation(ChangeType.StartToEndCycled);

      if (!GameState.Has("14_move_floor_2"))
      {
	GameState.Set("14_move_floor_2", true);

	// This follows the floor 1 pattern, guarded by 14_move_floor_2, but scrolls to the balcony 2
	// zoom position.
	ScrollTo(m_zoneZoomBalcony2.pos, 0.0f);

	AddTimer(0.5f, delegate(Timer t) {
	  ValidateZoneScrolledVisible();
	});

	m_movieFade.Show();
	m_movieFade.opacity = 1.0f;

	Movie movie = PlayMovie("14_move_floor_2", 8.0f, delegate {
	  PlaySound("14/14_move_floor_2");
	});

	movie.onFinish += delegate {
	  m_movieFade.FadeOutAndHide();

	  StopSound("14/14_move_floor_2");

	  ShowTip("14_after_floor_2");
	};
      }
    }

    if (GameState.Has("14_balcony_2_push_lever"))
    {
      m_layerBasketFar2.Hide();

      m_layerBasketNear2.Show();

      // The third frog rides basket 2 the same way, at a local offset of (-2, 7, 1).
      m_layerFrogIdle3.transform.parent = m_layerBasketNear2.transform;
      m_layerFrogIdle3.transform.localPosition = new Vector3(-2.0f, 7.0f, 1.0f);
    }

    // With basket 2 done, floor 3 opens: the bedroom portal appears, the frog is removed, and the
    // third one-time movie runs, scrolled to the portal.
    if (GameState.Has("14_balcony_2_basket_done"))
    {
      m_zoneTipBedroom.Hide();

      m_portalForwardBedroom.Show();

      m_layerBasketNear2.Hide();
      m_layerBasketDone2.Show();

      m_layerLadder3.Show();

      m_layerFrogIdle3.StopAnimation();
      m_layerFrogIdle3.Hide();

      if (!GameState.Has("14_move_floor_3"))
      {
	GameState.Set("14_move_floor_3", true);

	ScrollTo(m_portalForwardBedroom.pos, 0.0f);

	AddTimer(0.5f, delegate(Timer t) {
	  ValidateZoneScrolledVisible();
	});

	m_movieFade.Show();
	m_movieFade.opacity = 1.0f;

	Movie movie = PlayMovie("14_move_floor_3", 9.5f, delegate {
	  PlaySound("14/14_move_floor_3");
	});

	movie.onFinish += delegate {
	  m_movieFade.FadeOutAndHide();

	  StopSound("14/14_move_floor_3");

	  ShowTip("14_after_floor_3");
	};
      }
    }
  }

  /// <summary>
  /// Chooses the opening camera position: a guided pan on the first visit, the bedroom portal right
  /// after a return from the bedroom, and otherwise the sundial portal.
  /// </summary>
  private void FirstInLogic()
  {
    if (!GameState.Has("14_first_in"))
    {
      GameState.Set("14_first_in", true);

      ScrollTo(m_portalMgSundial.pos, false);
      ScrollTopEndAction();
      ScrollBottomEndAction();

      // Input stays blocked for the whole pan. The sequence waits 1 s, then 3 s (moveTime + 1)
      // while the view pans for 2 s to the bedroom portal, then 2.1 s while it pans back. The
      // blocker lifts and the tip shows about 6.1 s in.
      m_inputBlocker.Show();

      float moveTime = 2.0f;

      SingleAction sequence = Sequence.Create(
	Nop.Create(1.0f),
	CallFunc.Create(delegate {
	  SimpleScrollTo(m_portalForwardBedroom.pos, moveTime);
	}),
	Nop.Create(moveTime + 1.0f),
	CallFunc.Create(delegate {
	  SimpleScrollTo(m_portalMgSundial.pos, moveTime);
	}),
	Nop.Create(moveTime + 0.1f),
	CallFunc.Create(() => {
	  ValidateZoneScrolledVisible();
	  m_inputBlocker.Hide();

	  ShowTip("14_first_in");
	})
      );

      RunAction(sequence);
    }
    else if (GameState.Has("16_leave_bedroom"))
    {
      // Removing 16_leave_bedroom limits this branch to the first Start after the flag was set;
      // later entries take the else branch.
      GameState.Remove("16_leave_bedroom");

      ScrollTo(m_portalForwardBedroom.pos, 0.0f);

      AddTimer(0.5f, delegate(Timer t) {
	ValidateZoneScrolledVisible();
      });
    }
    else
    {
      ScrollTo(m_portalMgSundial.pos, false);
      ValidateZoneScrolledVisible();
    }
  }

  public override void OnZoomClose(ZoomScene zoom)
  {
    base.OnZoomClose(zoom);

    ValidateLayers();
  }

  /// <summary>
  /// The click zone is hidden while the one-shot jump plays, so clicks cannot restart it. onFinish
  /// restores the cycling idle, shows the tip and re-shows the zone.
  /// </summary>
  private void OnClickFrog(MouseResponder m)
  {
    m_zoneClickFrog.Hide();

    m_layerFrogIdle1.StopAnimation();
    m_layerFrogIdle1.Hide();

    PlaySound("14/14_frog_show");

    m_layerFrogJump.Show();
    m_layerFrogJump.PlayAnimation(ChangeType.StartToEnd).onFinish = delegate {
      m_layerFrogJump.Hide();

      m_layerFrogIdle1.Show();
      m_layerFrogIdle1.PlayAnimation(ChangeType.StartToEndCycled);

      ShowTip("14_tip_frog");

      m_zoneClickFrog.Show();
    };
  }
}
