/*
 * Runs the main crystal-coffin location: it sets up the way back to the cableway, zoom links to
 * the coffin and the dwarf cave, tip zones, a clickable frog and the board tool task.
 * ValidateLayers rebuilds the scene from GameState flags at Start and again whenever a zoom
 * closes, so flags set inside the zooms show up here. Once "31_lock_open" is set, it plays the
 * coffin sequence once and then loads "07_mirror_wh". The frog loops through random idle
 * animations driven by m_frogTimer. Clicking the frog, and the lever-and-fade exit, interrupt that
 * loop or the scene.
 */
using UnityEngine;
using System;
#pragma warning disable 0108


public class Scene_31_crystal_coffin_sw : QuestScene
{

	// -------------------------------------------------------------------------
	// Unity scene references
	// -------------------------------------------------------------------------

	[SerializeField] ActiveZone m_portalBack;
	[SerializeField] ActiveZone m_zoneApplyBoard;
	[SerializeField] ActiveZone m_zoneClickFrog;
	[SerializeField] ActiveZone m_zoneTipDwarf;
	[SerializeField] ActiveZone m_zoneZoomCoffin;
	[SerializeField] ActiveZone m_zoneZoomDwarfCave;
	[SerializeField] Sprite m_layerFootEnd;
	[SerializeField] Sprite m_layerFootStart;
	[SerializeField] Sprite m_layerGemstoneApple;
	[SerializeField] Sprite m_layerGirl;
	[SerializeField] CompositionSequence m_animationApplyBoard;
	[SerializeField] CompositionSequence m_animationCabinMove;
	[SerializeField] CompositionSequence m_animationCoffinDown;
	[SerializeField] CompositionSequence m_animationNetAquarium;
	[SerializeField] CompositionSequence m_animationNetEmpty;
	[SerializeField] CompositionSequence m_animationNetGlowingFish;
	[SerializeField] CompositionSequence m_animationPushLever;
	[SerializeField] CompositionSequence m_animationSpiderIdle;
	[SerializeField] CompositionSequence m_animationSpiderOpen;
	[SerializeField] UnityEngine.Animator m_animatorFrog;

	/// <summary>
	/// Pending timer for the next random frog animation; it is null while that animation plays, and
	/// OnClickFrog pushes it back.
	/// </summary>
	Timer m_frogTimer;


	// -------------------------------------------------------------------------
	// Quest scene methods
	// -------------------------------------------------------------------------

	public override void Awake()
	{
		base.Awake();

		AudioSystem.PlayInternoise ("31/31_idle");
		m_returnLocationID = "30_cableway_sw";

		CreateLevelLink(m_portalBack, "30_cableway_sw", Cursor.Type.MoveLeftDown);
		CreateZoomLink(m_zoneZoomCoffin, "31_zoom_coffin");
		CreateZoomLink(m_zoneZoomDwarfCave, "31_zoom_dwarf_cave");

		ShowTipOnClick(m_zoneApplyBoard,
		new string [] {"31_no_board"});
		ShowTipOnClick(m_zoneTipDwarf,
		new string [] {"31_tip_dwarf"});

		m_portalBack.onMouseClick = OnPortalBackClick;

		m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
		m_zoneClickFrog.onMouseClick = OnClickFrog;

		// The dwarf cave zoom stays hidden until the board has been applied.
		m_zoneZoomDwarfCave.Hide();

		m_layerFootEnd.Hide();
		m_layerGirl.Hide();

		m_animationApplyBoard.StopAndHide();
		m_animationCabinMove.Stop();
		m_animationCoffinDown.Stop();
		m_animationNetEmpty.StopAndHide();
		m_animationNetGlowingFish.StopAndHide();
		m_animationPushLever.Stop();
		m_animationSpiderOpen.StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		UnlockMusic("hero");
		PlayMusic("hero");

		// The flag is set before the tip, so the first-visit tip shows only once across visits.
		if (!GameState.Has("31_first_in"))
		{
			GameState.Set("31_first_in", true);
			ShowTip("31_first_in");
		}

		PlayRandomAnimFrog();

		AddApplyToolTask("29_board", m_zoneApplyBoard, delegate(Task task)
		{
			m_zoneApplyBoard.Hide();
			m_zoneTipDwarf.Hide();
			m_animationApplyBoard.Show();

			// When the task is not yet complete, the board is applied now with sound, animation
			// and tip. The other branch restores the finished look without them.
			if (!task.complete)
			{
				PlaySound("31/31_apply_board");

				m_animationApplyBoard.Play();
				m_animationApplyBoard.onFinish = delegate {

					m_zoneZoomDwarfCave.Show();
					ShowTip("31_after_apply_board");
				};
			}
			else
			{
				m_animationApplyBoard.Rewind();

				// Even with the board applied, the cave zoom stays hidden while
				// "31_zoom_dwarf_cave_disabled" is set.
				if (!GameState.Has("31_zoom_dwarf_cave_disabled"))
					m_zoneZoomDwarfCave.Show();
			}
		});

		ValidateLayers();
	}

	public override void OnLeave()
	{
		LockMusic("hero");

		base.OnLeave();
	}

