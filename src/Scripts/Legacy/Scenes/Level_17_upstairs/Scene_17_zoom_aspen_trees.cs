using UnityEngine;
public class Scene_17_zoom_aspen_trees : ZoomSceneBig
{
	#region VARS

	// Zonas:
	[SerializeField] private ActiveZone m_zoneApplyApple;
	[SerializeField] private ActiveZone m_zoneApplySack;
	[SerializeField] private ActiveZone m_zoneTakeCrystalGreen;

	// Layers:
	[SerializeField] private Sprite m_layerCrystalGreen;

	// Animaciones:
	[SerializeField] private CompositionSequence m_animationApplyApple;
	[SerializeField] private CompositionSequence m_animationApplySack;
	[SerializeField] private CompositionSequence m_animationBagIdle;
	[SerializeField] private CompositionSequence m_animationBees;
	[SerializeField] private CompositionSequence m_animationCrystalGlow;

	private bool m_doDisable;

	#endregion
	#region METHODS

	public override void Awake()
	{
		base.Awake();

		// Se muestra un tip cuando se hace click a la zona que da a la manzana:
		ShowTipOnClick(m_zoneApplyApple, "17_no_apple");

		// Se muestra un tip cuando se hace click a la zona que da al saco:
		ShowTipOnClick(m_zoneApplySack, "17_no_sack");

		// Oculta la zona de la manzana y la zona para coger el cristal, hasta aplicarle el saco:
		m_zoneApplyApple.Hide();
		m_zoneTakeCrystalGreen.Hide();

		// Stop a las diferentes animaciones:
		m_animationApplyApple.StopAndHide();
		m_animationApplySack.StopAndHide();
		m_animationBagIdle.StopAndHide();
		m_animationCrystalGlow.StopAndHide();
		PlayAnimCrystalGlow();
	}

	public override void Start()
	{
		base.Start();
		if (!GameState.Has("17_sack_applied")) { PlaySound("17/17_bees_idle", true); }

		// Se aplica el saco al avispero, lo que quita las abejas y se queda solo el saco:
		AddApplyToolTask("17_sack", m_zoneApplySack, (task) =>
		{
			m_zoneApplySack.Hide();
			if (!task.complete)
			{
                GameState.Set("17_sack_applied", true);
                FadeOutBees();
				StopSound("17/17_bees_idle"); PlaySound("17/17_bees_idle_sack", true);
				PlaySound("17/17_apply_sack", false);
				m_animationApplySack.ShowAndPlay();
				m_animationApplySack.onFinish = delegate (CompositionSequence a)
				{
					m_animationApplySack.Hide();
					m_animationBagIdle.ShowAndPlay();
					m_zoneApplyApple.Show();
					m_zoneTakeCrystalGreen.Show();
					ShowTip("17_after_apply_sack");
				};
			}
			else
			{
				PlaySound("17/17_bees_idle_sack", true);
				m_animationBees.StopAndHide();
				m_animationBagIdle.ShowAndPlay();
				m_zoneApplyApple.Show();
				m_zoneTakeCrystalGreen.Show();
			}
		}, Cursor.Type.Apply, false);

		// Se coge el cristal verde:
		AddFindToolTask("17_crystal_green#4", m_layerCrystalGreen.gameObject, m_zoneTakeCrystalGreen, (task) =>
		{
			if (!task.complete) { GameState.Set("17_aspen_trees_take_crystal_green", true); DisableIfNeeded(0f, "17_apple_applied"); }
		});

		// Se aplica la manzana resinada directamente al saco:
		AddApplyToolTask("17_apple", m_zoneApplyApple, (task) =>
		{
			m_zoneApplyApple.Hide();
			if (!task.complete)
			{
				PlaySound("17/17_apply_apple", false);
				m_animationApplyApple.ShowAndPlay();
				m_animationApplyApple.onFinish = delegate (CompositionSequence a)
				{
					m_animationApplyApple.Hide();
                    GameState.Set("17_apple_applied", true);
					ToolFoundScreen.Show(Tools.Add("17_resin_apple"), (tfs) => { InventoryPanel.Reload(true); });
					DisableIfNeeded(0f, "17_aspen_trees_take_crystal_green");
                };
				DisableIfNeeded(m_animationApplyApple.duration, "17_aspen_trees_take_crystal_green");
			}
            else if (!Tools.Have("17_resin_apple")) { GameState.Set("17_apple_applied", true); ToolFoundScreen.Show(Tools.Add("17_resin_apple"), (tfs) => { InventoryPanel.Reload(true); }); }
        }, Cursor.Type.Apply, false);

		// En este caso, se comprueba la deshabilitación de la zoom por si ya se han cumplido las condiciones anteriormente:
		DisableIfNeeded(0f, "17_apple_applied", "17_aspen_trees_take_crystal_green"); /* Se ha aplicado la manzana y se ha cogido el cristal */
	}

	private void DisableIfNeeded(float time, params string[] states)
	{
		if(this != null)
		{
			if(!m_doDisable)
			{
				bool allow = true;
				if(states.Length < 1) { allow = false; }
				else { foreach(var s in states) { if(!GameState.Has(s)) { allow = false; break; } } }
				if(allow) { m_doDisable = true; if(time > 0f) { DisableAt(time); } else { Disable(); } }
			}
		}
	}

	private void FadeOutBees()
	{
		var fade = Actions.Sequence.Create(Actions.FadeTo.Create(1f, 0f), Actions.CallFunc.Create(() => { m_animationBees.StopAndHide(); }));
		m_animationBees.RunAction(fade);
	}

	private void PlayAnimCrystalGlow()
	{
		AddTimer(Randomizer.Int(7, 12), delegate (Timer t)
		{
			if(!GameState.Has("17_aspen_trees_take_crystal_green"))
			{
				m_animationCrystalGlow.ShowAndPlay();
				m_animationCrystalGlow.onFinish = delegate (CompositionSequence a)
				{
					m_animationCrystalGlow.Hide();
					PlayAnimCrystalGlow();
				};
			}
		});
	}

    #endregion
}
