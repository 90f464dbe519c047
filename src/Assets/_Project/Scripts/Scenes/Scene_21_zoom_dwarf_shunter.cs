/*
 * Runs the zoomed dwarf scene, where a candle is applied to the dwarf, a forged star can be taken,
 * and a zoom into the dwarf opens after the candle. Awake hides the inner-zoom zone, the end-lever
 * layer and the animations. Start begins the star-glow timer, registers the find and apply tasks,
 * then matches the layers to GameState. ValidateLayers runs again whenever a child zoom closes, so
 * flags set inside the dwarf zoom (apple, screwdriver, lever push) show up here. After the lever
 * push, the scene disables itself.
 */
using UnityEngine;

public class Scene_21_zoom_dwarf_shunter : ZoomSceneBig 
{
	[SerializeField] private ActiveZone m_zoneApplyCandle;
	[SerializeField] private ActiveZone m_zoneTakeForgedStar;
	[SerializeField] private ActiveZone m_zoneZoomInDwarf;
	[SerializeField] private Sprite m_layerCandleBurnt;
	[SerializeField] private Sprite m_layerForgedStar;
	[SerializeField] private Sprite m_layerGateClose;
	[SerializeField] private Sprite m_layerGemstoneApple;
	[SerializeField] private Sprite m_layerLeverEnd;
	[SerializeField] private Sprite m_layerLeverStart;
	[SerializeField] private Sprite m_layerScrewdriver;
	[SerializeField] private CompositionSequence m_animationBeardUp;
	[SerializeField] private CompositionSequence m_animationCandleIdle;
	[SerializeField] private CompositionSequence m_animationFanIdle;
	[SerializeField] private CompositionSequence m_animationHandMove;
	[SerializeField] private CompositionSequence m_animationStarGlow;
	
	
	public override void Awake()
	{
		base.Awake();
		
		// The link exists from the start, but its zone is hidden below and only shown by
		// OnApplyCandleTask.
		CreateZoomLink(m_zoneZoomInDwarf, "21_zoom_in_dwarf");
		ShowTipOnClick(m_zoneApplyCandle, "21_no_candle_1", "21_no_candle_2");

		m_zoneZoomInDwarf.Hide();
		
		m_layerLeverEnd.Hide();
		
		m_animationBeardUp.Stop();
		m_animationCandleIdle.StopAndHide();
		m_animationFanIdle.Stop();
		m_animationHandMove.Stop();
		m_animationStarGlow.StopAndHide();
	}


	public override void Start()
	{
		base.Start();

		PlayAnimStarGlow();
		
		AddFindToolTask("20_forged_stars#2", m_layerForgedStar.gameObject, m_zoneTakeForgedStar, OnFindForgedStarTask);
		AddApplyToolTask("21_candle", m_zoneApplyCandle, OnApplyCandleTask);
		
		ValidateLayers();
	}
	
	
	private void ValidateLayers()
	{
		// The flag is set before the tip, so the first-visit tip appears once even though this
		// method runs again on every zoom close.
		if (!GameState.Has("21_dwarf_first"))
		{
			GameState.Set("21_dwarf_first");
			ShowTip("21_dwarf_first");
		}
		

		if (GameState.Has("21_hoop_applied")) { m_layerGateClose.Hide(); }
		if (GameState.Has("21_take_gemstone_apple")) { m_layerGemstoneApple.Hide(); }
		if (GameState.Has("21_take_screwdriver")) { m_layerScrewdriver.Hide(); }

		if (GameState.Has("21_dwarf_push_lever"))
		{
			m_layerLeverStart.Hide();
			m_layerLeverEnd.Show();
			
			// The hand animation plays on the first pass after the lever flag appears, and the
			// scene disables once the animation's duration has elapsed. Later passes disable at
			// once.
			if (!GameState.Has("21_dwarf_move_hand"))
			{
				GameState.Set("21_dwarf_move_hand");
				
				PlaySound("21/21_dwarf_hand_move");
				m_animationHandMove.Play();
				
				DisableAt(m_animationHandMove.duration);
			}
			else { Disable(); }
		}
	}


	private void PlayAnimStarGlow()
	{
		// Each cycle waits a fresh random delay from Randomizer.Int(7, 12), plays the glow, and
		// reschedules itself from onFinish. Once the star is taken, the timer callback does
		// nothing and the chain ends.
		AddTimer(Randomizer.Int(7, 12), delegate
		{
			if (!GameState.Has("21_dwarf_take_forged_star"))
			{
				m_animationStarGlow.ShowAndPlay();
				m_animationStarGlow.onFinish = delegate
				{
					m_animationStarGlow.Hide();
					PlayAnimStarGlow();
				};
			}
		});
	}



	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		
		ValidateLayers();
	}

	// ------------------------------------------------------------------
	// TASK
	// ------------------------------------------------------------------

	private void OnFindForgedStarTask(Task task)
	{
		if (!task.complete)
		{
			GameState.Set("21_dwarf_take_forged_star");
		}
	}


	private void OnApplyCandleTask(Task task)
	{
		m_zoneApplyCandle.Hide();
		
		m_layerCandleBurnt.Hide();
		m_animationCandleIdle.ShowAndPlay();
		m_animationFanIdle.ShowAndPlay();

		if (!task.complete)
		{
			GameState.Set("21_candle_applied");

			PlaySound("21/21_apply_candle").onFinish = delegate { PlaySound("21/21_dwarf_fan_idle", true); };

			m_animationBeardUp.Play();
			m_animationBeardUp.onFinish = delegate
			{
				m_zoneZoomInDwarf.Show();
				ShowTip("21_after_apply_candle");
			};
		}
		else
		{
			PlaySound("21/21_dwarf_fan_idle", true);
			m_animationBeardUp.Rewind(true);

			m_zoneZoomInDwarf.Show();
		}
	}
}
