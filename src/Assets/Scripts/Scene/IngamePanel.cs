/*
 * Runs the in-game HUD: the hint button and its cooldown fill, the tip banner, the diary buttons,
 * the return button, the transition zone, and hiding or showing the side panels. Awake sets the
 * singleton, wires the button and zone callbacks and notification observers, and restores the hint
 * cooldown from GameState. DoUpdate counts the cooldown down and saves it each tick. ActivateHint
 * resets the cooldown once a hint is shown. ShowTip slides the tip banner and some buttons up and
 * starts a hide timer, and the HideTip overloads undo that. Hide and HideDynamically record which
 * other panels were open in static flags, and Show and ShowDynamically reopen only those, so each
 * Show depends on an earlier Hide.
 */
using UnityEngine;
using System.Collections.Generic;

public class IngamePanel : MouseResponder
{
	/// <summary>
	/// Seconds the hint circle stays fully visible before ActivateHint's delayed
	/// HideHintDynamically starts fading it.
	/// </summary>
	const float c_hintVisibilityTime = 2.2f;
	/// <summary>
	/// Full cooldown in seconds and the denominator of the fill-frame formula. With 11 frames and
	/// 15 s left, the frame is floor(10 * 15 / 30) = 5.
	/// </summary>
	const float c_hintCooldownTime = 30f;
	/// <summary>
	/// GameState key holding the remaining cooldown. UpdateHintFill writes it on every call and
	/// Awake reads it back, so the countdown carries over when the panel is created again.
	/// </summary>
	public const string c_hintCooldownState = "hint_cooldown";

	[SerializeField]
	private CompositionSequence m_diaryRecord;
	[SerializeField]
	private CompositionSequence m_diaryRecordIdle;
	[SerializeField]
	private Button m_buttonDiary;
	[SerializeField]
	private Button m_buttonDiaryRecord;

	[SerializeField]
	private Button m_hintButton;
	[SerializeField]
	private Sprite m_hintFill;
	[SerializeField]
	private CompositionSequence m_hintReady;
	
	/// <summary>
	/// Last value assigned through hintTarget. Because it starts at zero, setting zero first does
	/// not move the circle.
	/// </summary>
	Vector2 m_hintTarget = Vector2.zero;

	[SerializeField]
	private Sprite m_hintCircle;

	[SerializeField]
	private Button m_buttonStrategyGuide;
	[SerializeField]
	private Sprite m_buttonStrategyGuideShadow;

	[SerializeField]
	private Button m_menuButton;

	[SerializeField]
	private Button m_returnButton;
	[SerializeField]
	private Sprite m_returnButtonShadow;
	
	[SerializeField]
	private ActiveZone m_zoneTransition;
	[SerializeField]
	private CompositionSequence m_animationTransition;
	[SerializeField]
	private Sprite m_layerTransitionLight;

	/// <summary>
	/// Assigned in Awake. Most static members check it and do nothing while it is null.
	/// </summary>
	static private IngamePanel s_instance;
	public static bool visible {get {return s_instance?s_instance.m_visible:false;}}
	private bool m_visible;

	[SerializeField]
	private GameObject m_panelLeft;
	[SerializeField]
	private GameObject m_panelRight;

	[SerializeField]
	private ColorPlane m_topFade;
	[SerializeField]
	private ColorPlane m_bottomFade;
	
	[SerializeField]
	private Sprite m_tipBg;
	private const float c_tipShownTime = 6f;
	/// <summary>
	/// Upward shift applied to the tip background and to the buttons moved by MoveButtons while a
	/// tip is shown.
	/// </summary>
	private static Vector3 TIP_OFFSET = new Vector3(0, 100, 0);
	/// <summary>
	/// These start positions are captured at the end of Awake. Sliding back after a tip targets
	/// them, so they must be read before any tip moves the objects.
	/// </summary>
	private static Vector3 s_tipBgStartPos = Vector3.zero;
	private static Vector3 s_btnReturnStartPos = Vector3.zero;
	private static Vector3 s_btnSGStartPos = Vector3.zero;
	
	[SerializeField]
	private TextMesh m_tipText;

	public Sprite hintCircle { get { return m_hintCircle; } }
	
	public static IngamePanel instance { get {return s_instance;}}
	
	/// <summary>
	/// Written by Hide and HideDynamically and read by Show and ShowDynamically, so only the panels
	/// that were open are shown again.
	/// </summary>
	public static bool s_inventoryWasVisible = false;
	public static bool s_hoPanelWasVisible = false;
    public static bool s_symbolHOPanelWasVisible = false;
	public static bool s_mgPanelWasVisible = false;

	public Button btnMenu { get { return m_menuButton; } }
	public Button btnHint { get { return m_hintButton; } }
	public Button btnDiary { get { return m_buttonDiary; } }
	public Button btnDiaryRecord { get { return m_buttonDiaryRecord; } }
	public Button btnReturn { get { return m_returnButton; } }

#region hint_cooldown
	/// <summary>
	/// Remaining cooldown in seconds, where 0 means a hint is available. ActivateHint sets it to
	/// 30, a transition hint lowers it to 3, and the cheat key sets it to 0.
	/// </summary>
	private float m_hintCooldown;
#endregion
	
	public ActiveZone zoneTransition { get { return m_zoneTransition; } }
	
	public event System.EventHandler<System.EventArgs> showHint;

	/// <summary>
	/// Non-null exactly while a tip is on screen. ShowTip checks it to decide between sliding the
	/// tip in and only extending its time.
	/// </summary>
	private Timer m_hideTipTimer;

