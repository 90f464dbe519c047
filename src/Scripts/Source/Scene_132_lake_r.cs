/*
 * Runs a lake scene and three of its close-up views, keeping what is shown in step with persistent
 * GameState flags. The main scene sets up portals, zoom links and a clickable frog in Awake.
 * ValidateLayers then reads the flags and either plays a one-time transition, recording a second
 * flag so it runs once, or jumps straight to the finished state. It runs in Start and again
 * whenever a zoom closes, so a flag set inside a zoom shows up on return. The trolley and fishing
 * zooms set flags by applying tools, and the gate zoom runs a button-order minigame that opens the
 * lock and then accepts the handsaw.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_132_lake_r : QuestScene {
[ SerializeField ] private ActiveZone m_portalForwardBoat;
[ SerializeField ] private ActiveZone m_portalForwardGarden;
[ SerializeField ] private ActiveZone m_portalForwardRangerHouse;
[ SerializeField ] private ActiveZone m_zoneClickFrog;
[ SerializeField ] private ActiveZone m_zoneTipIsland;
[ SerializeField ] private ActiveZone m_zoneZoomFishingTackle;
[ SerializeField ] private ActiveZone m_zoneZoomGate;
[ SerializeField ] private ActiveZone m_zoneZoomTrolley;
[ SerializeField ] private ActiveZone m_zoneZoomWell;
[ SerializeField ] private Sprite m_layerFishingRod;
[ SerializeField ] private List<Sprite> m_layerFishingRodBroken;
[ SerializeField ] private Sprite m_layerFrog;
[ SerializeField ] private Sprite m_layerGateClose;
[ SerializeField ] private Sprite m_layerGateLock;
[ SerializeField ] private GameContainer m_layerGateOpen;
[ SerializeField ] private Sprite m_layerHandsaw;
[ SerializeField ] private Sprite m_layerHandsawMask;
[ SerializeField ] private Sprite m_layerLeverEnd;
[ SerializeField ] private Sprite m_layerLeverStart;
[ SerializeField ] private Sprite m_layerRopeLoop;
[ SerializeField ] private Sprite m_layerSeine;
[ SerializeField ] private Sprite m_layerTentClose;
[ SerializeField ] private Sprite m_layerTentOpen;
[ SerializeField ] private CompositionSequence m_animationDoorIdle;
[ SerializeField ] private CompositionSequence m_animationDoorOpen;
[ SerializeField ] private CompositionSequence m_animationTrolleyMove;
[ SerializeField ] private CompositionSequence m_animationWoodenWheel;
[ SerializeField ] private List<CompositionSequence> m_animRandom;
[ SerializeField ] private UnityEngine.Animator m_animatorFrog;
[ SerializeField ] private UnityEngine.Animator m_animatorFrogShadow;
[ SerializeField ] private List<Light> m_lightFrog;
/// <summary>
/// Holds the pending timer for the next idle frog animation, or null while that animation is
/// playing. OnClickFrog pushes it back so the idle animation does not start on top of the click
/// animation.
/// </summary>
private Timer m_frogTimer = null;
public Scene_132_lake_r () {}

public override void Awake () {
	base.Awake();

	AudioSystem.PlayInternoise("132/132_idle");

	CreateLevelLink( m_portalForwardBoat, "135_boat_r",		Cursor.Type.MoveUp );
	CreateLevelLink( m_portalForwardGarden, "134_garden_r",	Cursor.Type.MoveRightUp );
	CreateLevelLink( m_portalForwardRangerHouse, "133_ranger_house_r", Cursor.Type.MoveLeftUp );

	
	CreateZoomLink( m_zoneZoomFishingTackle,"132_zoom_fishing_tackle" );
	CreateZoomLink( m_zoneZoomGate,			"132_zoom_gate" );
	CreateZoomLink( m_zoneZoomTrolley,		"132_zoom_trolley" );
	CreateZoomLink( m_zoneZoomWell,			"132_zoom_well" );

	ShowTipOnClick( m_zoneTipIsland, "132_tip_island" );

	m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
	m_zoneClickFrog.onMouseClick = OnClickFrog;

	// The garden and ranger house exits start hidden. ValidateLayers reveals them once the handsaw
	// and trolley flags are set.
	m_portalForwardGarden.Hide();
	m_portalForwardRangerHouse.Hide();

	SetLayerVisible( m_layerFishingRodBroken, false );
	m_layerFrog.Hide();
	m_layerGateOpen.Hide();
	m_layerLeverEnd.Hide();
	m_layerRopeLoop.Hide();
	m_layerSeine.Hide();
	m_layerTentOpen.Hide();

	m_animationDoorIdle.StopAndHide();
	m_animationDoorOpen.Stop();
	m_animationTrolleyMove.Stop();
	m_animationWoodenWheel.Hide();

	// Indices 0 and 1 are the beast animations that PlayRandomAnimBeast picks between, and index 2
	// runs on its own, so the list needs at least three entries.
	m_animRandom[0].StopAndHide();
	m_animRandom[1].StopAndHide();

	PlayRandomAnimBeast();
	PlayRandomAnimation( m_animRandom[2] );
	PlayRandomAnimFrog();
}

public override void Start () {
	base.Start();

	// The first_in flag makes the intro tip appear only on the first visit, not on every load.
	if ( !GameState.Has("132_first_in") ) {
		GameState.Set( "132_first_in", true );
		ShowTip("132_first_in");
	}

	ValidateLayers();
}

protected override void OnZoomOpen ( ZoomScene zoom ) {
	base.OnZoomOpen( zoom );
	// The frog lights are switched off while a zoom covers the scene and switched back on in
	// OnZoomClose.
	SetLightEnable( m_lightFrog, false );
}

public override void OnZoomClose ( ZoomScene zoom ) {
	base.OnZoomClose( zoom );
	SetLightEnable( m_lightFrog, true );
	// Re-applies state because the closed zoom may have set flags, such as 132_push_trolley or
	// 132_handsaw_applied.
	ValidateLayers();
}

private void ValidateLayers () {
	if ( GameState.Has("132_seine_applied") ) {
		m_layerSeine.Show();
	}

	if ( GameState.Has("132_wooden_wheel_applied") ) {
		m_animationWoodenWheel.Show();
	}

	// The first pass after the trolley is pushed sets 132_trolley_move and plays the trolley, then
	// the door, then reveals the exit. Later passes skip the animations and show the open door and
	// exit directly.
	if ( GameState.Has("132_push_trolley") ) {
		if ( !GameState.Has("132_trolley_move") ) {
			GameState.Set( "132_trolley_move", true );

			PlaySound( "132/132_trolley_move", false );
			m_animationTrolleyMove.Play();
			// The callbacks are nested so the door opens only after the trolley has stopped, and
			// the ranger house exit appears only after the door has finished opening.
			m_animationTrolleyMove.onFinish = ( _ ) => {
				PlaySound( "132/132_door_open" );
				m_animationDoorOpen.Play();
				m_animationDoorOpen.onFinish = ( __ ) => {
					m_animationDoorOpen.Hide();
					m_animationDoorIdle.ShowAndPlay();
					m_portalForwardRangerHouse.Show();
					ShowTip("132_door_open");
				};
			};
		}
		else {
			m_animationTrolleyMove.Rewind( false );
			m_animationTrolleyMove.Rewind( true );
			m_animationDoorOpen.Hide();
			m_animationDoorIdle.ShowAndPlay();
			m_portalForwardRangerHouse.Show();
		}
	}

	if ( GameState.Has("132_lock_open") ) {
		m_layerGateLock.Hide();
	}

	// After the handsaw is applied, the frog can no longer be clicked. On the first pass, after
	// 0.5 s, the gate opens, the frog plays its 2.15 s exit and its objects are destroyed. Later
	// passes just show the open gate.
	if ( GameState.Has("132_handsaw_applied") ) {
		m_zoneClickFrog.Hide();

		if ( !GameState.Has("132_frog_getout") ) {
			GameState.Set( "132_frog_getout", true );
			AddTimer( 0.5f, ( _ ) => { 
				m_portalForwardGarden.Show();

				PlaySound( "132/132_gate_open" );
				m_layerGateLock.Hide();
				m_layerGateClose.Hide();
				m_layerGateOpen.Show();

				StopSound( "132/132_frog_exp" );
				StopSound( "132/132_frog_click" );
				PlaySound( "132/132_frog_exit" );
				PlayFrogAnimation( m_animatorFrog, m_animatorFrogShadow, "exit", 2.15f, ( ) => {
					Destroy( m_animatorFrog.gameObject );
					Destroy( m_animatorFrogShadow.gameObject );
					ShowTip("132_gate_open");
				} );
			} );
		}
		else {
			m_portalForwardGarden.Show();
			m_layerGateLock.Hide();
			m_layerGateClose.Hide();
			m_layerGateOpen.Show();

			// Unity's overloaded equality reports destroyed objects as null, so this check skips
			// destroying the frog a second time.
			if ( m_animatorFrog != null ) {
				Destroy( m_animatorFrog.gameObject );
				Destroy( m_animatorFrogShadow.gameObject );
			}
		}
	}

	// These checks run in order, so a later flag overrides an earlier one. With
	// 134_wooden_wheel_down the frog layer calls in a loop, 132_kettlebell_applied hides it and
	// stops the sound, and 132_take_cauldron_water shows it again at a new position and scale.
	if ( GameState.Has( "134_wooden_wheel_down" ) ) {
		m_layerFrog.Show();
		m_layerFrog.PlayAnimation( ChangeType.StartToEndCycled );
		PlaySound( "132/132_frog_call", true );
	}

	if ( GameState.Has("132_kettlebell_applied") ) {
		m_layerLeverStart.Hide();
		m_layerLeverEnd.Show();

		m_layerFrog.StopAnimation();
		m_layerFrog.Hide();

		StopSound( "132/132_frog_call" );
	}

	if ( GameState.Has("132_take_cauldron_water") ) {
		AchievementScreen.TakeAchievement( this, AchievementScreen.Frog.yellow, 3 );

		m_layerFrog.Show();
		m_layerFrog.PlayAnimation( ChangeType.StartToEndCycled );
		m_layerFrog.transform.localPosition = new Vector3( 1008, 460, -170 );
		m_layerFrog.transform.localScale = new Vector3( 0.6f, 0.6f, 1.0f );
	}

	// The same override order applies here. Taking the handsaw swaps the rod for its broken
	// pieces, and applying the bamboo stalk afterwards restores the whole rod.
	if ( GameState.Has("135_take_handsaw") ) {
		m_layerHandsaw.Hide();
		m_layerHandsawMask.Hide();
		m_layerFishingRod.Hide();
		SetLayerVisible( m_layerFishingRodBroken, true );
	}

	if ( GameState.Has("135_bamboo_stalk_applied") ) {
		SetLayerVisible( m_layerFishingRodBroken, false );
		m_layerFishingRod.Show();
	}

	if ( GameState.Has("135_rope_loop_applied") ) {
		m_layerRopeLoop.Show();
	}

	if ( GameState.Has("135_tent_open") ) {
		m_layerTentClose.Hide();
		m_layerTentOpen.Show();
	}
}

private void SetLayerVisible ( List<Sprite> layer, bool visible ) {
	foreach ( Sprite sprite in layer ) {
		sprite.visible = visible;
	}
}

/// <summary>
/// Plays one of the first two random animations, hides it when it finishes, and schedules the next
/// call after a random delay. Each finish starts the next round, so the loop never stops.
/// </summary>
private void PlayRandomAnimBeast () {
	int id = Randomizer.Int( 0, 1 );
	m_animRandom[ id ].ShowAndPlay();
	m_animRandom[ id ].onFinish = ( _ ) => {
		m_animRandom[ id ].Hide();
		AddTimer( Randomizer.Int( 10, 20 ), ( __ ) => {
			PlayRandomAnimBeast();
		} );
	};
}

/// <summary>
/// Waits a random delay, plays the 3.44 s frog animation, then calls itself again. The loop stops
/// once the frog animator has been destroyed, because the null check fails.
/// </summary>
private void PlayRandomAnimFrog () {
	if ( m_animatorFrog != null ) {
		m_frogTimer = AddTimer( Randomizer.Int( 7, 15 ), ( _ ) => {
			m_frogTimer = null;

			PlaySound( "132/132_frog_exp" );
			PlayFrogAnimation( m_animatorFrog, m_animatorFrogShadow, "exp", 3.44f, ( ) => {
				PlayRandomAnimFrog();
			} );
		} );
	}
}

/// <summary>
/// Hides the click zone during the 3.28 s click animation and shows it again afterwards, unless the
/// handsaw is applied, since the frog is leaving then. If the idle animation is already playing,
/// the timer is null and nothing is postponed.
/// </summary>
private void OnClickFrog ( MouseResponder m ) {
	float time = 3.28f;

	if ( m_frogTimer != null ) {
		m_frogTimer.timeToFire += time;
	}

	m_zoneClickFrog.Hide();

	StopSound( "132/132_frog_exp" );
	PlaySound( "132/132_frog_click" );
	PlayFrogAnimation( m_animatorFrog, m_animatorFrogShadow, "click", time, ( ) => {
		if ( !GameState.Has("132_handsaw_applied") ) {
			m_zoneClickFrog.Show();
		}
	} );
	ShowTip("132_tip_frog");
}
}

public class Scene_132_zoom_fishing_tackle : ZoomSceneWide {
[ SerializeField ] private ActiveZone m_zoneApplySeine;
[ SerializeField ] private ActiveZone m_zoneTakePartOfLock;
[ SerializeField ] private Sprite m_layerPartOfLock;
[ SerializeField ] private CompositionSequence m_animationApplySiene;
[ SerializeField ] private CompositionSequence m_animationCatchFish;
[ SerializeField ] private CompositionSequence m_animationFishes;
/// <summary>
/// Kept so the fish sound can be faded and stopped once the seine is applied.
/// </summary>
private AudioItem m_fishIdleSound;
public Scene_132_zoom_fishing_tackle () {}

public override void Awake () {
	base.Awake();

	PlaySound("132/132_fishing_tackle_idle", true);
	m_fishIdleSound = PlaySound("132/132_fish_idle", true);

	ShowTipOnClick( m_zoneApplySeine, "132_no_seine" );

	m_animationApplySiene.StopAndHide();
	m_animationCatchFish.StopAndHide();
}

public override void Start () {
	base.Start();

	AddFindToolTask(	"132_part_of_lock#2",		m_layerPartOfLock.gameObject, m_zoneTakePartOfLock, ( task ) => {
	} );

	// On the first application the fish sound and animation fade out and are fully stopped 0.25 s
	// later. The seine and catch animations then play in turn, and the fish is added to the
	// inventory. The zoom closes after both durations add up. On a later visit, when the task is
	// already complete, the zoom closes immediately.
	AddApplyToolTask(	"135_seine",				m_zoneApplySeine, ( task ) => {
		m_zoneApplySeine.Hide();

		if ( !task.complete ) {
			GameState.Set( "132_seine_applied", true );

			m_fishIdleSound.FadeOut();
			m_animationFishes.FadeOutAndHide();
			AddTimer( 0.25f, ( _ ) => {
				m_fishIdleSound.Stop();
				m_animationFishes.Stop();
			} );

			PlaySound("132/132_apply_seine");
			m_animationApplySiene.ShowAndPlay();
			m_animationApplySiene.onFinish = ( _ ) => {
				m_animationCatchFish.ShowAndPlay();
				m_animationCatchFish.onFinish = ( __ ) => {
					ToolFoundScreen.Show( Tools.Add("132_fish"), ( tfs ) => { InventoryPanel.Reload( true ); } );
				};
			};

			DisableAt( m_animationApplySiene.duration + m_animationCatchFish.duration );
		}
		else {
			Disable();
		}
	}, Cursor.Type.Apply, false );
}
}

/// <summary>
/// A lock zoom whose minigame requires clicking the light sprites in the order they appear in
/// m_layerPartLight. Solving it, or skipping it, sets 132_lock_open and unlocks the handsaw zone.
/// </summary>
public class Scene_132_zoom_gate : ZoomSceneBig {
[ SerializeField ] private ActiveZone m_zoneApplyHandsaw;
[ SerializeField ] private ActiveZone m_zoneApplyPartOfLock;
[ SerializeField ] private CompositionSequence m_animationApplyHandsaw;
[ SerializeField ] private CompositionSequence m_animationApplyPartOfLock;
[ SerializeField ] private List<CompositionSequence> m_animationEyesRight;
[ SerializeField ] private CompositionSequence m_animationEyesWrong;
[ SerializeField ] private CompositionSequence m_animationLockOpen;
[ SerializeField ] private List<CompositionSequence> m_animationPartPress;
[ SerializeField ] private List<Sprite> m_layerHidden;
[ SerializeField ] private List<Sprite> m_layerPartLight;
/// <summary>
/// These two lists run in parallel and hold the clicked lights and their press animations in click
/// order. Both are cleared together when a wrong click resets the puzzle.
/// </summary>
private List<Sprite> m_currentLight = new List<Sprite>();
private List<CompositionSequence> m_animationPressed = new List<CompositionSequence>();
public Scene_132_zoom_gate () {}

public override void Awake () {
	base.Awake();

	ShowTipOnClick( m_zoneApplyHandsaw, "132_no_handsaw" );
	ShowTipOnClick( m_zoneApplyPartOfLock, "132_no_part_of_lock" );

	m_zoneApplyHandsaw.Hide();

	m_animationApplyHandsaw.Stop();
	m_animationApplyPartOfLock.Stop();

	SetVisible( m_animationEyesRight, false );
	m_animationEyesWrong.StopAndHide();
	m_animationLockOpen.Stop();
	SetVisible( m_animationPartPress, false );

	SetVisible( m_layerHidden, false );
	SetVisible( m_layerPartLight, false );
}

public override void Start () {
	base.Start();

	AddApplyToolTask(	"132_part_of_lock",	m_zoneApplyPartOfLock, ( task ) => {
		m_zoneApplyPartOfLock.Hide();
		// Marks the zoom as a minigame until IfWin clears the mark.
		isMinigameZoom = true;

		if ( !task.complete ) {
			m_inputBlocker.Show();

			PlaySound("132/132_apply_part_of_lock");
			m_animationApplyPartOfLock.Play();
			m_animationApplyPartOfLock.onFinish = ( _ ) => {
				m_animationApplyPartOfLock.Hide();
				m_inputBlocker.Hide();
				ShowTip("132_after_apply_part_of_lock");
			};

			// The game starts 0.367 s into the apply animation, on its own timer rather than on
			// onFinish. Input stays blocked until the animation ends.
			AddTimer( 0.367f, ( __ ) => { StartGame(); } );
		}
		else {
			m_animationApplyPartOfLock.Hide();
			StartGame();
			if ( !GameState.Has( "132_lock_open" ) ) {
				ShowTip("132_after_apply_part_of_lock");
			}
		}
	}, Cursor.Type.Apply, false );

	AddApplyToolTask(	"135_handsaw",	m_zoneApplyHandsaw, ( task ) => {
		m_zoneApplyHandsaw.Hide();

		if ( !task.complete ) {
			// This flag makes the main scene open the gate and send the frog away after the zoom
			// closes.
			GameState.Set( "132_handsaw_applied", true );

			PlaySound("132/132_apply_handsaw");
			m_animationApplyHandsaw.Play();

			DisableAt( m_animationApplyHandsaw.duration );
		}
		else {
			Disable();
		}
	}, Cursor.Type.Apply, false );
}

/// <summary>
/// Presses every button that is not already pressed, then solves the lock through the same path as
/// a win.
/// </summary>
public override void OnSkip () {
	foreach ( Sprite layer in m_layerPartLight ) {
		layer.Hide();
	}

	PlaySound("132/132_press_button");

	foreach ( CompositionSequence anim in m_animationPartPress ) {
		if ( m_animationPressed.Contains( anim ) ) {
			continue;
		}
		anim.Play();
	}

	IfWin();
}

/// <summary>
/// If the lock is still shut, shows the buttons and makes each light sprite invisible until
/// hovered. If it is already open, IfWin only restores the solved state.
/// </summary>
private void StartGame () {
	if ( !GameState.Has( "132_lock_open" ) ) {
		SetVisible( m_animationPartPress, true );

		SetVisible( m_layerHidden, true );
		SetVisible( m_layerPartLight, true );

		foreach ( Sprite sprite in m_layerPartLight ) {
			sprite.opacity = 0;

			sprite.onMouseEnter = OnPartEnter;
			sprite.onMouseLeave = OnPartLeave;
			sprite.onMouseClick = OnPartClick;
		}
	}
	else {
		IfWin();
	}
}

private void OnPartEnter ( MouseResponder m ) {
	( m as Sprite ).opacity = 1;
}

private void OnPartLeave ( MouseResponder m ) {
	( m as Sprite ).opacity = 0;
}

private void OnPartClick ( MouseResponder m ) {
	Sprite sprite = m as Sprite;
	sprite.opacity = 0;
	sprite.Hide();

	// Finds the press animation at the same index as the clicked light, so m_animationPartPress
	// and m_layerPartLight must line up entry for entry.
	CompositionSequence buttonPress = m_animationPartPress[ m_layerPartLight.IndexOf( sprite ) ];

	m_currentLight.Add( sprite );
	m_animationPressed.Add( buttonPress );

	PlaySound("132/132_press_button");
	buttonPress.Play();
	buttonPress.onFinish = ( __ ) => {
		// Example with lights A, B, C: clicking A then C gives [A, C], and C does not equal
		// m_layerPartLight[1], which is B, so this is wrong. Clicking A, B, C plays the eye
		// animations at indices 0, 1 and 2, and the third click wins. m_animationEyesRight needs
		// one entry per light.
		if ( CheckRightPos() ) {
			int curIndex = m_currentLight.Count - 1;

			PlaySound("132/132_press_right");
			m_animationEyesRight[ curIndex ].ShowAndPlay();
			m_animationEyesRight[ curIndex ].onFinish = ( _ ) => {
				m_animationEyesRight[ curIndex ].Rewind( 0.83f );

				if ( m_currentLight.Count == m_layerPartLight.Count ) {
					IfWin();
				}
			};

			ShowTip("132_right_button_" + Randomizer.Int( 1, 3 ));
		}
		else {
			// On a wrong click, clears the eyes, reverses every pressed button with its callback
			// removed, and empties both lists. Input stays blocked until the wrong-eyes animation
			// ends and all the lights are shown again.
			foreach ( CompositionSequence anim in m_animationEyesRight ) {
				anim.StopAndHide();
			}

			foreach ( CompositionSequence anim in m_animationPressed ) {
				anim.onFinish = null;
				anim.PlayBackwards();
			}

			m_animationPressed.Clear();
			m_currentLight.Clear();

			m_inputBlocker.Show();

			StopSound("132/132_press_right");
			PlaySound("132/132_press_wrong");

			m_animationEyesWrong.ShowAndPlay();
			m_animationEyesWrong.onFinish = ( _ ) => {
				m_animationEyesWrong.Hide();
				foreach ( Sprite layer in m_layerPartLight ) {
					layer.Show();
				}

				m_inputBlocker.Hide();
			};

			ShowTip("132_wrong_button_" + Randomizer.Int( 1, 3 ));
		}
	};
}

/// <summary>
/// Checks only the clicked prefix against the expected order. An empty list counts as correct.
/// </summary>
private bool CheckRightPos () {
	bool success = true;

	for ( int i = 0; i < m_currentLight.Count; i++ ) {
		if ( m_currentLight[i] != m_layerPartLight[i] ) {
			success = false;
			break;
		}
	}

	return success;
}

/// <summary>
/// On the first win, sets 132_lock_open, plays and then hides every eye animation, and plays the
/// lock opening from 0.75 before showing the handsaw zone. If the lock is already open, it goes
/// straight to that final state.
/// </summary>
private void IfWin () {
	isMinigameZoom = false;
	if ( !GameState.Has( "132_lock_open" ) ) {
		GameState.Set( "132_lock_open", true );
		foreach ( CompositionSequence anim in m_animationEyesRight ) {
			CompositionSequence seq = anim;
			seq.Play();
			seq.onFinish = ( _ ) => { seq.Hide(); };
		}

		PlaySound("132/132_lock_open");
		m_animationLockOpen.PlayAt( 0.75f );
		m_animationLockOpen.onFinish = (_) => { m_zoneApplyHandsaw.Show();  };
	}
	else {
		m_animationLockOpen.Hide();
		m_zoneApplyHandsaw.Show();
	}
}

private void SetVisible ( List<Sprite> objects, bool visible ) {
	foreach ( Sprite sprite in objects ) {
		sprite.visible = visible;
	}
}

/// <summary>
/// Sequences are stopped before being hidden, but not restarted when they are shown.
/// </summary>
private void SetVisible ( List<CompositionSequence> objects, bool visible ) {
	if ( !visible ) {
		foreach ( CompositionSequence anim in objects ) {
			anim.Stop();
		}
	}

	foreach ( CompositionSequence anim in objects ) {
		anim.visible = visible;
	}
}
}

public class Scene_132_zoom_trolley : ZoomSceneWide {
[ SerializeField ] private ActiveZone m_zoneApplyWoodenWheel;
[ SerializeField ] private ActiveZone m_zonePushTrolley;
[ SerializeField ] private ActiveZone m_zoneTakePartOfLock;
[ SerializeField ] private Sprite m_layerPartOfLock;
[ SerializeField ] private CompositionSequence m_animationApplyWoodenWheel;
[ SerializeField ] private CompositionSequence m_animationTrolleyMove;
[ SerializeField ] private List<CompositionSequence> m_animRandom;
public Scene_132_zoom_trolley () {}

public override void Awake () {
	base.Awake();

	ShowTipOnClick( m_zoneApplyWoodenWheel, "132_no_wooden_wheel_1", "132_no_wooden_wheel_2" );

	m_zonePushTrolley.Hide();

	m_animationApplyWoodenWheel.Stop();
	m_animationTrolleyMove.StopAndHide();

	PlayRandomAnimations( m_animRandom );
}

public override void Start () {
	base.Start();

	AddFindToolTask(	"132_part_of_lock#1",		m_layerPartOfLock.gameObject, m_zoneTakePartOfLock, ( task ) => {
	} );

	// Applying the wheel reveals the push zone when the animation ends. On a later visit the
	// animation is rewound instead, and the zone is shown at once.
	AddApplyToolTask(	"134_wooden_wheel",			m_zoneApplyWoodenWheel, ( task ) => {
		m_zoneApplyWoodenWheel.Hide();

		if ( !task.complete ) {
			GameState.Set( "132_wooden_wheel_applied", true );

			PlaySound("132/132_apply_wooden_wheel");
			m_animationApplyWoodenWheel.Play();
			m_animationApplyWoodenWheel.onFinish = ( _ ) => {
				m_zonePushTrolley.Show();
			};
		}
		else {
			m_animationApplyWoodenWheel.Rewind( true );
			m_zonePushTrolley.Show();
		}
	}, Cursor.Type.Apply, false );

	AddTriggerTask(	m_zonePushTrolley, ( task ) => {
		m_zonePushTrolley.Hide();
		m_animationApplyWoodenWheel.Hide();

		if ( !task.complete ) {
			// The main scene reads this flag after the zoom closes and plays the trolley and door
			// sequence there.
			GameState.Set( "132_push_trolley", true );

			PlaySound("132/132_push_trolley");
			m_animationTrolleyMove.ShowAndPlay();

			DisableAt( m_animationTrolleyMove.duration );
		}
		else {
			Disable();
		}
	}, Cursor.Type.HandAnimated );
}
}
