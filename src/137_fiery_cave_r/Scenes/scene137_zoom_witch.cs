/*
 * Runs a hidden-object scene in which frog parts are inserted into zones around a witch, ending
 * with a star to pick up. StartGame registers one item for each pair of sprites and restores
 * inserted parts from the 137_frog_done_ flags. OnUseFinish records each correct insertion. When
 * the base reports completion, IfWin hides the zones and plays or restores the final animation.
 * Taking the star grants the puzzle part and returns to the cave, which reads
 * 137_take_part_of_puzzle.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_137_zoom_witch : SymbolHOScene 
{
	[SerializeField]
	private ActiveZone m_zoneFindStar;
	[SerializeField]
	private CompositionSequence m_animFinal;
	[SerializeField]
	private CompositionElement m_layerStar;
	[SerializeField]
	private List<ActiveZone> m_zoneFrog;
	[SerializeField]
	private List<Sprite> m_layerFrogPart;
	[SerializeField]
	private List<CompositionSequence> m_animationFrogInsert;

	public override void Awake ()
    {
		base.Awake();

		AudioSystem.PlayInternoise("137/137_witch_idle");

		m_returnLocationID = "137_fiery_cave_r";

		CreateLevelLink("portal_back", "137_fiery_cave_r", Cursor.Type.MoveDown);

		m_animFinal.Stop();
		m_zoneFindStar.Hide();

		foreach(ActiveZone az in m_zoneFrog)
        {
			ShowTipOnClick(az, "137_tip_no_frog");
			az.cursor = Cursor.Type.Apply;
		}

		foreach(CompositionSequence anim in m_animationFrogInsert)
		{
			anim.StopAndHide();
		}
	}

	public override void Start ()
    {
		base.Start();
		
		PlayMusic("vedma_tango");
		
		StartGame();

		AddTriggerTask(m_zoneFindStar, delegate(Task task)
		{
			m_zoneFindStar.Hide();

			if(!task.complete)
            {
				GameState.Set("137_take_part_of_puzzle", true);

				m_layerStar.Hide();

				// Leaving the scene waits for the found-tool screen's callback, which reloads the
				// inventory first.
				ToolFoundScreen.Show(Tools.Add("137_part_of_puzzle"), delegate(ToolFoundScreen tfs)
				{
                    InventoryPanel.Reload(true);

					// переход в локацию
                    App.LoadLevel("137_fiery_cave_r");
                });
			}
			else
			{
				// переход в локацию
				App.LoadLevel("137_fiery_cave_r");
			}
		}, Cursor.Type.HandAnimated);
	}
	
	//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

	private void StartGame()
	{
		int counter = 0;

		// Sprites go in pairs: parts 2k and 2k+1 become item 137_frog_k on zone k. For example,
		// six parts give items 137_frog_0 to 137_frog_2.
		for(int i = 0; i < m_layerFrogPart.Count; i=i+2)
		{
			List<Sprite> sprites = new List<Sprite>();
			sprites.Add(m_layerFrogPart[i]);
			sprites.Add(m_layerFrogPart[i+1]);

			// вешаем предметы на зоны
			RegisterItem("137_frog_" + counter, sprites, m_zoneFrog[counter], OnUseFinish);

			counter++;
		}

		// readyToPlay is raised only after every item has been registered.
		readyToPlay = true;

		for(int i = 0; i < m_layerFrogPart.Count; i++)
		{
			if(GameState.Has("137_frog_done_" + i))
			{
				m_zoneFrog[i].Hide(); // скрытие слоёв зоны
				m_animationFrogInsert[i].Show(); // показываем анимацию
				m_animationFrogInsert[i].Rewind(true); // перемотка анимации в конечное положение
			}
		}
	}

	private void OnUseFinish(bool rightUse, int index)
	{
		// A wrong use leaves the zone in place and only shows a tip.
		if(rightUse)
		{
			GameState.Set("137_frog_done_" + index, true);
			m_zoneFrog[index].Hide(); // скрытие слоёв зоны
			PlaySound("137/137_frog_insert");
			m_animationFrogInsert[index].ShowAndPlay(); // показываем анимацию
		}
		else
			ShowTip("137_wrong_use_frog");
	}

	// если все предметы вставлены
	private void IfWin()
	{
		foreach(ActiveZone zone in m_zoneFrog)
        {
			zone.Hide();
		}

		// 137_crash_ball makes the final sequence play once, after a 1 s delay. Later completions
		// rewind it to the end frame and reveal the star at once.
		if(!GameState.Has("137_crash_ball"))
        {
			GameState.Set("137_crash_ball", true);

			AddTimer(1.0f, (t) =>
			{
				PlaySound("137/137_witch_final");
				m_animFinal.Play();
				m_animFinal.onFinish = delegate(CompositionSequence a)
				{
					m_zoneFindStar.Show();
				};
			});
		}
		else
        {
			m_animFinal.Rewind(false);
			m_animFinal.Rewind(true);
			m_zoneFindStar.Show();
		}
	}

	protected override void OnComplete()
	{
		base.OnComplete();

		IfWin();
	}
}