	void Awake()
	{
		// Set first so that static helpers called later in Awake, such as ShowTip from the
		// disabled-click handler, find an instance.
		s_instance = this;
		m_visible = true;

		transform.position = new Vector3(0, 0, -5000);
		
		// The side panels start at the UI edges. Hide moves them 450 units further out, and Show
		// puts them back here.
		m_panelLeft.transform.localPosition = new Vector3(UI.leftSide, 0f, 0f);
		m_panelRight.transform.localPosition = new Vector3(UI.rightSide, 0f, 0f);
		
		// A click on the hint button while it is disabled, for example during cooldown, gives a
		// sound and a tip instead of a hint.
		m_hintButton.onDisabledClick += (MouseResponder a) => {
			AudioSystem.PlaySound("common/no_hint");
			ShowTip(Localization.GetString("hint_being_cooldowned", "tips"));
		}; 
		
		// These assignments use '=' and so replace any earlier handler. The hint, diary and menu
		// buttons below use '+=' and add to existing ones.
		m_zoneTransition.onMouseEnter = OnTransitionEnter;
		m_zoneTransition.onMouseLeave = OnTransitionLeave;
		m_zoneTransition.onMouseClick = OnTransitionZoneClick;

		m_hintButton.onMouseClick += OnHintButton;

		m_buttonDiary.onMouseClick += OnDiaryClick;
		m_buttonDiaryRecord.onMouseClick += OnDiaryRecordClick;

		m_menuButton.onMouseClick += OnMenuButton;

		m_buttonStrategyGuide.onMouseClick = OnStrategyGuideButton;

		m_returnButton.Hide();
		m_returnButtonShadow.Hide();

		if (!App.COLLECTORS_EDITION)
		{
			m_buttonStrategyGuide.Hide();
			m_buttonStrategyGuideShadow.Hide();
		}

		// Hint
		m_hintCircle.FixedRenderQueue = 25000;
		m_hintCircle.Hide();
		// SetIfNot keeps a saved value, so only a new game state starts at 0. UpdateHintFill(0)
		// then applies the button state and fill frame without letting time pass. With 12 s saved,
		// the button stays disabled and the fill shows 18 of 30 seconds done.
		GameState.SetIfNot(c_hintCooldownState, 0f);
		m_hintCooldown = (float)GameState.Get(c_hintCooldownState);
		m_hintFill.Hide();
		UpdateHintFill(0f);
		m_hintReady.StopAndHide();

		m_tipBg.onMouseClick += HideTip;
		m_tipBg.onRightMouseClick += HideTip;
		
		// A JournalAddPage notification starts the diary animation through OnDiaryRecord.
		NotificationCenter.AddObserver("JournalAddPage", OnDiaryRecord);
		NotificationCenter.AddObserver("ScreenStarted", ScreenStarted);
		
		m_diaryRecord.StopAndHide();
		ValidateStartState();

		// Captured after the buttons are hidden and before any tip can move them. MoveButtons and
		// HideTip use these as the rest positions.
		s_tipBgStartPos = m_tipBg.transform.localPosition;
		s_btnReturnStartPos = m_returnButton.transform.localPosition;
		s_btnSGStartPos = m_buttonStrategyGuide.transform.localPosition;
	}

	private void ScreenStarted(Notification notify)
	{
		Screen screen = notify.sender as Screen;
		if (screen != null)
		{
		}
	}

	void Start()
    {
	}

	/// <summary>
	/// Matches the diary button pair to the "diary_new_chapter" flag: when the flag is set, the
	/// record button and its idle animation replace the plain diary button. It also has the
	/// inventory recheck its lock and sets the transition zone for the current difficulty.
	/// </summary>
	public void ValidateStartState()
	{
		if ((bool)GameState.Get("diary_new_chapter", false))
		{
			m_buttonDiary.Hide();
			m_buttonDiaryRecord.Show();
			m_diaryRecordIdle.ShowAndPlay();
		}
		else
		{
			m_buttonDiary.Show();
			m_buttonDiaryRecord.Hide();
			m_diaryRecordIdle.StopAndHide();
		}

		if (GenericPanel<InventoryPanel>.instance != null)
			GenericPanel<InventoryPanel>.instance.ValidateLockState();

		ValidateTransitionZone();
	}

	/// <summary>
	/// The cooldown only counts down while this panel is visible and no minigame panel is shown, so
	/// a minigame pauses the hint timer.
	/// </summary>
	public override void DoUpdate(float timeDelta)
	{
		if (!GenericPanel<MinigamePanel>.visible && m_visible)
		{
			UpdateHintFill(timeDelta);
		}

		if (App.CHEATS_ENABLED)
		{
			// R or a four-finger tap, only with cheats enabled and the console closed, clears the
			// minigame skip cooldown or the hint cooldown.
			if (Input.GetKeyDown(KeyCode.R) || Input.MultiTap(4))
			{
				if (!Console.visible)
				{
					// Cheat
					if (GenericPanel<MinigamePanel>.visible)
					{
						MinigamePanel.skipCooldown = 0;
					}
					else
					{
						// Setting the cooldown straight to 0 means the next UpdateHintFill starts
						// at zero and does not blink, so the blink is triggered here directly.
						m_hintCooldown = 0f;
						BlinkHintReady();
					}
				}
			}
		}
	}

	/// <summary>
	/// The setter moves the circle only when the value changes. It does not show the circle.
	/// </summary>
	public Vector2 hintTarget
	{
		get { return m_hintTarget; }
		set
		{
			if (m_hintTarget == value)
			{
				return;
			}

			m_hintCircle.pos = value;
			m_hintTarget = value;
		}
	}
	
	protected virtual void OnShowHint(System.EventArgs e)
    {
        if (showHint != null)
            showHint(this, e);
    }
	
	private void OnHintButton(MouseResponder btn)
	{
        // When ReturnOnActiveTool returns true the click does nothing else. A hint is only looked
        // for when the top of the screen stack is a Scene.
        if (!InventoryPanel.ReturnOnActiveTool())
		{
            Screen curScreen = App.screenStack.Top();
            if (curScreen != null && curScreen is Scene)
            {
                Scene currentScene = curScreen as Scene;
                ActivateHint(currentScene);
            }
        }
	}

