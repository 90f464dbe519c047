/*
 * Runs a memory game: the player first applies a puzzle item, then flips chips two at a time
 * looking for pairs whose object names are equal. Each closed chip, its opened chip and its click
 * zone share a screen position. Lookups go by that position, because every turn shifts them one
 * step along one of two overlapping eight-position rings, or along the outer and inner axis rings.
 * Each found pair opens one lock, and when all locks are open the game completes. Positions,
 * matched flags and the pair count are saved on leaving and restored in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_12_mg_find_pair_sb : MinigameScene
{
	[SerializeField]ActiveZone m_zoneApplyPuzzle;
	[SerializeField]CompositionSequence[] m_closedChips;
	[SerializeField]CompositionSequence[] m_openedChips;
	[SerializeField]CompositionSequence[] m_locks;
	[SerializeField]CompositionSequence[] m_actionLights;
	[SerializeField]Sprite[] m_lights;
	[SerializeField]ActiveZone[] m_zones;
	[SerializeField]CompositionSequence m_animationFinalLightsGreen;
	[SerializeField]CompositionSequence m_animationInsertChips;

	/// <summary>
	/// Ring of eight grid positions taken from zones 0, 3, 7, 10, 12, 9, 5 and 2, in that order;
	/// MoveSquares advances anything standing on it one step along this order.
	/// </summary>
	private Vector2[] m_square1 = new Vector2[8];
	/// <summary>
	/// Second ring of eight positions, from zones 1, 4, 8, 11, 13, 10, 6 and 3; it shares the spots
	/// of zones 3 and 10 with m_square1.
	/// </summary>
	private Vector2[] m_square2 = new Vector2[8];
	/// <summary>
	/// Outer ring of ten positions; MoveAxis moves objects forward along it.
	/// </summary>
	private Vector2[] m_extAxis = new Vector2[10];
	/// <summary>
	/// Inner ring of four positions; MoveAxis moves objects backward along it.
	/// </summary>
	private Vector2[] m_intAxis = new Vector2[4];
	/// <summary>
	/// Count of matched pairs, kept as a float because it is saved and loaded as one; it is also
	/// the index of the next lock to open.
	/// </summary>
	private float foundPairs = 0;
	/// <summary>
	/// Closed chips that stay hidden until the puzzle has been inserted.
	/// </summary>
	private List<CompositionSequence> m_firstChips = new List<CompositionSequence>();

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyPuzzle, "12_no_puzzle");
		m_animationInsertChips.Stop();
		m_returnLocationID = "12_workshop_sb";
		// The rings are captured from the zones' authored layout before Load moves any zone, so
		// they always describe the fixed grid.
		InitSquaresAndAxis();

		m_firstChips.Add(m_closedChips[0]); // Add super_tappable chips
		m_firstChips.Add(m_closedChips[5]);
		m_firstChips.Add(m_closedChips[6]);
		m_firstChips.Add(m_closedChips[12]);

		foreach(CompositionSequence chip in m_firstChips)
		{
			chip.StopAndHide();
		}

		foreach(CompositionSequence chip in m_openedChips)
		{
			chip.StopAndHide();
		}

		foreach(ActiveZone zone in m_zones)
		{
			zone.cursor = Cursor.Type.HandAnimated; // Set Cursor to active zones
		}

		// Action lights are placed on zones by index here and never moved afterwards, so each grid
		// spot keeps its own light; this needs at least as many action lights as zones.
		for(int i = 0; i < m_zones.Length; i++)
		{
			m_actionLights[i].transform.position = m_zones[i].transform.position;
		}

		// On a revisit after the puzzle was applied, the hidden chips are shown again and the
		// saved board is restored.
		if(GameState.Has("12_puzzle_applied"))
		{
			foreach(CompositionSequence chip in m_firstChips)
			{
				chip.Rewind(false);
				chip.Show();
			}
			Load();
		}
	}

	public override void Start()
	{
		base.Start();
		// Play stays off until the puzzle item is applied to m_zoneApplyPuzzle.
		readyToPlay = false;

		GenericPanel<MinigamePanel>.Hide(); // Hide Minigame code panel
		GenericPanel<InventoryPanel>.Show(); // Show inventory

		AddApplyToolTask("09_puzzle", m_zoneApplyPuzzle,
			delegate(Task task)
			{
				m_zoneApplyPuzzle.Hide();
				readyToPlay = true; // Player can play if the puzzle is inserted
				GenericPanel<InventoryPanel>.Hide(); // Hide inventory panel
				GenericPanel<MinigamePanel>.Show(); // Show minigame code panel
				// On the first application, the insert animation plays and the game starts when it
				// ends; on later visits the task is already complete, so the game starts at once.
				if(false == task.complete)
				{
					GameState.Set("12_puzzle_applied", true);
					PlaySound("12_mg/12_apply_puzzle", false);
					m_animationInsertChips.Play(); // Animate inserting of puzzle
					m_animationInsertChips.onFinish =
						delegate(CompositionSequence element)
						{
							m_animationInsertChips.Hide(); // Hide puzzles on it
							foreach(CompositionSequence chip in m_firstChips)
							{
								chip.Rewind(false);
								chip.Show(); // Show closed chips
							}
							StartGame();
						};
				}
				else // If not first tap
				{
					m_animationInsertChips.Rewind(true); // Rewind and stop animation
					StartGame();
				}
			}, Cursor.Type.Apply, false);
	}

	public override void OnLeave()
	{
		Save(); // We should save all events
		base.OnLeave();
	}

	public override void OnSkip()
	{
		// Blocks input and flips every chip not yet matched. As each flip ends, it plays every
		// lock from foundPairs onward, so all remaining locks open. GameCompleted then runs after
		// 0.6 seconds.
		m_inputBlocker.Show();
		int sounds = 0;
		foreach(CompositionSequence chip in m_closedChips)
		{
			ChipState CS = chip.GetComponent<ChipState>();
			if(false == CS.State)
			{
				sounds++;
				chip.Play();
				chip.onFinish =
					delegate(CompositionSequence cs)
					{
						for(int i = (int)foundPairs; i < m_locks.Length; i++)
						{
							m_locks[i].Play();
						}
					};
			}
		}

		// The turn and pair sounds play once, and only if at least one chip was still unmatched.
		if(sounds > 0)
		{
			PlaySound("12_mg/12_mg_turn").onFinish =
				delegate(AudioItem item)
				{
					PlaySound("12_mg/12_mg_find_pair");
				};
		}

		Invoke("GameCompleted", 0.6f);
	}

	private void StartGame()
	{
		// Subscribes click, hover and leave handlers to every zone. The locals declared below are
		// captured by those handlers and carry the state of the current two-click turn. If every
		// pair is already found, the game completes at once instead.
		if(foundPairs != m_locks.Length)
		{
			bool firstClick = true;
			bool chipClicked = false; // Are chips clicked or mouse passed
			Sprite currLight = null;
			Sprite firstLight = null;
			CompositionSequence firstClosedChip = null;
			CompositionSequence secondClosedChip = null;
			CompositionSequence firstOpenedChip = null;
			CompositionSequence secondOpenedChip = null;
			CompositionSequence firstActionLight = null;
			CompositionSequence secondActionLight = null;
			ActiveZone firstZone = null;
			ActiveZone secondZone = null;
			int firstSquare = 0; // Save first square of first chip, where it was before first click
			int secondSquare = 0; // Save the same for the second one

			foreach(ActiveZone zone in m_zones)
			{
				zone.onMouseClick += delegate(MouseResponder mr)
					{
						PlaySound("12_mg/12_mg_turn");
						var ZONE = mr as ActiveZone;
						chipClicked = true;
						CompositionSequence closedChip = null;
						CompositionSequence openedChip = null;
						CompositionSequence curr_light = null;

						// Chips are found by position, not index, because ChooseMovement keeps
						// shifting zones and chips; whichever closed chip, opened chip and light
						// share the zone's XY spot belong to this click.
						foreach(CompositionSequence m_chip in m_closedChips) // Find closed chip's father ActiveZone
						{
							if((Vector2)ZONE.transform.position == (Vector2)m_chip.transform.position)
							{
								closedChip = m_chip;
							}
						}

						foreach(CompositionSequence m_chip in m_openedChips) // Find opened chip's father ActiveZone
						{
							if((Vector2)ZONE.transform.position == (Vector2)m_chip.transform.position)
							{
								openedChip = m_chip;
							}
						}

						foreach(CompositionSequence light in m_actionLights) // Find light's father ActiveZone
						{
							if((Vector2)ZONE.transform.position == (Vector2)light.transform.position)
							{
								curr_light = light;
							}
						}

						// Light sprites never move, so a zone lights whichever sprite sits on its
						// current spot.
						foreach(Sprite light in m_lights) // Find light's father ActiveZone
						{
							if((Vector2)ZONE.transform.position == (Vector2)light.transform.position)
							{
								currLight = light; // This is current light
								currLight.visible = true;
							}
						}

						if(firstClick)
						{
							firstClick = false;
							firstLight = currLight;
							firstZone = ZONE;
							// Hiding the zone stops the same chip from being picked again as the
							// second chip.
							firstZone.Hide();
							firstClosedChip = closedChip;
							firstOpenedChip = openedChip;
							firstActionLight = curr_light;
							firstSquare = FindSquare(firstClosedChip); // Determine first square

							// The light goes off while the chip flips and comes back after 0.5
							// seconds.
							firstLight.visible = false;
							firstClosedChip.Play();
							AddTimer(0.5f,
								delegate(Timer timer)
								{
									firstLight.visible = true;
								});
						}
						else if(!firstClick)
						{
							firstClick = true;
							// Input stays blocked until this turn's animations and moves have
							// ended.
							m_inputBlocker.Show();
							secondZone = ZONE;
							secondZone.Hide();
							secondClosedChip = closedChip;
							secondOpenedChip = openedChip;
							secondActionLight = curr_light;
							secondSquare = FindSquare(secondClosedChip);

							currLight.visible = false;
							secondClosedChip.Play();
							AddTimer(0.5f,
								delegate(Timer timer)
								{
									currLight.visible = true;
								});

							// Taken before foundPairs is incremented below; for example, with 2
							// pairs already found, this turn's match opens m_locks[2].
							int counter = (int)foundPairs; // Which lock will play, if chips are correct

							// Chips form a pair when their GameObject names are equal. The flags
							// and the count change right away, before the flip animation ends.
							if(firstClosedChip.name == secondClosedChip.name)
							{
								var cs1State = firstClosedChip.GetComponent<ChipState>();
								var cs2State = secondClosedChip.GetComponent<ChipState>();
								cs1State.State = true;
								cs2State.State = true;
								foundPairs += 1f;
								if(foundPairs == m_locks.Length)
								{
									GameState.Set(name + "_complete", true);
								}
								
							}
							// This handler clears itself at the end, so it fires only for this
							// turn.
							secondClosedChip.onFinish =
								delegate(CompositionSequence CS)
								{
									if(firstClosedChip.name == secondClosedChip.name)
									{
										PlaySound("12_mg/12_mg_find_pair");
										
										foreach(Sprite light in m_lights)
										{
											light.visible = false; // Turn off all lights
										}
										m_locks[counter].Play(); //Play locks animation
										firstActionLight.Play();
										secondActionLight.Play(); // Play lights animation for first and second chips

										// The matched chips' zones stay hidden, which takes that
										// pair out of play for the rest of the game.
										secondActionLight.onFinish =
											delegate(CompositionSequence c)
											{
												if(foundPairs == m_locks.Length)
												{
													AddTimer(0.2f,
														delegate(Timer timer)
														{
															GameCompleted(); // Minigame completed
														});
												}
												else if(foundPairs != m_locks.Length)
												{
													// Input is unblocked after 0.7 seconds, which lets
													// the 0.5 second moves finish first.
													ChooseMovement(firstSquare, secondSquare);
													AddTimer(0.7f,
														delegate(Timer timer)
														{
															m_inputBlocker.Hide();
														});
												}
												secondActionLight.onFinish = null;
											};
									}
									else if(firstClosedChip.name != secondClosedChip.name)
									{
										// On a wrong pair, the closed chips are rewound and hidden
										// and the opened chips play in their place. The closed
										// chips and both zones then come back, so both chips can
										// be picked again.
										AddTimer(0.2f,
											delegate(Timer timer)
											{
												PlaySound("12_mg/12_mg_turn");
												firstClosedChip.Rewind(0f);
												secondClosedChip.Rewind(0f); // Rewind closed chips
												firstClosedChip.Hide();
												secondClosedChip.Hide(); // Hide closed chips
												foreach(Sprite light in m_lights)
												{
													light.visible = false;
												}
												firstOpenedChip.ShowAndPlay();
												secondOpenedChip.ShowAndPlay(); // Show and play opened chips

											});

										secondOpenedChip.onFinish =
											delegate(CompositionSequence c)
											{
												firstOpenedChip.Hide();
												secondOpenedChip.Hide(); // Hide opened chips
												// The board turns after a wrong pair too, while the
												// closed chips are still hidden.
												ChooseMovement(firstSquare, secondSquare);
												firstClosedChip.Show();
												secondClosedChip.Show(); // Show closed chips
												firstZone.Show();
												secondZone.Show();
												AddTimer(0.7f,
													delegate(Timer timer)
													{
														m_inputBlocker.Hide();
													});
												secondOpenedChip.onFinish = null;
											};
									}
									secondClosedChip.onFinish = null;
								};
						}

				};

				// Hovering lights the sprite on the zone's spot; onMouseLeave turns it off again
				// unless the zone was clicked.
				zone.onMouseMoved += delegate(MouseResponder mr, Vector2 vec)
					{
						var ZONE = mr as ActiveZone;
						foreach(Sprite light in m_lights) // Find light's father ActiveZone
						{
							if((Vector2)ZONE.transform.position == (Vector2)light.transform.position)
							{
								currLight = light; // This is current light
								currLight.visible = true;
							}
						}
					};

				zone.onMouseLeave +=
					delegate(MouseResponder mr)
					{
						if(false == chipClicked && currLight != null) // If chip was not clicked, but hoovered, we should hide closed light
						{
							currLight.visible = false;
						}
						chipClicked = false; // Chip was not clicked yet. Reload.
					};
			}
		}
		else if(foundPairs == m_locks.Length)
		{
			GameCompleted();
		}
	}

	/// <summary>
	/// Compares only XY, ignoring z, against each of the eight positions of m_square1.
	/// </summary>
	private bool IsInSquare1(CompositionSequence chip)
	{
		foreach(Vector2 a in m_square1)
		{
			if((Vector2)chip.transform.position == a)
			{
				return true;
			}
		}
		return false;
	}

	private bool IsInSquare2(CompositionSequence chip)
	{
		foreach(Vector2 a in m_square2)
		{
			if((Vector2)chip.transform.position == a)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The spots of zones 3 and 10 lie in both rings, so a chip there gets 2, as does one in
	/// neither ring. For example, a chip on zone 7's spot is only in m_square1 and gets 0.
	/// </summary>
	private int FindSquare(CompositionSequence chip)
	{
		if(true == IsInSquare1(chip) && false == IsInSquare2(chip))
		{
			// First in first square
			return 0; // We should only know the number of square
		}
		if(false == IsInSquare1(chip) && true == IsInSquare2(chip))
		{
			// First in second square
			return 1;
		}
		return 2; // If in axis
	}

	/// <summary>
	/// Together the two eight-position rings cover the spots of zones 0 to 13. The outer ring of
	/// ten and the inner ring of four share no spot and also cover all of them.
	/// </summary>
	private void InitSquaresAndAxis()
	{
		// Square1
		m_square1[0] = (Vector2)m_zones[0].transform.position;
		m_square1[1] = (Vector2)m_zones[3].transform.position;
		m_square1[2] = (Vector2)m_zones[7].transform.position;
		m_square1[3] = (Vector2)m_zones[10].transform.position;
		m_square1[4] = (Vector2)m_zones[12].transform.position;
		m_square1[5] = (Vector2)m_zones[9].transform.position;
		m_square1[6] = (Vector2)m_zones[5].transform.position;
		m_square1[7] = (Vector2)m_zones[2].transform.position;

		// Square2
		m_square2[0] = (Vector2)m_zones[1].transform.position;
		m_square2[1] = (Vector2)m_zones[4].transform.position;
		m_square2[2] = (Vector2)m_zones[8].transform.position;
		m_square2[3] = (Vector2)m_zones[11].transform.position;
		m_square2[4] = (Vector2)m_zones[13].transform.position;
		m_square2[5] = (Vector2)m_zones[10].transform.position;
		m_square2[6] = (Vector2)m_zones[6].transform.position;
		m_square2[7] = (Vector2)m_zones[3].transform.position;

		// ExternalAxis
		m_extAxis[0] = (Vector2)m_zones[0].transform.position;
		m_extAxis[1] = (Vector2)m_zones[1].transform.position;
		m_extAxis[2] = (Vector2)m_zones[4].transform.position;
		m_extAxis[3] = (Vector2)m_zones[8].transform.position;
		m_extAxis[4] = (Vector2)m_zones[11].transform.position;
		m_extAxis[5] = (Vector2)m_zones[13].transform.position;
		m_extAxis[6] = (Vector2)m_zones[12].transform.position;
		m_extAxis[7] = (Vector2)m_zones[9].transform.position;
		m_extAxis[8] = (Vector2)m_zones[5].transform.position;
		m_extAxis[9] = (Vector2)m_zones[2].transform.position;

		// InternalAxis
		m_intAxis[0] = (Vector2)m_zones[3].transform.position;
		m_intAxis[1] = (Vector2)m_zones[7].transform.position;
		m_intAxis[2] = (Vector2)m_zones[10].transform.position;
		m_intAxis[3] = (Vector2)m_zones[6].transform.position;
	}

	/// <summary>
	/// Chooses which ring turns. A pair on the same ring, or one on a ring and one on a shared
	/// spot, turns that ring. A pair on different rings, or both on shared spots, turns the two
	/// axis rings. For example, firstSquare 0 with secondSquare 2 turns m_square1. Zones, closed
	/// chips and opened chips always get the same move, so they stay on the same spots.
	/// </summary>
	private void ChooseMovement(int firstSquare, int secondSquare)
	{
		PlaySound("12_mg/12_mg_move");
		if(firstSquare == secondSquare && firstSquare != 2 && secondSquare != 2)
		{
			MoveSquares(m_zones, firstSquare);
			MoveSquares(m_closedChips, firstSquare);
			MoveSquares(m_openedChips, firstSquare);
		}
		else if(firstSquare != 2 && secondSquare == 2)
		{
			MoveSquares(m_zones, firstSquare);
			MoveSquares(m_closedChips, firstSquare);
			MoveSquares(m_openedChips, firstSquare);
		}
		else if(firstSquare == 2 && secondSquare != 2)
		{
			MoveSquares(m_zones, secondSquare);
			MoveSquares(m_closedChips, secondSquare);
			MoveSquares(m_openedChips, secondSquare);
		}
		else if(firstSquare == 2 && secondSquare == 2)
		{
			MoveAxis(m_zones);
			MoveAxis(m_closedChips);
			MoveAxis(m_openedChips);
		}
		else if(firstSquare != secondSquare && firstSquare != 2 && secondSquare != 2)
		{
			MoveAxis(m_zones);
			MoveAxis(m_closedChips);
			MoveAxis(m_openedChips);
		}
	}

	/// <summary>
	/// Each object on a ring position is sent to the next position over 0.5 seconds, and the last
	/// position wraps to the first. Objects off the ring stay put, and a square value other than 0
	/// or 1 moves nothing.
	/// </summary>
	private void MoveSquares<T>(T[] arr, int square) where T:GameElement
	{
		if(square == 0)
		{
			foreach(T obj in arr)
			{
				for(int i = 0; i < m_square1.Length; i++)
				{
					if((Vector2)obj.transform.position == m_square1[i])
					{
						if(i == m_square1.Length - 1) // Last coordinate
						{
							obj.MoveTo(m_square1[0], 0.5f); // Move to first coordinate
							break;
						}
						else
						{
							obj.MoveTo(m_square1[i + 1], 0.5f); // Move to next coordinate
						}
					}
				}
			}
		}
		else if(square == 1)
		{
			foreach(T obj in arr)
			{
				for(int i = 0; i < m_square2.Length; i++)
				{
					if((Vector2)obj.transform.position == m_square2[i])
					{
						if(i == m_square2.Length - 1)
						{
							obj.MoveTo(m_square2[0], 0.5f);
							break;
						}
						else
						{
							obj.MoveTo(m_square2[i + 1], 0.5f);
						}
					}
				}
			}
		}
	}
	//exAxis
	private void MoveAxis<T>(T[] arr) where T:GameElement
	{
		// Outer-ring objects advance one index while inner-ring objects step back one, with index
		// 0 wrapping to 3, so the two rings turn in opposite directions. For example, an object on
		// zone 7's spot (inner index 1) goes to zone 3's spot.
		foreach(T obj in arr)
		{
			for(int i = 0; i < m_extAxis.Length; i++)
			{
				if((Vector2)obj.transform.position == m_extAxis[i])
				{
					if(i == m_extAxis.Length - 1)
					{
						obj.MoveTo(m_extAxis[0], 0.5f);
						break;
					}
					else
					{
						obj.MoveTo(m_extAxis[i + 1], 0.5f);
					}
				}
			}

			for(int i = 0; i < m_intAxis.Length; i++)
			{
				if((Vector2)obj.transform.position == m_intAxis[i])
				{
					if(i == 0)
					{
						obj.MoveTo(m_intAxis[3], 0.5f);
						break;
					}
					else
					{
						obj.MoveTo(m_intAxis[i - 1], 0.5f);
					}
				}
			}
		}
	}

	/// <summary>
	/// For each closed chip index, writes the chip's position as x and y joined by an underscore,
	/// plus its matched flag, and then the pair count. Nothing is written before the puzzle has
	/// been applied.
	/// </summary>
	private void Save()
	{
		if(GameState.Has("12_puzzle_applied"))
		{
			for(int i = 0; i < m_closedChips.Length; i++)
			{
				Vector2 chipPos = m_closedChips[i].pos;
				var chipState = m_closedChips[i].GetComponent<ChipState>();
				GameState.Set("12_mg_chip_pos_" + i, chipPos.x + "_" + chipPos.y);
				GameState.Set("12_mg_chip_state_" + i, chipState.State);
			}
			GameState.Set("12_mg_found_pairs", foundPairs);
		}
	}

	/// <summary>
	/// Reads back what Save wrote, index by index. The closed chip, opened chip and zone with the
	/// same index are all placed on that chip's saved spot, which relies on those three arrays
	/// being aligned by index.
	/// </summary>
	private void Load()
	{
		for(int i = 0; i < m_closedChips.Length; i++)
		{
			string chipPosStr = (string)GameState.Get("12_mg_chip_pos_" + i);
			string[] chipPosArr = chipPosStr.Split('_');
			Vector3 chipPos = new Vector3(float.Parse(chipPosArr[0]), float.Parse(chipPosArr[1]), -77f);
			m_closedChips[i].transform.position = chipPos;
			m_openedChips[i].transform.position = chipPos;
			m_zones[i].transform.position = chipPos;
			// Must follow the position assignment, which sets z to -77; the zone ends 10 units
			// lower in z than its chips.
			m_zones[i].z -= 10f; // Must be last.

			bool chipState = (bool)GameState.Get("12_mg_chip_state_" + i);
			// A matched chip's zone is hidden so it can't be picked again, and its flag is
			// restored for OnSkip and Save.
			if(true == chipState)
			{
				m_closedChips[i].Rewind(false);
				m_closedChips[i].Rewind(true);
				m_closedChips[i].Rewind(false);
				m_closedChips[i].Rewind(true);
				m_zones[i].Hide();
				var chipStates = m_closedChips[i].GetComponent<ChipState>();
				chipStates.State = true;
			}
			else
			{
				var chipStates = m_closedChips[i].GetComponent<ChipState>();
				chipStates.State = false;
			}
		}
		// Locks with an index below the restored count belong to pairs already found and are
		// rewound with true.
		foundPairs = (float)GameState.Get("12_mg_found_pairs");
		for(int lock_ = 0; lock_ < foundPairs; lock_++)
		{
			m_locks[lock_].Rewind(true);
		}
	}

	/// <summary>
	/// Marks the scene complete, plays every action light and the final green animation, and calls
	/// OnComplete when that animation ends. Reached from the last match, from StartGame when all
	/// pairs are already found, and from OnSkip.
	/// </summary>
	private void GameCompleted()
	{
		GameState.Set(name + "_complete", true);
		foreach(CompositionSequence light in m_actionLights)
		{
			light.Play();
		}
		PlaySound("12_mg/12_mg_resolve");
		m_animationFinalLightsGreen.ShowAndPlay();
		m_animationFinalLightsGreen.onFinish =
			delegate(CompositionSequence element)
			{
				OnComplete();
			};
	}
}
