/*
 * Runs an upstairs scene whose puzzle state lives in GameState flags: Awake wires links, tips and
 * click handlers and hides every element that only appears later, and Start registers the apple,
 * resin-apple and meat tasks. ValidateLayers turns the current flags into visible layers,
 * animations and one-time movies or rewards; it runs on Start and again whenever a zoom closes, so
 * progress made inside zooms shows up here. A creature animator cycles between random idle,
 * aggressive and exit animations, and a timer stored in a field ties these together.
 */
using System.Collections.Generic;
using UnityEngine;
public class Scene_17_upstairs_wh : QuestScene
{
	#region VARS

	// Zonas:
	[SerializeField] private ActiveZone m_portalMgFireball;
	[SerializeField] private ActiveZone m_zoneApplyResinApple;
	[SerializeField] private ActiveZone m_zoneClickBeast;
	[SerializeField] private ActiveZone m_zoneTakeApple;
	[SerializeField] private ActiveZone m_zoneTakeMeat;
	[SerializeField] private ActiveZone m_zoneTipBeast;
	[SerializeField] private ActiveZone m_zoneTipSack;
	[SerializeField] private ActiveZone m_zoneZoomAspenTrees;
	[SerializeField] private ActiveZone m_zoneZoomBroom;
	[SerializeField] private ActiveZone m_zoneZoomGrate;
	[SerializeField] private ActiveZone m_zoneZoomPicture;
	[SerializeField] private ActiveZone m_zoneZoomSack;

	// Layers:
	[SerializeField] private Sprite m_layerApple;
	[SerializeField] private Sprite m_layerBagDown1;
	[SerializeField] private Sprite m_layerBagDown2;
	[SerializeField] private Sprite m_layerBagDown3;
	[SerializeField] private Sprite m_layerBagTree;
	[SerializeField] private Sprite m_layerBagWindow;
	[SerializeField] private Sprite m_layerBroom;
	[SerializeField] private Sprite m_layerCrystalGreen;
	[SerializeField] private Sprite m_layerGrateOpen;
	[SerializeField] private Sprite m_layerMeat;
	[SerializeField] private Sprite m_layerPictureResolve;
	[SerializeField] private Sprite m_layerPictureUp;

	// Animaciones:
	[SerializeField] private CompositionSequence m_animationBees;
	/// <summary>
	/// One of these sequences is picked at random on each broom loop; the last entry also needs the
	/// broom layer's depth changed while it plays.
	/// </summary>
	[SerializeField] private List<CompositionSequence> m_animationBroom;
	[SerializeField] private CompositionSequence m_animationBroomWall;
	[SerializeField] private CompositionSequence m_animationGrateOpenLight;
	[SerializeField] private CompositionSequence m_animationPictureDown;

	[SerializeField] private ZonalContainer m_particlesPicture;
	[SerializeField] private UnityEngine.Animator m_animatorBeast;
	/// <summary>
	/// Pending timer for the creature's next random idle animation, or null once it has fired.
	/// PlayAgrAnimBeast pushes it back so the two animations don't overlap.
	/// </summary>
	private Timer m_beastTimer;
	/// <summary>
	/// Guards PlayAnimBroom so that repeated ValidateLayers calls start only one self-restarting
	/// broom timer chain.
	/// </summary>
	private bool m_startAnimBroom;

	#endregion
	#region METHODS