	/// <summary>
	/// Search direction for FindInventorySlot: true scans right first, false scans left.
	/// ShowHintedToolIfNeeded resets it to true before each search.
	/// </summary>
	private bool scrollLeftCheck = true;
	
	private void ActivateHint(Scene currentScene)
	{
		if (currentScene != null)
		{
			currentScene.ClosePostCard();
			// The global hint candidate is used when GlobalHint.Available is true, otherwise the
			// scene's local candidate. A null result leads to the tip branch below.
			Vector2? hintPos = GlobalHint.Available ? currentScene.GlobalHintCandidate() : currentScene.HintCandidate();
			if(hintPos.HasValue)
			{
				AudioSystem.PlaySound("common/hint");
				Vector2 hint = hintPos.Value;
				m_hintCircle.pos = hint;
				m_hintCircle.Show();
                m_hintCircle.PlayAnimation(ChangeType.StartToEnd);

				OnShowHint(System.EventArgs.Empty);

			    m_hintCircle.opacity = 1.0f;
			    // The button is disabled at once. UpdateHintFill keeps it disabled on each tick
			    // while the cooldown is above zero.
			    m_hintButton.Disable();
			    Invoke("HideHintDynamically", c_hintVisibilityTime);

				// This must come before ValidateHintIfNeeded, which can lower the cooldown to 3 s
				// for a transition hint.
				m_hintCooldown = c_hintCooldownTime;

				ValidateHintIfNeeded(hint);
				ShowHintedToolIfNeeded();

				// The circle is also placed in global coordinates and at the scene's z, on layer
				// 15 when the scene has its own camera and layer 0 otherwise.
				hintCircle.globalPos = hint;
				hintCircle.gameObject.layer = currentScene.camera != null ? 15 : 0;
				hintCircle.globalZ = currentScene.z;

				// Scrolled quest scenes scroll to the hint point and recheck which zones are
				// visible once the scroll finishes.
				if (currentScene is QuestScene && currentScene.scrolled)
				{
					currentScene.ScrollTo(hintPos.Value, () =>
					{
						currentScene.ValidateZoneScrolledVisible();
					});
				}
			}
			else
			{
				// With no candidate, the tip text depends on whether every zoom in the scene has
				// been visited.
				if(currentScene.isAllZoomsVisited)
				{
					ShowTip(Localization.GetString("global_hint_empty", "tips"));
				}
				else
				{
					ShowTip(Localization.GetString("not_all_zones_visited", "tips"));
				}
				AudioSystem.PlaySound("common/tip");
			}
		}
	}

	private void ValidateHintIfNeeded(Vector2 hintPos)
	{
		// The flag is cleared as soon as it is read, so it affects only one hint.
		if ((bool)GameState.Get("is_transition_hinted", false))
		{
			GameState.Set("is_transition_hinted", false);
			m_hintCooldown = 3f;
			ShowHintCursorOnPortals(hintPos);
		}
	}

	private void ShowHintCursorOnPortals(Vector2 position)
	{
		// The portal name is read and cleared in one step. An empty name skips the rest. The named
		// zone on the top screen gets a navigation cursor for 1.5 s.
		string portalName = (string)GameState.Get("is_portal_hinted", string.Empty);
		if (portalName != string.Empty)
		{
			GameState.Set("is_portal_hinted", string.Empty);
			ActiveZone az = App.screenStack.Top().GetObject<ActiveZone>(portalName);
			TouchScreenHint.ShowNavigationCursor(az, 1.5f);
			Transform curTransform = az.transform.FindChild("cursorHint");
			// Sets only the world z of the cursorHint child to 0 and keeps its x and y.
			// ActivateTransition does the same.
			if (curTransform != null)
				curTransform.position = new Vector3(curTransform.position.x, curTransform.position.y, 0);
		}
	}

	private void ShowHintedToolIfNeeded()
	{
		// Read once and cleared. The scan direction is reset to right before searching.
		string toolName = (string)GameState.Get("is_applytooltask_hinted", string.Empty);
		if (toolName != string.Empty)
		{
			GameState.Set("is_applytooltask_hinted", string.Empty);
			scrollLeftCheck = true;
			FindInventorySlot(toolName);
		}
	}

	private void FindInventorySlot(string toolName)
	{
		// Searches by recursion. It looks up "tool_"+name, and if the slot is missing it
		// fast-scrolls right until FastScrollRight returns false, then switches to scrolling left
		// and searches again.
		Sprite slot = GenericPanel<InventoryPanel>.instance.GetObject<Sprite>("tool_" + toolName);
		if (slot == null)
		{
			if (scrollLeftCheck)
			{
				if (GenericPanel<InventoryPanel>.instance.FastScrollRight()) 
					FindInventorySlot(toolName);
				else
				{
					scrollLeftCheck = false;
					FindInventorySlot(toolName);
				}
			}
			else
			{
				if (GenericPanel<InventoryPanel>.instance.FastScrollLeft())
					FindInventorySlot(toolName);
				else
					Debug.Log("ERROR!");
			}
		}
		else
		{
			// A slot found at world y exactly -100 makes the code scroll toward it and search
			// again: right when its x is left of the screen centre, otherwise left. Any other y
			// counts as found.
			if (slot.transform.position.y == -100)
			{
				if (slot.transform.position.x < App.ScreenWidth/2)
					GenericPanel<InventoryPanel>.instance.FastScrollRight();
				else
					GenericPanel<InventoryPanel>.instance.FastScrollLeft();
				FindInventorySlot(toolName);
			}
			else
			{
				// The inventory is opened for the circle and closed by the circle's finish
				// callback.
				InventoryPanel.DoOpen();
				ShowHintCircleOnObject(slot.gameObject, new Vector3(0f, -10f, -100f), () =>
				{
					InventoryPanel.DoClose();
				});
			}
		}
	}

