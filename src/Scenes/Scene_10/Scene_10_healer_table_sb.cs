/*
 * Runs the healer's table puzzle. The player opens a recipe book with a medallion and adds six
 * components. Then, for each recipe page, the player clicks ingredients in the order the page
 * lists: each correct pick flies into the current flask, and a wrong pick resets that page.
 * Progress lives in GameState keys (step, flask, tap, done pages, cap and liquid flags, book
 * checks), so callbacks have a branch for already-complete tasks that restores visuals without
 * animation. PlayBookPageTurn alone advances currentStep and currentFlask, which index the
 * per-page task lists, checks, flask positions and result animations. Blocking animations show
 * m_inputBlocker, and each chain must end in OnAnimFinish to release it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Scene_10_healer_table_sb : QuestScene {

	/// <summary>
	/// Seconds a component takes to fly to the flask in the short PlayFlyAnim overload; the trail
	/// particle lives for the same time.
	/// </summary>
	private const float FLY_TIME = 0.5f;

	/// <summary>
	/// Added to the current flask position to place the pouring bottle: a flask at (100, 200, 0)
	/// gets its pouring animation at (-200, 270, 0).
	/// </summary>
	private Vector3 BOTTLE_OFFSET = new Vector3(-300, 70, 0);

	// Inspector

	[SerializeField]
	ActiveZone							m_zoneApplySkullMedallion;
	[SerializeField]
	ActiveZone							m_zoneTakeCage;
	[SerializeField]
	ActiveZone							m_zoneTakeCasket;
	[SerializeField]
	ActiveZone							m_zoneTakeCausticPoison;
	[SerializeField]
	ActiveZone							m_zoneTakeNote;
	[SerializeField]
	List<ActiveZone>			 		m_zoneTipCurrentFlask;
	[SerializeField]
	ActiveZone							m_zoneTipTable;
	[SerializeField]
	ActiveZone							m_zoneZoomBook;

	/// <summary>
	/// Nullable caches for the GameState-backed properties below; null means the value has not been
	/// read yet.
	/// </summary>
	private int? m_currentStep;
	private int? m_currentFlask;
	private int? m_currentTap;

	[SerializeField]
	Sprite 								m_layerBerries;
	[SerializeField]
	Sprite 								m_layerBerriesPart;
	[SerializeField]
	GameContainer 						m_layerBookText;
	[SerializeField]
	Sprite 								m_layerCasket;
	[SerializeField]
	Sprite 								m_layerCasketPollen;
	[SerializeField]
	Sprite 								m_layerDisk;
	[SerializeField]
	Sprite 								m_layerEggShellPart;
	[SerializeField]
	Sprite 								m_layerFlower;
	[SerializeField]
	Sprite 								m_layerFlowerPart;
	[SerializeField]
	Sprite 								m_layerNote;
	[SerializeField]
	Sprite 								m_layerNoteBig;
	[SerializeField]
	Sprite 								m_layerPollen;
	[SerializeField]
	Sprite 								m_layerPollenPart;
	[SerializeField]
	Sprite 								m_layerPot;
	[SerializeField]
	Sprite 								m_layerPotMask;
	[SerializeField]
	CompositionSequence 				m_animationApplyEggShell;
	[SerializeField]
	List<Sprite>	 					m_layerBottle;
	[SerializeField]
	List<CompositionSequence>			m_animationBottlePouring;
	[SerializeField]
	CompositionSequence 				m_animationBookOpen;
	[SerializeField]
	List<CompositionSequence> 			m_animationBookPageTurn;
	[SerializeField]
	List<Sprite>						m_layerPageCheck1;
	[SerializeField]
	List<Sprite>						m_layerPageCheck2;
	[SerializeField]
	List<Sprite>						m_layerPageCheck3;
	[SerializeField]
	List<Sprite>						m_layerPageCheck4;
	[SerializeField]
	List<Sprite>						m_layerPageCheck5;
	[SerializeField]
	CompositionSequence 				m_animationCage;
	[SerializeField]
	CompositionSequence				 	m_animationFireSalamander;
	[SerializeField]
	CompositionSequence					m_animationLizardEat;
	[SerializeField]
	CompositionSequence					m_animationLizardIdle;
	[SerializeField]
	CompositionSequence					m_animationCageEmpty;
	[SerializeField]
	CompositionSequence					m_animationCageLizard;
	[SerializeField]
	CompositionSequence					m_animationCageLizardFinal;
	[SerializeField]
	CompositionSequence					m_animationRopeAction;
	[SerializeField]
	List<CompositionSequence>	 		m_animationFlaskBoilingStart;
	[SerializeField]
	List<CompositionSequence>	 		m_animationFlaskCapOpen;
	[SerializeField]
	List<CompositionSequence>	 		m_animationFlaskLiquidIdle;
	[SerializeField]
	List<CompositionSequence>	 		m_animationFlaskLiquidStart;
	[SerializeField]
	List<CompositionSequence>	 		m_animationFlaskRight;
	[SerializeField]
	List<CompositionSequence>	 		m_animationFlaskWrong;
	[SerializeField]
	List<Vector3>					 	m_flaskPos;
	[SerializeField]
	List<CompositionSequence>	 		m_animationPotBoilingIdle;
	[SerializeField]
	List<CompositionSequence>	 		m_animationPotBoilingStart;
	[SerializeField]
	CompositionSequence 				m_animationPotResolveIdle;
	[SerializeField]
	CompositionSequence 				m_animationPotResolveStart;
	[SerializeField]
	CompositionSequence 				m_animationPotRight;
	[SerializeField]
	CompositionSequence 				m_animationPotWrong;
	[SerializeField]
	List<CompositionSequence>	 		m_animationTapOpen;
	[SerializeField]
	CompositionSequence 				m_animationTapsGlow;
	[SerializeField] 
	ActiveZone							m_zoneClickBerries;
	[SerializeField] 
	List<ActiveZone>					m_zoneClickBottle;
	[SerializeField] 
	ActiveZone							m_zoneClickChiliPepper;
	[SerializeField] 
	ActiveZone							m_zoneClickEggShell;
	[SerializeField] 
	ActiveZone							m_zoneClickFlower;
	[SerializeField] 
	ActiveZone							m_zoneClickPollen;
	[SerializeField]
	ActiveZone							m_zoneApplyComponents;
	[SerializeField]
	ActiveZone							m_zoneUse2Bottle1;
	[SerializeField]
	ActiveZone							m_zoneUse2Bottle4;
	[SerializeField]
	ActiveZone							m_zoneUse2ChiliPepper;
	[SerializeField]
	ActiveZone							m_zoneUse2Flower;
	[SerializeField]
	ActiveZone							m_zoneUse3Berries;
	[SerializeField]
	ActiveZone							m_zoneUse3Bottle2;
	[SerializeField]
	ActiveZone							m_zoneUse3ChiliPepper;
	[SerializeField]
	ActiveZone							m_zoneUse3Flower;
	[SerializeField]
	ActiveZone							m_zoneUse3Pollen;
	[SerializeField]
	ActiveZone							m_zoneTakeFireSalamander;
	[SerializeField]
	ActiveZone							m_zoneUse4Berries;
	[SerializeField]
	ActiveZone							m_zoneUse4Bottle0;
	[SerializeField]
	ActiveZone							m_zoneUse4Bottle3;
	[SerializeField]
	ActiveZone							m_zoneUse4ChiliPepper1;
	[SerializeField]
	ActiveZone							m_zoneUse4ChiliPepper2;
	[SerializeField]
	ActiveZone							m_zoneUse4EggShell;
	[SerializeField]
	ActiveZone							m_zoneUse5Bottle4;
	[SerializeField]
	ActiveZone							m_zoneUse5Pollen;
	[SerializeField]
	ActiveZone							m_zoneUse5TapBlue;
	[SerializeField]
	ActiveZone							m_zoneUse5TapGreen;
	[SerializeField]
	ActiveZone							m_zoneUse5TapPink;

	/// <summary>
	/// Tasks registered by LogicStep2 to LogicStep5, kept so ResetCurrentStep can remove the
	/// current page's tasks before they are created again.
	/// </summary>
	private List<Task> m_taskUse2 = new List<Task>();
	private List<Task> m_taskUse3 = new List<Task>();
	private List<Task> m_taskUse4 = new List<Task>();
	private List<Task> m_taskUse5 = new List<Task>();

	/// <summary>
	/// Checkmark sprites per recipe page, indexed by currentStep and built in Awake from the five
	/// inspector lists.
	/// </summary>
	private List<List<Sprite>> m_layerPageCheck;
	/// <summary>
	/// Indexed by currentStep, not by the step method number: currentStep 1 maps to m_taskUse2.
	/// Slot 0 is null because the components page is built by LogicStep1, which keeps no list.
	/// </summary>
	private List<List<Task>> m_taskUse;
	/// <summary>
	/// Per-step task builders with the same indexing as m_taskUse; ResetCurrentStep invokes one to
	/// re-register a page's tasks.
	/// </summary>
	private List<Action> m_logicStep;
	/// <summary>
	/// Per-step openers that swap the first expected ingredient's click zone for its use zone, or
	/// show the three tap zones on the last page.
	/// </summary>
	private List<Action> m_logicStepStart;

	/// <summary>
	/// Index of the recipe page in progress: 0 while components are added, raised by
	/// PlayBookPageTurn up to 4 for the tap page. Saved as a float and read back through a float
	/// cast.
	/// </summary>
	private int currentStep { 
		get { 
			if (!m_currentStep.HasValue) {
				m_currentStep = (int)(float)GameState.Get("10_healer_table_current_step", 0f);
			} 
				
			return m_currentStep.Value; 
		} 
		set { 
			// Writes to GameState only when the value changes or the cache is empty, so repeated
			// equal assignments save once.
			if (m_currentStep != value || !m_currentStep.HasValue) {
				m_currentStep = value;

				GameState.Set ("10_healer_table_current_step", (float)currentStep);
			}
		} 
	}

	/// <summary>
	/// Index of the flask the current page fills, -1 before the first page turn. Because
	/// PlayBookPageTurn raises it together with currentStep, it equals currentStep minus one from
	/// then on. It selects m_flaskPos, the result animation and the tip zone.
	/// </summary>
	private int currentFlask { 
		get { 
			if (!m_currentFlask.HasValue) {
				m_currentFlask = (int)(float)GameState.Get("10_healer_table_current_flask", -1f);
			} 

			return m_currentFlask.Value; 
		} 
		set { 
			if (m_currentFlask != value || !m_currentFlask.HasValue) {
				m_currentFlask = value;

				GameState.Set ("10_healer_table_current_flask", (float)currentFlask);
				// Hides every tip zone before showing the new flask's one, so only the current
				// flask's tip stays visible.
				HideZoneTipCurrentFlask();
				m_zoneTipCurrentFlask[m_currentFlask.Value].Show();
			}
		} 
	}

	/// <summary>
	/// Number of taps opened on the last page minus one: -1 means none, and each new tap raises it
	/// whichever tap was clicked. ResetCurrentStep sets it back to -1.
	/// </summary>
	private int currentTap { 
		get { 
			if (!m_currentTap.HasValue) {
				m_currentTap = (int)(float)GameState.Get("10_healer_table_current_tap", -1f);
			} 

			return m_currentTap.Value; 
		} 
		set {
			if (m_currentTap != value || !m_currentTap.HasValue) {
				m_currentTap = value;

				GameState.Set ("10_healer_table_current_tap", (float)currentTap);
			}
		} 
	}

	/// <summary>
	/// Sets up links and tips and hides or stops every layer, animation and zone, then builds the
	/// per-step tables used by the task callbacks registered in Start.
	/// </summary>
	public override void Awake() {
		base.Awake();

		AudioSystem.PlayInternoise("10/10_idle");

		m_returnLocationID = "09_tent_healer_sb";
		
		CreateLevelLink ("portal_back", "09_tent_healer_sb", Cursor.Type.MoveDown);
		CreateLevelLink (m_zoneZoomBook, "10_zoom_book", Cursor.Type.Zoom);
		
		m_zoneZoomBook.onMouseClick = (click) => App.LoadScreen ("10_zoom_book");

		ShowTipOnClick (m_zoneApplyComponents, "10_no_components");
		ShowTipOnClick (m_zoneApplySkullMedallion, "10_no_skull_medallion_1", "10_no_skull_medallion_2");
		foreach (var zone in m_zoneTipCurrentFlask) {
			ShowTipOnClick (zone, "10_tip_current_flask");
		}
		ShowTipOnClick (m_zoneTipTable, "10_tip_table");

		m_zoneApplySkullMedallion.Hide ();
		m_zoneTakeCausticPoison.Hide ();
		HideZoneTipCurrentFlask();

		// Restores the tip for a flask already reached in a saved game by reading the value,
		// without going through the setter.
		if (currentFlask >= 0) {
			m_zoneTipCurrentFlask[currentFlask].Show();
		}

		m_zoneZoomBook.Hide ();

		m_layerBerries.Hide ();
		m_layerBerriesPart.Hide ();
		m_layerCasketPollen.Hide ();
		m_layerEggShellPart.Hide ();
		m_layerFlower.Hide ();
		m_layerFlowerPart.Hide ();
		m_layerPollen.Hide ();
		m_layerPollenPart.Hide ();

		m_layerNoteBig.Hide ();
		// The big note's child elements are hidden individually as well.
		foreach (var obj in m_layerNoteBig.GetObjects<GameElement>(true)) {
			obj.Hide();
		}

		m_animationApplyEggShell.Stop ();

		foreach (var sprite in m_layerBottle) {
			sprite.Hide ();
		}
		foreach (var anim in m_animationBottlePouring) {
			anim.StopAndHide ();
		}

		m_animationBookOpen.Stop ();
		foreach (var anim in m_animationBookPageTurn) {
			anim.StopAndHide ();
		}
		// Only the fifth page's checks are hidden here; ShowCurrentBookPage hides the other pages'
		// checks whose keys are missing.
		foreach (var sprite in m_layerPageCheck5) {
			sprite.Hide();
		}

		m_animationLizardEat.StopAndHide ();
		m_animationLizardIdle.StopAndHide ();
		m_animationCageLizard.StopAndHide ();
		m_animationCageLizardFinal.StopAndHide ();
		m_animationRopeAction.StopAndHide ();

		foreach (var anim in m_animationFlaskBoilingStart) {
			anim.Stop ();
		}
		foreach (var anim in m_animationFlaskCapOpen) {
			anim.Stop ();
		}
		foreach (var anim in m_animationFlaskLiquidIdle) {
			anim.StopAndHide ();
		}
		foreach (var anim in m_animationFlaskLiquidStart) {
			anim.StopAndHide ();
		}
		foreach (var anim in m_animationFlaskRight) {
			anim.StopAndHide ();
		}
		foreach (var anim in m_animationFlaskWrong) {
			anim.StopAndHide ();
		}
		foreach (var anim in m_animationPotBoilingIdle) {
			anim.StopAndHide ();
		}
		foreach (var anim in m_animationPotBoilingStart) {
			anim.StopAndHide ();
		}
		m_animationPotResolveIdle.StopAndHide ();
		m_animationPotResolveStart.StopAndHide ();
		m_animationPotRight.StopAndHide ();
		m_animationPotWrong.StopAndHide ();
		foreach (var anim in m_animationTapOpen) {
			anim.Stop ();
		}
		m_animationTapsGlow.StopAndHide ();

		// Handlers are attached once here; afterwards the click zones are only shown or hidden.
		InitClickZones ();
		HideClickZones ();

		m_zoneApplyComponents.Hide ();
		m_zoneUse2Bottle1.Hide ();
		m_zoneUse2Bottle4.Hide ();
		m_zoneUse2ChiliPepper.Hide ();
		m_zoneUse2Flower.Hide ();
		m_zoneUse3Berries.Hide ();
		m_zoneUse3Bottle2.Hide ();
		m_zoneUse3ChiliPepper.Hide ();
		m_zoneUse3Flower.Hide ();
		m_zoneUse3Pollen.Hide ();
		m_zoneTakeFireSalamander.Hide ();
		m_zoneUse4Berries.Hide ();
		m_zoneUse4Bottle0.Hide ();
		m_zoneUse4Bottle3.Hide ();
		m_zoneUse4ChiliPepper1.Hide ();
		m_zoneUse4ChiliPepper2.Hide ();
		m_zoneUse4EggShell.Hide ();
		m_zoneUse5Bottle4.Hide ();
		m_zoneUse5Pollen.Hide ();
		m_zoneUse5TapBlue.Hide ();
		m_zoneUse5TapGreen.Hide ();
		m_zoneUse5TapPink.Hide ();

		m_layerPageCheck = new List<List<Sprite>>() {
			m_layerPageCheck1, 
			m_layerPageCheck2, 
			m_layerPageCheck3, 
			m_layerPageCheck4,
			m_layerPageCheck5
		};

		m_taskUse = new List<List<Task>>() {
			null,
			m_taskUse2,
			m_taskUse3,
			m_taskUse4,
			m_taskUse5
		};

		m_logicStep = new List<Action>() {
			null,
			() => LogicStep2 (),
			() => LogicStep3 (),
			() => LogicStep4 (),
			() => LogicStep5 (),
		};

		// Slot order matches m_logicStep, so ResetCurrentStep can call the opener and builder with
		// the same index.
		m_logicStepStart = new List<Action>() {
			null,
			() => ChangeZones (m_zoneClickBottle[1], m_zoneUse2Bottle1),
			() => ChangeZones (m_zoneClickBerries, m_zoneUse3Berries),
			() => ChangeZones (m_zoneClickEggShell, m_zoneUse4EggShell),
			() => {
				m_zoneUse5TapBlue.Show ();
				m_zoneUse5TapGreen.Show ();
				m_zoneUse5TapPink.Show ();
			}
		};
	}

	/// <summary>
	/// Registers every task of the scene. All five step builders run here at once; their zones
	/// start hidden and are revealed one at a time as each chain proceeds.
	/// </summary>
	public override void Start() {
		base.Start();

		ValidateLayer ();

		AddFindToolTask ("10_cage", m_animationCage.gameObject, m_zoneTakeCage, (task) => {
		});
		AddFindToolTask ("10_casket", m_layerCasket.gameObject, m_zoneTakeCasket, (task) => {
		});
		// On first completion the big note is shown and then sent to the diary as page 5. On a
		// completed task the sprite is destroyed and the page added directly. Both paths reveal
		// the skull medallion zone, so the book cannot open before the note is taken.
		AddTriggerTask(m_zoneTakeNote, (task) => {
			m_zoneTakeNote.Hide ();

			if (!task.complete) {
				ShowPostCard (m_layerNoteBig, () => {
					FlyToDiary (m_layerNote, "page_5");
					m_zoneApplySkullMedallion.Show();
				});
			} else {
				Destroy (m_layerNote.gameObject);
				m_layerNote = null;
				Profiles.current.journal.AddPage ("page_5");
				m_zoneApplySkullMedallion.Show ();
			}
		}, Cursor.Type.HandAnimated);


		// Applying the medallion opens the recipe book and reveals the components zone and the
		// zoom link.
		AddApplyToolTask ("08_skull_medallion", m_zoneApplySkullMedallion, (task) => {
			m_zoneApplySkullMedallion.Hide ();
			m_layerBookText.Show ();

			if (!task.complete) {
				PlaySound ("10/10_book_open", false);
				m_animationBookOpen.Play ();
				m_animationBookOpen.onFinish = (a) => {
					m_animationBookOpen.Hide ();
					ShowCurrentBookPage ();
					// The book text is reparented under the first page-turn animation at z 0 so it
					// moves with that page; LogicStep1 destroys it once that page has turned.
					m_layerBookText.transform.parent = m_animationBookPageTurn [0].transform;
					m_layerBookText.z = 0;

					m_zoneTipTable.Hide ();
					m_zoneZoomBook.Show ();
					m_zoneApplyComponents.Show ();
				};
			} else {
				// Rewinds the open animation without playing it, then does the same setup as the
				// animated branch.
				m_animationBookOpen.Rewind(true);
				m_animationBookOpen.Hide ();
				ShowCurrentBookPage ();
				m_layerBookText.transform.parent = m_animationBookPageTurn [0].transform;
				m_layerBookText.z = 0;

				m_zoneTipTable.Hide ();
				m_zoneZoomBook.Show ();
				m_zoneApplyComponents.Show ();
			}

		}, Cursor.Type.Apply, false);

		// ResetCurrentStep later calls LogicStep2 to LogicStep5 again through m_logicStep to
		// rebuild a single page.
		LogicStep1 ();
		LogicStep2 ();
		LogicStep3 ();
		LogicStep4 ();
		LogicStep5 ();

		// The salamander zone appears only after the final chili pepper of LogicStep4. Its
		// animation object is destroyed in both branches, and only a first completion grants the
		// tool with state 1.
		AddTriggerTask(m_zoneTakeFireSalamander, (task) => {
			m_zoneTakeFireSalamander.Hide();

			Destroy(m_animationFireSalamander.gameObject);

			if (!task.complete) {
				Tool tool = Tools.Get("09_fire_salamander");
				tool.state = 1;

				ToolFoundScreen.Show(tool, (tfs) => InventoryPanel.Reload(true));
			}
		}, Cursor.Type.HandAnimated);

		// Taking the poison ends the puzzle: the zoom zone is hidden and the pot visuals and
		// looping pot sound started in LogicStep5 are stopped.
		AddFindToolTask ("10_caustic_poison", m_layerPot.gameObject, m_zoneTakeCausticPoison, (task) => {
			m_zoneZoomBook.Hide ();

			m_layerPotMask.Hide ();
			m_animationPotResolveIdle.StopAndHide ();
			m_animationPotBoilingIdle [2].StopAndHide ();
			StopSound ("10/10_pot_idle");
		});
	}

	/// <summary>
	/// Rechecks the disk layer each time the scene becomes top again, not only at Start.
	/// </summary>
	public override void OnBecameTop() {
		base.OnBecameTop();

		IngamePanel.instance.ShowReturnButtonIfNeeded(this);

		ValidateLayer ();
	}

	public override void OnWrongTool(ApplyToolTask task) {
		string toolName = InventoryPanel.instance.activeTool.name;
		// Six apply tasks share m_zoneApplyComponents, so a component tool here is not treated as
		// wrong. The passed task is completed only when it expects this very tool, and in every
		// case the base wrong-tool response is skipped.
		if (task.trigger == m_zoneApplyComponents && (toolName == "09_fire_salamander" || toolName == "08_egg_shell" || toolName == "08_berries" || toolName == "08_pollen" || toolName == "09_bottles_of_liqueurs" || toolName == "09_flower")) {
			if (task.toolName == toolName) {
				task.complete = true;
			}
			return;
		}
		// The casket on the components zone gets its own tip and is dropped back to the inventory.
		if (task.trigger == m_zoneApplyComponents && toolName == "10_casket") {
			ShowTip ("10_wrong_apply_casket");
			InventoryPanel.instance.DropActiveTool (true, true);
			return;
		}

		base.OnWrongTool (task);
	}

	// Private

	private void ValidateLayer() {
		// The disk sprite stays visible until the 10_take_disk key exists.
		if (GameState.Has("10_take_disk")) {
			m_layerDisk.Hide();
		}
	}

	/// <summary>
	/// Добавление компонентов в зелье
	/// </summary>
	private void LogicStep1() {	
		// The six component tasks can complete in any order, and the composite
		// 10_components_applied fires once all are done. Each ShowBookCheck marks a check on page
		// 0, since currentStep is still 0, and the check indexes do not follow the order the tasks
		// are listed.
		MakeCompositeTask("10_components_applied",
			                
			AddApplyToolTask ("09_fire_salamander", m_zoneApplyComponents, (task) => {
				m_animationCageEmpty.StopAndHide ();
				m_animationCageLizard.ShowAndPlay ();
				m_animationLizardIdle.ShowAndPlay ();

				if (!task.complete) {
					PlaySound ("10/10_apply_component", false);
					ShowBookCheck (1);
				}
			}, Cursor.Type.Apply, false), 
			                
			AddApplyToolTask ("08_egg_shell", m_zoneApplyComponents, (task) => {
				if (!task.complete) {
					PlaySound ("10/10_apply_egg_shell", false);
					m_animationApplyEggShell.Play ();
					ShowBookCheck (2);
				} else {
					m_animationApplyEggShell.Rewind (true);
				}
			}, Cursor.Type.Apply, false), 
			                
			AddApplyToolTask ("08_berries", m_zoneApplyComponents, (task) => {
				m_layerBerries.Show ();

				if (!task.complete) {
					PlaySound ("10/10_apply_component", false);
					ShowBookCheck (3);
				}
			}, Cursor.Type.Apply, false), 
			                
			AddApplyToolTask ("08_pollen", m_zoneApplyComponents, (task) => {
				m_layerCasketPollen.Show ();
				m_layerPollen.Show ();

				if (!task.complete) {
					PlaySound ("10/10_apply_component", false);
					ShowBookCheck (4);
				}
			}, Cursor.Type.Apply, false), 
			                
			AddApplyToolTask ("09_bottles_of_liqueurs", m_zoneApplyComponents, (task) => {
				foreach (var sprite in m_layerBottle) {
					sprite.Show ();
				}

				if (!task.complete) {
					PlaySound ("10/10_apply_component", false);
					ShowBookCheck (0);
				}
			}, Cursor.Type.Apply, false),

			AddApplyToolTask ("09_flower", m_zoneApplyComponents, (task) => {
				m_layerFlower.Show ();

				if (!task.complete) {
					PlaySound ("10/10_apply_component", false);
					ShowBookCheck (5);
				}
			}, Cursor.Type.Apply, false)

		).onComplete += (a) => {
			// Page 0 turns (step becomes 1, flask 0), and then the book text riding on it is
			// destroyed. After flask 0's cap opens, the click zones and page 1's first use zone
			// appear.
			m_zoneApplyComponents.Hide ();

			PlayBookPageTurn (0, () => {
				Destroy (m_layerBookText.gameObject);
				PlayFlaskCapAnim (0, true, () => {
					ShowClickZones ();
					m_logicStepStart [1].Invoke ();
				});
			});
		};
	}

	/// <summary>
	/// Page 1 recipe: bottle 1, flower, bottle 4, then chili pepper fed to the fire. A correct pick
	/// gives back its plain click zone, where a second click is wrong and resets the page. It then
	/// swaps the next ingredient's click zone for its use zone.
	/// </summary>
	private void LogicStep2() {
		ShowTipOnClick(m_zoneUse2ChiliPepper, "10_no_chili_pepper");

		m_taskUse2.Add (AddTriggerTask(m_zoneUse2Bottle1, (task) =>  {
			ChangeZones (m_zoneUse2Bottle1, m_zoneClickBottle[1]);
			ChangeZones (m_zoneClickFlower, m_zoneUse2Flower);

			if (!task.complete) {
				ShowBookCheck (0);
				PlayBottleRightAnim (1, null);
			}
		}, Cursor.Type.HandAnimated));

		m_taskUse2.Add (AddTriggerTask(m_zoneUse2Flower, (task) =>  {
			ChangeZones (m_zoneUse2Flower, m_zoneClickFlower);
			ChangeZones (m_zoneClickBottle[4], m_zoneUse2Bottle4);

			if (!task.complete) {
				ShowBookCheck (1);
				PlayDefaultRightAnim (m_layerFlowerPart.Clone (), null);
			}
		}, Cursor.Type.HandAnimated));

		m_taskUse2.Add (AddTriggerTask(m_zoneUse2Bottle4, (task) =>  {
			ChangeZones (m_zoneUse2Bottle4, m_zoneClickBottle[4]);
			ChangeZones (m_zoneClickChiliPepper, m_zoneUse2ChiliPepper);

			if (!task.complete) {
				ShowBookCheck (2);
				PlayBottleRightAnim (4, null);
			}
		}, Cursor.Type.HandAnimated));

		// The chili pepper closes the page and calls page 2's opener at once. On first completion
		// the chain runs: lizard eats, flask 0 fills, cap 0 closes, page 1 turns, the fire shifts
		// -200 in y while cap 1 opens, then input is released.
		m_taskUse2.Add (AddApplyToolTask ("09_chili_pepper", m_zoneUse2ChiliPepper, (task) => {
			ChangeZones (m_zoneUse2ChiliPepper, m_zoneClickChiliPepper);
			m_logicStepStart [2].Invoke ();

			if (!task.complete) {
				InventoryPanel.instance.DropActiveTool (true, true);
				ShowBookCheck (3);

				PlayLizardEatRightAnim (() => {
					PlayFlaskLiquidStart (0, () => {
						PlayFlaskCapAnim (0, false, () => {
							PlayBookPageTurn (1, () => {
								MoveCageLizard (m_animationFlaskCapOpen [1].duration, -200);
								PlayFlaskCapAnim (1, true, () => {
									OnAnimFinish ();
								});
							});
						});
					});
				});
			} else {
				// Restoring a completed page works because the liquid, cap and page helpers skip
				// their animations when their keys exist; the fire offset is applied instantly.
				PlayFlaskLiquidStart (0, () => {
					PlayFlaskCapAnim (0, false, () => {
						PlayBookPageTurn (1, () => {
							m_animationCageLizard.y -= 200;
							m_zoneClickChiliPepper.y -= 200;

							PlayFlaskCapAnim (1, true, null);
						});
					});
				});
			}
		}, Cursor.Type.Apply, true));
	}

	/// <summary>
	/// Page 2 recipe: berries, pollen, bottle 2, flower, then chili pepper, with the same zone
	/// swapping as LogicStep2. Here the fire shifts +400, ending +200 from its starting y after
	/// pages 1 and 2.
	/// </summary>
	private void LogicStep3() {
		ShowTipOnClick(m_zoneUse3ChiliPepper, "10_no_chili_pepper");

		m_taskUse3.Add (AddTriggerTask(m_zoneUse3Berries, (task) =>  {
			ChangeZones (m_zoneUse3Berries, m_zoneClickBerries);
			ChangeZones (m_zoneClickPollen, m_zoneUse3Pollen);

			if (!task.complete) {
				ShowBookCheck (0);
				PlayDefaultRightAnim (m_layerBerriesPart.Clone (), null);
			}
		}, Cursor.Type.HandAnimated));

		m_taskUse3.Add (AddTriggerTask(m_zoneUse3Pollen, (task) =>  {
			ChangeZones (m_zoneUse3Pollen, m_zoneClickPollen);
			ChangeZones (m_zoneClickBottle[2], m_zoneUse3Bottle2);

			if (!task.complete) {
				ShowBookCheck (1);
				PlayDefaultRightAnim (m_layerPollenPart.Clone (), null);
			}
		}, Cursor.Type.HandAnimated));

		m_taskUse3.Add (AddTriggerTask(m_zoneUse3Bottle2, (task) =>  {
			ChangeZones (m_zoneUse3Bottle2, m_zoneClickBottle[2]);
			ChangeZones (m_zoneClickFlower, m_zoneUse3Flower);

			if (!task.complete) {
				ShowBookCheck (2);
				PlayBottleRightAnim (2, null);
			}
		}, Cursor.Type.HandAnimated));

		m_taskUse3.Add (AddTriggerTask(m_zoneUse3Flower, (task) =>  {
			ChangeZones (m_zoneUse3Flower, m_zoneClickFlower);
			ChangeZones (m_zoneClickChiliPepper, m_zoneUse3ChiliPepper);

			if (!task.complete) {
				ShowBookCheck (3);
				PlayDefaultRightAnim (m_layerFlowerPart.Clone (), null);
			}
		}, Cursor.Type.HandAnimated));

		m_taskUse3.Add (AddApplyToolTask ("09_chili_pepper", m_zoneUse3ChiliPepper, (task) => {
			ChangeZones (m_zoneUse3ChiliPepper, m_zoneClickChiliPepper);
			m_logicStepStart [3].Invoke ();

			if (!task.complete) {
				InventoryPanel.instance.DropActiveTool (true, true);
				ShowBookCheck (4);

				PlayLizardEatRightAnim (() => {
					PlayFlaskLiquidStart (1, () => {
						PlayFlaskCapAnim (1, false, () => {
							PlayBookPageTurn (2, () => {
								MoveCageLizard (m_animationFlaskCapOpen [2].duration, 400);
								PlayFlaskCapAnim (2, true, () => {
									OnAnimFinish ();
								});
							});
						});
					});
				});
			} else {
				PlayFlaskLiquidStart (1, () => {
					PlayFlaskCapAnim (1, false, () => {
						PlayBookPageTurn (2, () => {
							m_animationCageLizard.y += 400;
							m_zoneClickChiliPepper.y += 400;

							PlayFlaskCapAnim (2, true, null);
						});
					});
				});
			}
		}, Cursor.Type.Apply, true));
	}

	/// <summary>
	/// Page 3 recipe: egg shell, bottle 3, chili pepper, berries, bottle 0, chili pepper. The first
	/// chili pepper only restarts flask 2's boiling and keeps the page open. The second turns the
	/// page and reveals the salamander to take.
	/// </summary>
	private void LogicStep4() {
		ShowTipOnClick(m_zoneUse4ChiliPepper1, "10_no_chili_pepper");
		ShowTipOnClick(m_zoneUse4ChiliPepper2, "10_no_chili_pepper");

		m_taskUse4.Add (AddTriggerTask(m_zoneUse4EggShell, (task) =>  {
			ChangeZones (m_zoneUse4EggShell, m_zoneClickEggShell);
			ChangeZones (m_zoneClickBottle[3], m_zoneUse4Bottle3);

			if (!task.complete) {
				ShowBookCheck (0);
				PlayDefaultRightAnim (m_layerEggShellPart.Clone (), null);
			}
		}, Cursor.Type.HandAnimated));

		m_taskUse4.Add (AddTriggerTask(m_zoneUse4Bottle3, (task) =>  {
			ChangeZones (m_zoneUse4Bottle3, m_zoneClickBottle[3]);
			ChangeZones (m_zoneClickChiliPepper, m_zoneUse4ChiliPepper1);

			if (!task.complete) {
				ShowBookCheck (1);
				PlayBottleRightAnim (3, null);
			}
		}, Cursor.Type.HandAnimated));

		m_taskUse4.Add (AddApplyToolTask ("09_chili_pepper", m_zoneUse4ChiliPepper1, (task) => {
			ChangeZones (m_zoneUse4ChiliPepper1, m_zoneClickChiliPepper);
			ChangeZones (m_zoneClickBerries, m_zoneUse4Berries);

			if (!task.complete) {
				InventoryPanel.instance.DropActiveTool (true, true);
				ShowBookCheck (2);

				PlayLizardEatRightAnim (() => {
					// No page turns here, so this chain releases input itself. On a completed task
					// only the zones are swapped.
					PlayFlaskBoilingStartAnim (2);
					OnAnimFinish ();
				});
			}
		}, Cursor.Type.Apply, true));


		m_taskUse4.Add (AddTriggerTask(m_zoneUse4Berries, (task) =>  {
			ChangeZones (m_zoneUse4Berries, m_zoneClickBerries);
			ChangeZones (m_zoneClickBottle[0], m_zoneUse4Bottle0);

			if (!task.complete) {
				ShowBookCheck (3);
				PlayDefaultRightAnim (m_layerBerriesPart.Clone (), null);
			}
		}, Cursor.Type.HandAnimated));

		m_taskUse4.Add (AddTriggerTask(m_zoneUse4Bottle0, (task) =>  {
			ChangeZones (m_zoneUse4Bottle0, m_zoneClickBottle[0]);
			ChangeZones (m_zoneClickChiliPepper, m_zoneUse4ChiliPepper2);

			if (!task.complete) {
				ShowBookCheck (4);
				PlayBottleRightAnim (0, null);
			}
		}, Cursor.Type.HandAnimated));

		m_taskUse4.Add (AddApplyToolTask ("09_chili_pepper", m_zoneUse4ChiliPepper2, (task) => {
			// Page 4's opener runs before the chain, so the tap zones appear while currentStep is
			// still 3.
			ChangeZones (m_zoneUse4ChiliPepper2, m_zoneTakeFireSalamander);
			m_logicStepStart [4].Invoke ();

			if (!task.complete) {
				// From now on ShowClickZones leaves the chili click zone hidden.
				GameState.Set ("10_cat_take_fire_salamander", true);

				InventoryPanel.instance.DropActiveTool (true, true);
				ShowBookCheck (5);

				PlayLizardEatRightAnim (() => {
					PlayFlaskLiquidStart (2, () => {
						PlayFlaskCapAnim (2, false, () => {
							PlayBookPageTurn (3, () => {
								m_animationCageLizard.StopAndHide ();
								m_animationLizardIdle.StopAndHide ();
								m_animationCageLizardFinal.ShowAndPlay ();
								m_animationTapsGlow.ShowAndPlay ();
								// The tap glow hides itself when it finishes.
								m_animationTapsGlow.onFinish = (a) => {
									m_animationTapsGlow.Hide ();
								};
								OnAnimFinish ();
							});
						});
					});
				});
			} else {
				PlayFlaskLiquidStart (2, () => {
					PlayFlaskCapAnim (2, false, () => {
						PlayBookPageTurn (3, () => {
							m_animationCageLizard.StopAndHide ();
							m_animationLizardIdle.StopAndHide ();
							m_animationCageLizardFinal.ShowAndPlay ();
						});
					});
				});
			}
		}, Cursor.Type.Apply, true));
	}

	/// <summary>
	/// Last page: open all three taps in any order, then bottle 4, then pollen.
	/// </summary>
	private void LogicStep5() {
		// Blue, green and pink open tap animations 2, 1 and 0; the pot level follows how many taps
		// are open, not which ones.
		var taskUse5TapBlue = AddTriggerTask(m_zoneUse5TapBlue, (task) =>  {
			m_zoneUse5TapBlue.Hide ();
			PlayTapOpenAnim (2);
		}, Cursor.Type.HandAnimated);

		var taskUse5TapGreen = AddTriggerTask(m_zoneUse5TapGreen, (task) =>  {
			m_zoneUse5TapGreen.Hide ();
			PlayTapOpenAnim (1);
		}, Cursor.Type.HandAnimated);

		var taskUse5TapPink = AddTriggerTask(m_zoneUse5TapPink, (task) =>  {
			m_zoneUse5TapPink.Hide ();
			PlayTapOpenAnim (0);
		}, Cursor.Type.HandAnimated);

		m_taskUse5.Add (taskUse5TapBlue);
		m_taskUse5.Add (taskUse5TapGreen);
		m_taskUse5.Add (taskUse5TapPink);

		// The composite completes once all three taps are done and then reveals bottle 4 through
		// IfFlaskTapsDone.
		MakeCompositeTask ("10_push_taps", taskUse5TapBlue, taskUse5TapGreen, taskUse5TapPink)
			.onComplete += (a) => IfFlaskTapsDone ();

		m_taskUse5.Add (AddTriggerTask(m_zoneUse5Bottle4, (task) => {
			ChangeZones (m_zoneUse5Bottle4, m_zoneClickBottle[4]);
			ChangeZones (m_zoneClickPollen, m_zoneUse5Pollen);

			if (!task.complete) {
				ShowBookCheck (1);
				PlayBottleRightAnim(4, null);
			}

		}, Cursor.Type.HandAnimated));

		// Pollen finishes the recipe: every click zone and flask tip is hidden and the poison
		// becomes takeable. On first completion the pot resolve plays after the fly, and input is
		// released only when it ends.
		m_taskUse5.Add (AddTriggerTask(m_zoneUse5Pollen, (task) => {
			m_zoneUse5Pollen.Hide ();
			HideZoneTipCurrentFlask ();
			m_zoneTakeCausticPoison.Show ();

			HideClickZones ();

			if (!task.complete) {
				ShowBookCheck (2);
				PlayDefaultRightAnim (m_layerPollenPart.Clone (), () => {
					PlaySound ("10/10_pot_idle", true);
					m_animationPotResolveStart.ShowAndPlay ();
					m_animationPotResolveStart.onFinish = (a) => {
						m_animationPotResolveStart.Hide ();
						m_animationPotResolveIdle.ShowAndPlay ();

						OnAnimFinish ();
						ShowTip ("10_pot_done");
					};
				});
			} else {
				m_animationPotResolveIdle.ShowAndPlay ();
				PlaySound ("10/10_pot_idle", true);
			}
		}, Cursor.Type.HandAnimated));
	}

	/// <summary>
	/// Сброс текущего шага, если не верно выбран флакон (или кран) или не верно выбран компонент для зелья
	/// </summary>
	private void ResetCurrentStep() {
		// On the tap page the pot levels, tap flags and tap counter are cleared too, so the taps
		// can be reopened from zero.
		if (currentStep == 4) {
			for (int i = 0; i < m_animationPotBoilingIdle.Count; i++) {
				m_animationPotBoilingIdle [i].StopAndHide ();
				GameState.Remove ("10_flask_tap_open_" + i);
			}

			currentTap = -1;
			GameState.Remove ("10_show_right_use_tap_tip");
		}

		// Each task of the page loses its saved completion key, its active-task entry and its
		// click handler, and its zone is hidden, so the builder below can create it afresh.
		for (int i = 0; i < m_taskUse [currentStep].Count; i++) {
			var task = m_taskUse [currentStep] [i];
			GameState.Remove (task.name);

			if (task is TriggerTask) {
				var triggerTask = task as TriggerTask;
				activeTasks.Remove (triggerTask.trigger.name);
				triggerTask.trigger.onMouseClick = null;
				(triggerTask.trigger as ActiveZone).Hide ();
			} else if (task is ApplyToolTask) {
				var applyTask = task as ApplyToolTask;
				activeTasks.Remove (applyTask.trigger.name);
				applyTask.trigger.onMouseClick = null;
				(applyTask.trigger as ActiveZone).Hide ();
			}
		}

		// Checks, click zones and the page opener restore the page's starting layout before
		// m_logicStep re-registers its tasks.
		ResetBookCheck ();

		ShowClickZones ();

		m_logicStepStart [currentStep].Invoke ();
		m_logicStep [currentStep].Invoke ();
	}

	/// <summary>
	/// Смена зон интерактивного взаимодействия
	/// </summary>
	/// <param name="zoneHide">Скрываемая зона</param>
	/// <param name="zoneShow">Отображаемая зона</param>
	private void ChangeZones(ActiveZone zoneHide, ActiveZone zoneShow) {
		zoneHide.Hide ();
		zoneShow.Show ();
	}

	private void HideZoneTipCurrentFlask() {
		foreach (var zone in m_zoneTipCurrentFlask) {
			zone.Hide();
		}
	}

	// Зоны нажатия на инвентарь в страничке с рецептами

	private void HideClickZones() {
		m_zoneClickBerries.Hide ();
		foreach (var zone in m_zoneClickBottle) {
			zone.Hide ();
		}
		m_zoneClickChiliPepper.Hide ();
		m_zoneClickEggShell.Hide ();
		m_zoneClickFlower.Hide ();
		m_zoneClickPollen.Hide ();
	}

	/// <summary>
	/// Each ingredient has a click zone and per-page use zones swapped by ChangeZones. While an
	/// ingredient is expected its click zone is hidden, so these handlers only run for a wrong
	/// pick.
	/// </summary>
	private void InitClickZones() {
		m_zoneClickBerries.cursor = Cursor.Type.HandAnimated;
		m_zoneClickBerries.onMouseClick = OnClickBerries;
		foreach (var zone in m_zoneClickBottle) {
			zone.cursor = Cursor.Type.HandAnimated;
			zone.onMouseClick = OnClickBottle;
		}
		m_zoneClickChiliPepper.cursor = Cursor.Type.Apply;
		m_zoneClickChiliPepper.onMouseClick = OnClickChiliPepper;
		m_zoneClickEggShell.cursor = Cursor.Type.HandAnimated;
		m_zoneClickEggShell.onMouseClick = OnClickEggShell;
		m_zoneClickFlower.cursor = Cursor.Type.HandAnimated;
		m_zoneClickFlower.onMouseClick = OnClickFlower;
		m_zoneClickPollen.cursor = Cursor.Type.HandAnimated;
		m_zoneClickPollen.onMouseClick = OnClickPollen;
	}

	private void ShowClickZones() {
		m_zoneClickBerries.Show ();
		foreach (var zone in m_zoneClickBottle) {
			zone.Show ();
		}
		// Once the final chili pepper of page 3 is used, the chili click zone is not shown again.
		if (!GameState.Has("10_cat_take_fire_salamander")) {
			m_zoneClickChiliPepper.Show ();
		}
		m_zoneClickEggShell.Show ();
		m_zoneClickFlower.Show ();
		m_zoneClickPollen.Show ();
	}

	/// <summary>
	/// The zone's position in m_zoneClickBottle is the bottle number, so this list must be in the
	/// same order as m_layerBottle and m_animationBottlePouring.
	/// </summary>
	private void OnClickBottle(MouseResponder m) {
		int index = m_zoneClickBottle.IndexOf (m as ActiveZone);
		PlayBottleWrongAnim(index);
	}

	/// <summary>
	/// Holding the chili pepper plays the failing fire animation, holding any other tool does
	/// nothing, and holding no tool shows a tip.
	/// </summary>
	private void OnClickChiliPepper(MouseResponder m) {
		var tool = InventoryPanel.instance.activeTool;
		if (tool != null) {
			if (tool.name == "09_chili_pepper") {
				PlayLizardEatWrongAnim ();
			}
		} else {
			ShowTip ("10_no_chili_pepper");
		}
	}

	private void OnClickBerries(MouseResponder m) {
		PlayDefaultWrongAnim (m_layerBerriesPart.Clone ());
	}

	private void OnClickEggShell(MouseResponder m) {
		PlayDefaultWrongAnim (m_layerEggShellPart.Clone ());
	}

	private void OnClickFlower(MouseResponder m) {
		PlayDefaultWrongAnim (m_layerFlowerPart.Clone ());
	}

	private void OnClickPollen(MouseResponder m) {
		PlayDefaultWrongAnim (m_layerPollenPart.Clone ());
	}

	// Функции для подсказок и анимаций в книжке с рецептами

	/// <summary>
	/// Перелистывание страницы рецепта
	/// </summary>
	/// <param name="pageNumber">Индекс страницы</param>
	/// <param name="onFinish">Колбек завершения анимации</param>
	private void PlayBookPageTurn(int pageNumber, System.Action onFinish) {
		// A page turns only once per save: the 10_done_page_ key guards both the animation and the
		// step and flask increments. On a restored page, only onFinish runs.
		if (!GameState.Has ("10_done_page_" + pageNumber)) {
			GameState.Set ("10_done_page_" + pageNumber, true);
			currentStep++;
			currentFlask++;

			PlaySoundAt ("10/10_turn_page", 0.25f);
			m_animationBookPageTurn [pageNumber].Play ();
			// After a fixed 2.5 s the turn animation is hidden and the new page shown. The tip
			// depends on the new step: 1 after components, 4 after the third flask, 2 and 3 after
			// the first two flasks.
			AddTimer (2.5f, (t) => {
				m_animationBookPageTurn [pageNumber].StopAndHide ();
				ShowCurrentBookPage ();

				switch (currentStep) {
					case 1:
						ShowTip ("10_after_apply_components");
					break;
					case 4:
						ShowTip ("10_flask_3_done");
					break;
					default:
						ShowTip ("10_flask_1_2_done");
					break;
				}
				if (onFinish != null) {
					onFinish ();
				}
			});
		} else {
			if (onFinish != null) {
				onFinish ();
			}
		}
	}

	/// <summary>
	/// Отображает текущую страницу с рецептом на основании хода выполнения квеста
	/// </summary>
	private void ShowCurrentBookPage() {
		// Past the last page-turn animation, the last one is shown rewound and saved checks are
		// made visible. Otherwise the page for currentStep is shown and its unsaved checks hidden.
		// With four page-turn animations, currentStep 4 shows the final page with the fifth list's
		// saved checks.
		if (currentStep >= m_animationBookPageTurn.Count) {
			m_animationBookPageTurn [m_animationBookPageTurn.Count - 1].Rewind (true);
			m_animationBookPageTurn [m_animationBookPageTurn.Count - 1].Show ();
			for (int i = 0; i < m_layerPageCheck [currentStep].Count; i++) {
				if (GameState.Has ("10_healer_table_show_check_" + currentStep + "_" + i)) {
					m_layerPageCheck [currentStep] [i].Show ();
				}
			}
		} else {
			m_animationBookPageTurn [currentStep].Rewind (false);
			m_animationBookPageTurn [currentStep].Show ();

			for (int i = 0; i < m_layerPageCheck [currentStep].Count; i++) {
				if (!GameState.Has ("10_healer_table_show_check_" + currentStep + "_" + i)) {
					m_layerPageCheck [currentStep] [i].Hide ();
				}
			}
		}
	}

	/// <summary>
	/// Отображение галочки о правильном нажатии на зону интерактивного взаимодействия в странице рецепта
	/// </summary>
	/// <param name="checkNumber">Индекс галочки</param>
	private void ShowBookCheck(int checkNumber) {
		// Keys combine step and check, e.g. step 2 check 3 stores 10_healer_table_show_check_2_3.
		m_layerPageCheck [currentStep] [checkNumber].Show();
		GameState.Set ("10_healer_table_show_check_" + currentStep + "_" + checkNumber, true);
	}

	/// <summary>
	/// Сброс подсказок в страничке рецепта
	/// </summary>
	private void ResetBookCheck() {
		// Clears only the current page's checks, both display and saved keys.
		for (int i = 0; i < m_layerPageCheck [currentStep].Count; i++) {
			m_layerPageCheck [currentStep] [i].Hide ();
			GameState.Remove ("10_healer_table_show_check_" + currentStep + "_" + i);
		}
	}

	// Анимация научной установки

	private void OnAnimStart() {
		// Starts and finishes are not counted, so one OnAnimFinish releases input after any number
		// of starts.
		m_inputBlocker.Show();
	}

	private void OnAnimFinish() {
		m_inputBlocker.Hide();
	}

	/// <summary>
	/// Воспроизведение анимации неправильного добавления компонента в настройку или колбу
	/// </summary>
	private void PlayFlaskWrongAnim(System.Action onFinish = null) {
		PlaySound ("10/10_flask_wrong", false);

		FlaskResultAnim (false, () => {
			ShowTip("10_wrong_use_" + Randomizer.Int(1, 4));
			// The page is reset before input is released, and onFinish runs after the reset with
			// currentStep unchanged.
			ResetCurrentStep();

			OnAnimFinish ();

			if (onFinish != null) {
				onFinish ();
			}
		});
	}

	/// <summary>
	/// Воспроизведение анимации правильного добавления компонента в настройку или колбу
	/// </summary>
	/// <param name="onFinish">Колбек завершения анимации</param>
	//! onFinish аргумент может быть null, метод может вызвать анимацию без коллбека
	private void PlayFlaskRightAnim(System.Action onFinish) {
		PlaySound ("10/10_flask_right", false);

		FlaskResultAnim (true, () => {
			ShowTip ("10_right_use_" + Randomizer.Int(1, 3));

			// With a callback, the caller's chain must call OnAnimFinish itself, as the chili
			// pepper chains do; without one, input is released here.
			if (onFinish != null) {
				onFinish ();
			} else {
				OnAnimFinish ();
			}
		});
	}

	/// <summary>
	/// Результат комбинирования компонентов
	/// </summary>
	/// <param name="right">Результат (верно/неверно)</param>
	/// <param name="onFinish">Колбек завершения анимации</param>
	private void FlaskResultAnim(bool right, System.Action onFinish) {
		CompositionSequence anim = null;
		if (right) {
			// Flask indexes past the flask lists fall back to the pot: with three flask entries,
			// currentFlask 3 on the tap page plays the pot result.
			anim = currentFlask < m_animationFlaskRight.Count ? m_animationFlaskRight [currentFlask] : m_animationPotRight;
		} else {
			anim = currentFlask < m_animationFlaskWrong.Count ? m_animationFlaskWrong [currentFlask] : m_animationPotWrong;
		}

		// Opacity is reset because the previous run of the same animation ended with
		// FadeOutAndHide.
		anim.opacity = 1;
		anim.ShowAndPlay ();
		anim.onFinish = (a) => {
			anim.FadeOutAndHide ();

			if (onFinish != null) {
				onFinish ();
			}
		};
	} /// <summary>
	/// Анимация крышки флакона
	/// </summary>
	/// <param name="flaskNumber">Индекс флакона</param>
	/// <param name="isOpen">Флакон открыт или закрыт</param>
	/// <param name="onFinish">Колбек завершения анимации</param>
	//! onFinish аргумент может быть null, метод может вызвать анимацию без коллбека 
	private void PlayFlaskCapAnim(int flaskNumber, bool isOpen, Action onFinish) {
		// Opening and closing have separate keys per flask, so each direction animates at most
		// once per save. Assigning onFinish replaces any earlier finish handler of that animation.
		var prefix = isOpen ? "10_flask_cap_open_" : "10_flask_cap_close_";
		if (!GameState.Has (prefix + flaskNumber)) {
			GameState.Set (prefix + flaskNumber, true);
			PlaySound ("10/10_cap_open", false);
			if (isOpen) {
				m_animationFlaskCapOpen [flaskNumber].Play ();
			} else {
				m_animationFlaskCapOpen [flaskNumber].PlayBackwards ();
			}
			m_animationFlaskCapOpen [flaskNumber].onFinish = (a) => {
				if (onFinish != null) {
					onFinish ();
				}
			};
		} else {
			// Already done: the cap animation is rewound with isOpen passed through, and the chain
			// continues at once.
			m_animationFlaskCapOpen [flaskNumber].Rewind (isOpen);
			if (onFinish != null) {
				onFinish ();
			}
		}
	}

	/// <summary>
	/// Анимация закипания жидкости
	/// </summary>
	/// <param name="flaskNumber">Индекс флакона</param>
	private void PlayFlaskBoilingStartAnim(int flaskNumber) {
		// Plays boiling once and rewinds it on finish; it runs for new liquid and each time the
		// fire is fed on page 3.
		m_animationFlaskBoilingStart [flaskNumber].Play ();
		m_animationFlaskBoilingStart [flaskNumber].onFinish = (a) => {
			m_animationFlaskBoilingStart [flaskNumber].Rewind (false);
		};
	}

	/// <summary>
	/// Анимация бурления жидкости во флаконе
	/// </summary>
	/// <param name="flaskNumber">Индекс флакона</param>
	/// <param name="onFinish">Колбек завершения анимации</param>
	//! onFinish аргумент может быть null, метод может вызвать анимацию без коллбека 
	private void PlayFlaskLiquidStart(int flaskNumber, System.Action onFinish) {
		// Liquid fill plays once per flask per save, with boiling started alongside; later calls
		// only show the idle liquid.
		if (!GameState.Has ("10_flask_liquid_show_" + flaskNumber)) {
			GameState.Set ("10_flask_liquid_show_" + flaskNumber, true);
			PlayFlaskBoilingStartAnim (flaskNumber);

			PlaySound ("10/10_liquid", false);

			m_animationFlaskLiquidStart [flaskNumber].ShowAndPlay ();
			m_animationFlaskLiquidStart [flaskNumber].onFinish = (a) => {
				m_animationFlaskLiquidStart [flaskNumber].Hide ();
				m_animationFlaskLiquidIdle [flaskNumber].Show ();

				if (onFinish != null) {
					onFinish ();
				}
			};
		} else {
			m_animationFlaskLiquidIdle [flaskNumber].Show ();

			if (onFinish != null) {
				onFinish ();
			}
		}
	}
		
	private void IfFlaskTapsDone() {
		// Acts only when currentTap has reached the last tap index, e.g. 2 with three tap
		// animations.
		if (currentTap == m_animationTapOpen.Count - 1) { //! последний
			ChangeZones (m_zoneClickBottle [4], m_zoneUse5Bottle4);
			ShowBookCheck (0);

			if (!GameState.Has ("10_show_right_use_tap_tip")) {
				GameState.Set ("10_show_right_use_tap_tip", true);
				ShowTip ("10_right_use_" + Randomizer.Int (1, 3));
			}
		}
	}

	/// <summary>
	/// Анимация открытия крана
	/// </summary>
	/// <param name="tapNumber">Индекс крана</param>
	private void PlayTapOpenAnim(int tapNumber) {
		// First opening of a tap blocks input, plays the tap and its flask liquid once, then
		// raises the pot one boiling level. Levels follow currentTap, so taps opened in any order
		// fill levels 0, 1 and 2 in turn.
		if (!GameState.Has ("10_flask_tap_open_" + tapNumber)) {
			GameState.Set ("10_flask_tap_open_" + tapNumber, true);
			OnAnimStart ();

			PlaySound ("10/10_tap_open", false);

			m_animationTapOpen [tapNumber].Play ();
			m_animationTapOpen [tapNumber].onFinish = (a) => {
				m_animationTapOpen [tapNumber].Rewind (false);
			};

			PlaySound ("10/10_liquid", false);

			m_animationFlaskLiquidIdle [tapNumber].Play ();
			m_animationFlaskLiquidIdle [tapNumber].onFinish = (a) => {
				m_animationFlaskLiquidIdle [tapNumber].Rewind (false);
			};

			currentTap++;

			// The previous level's idle loop stops before the next level starts.
			if (currentTap > 0) {
				m_animationPotBoilingIdle [currentTap - 1].StopAndHide ();
			}
			m_animationPotBoilingStart [currentTap].ShowAndPlay ();
			m_animationPotBoilingStart [currentTap].onFinish = (a) => {
				m_animationPotBoilingStart [currentTap].Hide ();
				m_animationPotBoilingIdle [currentTap].ShowAndPlay ();

				OnAnimFinish ();
			};
		} else {
			// Restoring an opened tap shows the idle loop for the saved tap count instead.
			if (currentTap > 0) {
				m_animationPotBoilingIdle [currentTap - 1].StopAndHide ();
			}
			m_animationPotBoilingIdle [currentTap].ShowAndPlay ();
		}
	}

	/// <summary>
	/// Правильное добавление компонента из бутылки в настройку
	/// </summary>
	/// <param name="bottleNumber">Индекс бутылки</param>
	/// <param name="onFinish">Колбек завершения анимации</param>
	//! onFinish аргумент может быть null, метод может вызвать анимацию без коллбека 
	private void PlayBottleRightAnim(int bottleNumber, System.Action onFinish) {
		BottleAnim (bottleNumber, () => {
			PlayFlaskRightAnim (onFinish);
		});
	}

	/// <summary>
	/// Неправильное добавление компонента из бутылки в настройку
	/// </summary>
	/// <param name="bottleNumber">Индекс бутылки</param>
	private void PlayBottleWrongAnim(int bottleNumber) {
		BottleAnim (bottleNumber, () => {
			PlayFlaskWrongAnim ();
		});
	}

	/// <summary>
	/// Анимация бутылки при добавлении компонента
	/// </summary>
	/// <param name="bottleNumber">Индекс бутылки</param>
	/// <param name="onFinish">Колбек завершения анимации</param>
	//! onFinish аргумент может быть null, метод может вызвать анимацию без коллбека 
	private void BottleAnim(int bottleNumber, System.Action onFinish) {
		// The real sprite is hidden and a clone flies, since PlayFlyAnim destroys what it flies;
		// the sprite reappears when pouring ends.
		m_layerBottle [bottleNumber].Hide ();
		PlayFlyAnim (m_layerBottle [bottleNumber].Clone (), () => {
			PlaySound ("10/10_use_bottle", false);

			// The pour position follows the current flask, shifted by BOTTLE_OFFSET.
			m_animationBottlePouring [bottleNumber].transform.localPosition = m_flaskPos [currentFlask] + BOTTLE_OFFSET;
			m_animationBottlePouring [bottleNumber].ShowAndPlay ();
			m_animationBottlePouring [bottleNumber].onFinish = (a) => {
				m_animationBottlePouring [bottleNumber].Hide ();
				m_layerBottle [bottleNumber].Show ();

				if (onFinish != null) {
					onFinish ();
				}
			};
		});
	}

	/// <summary>
	/// Правильное добавление комонента в огонь
	/// </summary>
	/// <param name="onFinish">Колбек завершения анимации</param>
	//! onFinish аргумент может быть null, метод может вызвать анимацию без коллбека 
	private void PlayLizardEatRightAnim(System.Action onFinish) {
		LizardEatAnim (() => {
			PlayFlaskRightAnim (onFinish);
		});
	}

	/// <summary>
	/// Неправильное добавление комонента в огонь
	/// </summary>
	private void PlayLizardEatWrongAnim() {
		LizardEatAnim (() => {
			PlayFlaskWrongAnim (() => {
				// After the wrong result and the page reset, the current flask's boiling plays
				// again.
				PlayFlaskBoilingStartAnim (currentFlask);
			});
		});
	}

	/// <summary>
	/// Анимация огня при добавлении компонента
	/// </summary>
	/// <param name="onFinish">Колбек завершения анимации</param>
	//! onFinish аргумент может быть null, метод может вызвать анимацию без коллбека 
	private void LizardEatAnim(System.Action onFinish) {
		OnAnimStart ();

		PlaySound ("10/10_use_chili_pepper", false);

		m_animationLizardIdle.StopAndHide ();
		m_animationLizardEat.ShowAndPlay ();
		m_animationLizardEat.onFinish = (a) => {
			m_animationLizardEat.Hide ();
			m_animationLizardIdle.ShowAndPlay ();
		};
		// onFinish follows a fixed 3.66 s timer, not the eat animation; that animation returns the
		// lizard to idle on its own.
		AddTimer (3.66f, (t) => {
			if (onFinish != null) {
				onFinish ();
			}
		});
	}


	/// <summary>
	/// Перемещение огня к необходимому флакону
	/// </summary>
	/// <param name="time">Время, за которое огонь перемещается</param>
	/// <param name="offsetY">Смещение по оси y</param>
	private void MoveCageLizard(float time, float offsetY) {
		// The fire and its chili click zone move together by offsetY so the zone stays over the
		// fire; time comes from the cap animation running beside it.
		var newPos = m_animationCageLizard.transform.localPosition + new Vector3 (0, offsetY, 0);
		m_animationCageLizard.RunAction(Actions.LocalMoveTo.Create(time, newPos));

		newPos = m_zoneClickChiliPepper.transform.localPosition + new Vector3 (0, offsetY, 0);
		m_zoneClickChiliPepper.RunAction(Actions.LocalMoveTo.Create(time, newPos));
	}

	/// <summary>
	/// Дефолтная анимация доставки компонента к текущему флакону при правильном добавлении
	/// </summary>
	/// <param name="obj">GameElement, который перемещается в нужную точку</param>
	/// <param name="onFinish">Колбек завершения анимации</param>
	//! onFinish аргумент может быть null, метод может вызвать анимацию без коллбека 
	private void PlayDefaultRightAnim(GameElement obj, System.Action onFinish) {
		PlayFlyAnim (obj, () => {
			PlayFlaskRightAnim (onFinish); 
		});
	}

	/// <summary>
	/// Дефолтная анимация доставки компонента к текущему флакону при неправильном добавлении
	/// </summary>
	/// <param name="obj">GameElement, который перемещается в нужную точку</param>
	private void PlayDefaultWrongAnim(GameElement obj) {
		PlayFlyAnim (obj, () => {
			PlayFlaskWrongAnim ();
		});
	}

	/// <summary>
	/// Дефолтная анимация перемещения компонента
	/// </summary>
	/// <param name="obj">GameElement, который перемещается в нужную точку</param>
	/// <param name="onFinish">Колбек завершения анимации</param>
	private void PlayFlyAnim(GameElement obj, Action onFinish) {							
		// Targets the current flask, pulled to z -500.
		Vector3 targetPos = m_flaskPos [currentFlask];
		targetPos.z = -500;
			
		PlayFlyAnim (obj, FLY_TIME, targetPos, onFinish);
	}

	/// <summary>
	/// Дефолтная анимация перемещения компонента с параметрами
	/// </summary>
	/// <param name="obj">GameElement, который перемещается в нужную точку</param>
	/// <param name="time">Время анимации полета</param> 
	/// <param name="targetPos">Точка, в которую долетает компонент</param>
	/// <param name="onFinish">Колбек завершения анимации</param>
	private void PlayFlyAnim(GameElement obj, float time, Vector3 targetPos, Action onFinish)  {
		OnAnimStart();

		obj.Detach ();

		float targetZ = targetPos.z;
		obj.z = targetZ;

		Transform tr = obj.transform;
		// Bezier control points at x 1920 and x 0 on y 0, swapped so the first one lies on the
		// side the object starts from: an object at x 300, left of UI.middle.x, bends toward x 0
		// first, then x 1920.
		Vector3 p1 = new Vector3 (1920f,  0f, targetZ);
		Vector3 p2 = new Vector3 (0,      0f, targetZ);

		if (obj.x < UI.middle.x)  {
			var temp = p1;
			p1 = p2;
			p2 = temp;
		}

		// Пуск!
		obj.RunAction(Actions.BezierTo.Create(time, targetPos, p1, p2));
		// The object shrinks to a fifth of its scale during the flight.
		obj.RunAction(Actions.ScaleTo.Create(time, new Vector3(0.2f,0.2f,1)));

		// onFinish runs when the flight time ends, before the flown object is destroyed.
		obj.AddTimer (time, (timer) => {
			if (onFinish != null) {
				onFinish ();
			}

			Destroy (obj.gameObject);
		});

		// A trail particle rides as a child of the object and destroys itself after the same time.
		GameObject trail = (GameObject)Instantiate(Resources.Load("particles/ho_trail"),tr.position, Quaternion.identity);
		trail.transform.parent = tr;
		trail.transform.localPosition = new Vector3 (0, 0, 1);
		trail.transform.localScale = new Vector3(1, 1, 1);
		trail.AddComponent<Timer>().Init(time, (t) => Destroy (t.gameObject), false);
	}
}
