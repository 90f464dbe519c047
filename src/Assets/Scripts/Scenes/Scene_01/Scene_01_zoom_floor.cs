/*
 * Runs the floor close-up as a chain of tasks. Applying the spoon opens the floor and reveals the
 * fork zone, and taking the fork reveals the paper zone. Taking the paper shows a postcard, sends
 * the paper to diary page_2 and reveals the puzzle piece zone. Taking the piece disables the zoom.
 * Each callback writes a GameState flag only when task.complete is false; otherwise it jumps
 * straight to the end state. AddTutorial registers tutorial steps 3, 5 and 7, and later hooks move
 * the tutorial back to steps 5 or 7 as the player progresses.
 */
using System;
using UnityEngine;

public class Scene_01_zoom_floor : ZoomSceneQuadrateBig
{
	[SerializeField]
	ActiveZone m_zoneApplySpoon;

	[SerializeField]
	ActiveZone m_zoneTakeFork;

	[SerializeField]
	ActiveZone m_zoneTakePaper;

	[SerializeField]
	ActiveZone m_zoneTakePuzzlePart;

	[SerializeField]
	Sprite m_layerFork;

	[SerializeField]
	Sprite m_layerPuzzlePart;

	[SerializeField]
	GameContainer m_layerPaper;

	[SerializeField]
	Sprite m_layerPaperBig;

	[SerializeField]
	CompositionSequence m_animationApplySpoon;

	[SerializeField]
	CompositionSequence m_animationScolopendra;