	public override void Awake()
	{
		base.Awake();

		// Sounds:
		AudioSystem.PlayInternoise("17/17_idle");

		// Configuración general:
		scrolled = true;
		m_returnLocationID = "04_first_floor_wh";

		// Enlaces:
		CreateLevelLink("portal_back", "04_first_floor_wh", Cursor.Type.MoveDown);
		CreateMGLink(m_portalMgFireball, "17_mg_fireball_wh", Cursor.Type.Zoom);
		CreateZoomLink(m_zoneZoomAspenTrees, "17_zoom_aspen_trees");
		CreateZoomLink(m_zoneZoomBroom, "17_zoom_broom");
		CreateZoomLink(m_zoneZoomGrate, "17_zoom_grate");
		CreateLevelLink(m_zoneZoomPicture, "17_zoom_picture", Cursor.Type.Zoom);
		CreateZoomLink(m_zoneZoomSack, "17_zoom_sack");

		// Tips:
		ShowTipOnClick(m_zoneApplyResinApple, "17_no_resin_apple_1", "17_no_resin_apple_2");
		ShowTipOnClick(m_zoneTipBeast, "17_tip_beast_booth");
		ShowTipOnClick(m_zoneTipSack, "17_tip_sack");

		// Responders:
		m_zoneApplyResinApple.onMouseClick += OnApplyResinAppleClick;
		// The click zone's cursor depends on whether scene 31 is finished, because that flag
		// brings the creature back as clickable.
		m_zoneClickBeast.cursor = (GameState.Has("31_finished"))? Cursor.Type.Hand : Cursor.Type.Zoom;
		m_zoneClickBeast.onMouseClick = OnClickBeast;

		// Inicialmente ocultos:
		m_portalMgFireball.Hide();
		m_zoneApplyResinApple.Hide();
		m_zoneTakeMeat.Hide();
		m_zoneTipBeast.Hide();
		m_zoneZoomSack.Hide();

		m_layerBagDown1.Hide();
		m_layerBagDown2.Hide();
		m_layerBagDown3.Hide();
		m_layerBagTree.Hide();
		m_layerGrateOpen.Hide();
		m_layerPictureResolve.Hide();

		// Every broom variant starts hidden and stays hidden until PlayAnimBroom shows one.
		foreach(var a in m_animationBroom)
		{ a.StopAndHide(); }
		m_animationGrateOpenLight.StopAndHide();
		m_animationPictureDown.StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		// Mostrar tip de entrada:
		if (!GameState.Has("17_first_in"))
		{
            GameState.Set("17_first_in", true);
			ShowTip("17_first_in");
		}

		// The looping apple sound plays only until the apple has been taken; OnToolFoundFinish and
		// PlayAgrAnimBeast stop it or replay it based on the same flag.
		if (!GameState.Has("17_take_apple")) { PlaySound("17/17_beast_apple", true); }
		ValidateLayers();

		// Se coge la manzana:
		AddFindToolTask("17_apple", m_layerApple.gameObject, m_zoneTakeApple, (task) =>
		{
			m_zoneClickBeast.Hide();
			m_zoneApplyResinApple.Show();
			// When task.complete is already true, the callback only restores the end state: the
			// creature goes straight to its idle cycle with no pickup effects.
			if(!task.complete)
			{
                GameState.Set("17_take_apple", true);
			}
			else
			{
				m_animatorBeast.SetFloat("idles", 1f);
				PlayRandomAnimBeast();
			}
		});

		// Se aplica la manzana con resina:
		AddApplyToolTask("17_resin_apple", m_zoneApplyResinApple, (task) =>
		{
			m_zoneApplyResinApple.Hide();
			m_zoneTakeMeat.Show();
			// The first-time branch plays the exit sequence and records the flag. The
			// already-complete branches jump to the end state: with scene 31 unfinished the
			// creature stays hidden, otherwise it is clickable again.
			if (!task.complete)
			{
                GameState.Set("17_resin_apple_applied");
				// After 2.5 s the creature is moved to depth -120, the same position the restore
				// branch sets straight away.
				AddTimer(2.5f, delegate (Timer t) { var p = m_animatorBeast.transform.localPosition; p.z = -120f; m_animatorBeast.transform.localPosition = p;});
				StopSound("17/17_beast_idle"); StopSound("17/17_beast_exp"); StopSound("17/17_beast_agr");
				PlaySound("17/17_beast_exit", false).onFinish = delegate (AudioItem a) { PlaySound("17/17_beast_idle_hide", true); };
                PlayFrogAnimation(m_animatorBeast, "exit", 5.633f, () =>
                {
                    ShowTip("17_after_apply_resin_apple");
                    m_zoneTipBeast.Show();
                });
            }
			else if(!GameState.Has("31_finished"))
			{
				StopSound("17/17_beast_idle");
				PlaySound("17/17_beast_idle_hide", true);
				// A speed of 100 makes the exit animation reach its last pose almost at once, so a
				// returning player never sees it play.
				m_animatorBeast.speed = 100f;
				m_animatorBeast.SetBool("exit", true);
				var pos = m_animatorBeast.transform.localPosition;
				pos.z = -120f;
				m_animatorBeast.transform.localPosition = pos;
				m_zoneTipBeast.Show();
			}
			else { m_zoneClickBeast.Show(); }
		}, Cursor.Type.Apply, false);

		// Se coge la carne:
		AddFindToolTask("17_meat", m_layerMeat.gameObject, m_zoneTakeMeat, (task) =>
		{ });
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	public override void OnWrongTool(ApplyToolTask task)
	{
		string tool = GenericPanel<InventoryPanel>.instance.activeTool.name;
		// Applying the plain apple to the resin-apple zone gets its own tip and sends the tool
		// back to the inventory, and returns before the generic wrong-tool handling.
		if(task.trigger == m_zoneApplyResinApple && tool == "17_apple") { ShowTip("17_wrong_apply_apple"); GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true); return; }
		base.OnWrongTool(task);
	}

	protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        // The Unity null comparison skips the reaction if the scene object has already been
        // destroyed when the found-tool screen finishes.
        if (tool.name == "17_apple" && this != null) {
            StopSound("17/17_beast_apple");
            StopSound("17/17_beast_agr");
            PlaySound("17/17_beast_back", false);
            // The idles parameter is set halfway through the 1.467 s back animation, and the
            // random idle cycle takes over when it ends.
            AddTimer(0.733f, delegate (Timer t) { m_animatorBeast.SetFloat("idles", 1f); });
            PlayFrogAnimation(m_animatorBeast, "back", 1.467f, () => { PlayRandomAnimBeast(); });
        }
    }

	#endregion
	#region OTHERS
	
	/// <summary>
	/// The checks run in story order, and later flags hide layers that earlier checks showed. For
	/// example, with both 17_key_from_broom_applied and 17_take_sack set, the bag is shown at
	/// down1, swapped to down2 if the sack was moved, then to down3.
	/// </summary>
	private void ValidateLayers()
	{
		#region LLAVE CAIDA

		// Si se ha aplicado la llave de la escoba, se muestran animaciones y cambios:
		if(GameState.Has("17_key_from_broom_applied"))
		{
            // The movie plays only once. Its flag is set before playback, so a ValidateLayers call
            // during the movie won't start it again.
            if (!GameState.Has("17_broom_getout"))
            {
                GameState.Set("17_broom_getout", true);
                // The fade is made fully opaque before the movie and faded out in onFinish.
                m_movieFade.Show();
                m_movieFade.opacity = 1f;
                var movie = PlayMovie("17_broom_getout", 5f, () => { PlaySound("17/17_broom_getout", false); });
                movie.onFinish += () =>
                {
                    m_movieFade.FadeOutAndHide();
                    StopSound("17/17_broom_getout");
                    ShowTip("17_after_broom_getout");
                };
            }
			m_animationBroomWall.StopAndHide();
			// The wall animation is replaced by the looping broom animations, which start once per
			// scene instance.
			if (!m_startAnimBroom) { m_startAnimBroom = true; PlayAnimBroom(); }
			m_layerBagWindow.Hide();
			m_layerBagDown1.Show();
			m_zoneTipSack.Hide();
			// The sack zoom reappears each time unless a zoom has set the disabled flag.
			if(!GameState.Has("17_zoom_sack_disabled")) { m_zoneZoomSack.Show(); }
		}

		// Si el saco se ha movido:
		if (GameState.Has("17_move_sack")) { m_layerBagDown1.Hide(); m_layerBagDown2.Show(); }

		#endregion

		#region SACO BAJADO

		// Si se ha cogido el saco:
		if (GameState.Has("17_take_sack")) { m_layerBagDown2.Hide(); m_layerBagDown3.Show(); }

		#endregion

		#region CRISTAL VERDE

		// Si se ha aplicado el escorpión, se abre la rejilla:
		if(GameState.Has("17_precious_scorpion_applied")) { m_layerGrateOpen.Show(); }

		// Si se ha encendido la luz de la rejilla, se ve la animación de la luz:
		if (GameState.Has("17_grate_light_on")) { m_layerGrateOpen.Hide(); m_animationGrateOpenLight.ShowAndPlay(); }

		// Si se ha cogido el cristal verde, ya no se ve:
		if (GameState.Has("17_take_crystal_green")) { m_layerCrystalGreen.Hide(); }

		#endregion

		#region AVISPERO

		// Si ya se ha aplicado el saco al avispero:
		if(GameState.Has("17_sack_applied"))
		{
			// Se muestra el saco y las abejas ya no se ven:
			m_layerBagTree.Show();
			m_animationBees.StopAndHide();
		}

		#endregion

		#region CUADRO

		// Si se ha completado el objeto oculto del cuadro:
		if(GameState.Has("17_zoom_picture_ho_complete"))
		{
			// Se muestra el layer del cuadro resuelto:
			m_layerPictureResolve.Show();

			// Ya no se ven las partículas del cuadro:
			if (m_particlesPicture != null) { Destroy(m_particlesPicture.gameObject); m_particlesPicture = null; }
		}

		// Si ya se ha terminado la escena 31:
		if(GameState.Has("31_finished"))
		{
			// Si la película no se ha reproducido antes:
			if (!GameState.Has("17_broom_picture"))
			{
				// The flag is set first, as with the broom movie, so the picture movie plays once
				// across visits.
				GameState.Set("17_broom_picture", true);
				var movie = PlayMovie("17_broom_picture", 8f, () => { PlaySound("17/17_broom_picture", false); });
				movie.onFinish += () =>
				{
					m_movieFade.FadeOutAndHide();
					StopSound("17/17_broom_picture");
					ShowTip("17_after_broom_picture");
				};
			}

			// Ya no se ven los demás layers:
			m_layerPictureUp.Hide();
			m_layerPictureResolve.Hide();

			// Se muestra el cuadro bajado y se habilita el portal del mini game:
			m_animationPictureDown.ShowAndPlay();
			m_zoneZoomPicture.Hide();
			m_portalMgFireball.Show();
		}

		// Si ya se ha completado el mini game:
		if(GameState.Has("17_mg_fireball_wh_complete"))
		{
			// Se deshabilita el portal y se entrega la bola de fuego:
			m_portalMgFireball.Hide();
			// The fireball is granted once. 17_take_fireball is set before the reward screen
			// opens, so a later validation can't add it again.
			if(!GameState.Has("17_take_fireball"))
			{
				GameState.Set("17_take_fireball", true);
				ToolFoundScreen.Show(Tools.Add("17_fireball"), (tfs) => { InventoryPanel.Reload(true); });
			}
		}

		#endregion
	}

	private void PlayAnimBroom()
	{
		// Waits a random 7–10 s before each broom animation. The onFinish handler calls this
		// method again, so the loop runs for the scene's lifetime.
		AddTimer(Randomizer.Int(7, 10), delegate (Timer t)
		{
			int cur = Randomizer.Int(0, m_animationBroom.Count - 1);
			// The last variant moves the broom layer to depth 82 after 3.5 s and back to -1 when
			// the sequence ends.
			if(cur == m_animationBroom.Count - 1) { AddTimer(3.5f, delegate (Timer tt) { m_layerBroom.z = 82f; }); }
			m_animationBroom[cur].ShowAndPlay();
			m_animationBroom[cur].onFinish = delegate (CompositionSequence a)
			{
				m_animationBroom[cur].Hide();
				if(cur == m_animationBroom.Count - 1) { m_layerBroom.z = -1f; }
				PlayAnimBroom();
			};
		});
	}

    private void PlayRandomAnimBeast()
    {
        // The creature's idle loop plays only while it is visible, that is, before the resin apple
        // is applied or after scene 31 is finished.
        if(!GameState.Has("17_resin_apple_applied") || GameState.Has("31_finished")) { PlaySound("17/17_beast_idle", true); }
        // After 7–15 s the expression animation runs if the creature is still visible, and its end
        // calls this method again. If the creature has left, the chain stops here.
        m_beastTimer = AddTimer(Randomizer.Int(7, 15), delegate (Timer t)
        {
            m_beastTimer = null;
			if(!GameState.Has("17_resin_apple_applied") || GameState.Has("31_finished"))
			{
                StopSound("17/17_beast_idle");
                PlaySound("17/17_beast_exp", false);
                PlayFrogAnimation(m_animatorBeast, "exp", 3.133f, () => { PlayRandomAnimBeast(); });
            }
        });
    }

    private void PlayAgrAnimBeast(System.Action onFinish)
	{
        float time = 3.767f;
        // Adding the 3.767 s animation time to the pending idle timer keeps the random expression
        // from starting mid-animation.
        if (m_beastTimer != null) { m_beastTimer.timeToFire += time; }
		StopSound("17/17_beast_apple"); StopSound("17/17_beast_idle"); StopSound("17/17_beast_exp");
		PlaySound("17/17_beast_agr", false);
        PlayFrogAnimation(m_animatorBeast, "agr", time, () =>
        {
            // Afterwards the sound that fits the current state resumes: the apple loop if the
            // apple is still there, otherwise the idle loop if the creature is visible.
            if(!GameState.Has("17_take_apple")) { PlaySound("17/17_beast_apple", true); }
            else if (!GameState.Has("17_resin_apple_applied") || GameState.Has("31_finished")) { PlaySound("17/17_beast_idle", true); }
            if (onFinish != null) { onFinish.Invoke(); }
        });
	}

    #endregion
    #region ZONE RESPONSES

	private void OnClickBeast(MouseResponder m)
	{
		// The zone stays hidden during the animation so repeated clicks can't stack animations.
		// The callback shows it again only while the creature can still react.
		m_zoneClickBeast.Hide();
		PlayAgrAnimBeast(delegate ()
		{
			if (!GameState.Has("17_take_apple") || GameState.Has("31_finished")) { m_zoneClickBeast.Show(); }
		});
		if (!GameState.Has("17_take_apple")) { ShowTip("17_tip_beast"); }
		// After scene 31 one of the numbered aggressive tips is picked at random.
		if (GameState.Has("31_finished")) { ShowTip("17_tip_beast_agr_" + Randomizer.Int(1, 2)); }
	}

	private void OnApplyResinAppleClick(MouseResponder m)
	{
        // The aggressive reaction runs only for a click with no tool selected; tool use goes
        // through the resin-apple apply task.
        if (GenericPanel<InventoryPanel>.instance.activeTool == null)
        {
            PlayAgrAnimBeast(null);
        }
    }

	#endregion
}
