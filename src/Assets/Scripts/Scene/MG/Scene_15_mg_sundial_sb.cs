/*
 * Runs the sundial minigame scene, which stays locked until the lizard has been taken in the sun
 * zoom. Awake hides the highlight and stops all animations. Start shows a first-visit tip and
 * keeps play off. ValidateLayers rebuilds the visuals from GameState flags; it runs at Start and
 * again each time a zoom closes. Once "15_take_lizard" is set, it swaps the inventory panel for
 * the minigame panel, plays the lamp-closing animation on the first pass only, and then lets
 * SphereInit wire and enable the sphere, whose win event completes the scene.
 */
using UnityEngine;

public class Scene_15_mg_sundial_sb : MinigameScene
{
	[SerializeField] ActiveZone m_zoneZoomSun       = null;

	[SerializeField] Sprite m_layerLampClosed       = null;
	[SerializeField] Sprite m_layerLampShadow       = null;
	[SerializeField] Sprite m_layerSphereHighlight  = null;

	[SerializeField] CompositionSequence m_animationLampClosing = null;
	[SerializeField] CompositionSequence m_animationLampOpen    = null;

	[SerializeField] CompositionSequence m_animationLizardIdle  = null;
	[SerializeField] CompositionSequence m_animationWickLight   = null;

	[SerializeField] System.Collections.Generic.List<CompositionSequence> m_animRandom = null;

	[SerializeField] mg_15_sphere m_astroSphere	= null;

	public override void Awake()
	{
		base.Awake ();

		m_returnLocationID = "14_tower_sb";

		CreateZoomLink (m_zoneZoomSun, "15_zoom_sun");

		m_layerSphereHighlight.Hide ();

		m_animationLampClosing.StopAndHide ();
		m_animationLampOpen.StopAndHide ();
		m_animationLizardIdle.StopAndHide ();
		m_animationWickLight.StopAndHide ();

		PlayRandomAnimations (m_animRandom);
	}

	public override void Start()
	{
		base.Start ();

		if (!GameState.Has("15_first_in"))
		{
			GameState.Set ("15_first_in", true);
			ShowTip ("15_first_in");
		}

		// Play starts off here, and the ValidateLayers call below turns it back on if the lizard
		// flag is already set.
		readyToPlay = false;

		GenericPanel<MinigamePanel >.Hide();
		GenericPanel<InventoryPanel>.Show();

		ValidateLayers();
	}

	public override void OnSkip()
	{
		// The completion key is built from this GameObject's name, and input is blocked while the
		// sphere finishes itself.
		GameState.Set (name + "_complete");

		m_inputBlocker.Show ();

		m_astroSphere.SkipMinigame ();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose (zoom);

		// The zoom may have set lamp or lizard flags, so the layers are rebuilt after it closes.
		ValidateLayers ();
	}

	void ValidateLayers()
	{
		// These checks are independent ifs, not else-ifs. The take-lizard block below stops
		// animations the earlier blocks just started, so it must stay last.
		if (GameState.Has ("15_lamp_open"))
		{
			m_layerLampClosed.Hide ();
			m_layerLampShadow.Hide ();
			m_animationLampOpen.ShowAndPlay ();
		}
		if (GameState.Has ("15_lizard_applied"))
		{
			m_animationLizardIdle.ShowAndPlay ();
		}
		if (GameState.Has ("15_lamp_fire"))
		{
			m_animationWickLight.ShowAndPlay ();
		}

		if (GameState.Has ("15_take_lizard"))
		{
			readyToPlay = true;

			GenericPanel<InventoryPanel >.Hide();
			GenericPanel<MinigamePanel >.Show();

			m_animationLizardIdle.StopAndHide ();
			m_animationLampOpen.StopAndHide ();
			m_animationWickLight.StopAndHide ();

			// "15_lamp_done" limits the start sound and the closing animation to the first time;
			// later passes go straight to SphereInit.
			if (!GameState.Has ("15_lamp_done"))
			{
				GameState.Set ("15_lamp_done", true);

				PlaySound ("15/15_mg_start", false);

				m_animationLampClosing.ShowAndPlay ();
				// The sphere is enabled only after the closing animation finishes, so it cannot be
				// used while the animation runs.
				m_animationLampClosing.onFinish = new System.Action<CompositionSequence>((CompositionSequence a) => {
					m_animationLampClosing.Hide();
					SphereInit ();
				});
			}
			else
				SphereInit ();
		}
	}

	void SphereInit()
	{
		// The cursor switches to Hand while the mouse is held on the sphere and back to
		// HandAnimated on release.
		m_astroSphere.cursor = Cursor.Type.HandAnimated;
		m_astroSphere.onMouseDown += (MouseResponder mr) =>
		{
			m_astroSphere.cursor = Cursor.Type.Hand;
		};
		m_astroSphere.onMouseUp += (MouseResponder mr) =>
		{
			m_astroSphere.cursor = Cursor.Type.HandAnimated;
		};
		m_astroSphere.onWin += () =>
		{
			OnComplete ();
		};
		m_astroSphere.onLampMove = () =>
		{
			PlaySound ("15/15_mg_right", false);
		};
		m_astroSphere.EnableMinigame ();
	}
}
