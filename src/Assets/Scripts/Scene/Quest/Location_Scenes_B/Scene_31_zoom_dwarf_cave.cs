/*
 * Handles the dwarf cave close-up. Taking the aquarium empties the net, and applying the glowing
 * fish refills it, lights the cave and reveals the minigame portal. "31_take_aquarium" and
 * "31_glowing_fish_applied" are also read by the main scene's ValidateLayers to mirror the net
 * there. After "31_mg_dwarf_puzzle_sw_complete", ValidateLayers swaps the picture, plays the foot
 * once and exposes the gemstone apple. Taking the apple sets "31_take_gemstone_apple" and disables
 * the zoom.
 */
using UnityEngine;


public class Scene_31_zoom_dwarf_cave : ZoomSceneBig
{

	// -------------------------------------------------------------------------
	// Unity scene references
	// -------------------------------------------------------------------------

	[SerializeField] ActiveZone m_portalMgDwarfPuzzle;
	[SerializeField] ActiveZone m_zoneApplyGlowingFish;
	[SerializeField] ActiveZone m_zoneTakeAquarium;
	[SerializeField] ActiveZone m_zoneTakeGemstoneApple;
	[SerializeField] ActiveZone m_zoneTipGemstoneApple;
	[SerializeField] ActiveZone m_zoneTipPuzzle;
	[SerializeField] Sprite m_layerGemstoneApple;
	[SerializeField] Sprite m_layerPictureEnd;
	[SerializeField] Sprite m_layerPictureStart;
	[SerializeField] CompositionSequence m_animationAquarium;
	[SerializeField] CompositionSequence m_animationFoot;
	[SerializeField] CompositionSequence m_animationGlowingFish;
	[SerializeField] CompositionSequence m_animationLight;
	[SerializeField] CompositionSequence m_animationLightStart;
	[SerializeField] CompositionSequence m_animationMusic;
	[SerializeField] CompositionSequence m_animationNetAquarium;
	[SerializeField] CompositionSequence m_animationNetEmpty;


	// -------------------------------------------------------------------------
	// Quest scene methods
	// -------------------------------------------------------------------------

	public override void Awake()
	{
		base.Awake();

		CreateMGLink(m_portalMgDwarfPuzzle, "31_mg_dwarf_puzzle_sw", Cursor.Type.Zoom);

		ShowTipOnClick(m_zoneApplyGlowingFish,
		new string [] {"31_no_glowing_fish"});
		ShowTipOnClick(m_zoneTipGemstoneApple,
		new string [] {"31_tip_gemstone_apple"});
		ShowTipOnClick(m_zoneTipPuzzle,
		new string [] {"31_tip_puzzle"});

		// The portal appears only after the glowing fish lights the cave.
		m_portalMgDwarfPuzzle.Hide();

		// The fish zone opens only once the aquarium is taken; the apple zone opens only after the
		// foot animation.
		m_zoneApplyGlowingFish.Hide();
		m_zoneTakeGemstoneApple.Hide();

		m_layerPictureEnd.Hide();
		m_layerPictureStart.Hide();

		m_animationFoot.Stop();
		m_animationGlowingFish.StopAndHide();
		m_animationLight.StopAndHide();
		m_animationLightStart.Stop();
		m_animationMusic.Stop();
		m_animationNetEmpty.StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("31_aquarium", m_animationAquarium.gameObject, m_zoneTakeAquarium, delegate(Task task) {

			m_zoneApplyGlowingFish.Show();

			m_animationNetAquarium.StopAndHide();
			m_animationNetEmpty.ShowAndPlay();

			// The flag is set only on a fresh take; the completed branch just restores the
			// visuals.
			if (!task.complete)
				GameState.Set("31_take_aquarium", true);
		});

		AddApplyToolTask("30_glowing_fish", m_zoneApplyGlowingFish, delegate(Task task){

			m_zoneApplyGlowingFish.Hide();
			m_zoneTipPuzzle.Hide();
			m_animationNetEmpty.StopAndHide();
			m_animationNetAquarium.ShowAndPlay();
			m_animationGlowingFish.ShowAndPlay();

			// On a fresh apply, the portal and light loop appear only after the light-start
			// animation ends. The completed branch jumps straight to that state.
			if (!task.complete)
			{
				GameState.Set("31_glowing_fish_applied", true);

				PlaySound("31/31_apply_glowing_fish");

				m_animationLightStart.Play();
				m_animationLightStart.onFinish = delegate {

					m_animationLightStart.Hide();
					m_animationLight.ShowAndPlay();
					m_portalMgDwarfPuzzle.Show();

					ShowTip("31_after_apply_glowing_fish");
				};
			}
			else
			{
				m_animationLightStart.Hide();
				m_animationLight.ShowAndPlay();
				m_portalMgDwarfPuzzle.Show();
			}
		});

		// Runs before the apple task is registered, so the apple zone shown by the
		// completed-minigame branch is already visible.
		ValidateLayers();

		AddFindToolTask("20_gemstone_apple#7", m_layerGemstoneApple.gameObject, m_zoneTakeGemstoneApple, delegate(Task task) {

			// Both branches disable the zoom; only a fresh take records the flag the main scene
			// uses to hide its apple layer.
			if (!task.complete)
			{
				GameState.Set("31_take_gemstone_apple", true);
				Disable();
			}
			else
			{
				Disable();
			}
		});
	}

	// -------------------------------------------------------------------------
	// Callbacks
	// -------------------------------------------------------------------------

	public override void OnWrongTool(ApplyToolTask task)
	{
		string toolName = GenericPanel<InventoryPanel>.instance.activeTool.name;

		// The aquarium used on the fish zone gets its own tip and drops the tool.
		if (task.trigger == m_zoneApplyGlowingFish  &&  toolName == "31_aquarium")
		{
			ShowTip("31_wrong_apply_aquarium");
			GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
		}
		else
			base.OnWrongTool(task);
	}

	void ValidateLayers()
	{
		// The start picture shows once "31_puzzle_applied" is set; a completed minigame replaces
		// it with the end picture below.
		if (GameState.Has("31_puzzle_applied"))
		{
			m_layerPictureStart.Show();
		}

		if (GameState.Has("31_mg_dwarf_puzzle_sw_complete"))
		{
			m_portalMgDwarfPuzzle.Hide();
			m_zoneTipGemstoneApple.Hide();

			m_layerPictureStart.Hide();
			m_layerPictureEnd.Show();

			// The first time, the foot plays, replays once, and is stopped 0.233 s into the replay
			// before the apple zone shows. Later visits rewind the foot to that same 0.233 s pose
			// directly.
			if (!GameState.Has("31_music_foot"))
			{
				GameState.Set("31_music_foot", true);

				PlaySound("31_mg/31_mg_resolve");
				m_animationMusic.Play();

				PlaySound("31/31_dwarf_foot");
				m_animationFoot.Play();
				m_animationFoot.onFinish = delegate {
					m_animationFoot.Play();
					AddTimer(0.233f, delegate {
						m_animationFoot.Stop();
						m_zoneTakeGemstoneApple.Show();
					});
				};

				ShowTip("31_music_foot");
			}
			else
			{
				m_animationFoot.Rewind(0.233f);
				m_zoneTakeGemstoneApple.Show();
			}
		}
	}
}
