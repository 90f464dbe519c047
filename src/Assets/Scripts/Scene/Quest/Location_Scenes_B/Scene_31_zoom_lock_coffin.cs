/*
 * Runs the gemstone-apple lock minigame. After the apple tool is applied, the player swaps apple
 * sprites pairwise until each slot i holds m_winApple[i]. m_startPos keeps the slot positions and
 * m_apple keeps the sprite in each slot. On leave, each slot's sprite index into m_layerApple is
 * saved as "31_apple_pos_i", and SetStartPos restores it. A full match sets "31_lock_open", which
 * the coffin and main scenes react to.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_31_zoom_lock_coffin : ZoomSceneBig
{
	/// <summary>
	/// Length of each half of a swap: fade out, then fade in, 0.5 s per swap.
	/// </summary>
	const float FADE_TIME = 0.25f;
	/// <summary>
	/// Delay before the resolve animation, also added to the disable time.
	/// </summary>
	const float WIN_TIME = 1f;

	[SerializeField] ActiveZone m_zoneApplyGemstoneApple;
	[SerializeField] CompositionSequence m_animationAppleGemstoneApple;
	[SerializeField] CompositionSequence m_animationResolve;
	[SerializeField] List<Sprite> m_layerApple;
	[SerializeField] List<Sprite> m_winApple;
	[SerializeField] List<CompositionSequence> m_animationRight;
	[SerializeField] List<CompositionSequence> m_animationAnimal;

	/// <summary>
	/// First apple picked for a swap; null when none is selected.
	/// </summary>
	Sprite m_target;
	/// <summary>
	/// Slot positions taken from m_layerApple's starting positions; slot i always sits at
	/// m_startPos[i].
	/// </summary>
	List<Vector2> m_startPos = new List<Vector2>();
	/// <summary>
	/// m_apple[i] is the sprite currently in slot i; solved when it equals m_winApple[i].
	/// </summary>
	List<Sprite> m_apple = new List<Sprite>();

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyGemstoneApple,
		new string [] {"31_no_gemstone_apple_1", "31_no_gemstone_apple_2"});

		m_animationAppleGemstoneApple.StopAndHide();
		m_animationResolve.StopAndHide();

		foreach (CompositionSequence anim in m_animationRight)
		{
			anim.StopAndHide();
		}

		foreach (CompositionSequence anim in m_animationAnimal)
		{
			anim.Stop();
		}
	}

	public override void Start()
	{
		base.Start();

		AddApplyToolTask("20_gemstone_apple", m_zoneApplyGemstoneApple, delegate(Task task) {

			m_zoneApplyGemstoneApple.Hide();
			m_animationAppleGemstoneApple.Show();
			// Marks the zoom as a minigame while playing; IfWin clears it.
			isMinigameZoom = true;

			if (!task.complete)
			{
				PlaySound("31/31_apply_gemstone_apple");

				m_animationAppleGemstoneApple.Play();
				m_animationAppleGemstoneApple.onFinish = delegate {
					StartGame();
					ShowTip("31_after_apply_gemstone_apple");
				};
			}
			else
			{
				m_animationAppleGemstoneApple.Rewind();
				StartGame();
			}
		});
	}

	public override void OnLeave()
	{
		SavePartPos();

		base.OnLeave();
	}

	public override void OnSkip()
	{
		// Forces every wrong slot to its winning sprite without moving sprites, hides it and plays
		// its solved animations. The sound plays once if any slot changed.
		int skipped = 0;
		for (int i = 0; i < m_apple.Count; i++)
		{
			if (m_apple[i] != m_winApple[i])
			{
				m_apple[i] = m_winApple[i];
				m_apple[i].Hide();
				m_animationRight[i].ShowAndPlay();
				m_animationAnimal[i].Play();
				skipped++;
			}
		}

		if (skipped > 0)
			PlaySound("31/31_animal");

		IfWin();
	}

	void StartGame()
	{
		SetStartPos();

		// If a restored arrangement is already fully solved, no handlers are attached and the win
		// runs directly.
		if (!CheckWinPos())
		{
			foreach (Sprite apple in m_apple)
			{
				apple.cursor = Cursor.Type.HandAnimated;
				apple.onMouseEnter = OnAppleEnter;
				apple.onMouseLeave = OnAppleLeave;
				apple.onMouseClick = OnAppleClick;
			}
		}
		else
		{
			IfWin();
		}
	}

	void OnAppleEnter(MouseResponder m)
	{
		(m as Sprite).renderer.material.SetFloat("_Shininess", 1);
	}

	void OnAppleLeave(MouseResponder m)
	{
		Sprite apple = m as Sprite;
		// The selected apple keeps its highlight after the pointer leaves.
		if (apple != m_target)
		{
			apple.renderer.material.SetFloat("_Shininess", 0);
		}
	}

	void OnAppleClick(MouseResponder m)
	{
		PlaySound("31/31_push_apple");

		// The first click selects; a click on a different apple swaps the two; a second click on
		// the same apple just deselects.
		if (m_target == null)
		{
			m_target = m as Sprite;
		}
		else
		{
			Sprite apple = m as Sprite;
			if (apple != m_target)
			{
				apple.renderer.material.SetFloat("_Shininess", 0);
				m_target.renderer.material.SetFloat("_Shininess", 0);
				ChangeParts(m_target, apple, () => {
					if (CheckWinPos()) 
					{ 
						IfWin(); 
					}
				});
			}
			m_target = null;
		}
	}

	/// <summary>
	/// Blocks input, fades both sprites out, and after FADE_TIME swaps their positions and slot
	/// entries. It then fades them in and, after another FADE_TIME, unblocks input and calls
	/// onFinish.
	/// </summary>
	void ChangeParts(Sprite first, Sprite second, Action onFinish)
	{
		m_inputBlocker.Show();

		Actions.FadeOut fadeOut = Actions.FadeOut.Create(FADE_TIME);
		Actions.FadeIn fadeIn = Actions.FadeIn.Create(FADE_TIME);

		first.RunAction(fadeOut);
		second.RunAction(fadeOut.Clone());

		AddTimer(FADE_TIME, delegate(Timer t) {

			// Indices are looked up at swap time. For first in slot 0 and second in slot 3, first
			// moves to m_startPos[3], second to m_startPos[0], and the entries swap.
			int firstIndex = m_apple.IndexOf(first);
			int secondIndex = m_apple.IndexOf(second);

			first.pos = m_startPos[secondIndex];
			second.pos = m_startPos[firstIndex];
			m_apple[firstIndex] = second;
			m_apple[secondIndex] = first;

			first.RunAction(fadeIn);
			second.RunAction(fadeIn.Clone());

			AddTimer(FADE_TIME, delegate(Timer tt) {
				m_inputBlocker.Hide();
				if (onFinish != null) 
				{
					onFinish();
				}
			});
		});
	}

	bool CheckWinPos()
	{
		// Also replaces each correct slot's sprite with its solved animation. The per-slot flag
		// makes the sound and animation play only the first time; afterwards the slot is just
		// rewound. With 5 of 6 slots correct, it returns false.
		int countRight = 0;

		for (int i = 0; i < m_apple.Count; i++)
		{
			if (m_apple[i] == m_winApple[i])
			{
				m_apple[i].Hide();
				m_animationRight[i].Show();

				if (!GameState.Has("31_apple_done_" + i))
				{
					GameState.Set("31_apple_done_" + i, true);

					PlaySound("31/31_animal");

					m_animationRight[i].Play();
					m_animationAnimal[i].Play();
				}
				else
				{
					m_animationRight[i].Rewind();
					m_animationAnimal[i].Rewind();
				}

				countRight++;
			}
		}

		return countRight == m_winApple.Count;
	}

	void IfWin()
	{
		isMinigameZoom = false;

		// The first win sets the flag, hides the animals after WIN_TIME, plays the resolve, and
		// disables the zoom once both have elapsed. Later calls disable at once.
		if (!GameState.Has("31_lock_open"))
		{
			GameState.Set("31_lock_open", true);

			AddTimer(WIN_TIME, delegate(Timer t) {
				foreach (CompositionSequence anim in m_animationAnimal)
				{
					anim.Hide();
				}

				PlaySound("31/31_resolve");

				m_animationResolve.ShowAndPlay();
			});

			DisableAt(m_animationResolve.duration + WIN_TIME);
		}
		else
		{
			Disable();
		}
	}

	void SetStartPos()
	{
		// The positions are captured before any sprite is moved, so slots keep the scene's
		// original layout.
		foreach (Sprite apple in m_layerApple)
		{
			m_startPos.Add(apple.pos);
		}

		// The presence of "31_apple_pos_0" stands for a whole saved arrangement; without it each
		// sprite stays in its own slot.
		if (!GameState.Has("31_apple_pos_0"))
		{
			foreach (Sprite apple in m_layerApple)
			{
				m_apple.Add(apple);
			}
		}
		else
		{
			for (int i = 0; i < m_layerApple.Count; i++)
			{
				// Saved values are floats holding indices. For example, "31_apple_pos_0" = 2.0
				// puts m_layerApple[2] in slot 0 at m_startPos[0].
				int index = (int)(float)GameState.Get("31_apple_pos_" + i); 
				m_apple.Add(m_layerApple[index]);
				m_layerApple[index].pos = m_startPos[i];
			}
		}
	}

	void SavePartPos()
	{
		for (int i = 0; i < m_apple.Count; i++)
		{
			// Stores the slot's sprite index into m_layerApple as a float, read back by
			// SetStartPos.
			GameState.Set("31_apple_pos_" + i, (float)m_layerApple.IndexOf(m_apple[i]));
		}
	}
}