	/// <summary>
	/// Uses the target object's own layer for the circle.
	/// </summary>
	public static void ShowHintCircleOnObject(GameObject obj, Vector3 position = default(Vector3), Action onFinish = null)
	{
		ShowHintCircleOnObject(obj, obj.layer, position, onFinish);
	}

	/// <summary>
	/// Clones the panel's hint circle, attaches it to obj at the local offset and plays it once.
	/// When the animation finishes, the clone is destroyed and onFinish runs. Without an instance
	/// nothing happens and onFinish is never called.
	/// </summary>
	public static void ShowHintCircleOnObject(GameObject obj, int layer, Vector3 position, Action onFinish = null)
	{
		if (IngamePanel.instance != null)
		{
			Sprite sp = IngamePanel.instance.m_hintCircle.Clone();

			sp.transform.parent = obj.transform;
			sp.transform.localPosition = position;
			sp.gameObject.layer = layer;
			sp.visible = true;
			sp.ignoreMouse = true;
			sp.opacity = 1;
            sp.autoPlayType = ChangeType.None;

			sp.PlayAnimation(ChangeType.StartToEnd).onFinish = () =>
			{
				UnityEngine.Object.Destroy(sp.gameObject);
				if (onFinish != null) onFinish();
			};
		}
	}
    
    /// <summary>
    /// The cooldown drops at full rate for Regular, half for Expert and 0.33 for any other game
    /// type, so 30 s takes 30 s, 60 s or about 91 s. startCooldown is true whenever the cooldown
    /// was above zero on entry, so BlinkHintReady fires only on the tick it reaches zero.
    /// </summary>
    private void UpdateHintFill(float timeDelta)
	{
	    bool startCooldown = false;
		if (m_hintCooldown > 0)
		{
			if (Profiles.current.options.gameType == (int)ProfileOptions.GameType.Regular)
				m_hintCooldown -= timeDelta;
			else if (Profiles.current.options.gameType == (int)ProfileOptions.GameType.Expert)
				m_hintCooldown -= timeDelta * 0.5f;
			else
				m_hintCooldown -= timeDelta * 0.33f;
			startCooldown = true;
		}

		if (m_hintCooldown <= 0)
		{
			m_hintCooldown = 0;
			m_hintButton.Enable();
			// When ready, the fill shows its last frame. BlinkHintReady's timer hides the fill
			// afterwards.
			m_hintFill.frame = m_hintFill.framesCount - 1;
			if (startCooldown)
				BlinkHintReady();
		}
		else
		{
			m_hintButton.Disable();
			m_hintFill.Show();
			// Frame is proportional to time elapsed. With 21 frames and 7.5 s left, floor(20 *
			// 22.5 / 30) = 15.
			m_hintFill.frame = Mathf.FloorToInt((m_hintFill.framesCount - 1) * (c_hintCooldownTime - m_hintCooldown) / c_hintCooldownTime);
		}
		
		// Saved on every call, even when the value did not change.
		GameState.Set(c_hintCooldownState, m_hintCooldown);
	}
	
	/// <summary>
	/// Sets the fill directly from a progress value. With 11 frames, 0.5 gives frame 5, and the
	/// fill is hidden at 1 or more. DoUpdate overwrites the frame on each tick that runs
	/// UpdateHintFill, so this value only lasts while that is skipped.
	/// </summary>
	public static void UpdateHintFillProgress(float progress)
	{
		if (s_instance != null)
		{
			s_instance.m_hintFill.frame = Mathf.FloorToInt((s_instance.m_hintFill.framesCount - 1) * progress);
			s_instance.m_hintFill.visible = progress < 1f;
		}
	}

	public static void BlinkHintReady()
	{
		if (s_instance != null)
		{
			AudioSystem.PlaySound("common/hint_ready");
			s_instance.m_hintReady.ShowAndPlay();

			// After 1.5 s both the fill and the ready animation are hidden.
			s_instance.m_hintReady.AddTimer(1.5f, (Timer t) =>
			{
				s_instance.m_hintFill.Hide();
				s_instance.m_hintReady.StopAndHide();
			});
		}
	}

	public float hintCooldown
	{
		get { return m_hintCooldown; }
		// The setter changes only the number. The button and fill catch up on the next
		// UpdateHintFill.
		set { m_hintCooldown = value; }
	}

	public void HideHint()
	{
		m_hintCircle.Hide();

		// Refreshes the button and fill with no time passing.
		UpdateHintFill(0f);
	}
	
	public void HideHintDynamically()
	{
		m_hintCircle.FadeOut();
		// Invoke looks the method up by its name string, so renaming HideHint or
		// HideHintDynamically stops these delayed calls.
		Invoke("HideHint", 0.75f);
	}

	public void HideHintIfNeeded()
	{
		if (m_hintCircle.visible)
			HideHintDynamically();
	}
	
	private void MoveObject(GameElement obj, float time, Vector3 position)
	{
		if (obj != null)
		{
			// Pending LocalMoveTo actions are removed so a new move does not compete with an old
			// one. A time of 0 or less jumps straight to the position.
			obj.actionManager.RemoveAllActionByType<Actions.LocalMoveTo>();
			if (time > 0)
			{
				obj.RunAction(Actions.LocalMoveTo.Create(time, position));
			}
			else
			{
				obj.transform.localPosition = position;
			}
		}
	}

	/// <summary>
	/// Puts the strategy guide and return buttons at their start positions plus the offset, and
	/// moves the bottom scroll arrow too. An offset of zero puts them back.
	/// </summary>
	private void MoveButtons(float time, Vector3 offset)
	{
		MoveObject(m_buttonStrategyGuide, time, s_btnSGStartPos + offset);
		MoveObject(m_returnButton, time, s_btnReturnStartPos + offset);
		Scene.MoveArrowScroll(Scene.ZoneScrollType.Bottom, time, offset);
	}