	/// <summary>
	/// Assigned only inside AddTutorial, after its early-return check, so it stays null when that
	/// method returns early.
	/// </summary>
	Tutorial tutorial;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplySpoon, new string[] { "01_no_spoon" });

		// Each of these zones is shown only by the previous task's callback, which forces the
		// order spoon, fork, paper, puzzle piece.
		m_zoneTakeFork.Hide();
		m_zoneTakePaper.Hide();
		m_zoneTakePuzzlePart.Hide();

		m_layerPaperBig.Hide();

		m_animationApplySpoon.Stop();
		m_animationScolopendra.Stop();
	}

	public override void Start()
	{
		base.Start();
		// Runs before the tasks are added, so the tutorial click handler on m_zoneApplySpoon is
		// attached before the spoon task.
		AddTutorial();

		AddApplyToolTask("01_spoon", m_zoneApplySpoon, (task) => {
			m_zoneApplySpoon.Hide();
			m_zoneTakeFork.Show();

			if (!task.complete)
			{
				GameState.Set("01_open_floor", true);
				
				PlaySound("01/01_apply_spoon");
				m_animationApplySpoon.Play();

				// Blocks input for the 2.5 seconds until the centipede animation starts, so
				// nothing else can be clicked while the floor opens.
				m_inputBlocker.Show();

				AddTimer(2.5f, t => {
					m_animationScolopendra.Play();
					// The handler is assigned right after Play and hides the centipede once it
					// finishes.
					m_animationScolopendra.onFinish = (a) => { m_animationScolopendra.Hide(); };
					m_inputBlocker.Hide();
				});
			}
			else
			{
				// Restores the opened floor with no sound: the spoon animation is rewound both
				// ways instead of played, and the centipede is hidden.
				m_animationApplySpoon.Rewind(false);
				m_animationApplySpoon.Rewind(true);
				m_animationScolopendra.Hide();
				m_zoneTakeFork.Show();
			}
		});


		AddFindToolTask("01_fork", m_layerFork.gameObject, m_zoneTakeFork, (task) => {
			m_zoneTakePaper.Show();

			if (!task.complete)
				GameState.Set("01_take_fork", true);
		});

		AddTriggerTask(m_zoneTakePaper, (task) => {
			m_zoneTakePaper.Hide();

			if (!task.complete)
			{
				GameState.Set("01_take_paper", true);
				ShowTip("01_snake_paper");
				CheckTutorialDiaryStep();

				// The postcard callback flies the small paper layer to page_2, moves the tutorial
				// back to step 7 and only then reveals the puzzle piece zone.
				ShowPostCard(m_layerPaperBig, () =>
				{
				FlyToDiary(m_layerPaper, "page_2");

				ShowTutorialDiaryStep();

					m_zoneTakePuzzlePart.Show();
				});                
			}
			else
			{
				// Restoring skips the fly animation: the paper layer is destroyed, its field is
				// nulled and the page is added to the journal directly.
				Destroy(m_layerPaper.gameObject);
				m_layerPaper = null;

				Profiles.current.journal.AddPage("page_2");
				m_zoneTakePuzzlePart.Show();
			}

		}, Cursor.Type.HandAnimated);

		// Both branches end in Disable(), so this zoom is disabled once piece #1 is taken, on
		// first play or on restore.
		AddFindToolTask("01_triangular_puzzle#1", m_layerPuzzlePart.gameObject, m_zoneTakePuzzlePart, task =>
		{
			if (!task.complete)
			{
				GameState.Set("01_take_puzzle_part", true);
				Disable();
			}
			else
			{
				Disable();
			}
		});
	}

	void AddTutorial()
	{
		// No steps are built while game info is being collected or after the tutorial is done.
		if (GlobalHint.NeedCollectGameInfo || Tutorial.isComplete)
			return;

		tutorial = Tutorial.instance;

		var step3 = new TutorialStep()
		{
			number = 3,
			actionText = "01_apply_spoon_click",
			text = "01_apply_spoon",
			position = new Vector2(390, 520) + App.ScreenOffset,
			screen = this,
			arrowsPos = new System.Collections.Generic.List<Vector2>() { new Vector2(960, 540) + App.ScreenOffset },
			availableObjects = new System.Collections.Generic.HashSet<TutorialStep.TutorialActionObject>() {
				new TutorialStep.TutorialActionObject()
				{
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.Hide,
					stepAction = TutorialStep.StepAction.AcivateAllResponders,
					element = m_zoneApplySpoon
				}
			}
		};

		// The step only advances when the active inventory tool is named "01_spoon"; clicking with
		// no tool or any other tool leaves step 3 running.
		m_zoneApplySpoon.onMouseClick += (m) => {
			if (GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "01_spoon")
				step3.OnElementAction(m_zoneApplySpoon);
		};

		// The inventory stays locked for the whole of step 3; the finish handler unlocks it again
		// and closes the panel.
		step3.onStart += (TutorialStep step) => {
			GenericPanel<InventoryPanel>.instance.LockInventory();
		};

		step3.onFinish += (a) => {
			GenericPanel<InventoryPanel>.instance.UnlockInventory();

			InventoryPanel.DoClose();
		};

		//inventory
		InventorySlot spoonSlot = null;
		// Every slot is checked, so if several hold "01_spoon" the last one wins; with none, step
		// 3 keeps only its screen arrow.
		foreach (InventorySlot slot in GenericPanel<InventoryPanel>.instance.slots)
		{
			if (slot.tool != null && slot.tool.name == "01_spoon")
				spoonSlot = slot;
		}

		if (spoonSlot != null)
		{
			step3.arrowsPos.Add(spoonSlot.transform.localPosition);
			// Registering the slot as a responder keeps the spoon clickable while the tutorial
			// limits input.
			tutorial.availablesResponders.Add(spoonSlot);
		}

		//inventory lock
		var step5 = new TutorialStep()
		{
			number = 5,
			actionText = "01_inventory_lock_click",
			text = "01_inventory_lock",
			position = new Vector2(1155, 715) - App.ScreenOffset,
			screen = this,
			arrowsPos = new System.Collections.Generic.List<Vector2>() { new Vector2(GenericPanel<InventoryPanel>.instance.btnInventoryLocked.transform.position.x, GenericPanel<InventoryPanel>.instance.btnInventoryLocked.transform.position.y) },
			availableObjects = new System.Collections.Generic.HashSet<TutorialStep.TutorialActionObject>() {
				new TutorialStep.TutorialActionObject()
				{
					alredyUsed =  false,
					displayAction =  TutorialStep.DisplayAction.Hide,
					stepAction =  TutorialStep.StepAction.AcivateAllResponders ,
					element =  GenericPanel<InventoryPanel>.instance.btnInventoryUnlocked
				}
			}
		};

		// The click handler below sets tutorial_inventory_done while the tutorial is incomplete.
		// That flag stops the step-11 check at the end of this method from reverting to step 5.
		step5.onStart += (TutorialStep step) => {
			GenericPanel<InventoryPanel>.instance.UnlockInventory();
		};

		GenericPanel<InventoryPanel>.instance.btnInventoryUnlocked.onMouseClick += (m) => {
			step5.OnElementAction(GenericPanel<InventoryPanel>.instance.btnInventoryUnlocked);

			if (!Tutorial.isComplete)
				GameState.Set("tutorial_inventory_done", true);
		};

		//diary
		var diaryBtn = IngamePanel.instance.btnDiaryRecord;

		// When step 7 is current but the record button is hidden, the arrow and click hook move to
		// the plain diary button.
		if ((Tutorial.currentStep == 7 && !diaryBtn.visible))
			diaryBtn = IngamePanel.instance.btnDiary;

		var step7 = new TutorialStep()
		{
			number = 7,
			actionText = "01_open_diary_click",
			text = "01_open_diary",
			position = new Vector2(670, 695) + App.ScreenOffset,
			screen = this,
			arrowsPos = new System.Collections.Generic.List<Vector2>() { new Vector2(diaryBtn.transform.position.x, diaryBtn.transform.position.y) },
			availableObjects = new System.Collections.Generic.HashSet<TutorialStep.TutorialActionObject>() {
				new TutorialStep.TutorialActionObject()
				{
					alredyUsed =  false,
					displayAction =  TutorialStep.DisplayAction.Hide,
					stepAction =  TutorialStep.StepAction.AcivateAllResponders ,
					element =  diaryBtn
				}
			}
		};

		diaryBtn.onMouseClick += step7.OnElementAction;

		tutorial.RegisterTutorialStep(step3);
		tutorial.RegisterTutorialStep(step5);
		tutorial.RegisterTutorialStep(step7);

		tutorial.Start(this, false);


		// Re-entering at step 11 with the fork taken but the inventory step never done sends the
		// tutorial back to step 5.
		if (Tutorial.currentStep == 11)
		{
			if (GameState.Has("01_take_fork") && !GameState.Has("tutorial_inventory_done"))
				tutorial.RevertStep(5);
		}
	}

	void CheckTutorialDiaryStep()
	{
		if (!Tutorial.isComplete)
		{
			// Makes the big paper layer the target responder before the postcard is shown, while
			// the tutorial is incomplete.
			App.SetTargetResponder(m_layerPaperBig);
		}
	}

	void ShowTutorialDiaryStep()
	{
		if (!Tutorial.isComplete)
			tutorial.RevertStep(7);
	}

	public override void OnBecameTop()
	{
		base.OnBecameTop();

		if (!Tutorial.isComplete)
		{
			if (GameState.Has("01_take_fork"))
			{
				// Coming back to the top with the fork taken at step 4 or 11 also sends the
				// tutorial back to the inventory step 5.
				if (Tutorial.currentStep == 4 || Tutorial.currentStep == 11)
					tutorial.RevertStep(5);
			}
		}
	}
}