	/// <summary>
	/// Checks flags in order, so later checks can override earlier ones. For example, if both
	/// "31_take_aquarium" and "31_glowing_fish_applied" are set, the empty net is shown, then
	/// hidden again, and the glowing-fish net plays.
	/// </summary>
	void ValidateLayers()
	{
		if (GameState.Has("31_take_aquarium"))
		{
			m_animationNetAquarium.StopAndHide();
			m_animationNetEmpty.ShowAndPlay();
		}

		if (GameState.Has("31_glowing_fish_applied"))
		{
			m_animationNetEmpty.StopAndHide();
			m_animationNetGlowingFish.ShowAndPlay();
		}

		if (GameState.Has("31_mg_dwarf_puzzle_sw_complete"))
		{
			m_layerFootStart.Hide();
			m_layerFootEnd.Show();
		}

		// This one-shot flag is cleared before OpenZoom. Closing that zoom calls ValidateLayers
		// again, and an uncleared flag would reopen the cave zoom every time.
		if ((bool)GameState.Get("31_leave_mg_dwarf_puzzle", false))
		{
			GameState.Set("31_leave_mg_dwarf_puzzle", false);
			OpenZoom("31_zoom_dwarf_cave");
		}

		if (GameState.Has("31_take_gemstone_apple"))
		{
			m_layerGemstoneApple.Hide();
		}

		if (GameState.Has("31_lock_open"))
		{
			m_animationSpiderIdle.StopAndHide();
			m_animationSpiderOpen.Show();

			// "31_finished" is set first, so any later call takes the else branch and jumps
			// straight to the mirror level.
			if (!GameState.Has("31_finished"))
			{
				GameState.Set("31_finished", true);

				PlaySound("31/31_coffin_down");

				m_animationSpiderOpen.Play();
				m_animationSpiderOpen.onFinish = delegate {

					m_animationCoffinDown.Play();
					m_animationCoffinDown.onFinish = delegate {

						App.LoadLevel("07_mirror_wh");
					};

					// This 2.6 s timer starts together with the coffin-down animation, so the girl
					// appears while that animation is still running.
					AddTimer(2.6f, delegate {
						m_layerGirl.Show();
					});
				};
			}
			else
			{
				// On a repeat visit the end state is shown at once and the next level loads
				// immediately.
				m_animationSpiderOpen.Rewind();
				m_animationCoffinDown.Rewind();
				m_layerGirl.Show();

				App.LoadLevel("07_mirror_wh");
			}
		}
	}

	// -------------------------------------------------------------------------
	// Callbacks
	// -------------------------------------------------------------------------

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// Re-reads the flags after a zoom closes, picking up "31_lock_open" from the lock zoom or
		// the cave-zoom flags.
		ValidateLayers();
	}

	public override void OnWrongTool(ApplyToolTask task)
	{
		string toolName = GenericPanel<InventoryPanel>.instance.activeTool.name;

		// Only the log on the board zone gets its own tip and drops the tool; every other wrong
		// tool falls through to the base handling.
		if (task.trigger == m_zoneApplyBoard  &&  toolName == "30_log")
		{
			ShowTip("31_wrong_apply_log");
			GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
		}
		else
			base.OnWrongTool(task);
	}

	void OnPortalBackClick(MouseResponder m)
	{
		// Input stays blocked for good, because this path ends in a level load.
		m_inputBlocker.Show();

		PlaySound("31/31_push_lever");

		m_animationPushLever.Play();

		// After 1.2 s the cabin animation starts alongside a sequence: wait 2 s, show the fade at
		// opacity 0, fade in over 0.5 s, wait 0.1 s, then load the cableway. The level loads about
		// 3.8 s after the click.
		AddTimer(1.2f, delegate {

			Actions.SingleAction a = Actions.Sequence.Create(
				Actions.Nop.Create(2.0f),
				Actions.CallFunc.Create(delegate {
				m_fade.Show();
				m_fade.opacity = 0.0f;
			}),
				Actions.FadeIn.Create(0.5f),
				Actions.Nop.Create(0.1f),
				Actions.CallFunc.Create(delegate {
				App.LoadLevel("30_cableway_sw");
			}));

			m_fade.RunAction(a);
			m_animationCabinMove.Play();
		});
	}

	/// <summary>
	/// Starts the looping idle sound and arms a timer with a delay from Randomizer.Int(5, 10). When
	/// it fires, one of two animations plays, and on finish this method calls itself again,
	/// restarting the loop.
	/// </summary>
	void PlayRandomAnimFrog()
	{
		PlaySound("31/31_frog_blue_idle", true);

		m_frogTimer = AddTimer(Randomizer.Int(5, 10), delegate {

			// Cleared on firing, so OnClickFrog never shifts a timer that has already run.
			m_frogTimer = null;

			float ret = 0.0f;
			// rnd picks the sound, animation and duration together; for example 2 gives
			// "31/31_frog_blue_exp2", "exp2" and 2.56 s.
			int rnd = Randomizer.Int(1, 2);
			switch (rnd)
			{
				case 1: ret = 2.24f; break;
				case 2: ret = 2.56f; break;
			}

			StopSound("31/31_frog_blue_idle");
			PlaySound("31/31_frog_blue_exp" + rnd);

			PlayFrogAnimation(m_animatorFrog, "exp" + rnd, ret, delegate {
				PlayRandomAnimFrog();
			});
		});
	}

	void OnClickFrog(MouseResponder m)
	{
		float animTime = 3.24f;

		// Pushing the pending timer back by the click length keeps the random animation from
		// starting during the click animation. With 3 s left, it fires after 6.24 s.
		if (m_frogTimer != null)
			m_frogTimer.timeToFire += animTime;

		// The zone is hidden until the click animation finishes, so it cannot be re-clicked
		// mid-animation.
		m_zoneClickFrog.Hide();

		// All frog sounds are stopped because a click can interrupt the idle loop or either random
		// animation.
		StopSound("31/31_frog_blue_idle");
		StopSound("31/31_frog_blue_exp1");
		StopSound("31/31_frog_blue_exp2");

		PlaySound("31/31_frog_blue_click");

		PlayFrogAnimation(m_animatorFrog, "click", animTime, delegate {
			PlaySound("31/31_frog_blue_idle", true);
			m_zoneClickFrog.Show();
		});

		ShowTip("31_tip_frog_" + Randomizer.Int(1, 2));
	}
}