	/// <summary>
	/// Sets the text, wraps it to the view width minus 50 and fades its alpha from 0.5 to 1 over
	/// 0.25 s. If no tip is showing, it slides everything up and starts a 6 s timer that calls
	/// HideTip(Timer). If a tip is already showing, it only resets the timer, so repeated tips
	/// extend the time without sliding again.
	/// </summary>
	public static void ShowTip(string tip)
	{
		if (s_instance != null)
		{
			s_instance.m_tipText.text = tip;
			s_instance.m_tipText.AlignWords(UI.viewSize.x - 50);
			Color orgCol = s_instance.m_tipText.renderer.material.color;
			orgCol.a = 1f;
			Color downCol = orgCol;
			downCol.a = 0.5f;
			s_instance.m_tipText.renderer.material.color = downCol;
	        s_instance.m_tipText.GetActionManager().RunAction(Actions.TintTo.Create(0.25f, orgCol));

			if (s_instance.m_hideTipTimer == null)
			{
				s_instance.MoveButtons(0.25f, TIP_OFFSET);
				s_instance.m_tipBg.RunAction(Actions.LocalMoveTo.Create(0.25f, s_tipBgStartPos + TIP_OFFSET));
				
				s_instance.m_hideTipTimer = s_instance.gameObject.AddComponent<Timer>();
				s_instance.m_hideTipTimer.Init(c_tipShownTime, HideTip, false);
			}
			else
			{
				s_instance.m_hideTipTimer.timeToFire = c_tipShownTime;
			}
		}
	}

	/// <summary>
	/// Changes the time left on the current tip. It has no effect when no tip is showing.
	/// </summary>
	public static void SetHintShownTime(float time)
	{
		if (s_instance && s_instance.m_hideTipTimer != null)
			s_instance.m_hideTipTimer.timeToFire = time;
	}

	public static void HideTip()
	{
		if (s_instance != null) 
		{
			// Takes the instant path with time 0. The timer is destroyed only if one exists.
			HideTip(s_instance.m_hideTipTimer != null, 0f);
		}
	}

	/// <summary>
	/// Shared worker for all tip hides. The timer callback passes false, so its own Timer component
	/// is not destroyed from inside its callback, while clicks pass true. The instant path sets the
	/// background to a fixed literal position instead of s_tipBgStartPos. Clearing the reference
	/// lets the next ShowTip slide in again.
	/// </summary>
	private static void HideTip(bool destroyTimer, float time = 0.25f)
	{
		s_instance.MoveButtons(time, Vector3.zero);

		if (time > 0)
		{
			s_instance.m_tipBg.RunAction(Actions.LocalMoveTo.Create(time, s_tipBgStartPos));
		}
		else
		{
			s_instance.m_tipBg.transform.localPosition = new Vector3(960f, -52, -100);
		}

		if (destroyTimer && s_instance.m_hideTipTimer != null)
		{
			GameObject.Destroy(s_instance.m_hideTipTimer);
		}

		s_instance.m_hideTipTimer = null;
	}

	private static void HideTip(MouseResponder trigger)
	{
		HideTip(true);
	}

	private static void HideTip(Timer timer)
	{
		HideTip(false);
	}
	
