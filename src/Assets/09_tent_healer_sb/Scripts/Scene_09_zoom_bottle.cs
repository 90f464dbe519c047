/*
 * Runs the bottle close-up as a hidden-object label game. Start removes the spider, after a
 * first-visit sound on the first entry only. It also adds two tasks: applying powder cases, which
 * registers the label items, and taking the bottle, which is offered once OnComplete calls IfWin.
 * The flags written here, 09_powder_cases_applied and 09_zoom_bottle_unused, decide in the tent
 * scene whether the bottle particles and the bottle zoom remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_09_zoom_bottle : SymbolHOScene
{
	public override void Awake()
	{
		base.Awake();

		m_returnLocationID = "09_tent_healer_sb";
		CreateLevelLink("portal_back", "09_tent_healer_sb", Cursor.Type.MoveDown);

		ShowTipOnClick(m_zoneApplyPowderCases, new [] {"09_no_powder_cases_1", "09_no_powder_cases_2", "09_no_powder_cases_3"});

		foreach (var z in m_zoneBottle)
		{
			ShowTipOnClick(z, new [] {"09_tip_bottle_without_label"});
			z.cursor = Cursor.Type.Apply;
		}

		m_zoneTakeBottleOfLiqueurs.Hide();

		m_animationApplyPowderCases.StopAndHide();

		foreach (var l in m_layerBottleLabel)
		{
			l.Hide();
		}
	}

	public override void Start()
	{
		base.Start();

		if (!GameState.Has("09_zoom_bottle_first_in"))
		{
			GameState.Set("09_zoom_bottle_first_in");

			ShowTip("09_bottle_first");

			PlaySound("09/09_spider");

			AddTimer(4.5f, delegate
			{
				StopSound("09/09_spider");
				Destroy(m_animatorSpider.gameObject);
			});
		}
		else
		{
			Destroy(m_animatorSpider.gameObject);
		}

		AddApplyToolTask("02_powder_cases", m_zoneApplyPowderCases, delegate(Task task)
		{
			m_zoneApplyPowderCases.Hide();
			m_animationApplyPowderCases.Show();

			if (!task.complete)
			{
				GameState.Set("09_powder_cases_applied");

				PlaySound("09/09_apply_powder_cases");
				m_animationApplyPowderCases.Play();
				m_animationApplyPowderCases.onFinish = delegate(CompositionSequence a)
				{
					ShowTip("09_after_apply_powder_cases");
					StartLabelGame();
				};
			}
			else
			{
				// On restore the label game is rebuilt without replaying the animation or tip.
				m_animationApplyPowderCases.Rewind();
				StartLabelGame();
			}
		}, Cursor.Type.Apply, false);

		AddTriggerTask(m_zoneTakeBottleOfLiqueurs, delegate(Task task)
		{
			m_zoneTakeBottleOfLiqueurs.Hide();
			m_animationApplyPowderCases.Hide();

			if (!task.complete)
			{
				// The tent hides its bottle zoom by this flag, and IfWin skips its tip.
				GameState.Set("09_zoom_bottle_unused");

				m_layerBottleOfLiqueurs.Hide();

				// Returning to the tent waits for the tool screen's callback, after the inventory
				// reloads.
				ToolFoundScreen.Show(Tools.Add("09_bottles_of_liqueurs"), delegate
				{
					InventoryPanel.Reload(true);
					App.LoadLevel("09_tent_healer_sb");
				});
			}
			else
			{
				App.LoadLevel("09_tent_healer_sb");
			}
		});
	}

	/// <summary>
	/// Consumes m_layerLabel two sprites at a time, so it needs an even count and enough bottle
	/// zones. For example, 6 sprites become items 09_label_0 to 09_label_2 on bottle zones 0 to 2.
	/// </summary>
	void StartLabelGame()
	{
		int j = 0;
		for (int i = 0; i < m_layerLabel.Count; i += 2)
		{
			List<Sprite> sprites = new List<Sprite>();
			sprites.Add(m_layerLabel[i]);
			sprites.Add(m_layerLabel[i + 1]);
			RegisterItem("09_label_" + j, sprites, m_zoneBottle[j], OnUseFinish);
			j++;
		}

		readyToPlay = true;

		// Labels already matched, saved by OnUseFinish, are shown again and their bottle zones
		// hidden.
		for (int i = 0; i < m_layerLabel.Count; i++)
		{
			if (GameState.Has("09_bottle_label_show_" + i))
			{
				m_zoneBottle[i].Hide();
				m_layerBottleLabel[i].Show();
			}
		}
	}

	/// <summary>
	/// A right match is saved as 09_bottle_label_show_ plus the bottle index, which StartLabelGame
	/// restores.
	/// </summary>
	void OnUseFinish(bool rightUse, int index)
	{
		if (rightUse)
		{
			m_zoneBottle[index].Hide();
			m_layerBottleLabel[index].Show();

			GameState.Set("09_bottle_label_show_" + index);

			ShowTip("09_right_label_" + Randomizer.Int(1, 3));
		}
		else
		{
			ShowTip("09_wrong_label_" + Randomizer.Int(1, 2));
		}
	}

	protected override void OnComplete()
	{
		base.OnComplete();

		IfWin();
	}

	void IfWin()
	{
		if (!GameState.Has("09_zoom_bottle_unused"))
		{
			ShowTip("09_after_set_label");	
		}

		foreach (var z in m_zoneBottle)
		{
			z.Hide();
		}

		foreach (var l in m_layerBottleLabel)
		{
			l.Show();
		}

		m_zoneTakeBottleOfLiqueurs.Show();
	}

	[SerializeField] private ActiveZone m_zoneApplyPowderCases;
	[SerializeField] private ActiveZone m_zoneTakeBottleOfLiqueurs;

	[SerializeField] private GameContainer m_layerBottleOfLiqueurs;
	[SerializeField] private CompositionSequence m_animationApplyPowderCases;
	[SerializeField] private List<Sprite> m_layerBottleLabel;
	[SerializeField] private List<Sprite> m_layerLabel;

	[SerializeField] private List<ActiveZone> m_zoneBottle;
	[SerializeField] private Animator m_animatorSpider;
}