	/// <summary>
	/// Hides immediately. It disables the component, moves the side panels 450 units outward,
	/// records and hides the four other panels, drops any tip at once and makes the buttons ignore
	/// the mouse. Returning false when the panel is already hidden means a second call cannot
	/// overwrite the saved flags with false.
	/// </summary>
	public static bool Hide()
	{
		if (s_instance != null && s_instance.m_visible)
		{
			s_instance.enabled = false;
			s_instance.m_visible = false;
						
			s_instance.m_panelLeft.transform.GetActionManager().RemoveAllActionByType<Actions.LocalMoveTo>();
			s_instance.m_panelRight.transform.GetActionManager().RemoveAllActionByType<Actions.LocalMoveTo>();
			s_instance.m_panelLeft.transform.localPosition = new Vector3(UI.leftSide - 450f, 0f, 0f);
			s_instance.m_panelRight.transform.localPosition = new Vector3(UI.rightSide + 450f, 0f, 0f);

			s_inventoryWasVisible = GenericPanel<InventoryPanel>.visible;
			if (s_inventoryWasVisible) { GenericPanel<InventoryPanel>.Hide(); }
            s_hoPanelWasVisible = GenericPanel<HiddenObjectPanel>.visible;
            if (s_hoPanelWasVisible) { GenericPanel<HiddenObjectPanel>.Hide(); }
            s_symbolHOPanelWasVisible = GenericPanel<SymbolHOPanel>.visible;
			if (s_symbolHOPanelWasVisible) { GenericPanel<SymbolHOPanel>.Hide(); }
			s_mgPanelWasVisible = GenericPanel<MinigamePanel>.visible;
			if (s_mgPanelWasVisible) { GenericPanel<MinigamePanel>.Hide(); }

			HideTip(true, 0f);
			s_instance.m_buttonDiary.ignoreMouse = true;
			s_instance.m_buttonDiaryRecord.ignoreMouse = true;
			s_instance.m_buttonStrategyGuide.ignoreMouse = true;
			s_instance.m_menuButton.ignoreMouse = true;
						
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Reverses Hide. Each diary button gets mouse input back only if it is visible, so the hidden
	/// button of the pair stays inactive. The return button is left unchanged.
	/// </summary>
	public static bool Show()
	{
		if (s_instance != null && !s_instance.m_visible)
		{
			s_instance.enabled = true;
			s_instance.m_visible = true;

			s_instance.m_panelLeft.transform.GetActionManager().RemoveAllActionByType<Actions.LocalMoveTo>();
			s_instance.m_panelRight.transform.GetActionManager().RemoveAllActionByType<Actions.LocalMoveTo>();
			s_instance.m_panelLeft.transform.localPosition = new Vector3(UI.leftSide, 0f, 0f);
			s_instance.m_panelRight.transform.localPosition = new Vector3(UI.rightSide, 0f, 0f);

			if (s_inventoryWasVisible) { GenericPanel<InventoryPanel>.Show(); }
            if (s_hoPanelWasVisible) { GenericPanel<HiddenObjectPanel>.Show(); }
            if (s_symbolHOPanelWasVisible) { GenericPanel<SymbolHOPanel>.Show(); }
            if (s_mgPanelWasVisible) { GenericPanel<MinigamePanel>.Show(); }

			if (s_instance.m_buttonDiary.visible)
			{
				s_instance.m_buttonDiary.ignoreMouse = false;
			}
			
			if (s_instance.m_buttonDiaryRecord.visible)
			{
				s_instance.m_buttonDiaryRecord.ignoreMouse = false;
			}
			
			s_instance.m_buttonStrategyGuide.ignoreMouse = false;
			s_instance.m_menuButton.ignoreMouse = false;
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Same as Hide, but the side panels slide over 0.25 s and the top and bottom fade planes are
	/// moved out. The component itself stays enabled.
	/// </summary>
	public static bool HideDynamically()
	{
		if (s_instance != null && s_instance.m_visible)
		{
			s_instance.m_panelLeft.transform.GetActionManager().RemoveAllActionByType<Actions.LocalMoveTo>();
			s_instance.m_panelLeft.transform.GetActionManager().RunAction(Actions.LocalMoveTo.Create(0.25f, new Vector3(UI.leftSide - 450f, 0f, 0f)));
			s_instance.m_panelRight.transform.GetActionManager().RemoveAllActionByType<Actions.LocalMoveTo>();
			s_instance.m_panelRight.transform.GetActionManager().RunAction(Actions.LocalMoveTo.Create(0.25f, new Vector3(UI.rightSide + 450f, 0f, 0f)));

			s_inventoryWasVisible = GenericPanel<InventoryPanel>.visible;
			if (s_inventoryWasVisible) { GenericPanel<InventoryPanel>.Hide(); }
            s_hoPanelWasVisible = GenericPanel<HiddenObjectPanel>.visible;
            if (s_hoPanelWasVisible) { GenericPanel<HiddenObjectPanel>.Hide(); }
            s_symbolHOPanelWasVisible = GenericPanel<SymbolHOPanel>.visible;
			if (s_symbolHOPanelWasVisible) { GenericPanel<SymbolHOPanel>.Hide(); }
			s_mgPanelWasVisible = GenericPanel<MinigamePanel>.visible;
			if (s_mgPanelWasVisible) { GenericPanel<MinigamePanel>.Hide(); }

			s_instance.m_visible = false;
			MovieFadeOut();
			HideTip(true, 0f);
			s_instance.m_buttonDiary.ignoreMouse = true;
			s_instance.m_buttonDiaryRecord.ignoreMouse = true;
			s_instance.m_buttonStrategyGuide.ignoreMouse = true;
			s_instance.m_menuButton.ignoreMouse = true;
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Slides the panels back and reopens the recorded panels. It does not call MovieFadeIn, so the
	/// fade planes stay where they were.
	/// </summary>
	public static bool ShowDynamically()
	{
		if (s_instance != null && !s_instance.m_visible)
		{
			s_instance.m_panelLeft.transform.GetActionManager().RemoveAllActionByType<Actions.LocalMoveTo>();
			s_instance.m_panelLeft.transform.GetActionManager().RunAction(Actions.LocalMoveTo.Create(0.25f, new Vector3(UI.leftSide, 0f, 0f)));
			s_instance.m_panelRight.transform.GetActionManager().RemoveAllActionByType<Actions.LocalMoveTo>();
			s_instance.m_panelRight.transform.GetActionManager().RunAction(Actions.LocalMoveTo.Create(0.25f, new Vector3(UI.rightSide, 0f, 0f)));
			
			if (s_inventoryWasVisible) { GenericPanel<InventoryPanel>.Show(); }
            if (s_hoPanelWasVisible) { GenericPanel<HiddenObjectPanel>.Show(); }
            if (s_symbolHOPanelWasVisible) { GenericPanel<SymbolHOPanel>.Show(); }
            if (s_mgPanelWasVisible) { GenericPanel<MinigamePanel>.Show(); }

			s_instance.enabled = true;
			s_instance.m_visible = true;

			if (s_instance.m_buttonDiary.visible)
			{
				s_instance.m_buttonDiary.ignoreMouse = false;
			}
			
			if (s_instance.m_buttonDiaryRecord.visible)
			{
				s_instance.m_buttonDiaryRecord.ignoreMouse = false;
			}
			
			s_instance.m_buttonStrategyGuide.ignoreMouse = false;
			s_instance.m_menuButton.ignoreMouse = false;
			
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Moves the top and bottom ColorPlanes to y 1030 and 50 over 0.25 s, cancelling moves in
	/// progress. MovieFadeOut uses y 1140 and -60.
	/// </summary>
	public static void MovieFadeIn()
	{
		if (s_instance != null)
		{
			s_instance.m_topFade.actionManager.RemoveAllActionByType<Actions.LocalMoveTo>();
			s_instance.m_bottomFade.actionManager.RemoveAllActionByType<Actions.LocalMoveTo>();
			s_instance.m_topFade.RunAction(Actions.LocalMoveTo.Create(0.25f, new Vector3(960, 1030, -100)));
			s_instance.m_bottomFade.RunAction(Actions.LocalMoveTo.Create(0.25f, new Vector3(960, 50, -100)));
		}
	}
	
	public static void MovieFadeOut()
	{
		if (s_instance != null)
		{
			s_instance.m_topFade.actionManager.RemoveAllActionByType<Actions.LocalMoveTo>();
			s_instance.m_bottomFade.actionManager.RemoveAllActionByType<Actions.LocalMoveTo>();
			s_instance.m_topFade.RunAction(Actions.LocalMoveTo.Create(0.25f, new Vector3(960, 1140, -100)));
			s_instance.m_bottomFade.RunAction(Actions.LocalMoveTo.Create(0.25f, new Vector3(960, -60, -100)));
		}
	}

	/// <summary>
	/// In the editor, outlines the App.ScreenWidth by App.ScreenHeight rectangle from the origin.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;

		Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0f));
		Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0f), new Vector3(App.ScreenWidth, App.ScreenHeight));
		Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0f, App.ScreenHeight));
		Gizmos.DrawLine(new Vector3(0f, App.ScreenHeight), Vector2.zero);
	}

	void OnApplicationFocus(bool focus)
	{
		if (!focus)
			Freeze();
		else
			UnFreeze();
	}
	
    /// <summary>
    /// Passes freeze and unfreeze on to the MonoBehaviourEx components found in this hierarchy.
    /// </summary>
    public override void OnFreeze()
    {
        base.OnFreeze();
        var behaviours = GetComponentsInChildren<MonoBehaviourEx>();
        foreach (MonoBehaviourEx m in behaviours)
            m.Freeze();
    }

    public override void OnUnFreeze()
    {
        base.OnUnFreeze();
        var behaviours = GetComponentsInChildren<MonoBehaviourEx>();
        foreach (MonoBehaviourEx m in behaviours)
            m.UnFreeze();
    }
    
    private void OnStrategyGuideButton(MouseResponder sgButton)
    {
        if (!InventoryPanel.ReturnOnActiveTool())
            StrategyGuideScreen.Load();
    }

	private void OnMenuButton(MouseResponder btn)
	{
		if (!InventoryPanel.ReturnOnActiveTool())
        	IngameMenuScreen.DoShow();
	}
	
	private void OnDiaryClick(MouseResponder m)
	{
       if (!InventoryPanel.ReturnOnActiveTool())
       {
            // The button ignores the mouse for 1 s, so quick clicks do not load the diary screen
            // twice.
            m_buttonDiary.ignoreMouse = true;
            AudioSystem.PlaySound("common/book_open");
    		App.LoadScreen("diary_screen");
    		gameObject.AddComponent<Timer>().Init(1, (Timer a) =>
    		{
    			m_buttonDiary.ignoreMouse = false;
    		}, false);
       }
    }
        
	private void OnDiaryRecordClick(MouseResponder m)
	{
       if (!InventoryPanel.ReturnOnActiveTool())
       {
            m_buttonDiaryRecord.ignoreMouse = true;
			// The flag is cleared at once, but the button swap waits 1 s for the diary screen to
			// load.
			GameState.Set("diary_new_chapter", false);
            AudioSystem.PlaySound("common/book_open");
    		App.LoadScreen("diary_screen");
    
    		gameObject.AddComponent<Timer>().Init(1, (Timer a) =>
    		{
    			m_diaryRecordIdle.StopAndHide();
    			m_buttonDiaryRecord.Hide();
    			m_buttonDiary.Show();
    		}, false);
       }
    }
    
	private void OnDiaryRecord(Notification notify)
	{
		// Has checks whether the key exists, not its value. Once the key has been set, even to
		// false, the full record animation plays and then the idle state follows. On the very
		// first record, the idle state is shown directly.
		if (GameState.Has("diary_new_chapter"))
		{
			AudioSystem.PlaySound("common/book_active");
			
			m_buttonDiary.Hide();
			m_buttonDiaryRecord.Hide();
			m_diaryRecordIdle.StopAndHide();
			m_diaryRecord.ShowAndPlay();
			m_diaryRecord.onFinish = (CompositionSequence a) => {
				
				m_diaryRecord.Hide();
				m_diaryRecordIdle.ShowAndPlay();
				m_buttonDiaryRecord.Show();
			};
		}
		else
		{
			m_buttonDiary.Hide();
			m_buttonDiaryRecord.Show();
			m_diaryRecordIdle.ShowAndPlay();
		}

		GameState.Set("diary_new_chapter", true);
	}

	public void DisableReturnButton() { m_returnButton.Disable(); }

	public void ShowReturnButtonIfNeeded(Screen currentScreen)
	{
		// Non-Scene screens leave the button unchanged. A QuestScene with an empty
		// ReturnLocationID hides it, and every other scene shows it.
		if (currentScreen is Scene)
		{
			Scene currentScene = currentScreen as Scene;
			if (currentScene is QuestScene && currentScene.ReturnLocationID == string.Empty)
			{
				HideReturnButton();
			}
			else
			{
				ShowReturnButton(currentScene);
			}
		}
	}

	private void HideReturnButton()
	{
		if(m_returnButton.visible)
		{
			m_returnButton.Hide();
			m_returnButtonShadow.Hide();
		}
		
		// The handler is cleared so a hidden button cannot still act on an old scene.
		m_returnButton.onMouseClick = null;
	}

	private void ShowReturnButton(Scene currentScene)
	{
		if (!m_returnButton.visible)
		{
			m_returnButton.ShowAndFadeIn();
			m_returnButtonShadow.ShowAndFadeIn();
		}
		else
		{
			// A button that is already visible may still ignore the mouse after its last click, so
			// mouse input returns after 0.5 s.
			AddTimer(0.5f, (t) => { m_returnButton.ignoreMouse = false; });
		}

		if (!m_returnButton.enabled)
			m_returnButton.Enable();

		// Replaces the handler each time, capturing the current scene. A zoom scene closes, quest
		// and minigame scenes load ReturnLocationID, and other scenes are popped and unused assets
		// unloaded.
		m_returnButton.onMouseClick = (a) =>
		{
            if (!InventoryPanel.ReturnOnActiveTool())
            {
                m_returnButton.ignoreMouse = true;
                
                if (currentScene != null)
                {
                    if (currentScene is ZoomScene)
                        (currentScene as ZoomScene).CloseAt(0f);
                    else if (currentScene is QuestScene || currentScene is MinigameScene)
                        App.LoadLevel(currentScene.ReturnLocationID);
                    else
                    {
                        App.screenStack.Pop(currentScene);
                        Resources.UnloadUnusedAssets();
                    }
                }
            }
		};
	}

	public void ValidateTransitionZone()
	{
		// Hidden in Hardcore, shown otherwise. The visibility checks stop the animation from
		// restarting on every call.
		if (Profiles.current.options.gameType == (int)ProfileOptions.GameType.Hardcore)
		{
			if(m_zoneTransition.visible)
			{
				m_zoneTransition.Hide();
				m_animationTransition.StopAndHide();
			}
		}
		else
		{
			if(!m_zoneTransition.visible)
			{
				m_zoneTransition.Show();
				m_animationTransition.ShowAndPlay();
			}
		}
	}

	private void OnTransitionEnter(MouseResponder m)
	{
		m_layerTransitionLight.opacity = 1;
	}
	
	private void OnTransitionLeave(MouseResponder m)
	{
		m_layerTransitionLight.opacity = 0;
	}

	private void OnTransitionZoneClick(MouseResponder m)
	{
		if (!InventoryPanel.ReturnOnActiveTool())
		{
			m_zoneTransition.Hide();
			
			// The zone stays hidden for 2.5 s, which blocks repeat clicks. The sound plays even if
			// the top screen is not a Scene.
			AddTimer(2.5f, (t) => { m_zoneTransition.Show(); });
			
			HideTip();
			
	        Screen curScreen = App.screenStack.Top();
	        if (curScreen != null && curScreen is Scene)
	        {
	            ActivateTransition(curScreen as Scene);
	        }
	        
	        AudioSystem.PlaySound("common/transitions_btn");
		}
	}

	private void ActivateTransition(Scene currentScene)
	{
		Vector2? scrollTo = null;
		
		var zoomPortals = new List<ActiveZone>();
		var inZoneZoomPortals = new List<ActiveZone>();
		
		foreach (var portal in currentScene.portals)
		{
			// Only portals that take mouse input count. Regular mode includes every such portal,
			// and the other modes leave out portals with the zoom cursor.
			if (!portal.Value.ignoreMouse && (Profiles.current.options.gameType == (int)ProfileOptions.GameType.Regular || portal.Value.cursor != Cursor.Type.Zoom))
			{
				TouchScreenHint.ShowNavigationCursor(portal.Value);
				zoomPortals.Add(portal.Value);
				Transform curTransform = portal.Value.transform.FindChild("cursorHint");
				if (curTransform != null)
					curTransform.position = new Vector3(curTransform.position.x, curTransform.position.y, 0);
			}
		}
		
		if(zoomPortals.Count > 0)
		{
			if(currentScene.scrolled && currentScene.camera != null)
			{
				Vector3 camPos = currentScene.camera.transform.localPosition;
				foreach (ActiveZone az in zoomPortals)
				{
					// A portal counts as outside the view when it is beyond half the view size
					// from the camera. For example, with the camera at x 2000 and a view width of
					// 1600, x below 1200 or above 2800 is outside.
					if(az.transform.position.x < camPos.x - UI.viewSize.x/2 || 
					   az.transform.position.x > camPos.x + UI.viewSize.x/2 ||
					   az.transform.position.y < camPos.y - UI.viewSize.y/2 ||
					   az.transform.position.y > camPos.y + UI.viewSize.y/2 )
					{
						inZoneZoomPortals.Add(az);
					}
				}
				// A scroll target is picked at random only when every candidate is out of view.
				// Otherwise the scene just zooms out.
				if(inZoneZoomPortals.Count == zoomPortals.Count)
					scrollTo = inZoneZoomPortals[Randomizer.Int(0, inZoneZoomPortals.Count-1)].transform.position;
			}
			if(scrollTo != null)
			{
				currentScene.ZoomOutAndScroll(scrollTo.Value);
			}
			else
			{
				currentScene.ZoomOut();
			}
		}
		else
		{
			currentScene.ShowTip("no_transition");
		}
		
	}

	/// <summary>
	/// Pulses the object forever: it scales by 1.2 over 0.3 s, then reverses, on a loop.
	/// </summary>
	public static void BacklightObject(GameElement ge)
	{
		Actions.ScaleBy sb = Actions.ScaleBy.Create(0.3f, 1.2f);
		Actions.SingleAction sa = Actions.Sequence.Create(sb, sb.Reverse());
		ge.RunAction(Actions.Cyclic.Create(sa as Actions.ActionInterval));
	}

	/// <summary>
	/// Each round scales up to 1.2 and back to 1, then starts again unless the object was clicked
	/// or now ignores the mouse. A click clears the flag checked by the pending round, so the pulse
	/// ends after that round.
	/// </summary>
	private static void BacklightObjectUntilClick(MouseResponder m)
	{
		bool cycle = true;
		m.onMouseClick += (a) =>
		{
			cycle = false;
		};

		Actions.ScaleTo upscale = Actions.ScaleTo.Create(0.3f, 1.2f);
		Actions.ScaleTo downscale = Actions.ScaleTo.Create(0.3f, 1f);
		Actions.SingleAction seq = Actions.Sequence.Create(upscale, downscale, Actions.CallFunc.Create(() =>
		{
			if(cycle && !m.ignoreMouse)
				BacklightObjectUntilClick(m);
		}));
		
		m.RunAction(seq);
	}
}
