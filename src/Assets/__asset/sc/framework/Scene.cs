/*
 * Acts as the base for every scene screen. It renders the scene through an optional camera into a
 * texture, or falls back to a ScrolledView. It builds hover zones at the view edges that pan the
 * camera each update, and it provides postcards, fly-to-diary effects, screen shakes and random
 * idle animations. It also registers portals to levels and zoom screens, and files find-tool,
 * apply-tool and trigger tasks under one global task. The hint methods search these registrations
 * in a fixed priority order. Awake, Start, DoUpdate and OnLeave drive the rest, and most
 * persistent state lives in GameState keys built from the scene name.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


/**
* Scene Sample.
*/

public class Scene : Screen
{
	/// <summary>
	/// Static, so every scene shares it. OpenZoom sets it to true and OnWrongTool resets it to
	/// false. While it is true, GoToLevel loads the level without first trying to drop the active
	/// tool.
	/// </summary>
	public static bool s_dontDropTool;
	/// <summary>
	/// Black plane sized to the view plus the full scroll range. OnAwake creates it at half opacity
	/// and leaves it hidden.
	/// </summary>
	protected ColorPlane m_movieFade;

	/// <summary>
	/// Raw edge-zone width. ScrollByActiveTool uses this value directly, while the zones themselves
	/// use ZONE_SCROLLED_WIDTH.
	/// </summary>
	private const float c_zoneScrolledWidth = 150f;
	/// <summary>
	/// Scales the scroll offset per unit of mouse depth inside an edge zone. OnAwakeScrollable also
	/// reuses it as the multiplier that turns z into a render queue.
	/// </summary>
	private const float SCROLL_SPEED = 10f;

	/// <summary>
	/// Set in OnStart and again by HintScrollSeek from the hint circle's global position, together
	/// with the value of x at that moment.
	/// </summary>
	private Vector2 m_hintPos;
	private float m_sceneSeek;
	/// <summary>
	/// One rotation of tip IDs shared by all scenes. OnWrongToolEx takes the next ID from it on
	/// every wrong tool application.
	/// </summary>
	private static ShowTipInfo s_wrongTipInfo = new ShowTipInfo("wrong_tool_1","wrong_tool_2","wrong_tool_3");

	// arrow scrolle 
	private Sprite m_arrowScrollLeft;
	/// <summary>
	/// Each arrow is created by CreataScrollArrow as a child of its edge zone, and its hover frame
	/// follows that zone.
	/// </summary>
	private Sprite m_arrowScrollRight;
	private Sprite m_arrowScrollTop;
	private Sprite m_arrowScrollBottom;
	/// <summary>
	/// Width 296 and height 132 of the arrow sprite. CreataScrollArrow sizes the zone collider to
	/// this value or to its swapped form, depending on the arrow's angle.
	/// </summary>
	private Vector2 ARROW_SIZE = new Vector2(296, 132);
	/// <summary>
	/// Top and bottom zone positions are recorded in CreateScrollArrows before any offset is
	/// applied. MoveArrowScroll and ValidateZoneScrolledTopPos offset from these stored values.
	/// </summary>
	private Vector3 m_topZoneStartPos = Vector3.zero;
	private Vector3 m_bottomZoneStartPos = Vector3.zero;
	
	/// <summary>
	/// Starts from 150, but GET_REAL_ZONE_SCROLLED_WIDTH overwrites the value with ARROW_SIZE.y.
	/// With the initial ARROW_SIZE, every zone, indicator and scroll formula that reads this
	/// property therefore uses 132.
	/// </summary>
	private float ZONE_SCROLLED_WIDTH
	{
		get
		{
			float res = c_zoneScrolledWidth;
			GET_REAL_ZONE_SCROLLED_WIDTH(ref res);

			return res;
		}
	}

	/// <summary>
	/// Sizes the movie fade to cover every position the camera can reach. For example, left and
	/// right bounds of 200 and 100 make the plane 300 wider than the view. When there is no
	/// PanZoomCameraController, the plane is view-sized. Awake calls this after m_fade is set up
	/// and before OnAwakeScrollable.
	/// </summary>
	private void OnAwake()
	{
		Vector2 maxScroll = Vector2.zero;
		if (m_camera != null)
		{
			PanZoomCameraController p = m_camera.GetComponent<PanZoomCameraController>();
			if (p != null)
			{
				maxScroll = new Vector2(p.scrollBoundsLeft + p.scrollBoundsRight,
									    p.scrollBoundsTop + p.scrollBoundsBottom);
			}
		}
		
		// The plane is parented to the scene after Init and HotSpotToCenter, then Resize applies
		// the size to the new geometry.
		GameObject go = new GameObject("__movie_fade");
		m_movieFade = go.AddComponent<ColorPlane>();
		m_movieFade.Init(new Vector2(UI.viewSize.x,  UI.viewSize.y) + maxScroll);
		m_movieFade.HotSpotToCenter();
		go.transform.parent = this.transform;
		m_movieFade.Resize();

		float Layer = -700f;
		// Centred on the screen. Subtracting the scene's own z from the layer value puts the plane
		// at z -700 in parent space when the scene's transform has unit scale.
		go.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, Layer - this.transform.localPosition.z);
		go.renderer.material.color = Color.black;
		m_movieFade.opacity = 0.5f;
		m_movieFade.Hide();
	}

	/// <summary>
	/// Clears the per-scene "_hide_scrolls" flag so that Show*ScrollIndicator may display
	/// indicators again. It then subscribes HintScrollSeek to the panel's showHint event. OnLeaveEx
	/// removes that handler, so the two calls must stay paired.
	/// </summary>
	private void OnStart()
	{
		GameState.Set(name + "_hide_scrolls", false);
		IngamePanel.HideTip();
		IngamePanel.ShowDynamically();

		// Records the value of x at scene start, as HintScrollSeek does later on each hint.
		m_sceneSeek = x;

		if (IngamePanel.instance != null) {
			IngamePanel.instance.HideHintIfNeeded();
			m_hintPos = IngamePanel.instance.hintCircle.globalPos;
			IngamePanel.instance.showHint += HintScrollSeek;
			IngamePanel.instance.ShowReturnButtonIfNeeded(this);
			}
	}

	/// <summary>
	/// Returns the name of the first QuestScene that Unity finds. If no QuestScene exists, the
	/// empty array makes objs[0] throw IndexOutOfRangeException.
	/// </summary>
	protected string GetParentName()
	{
		UnityEngine.Object[] objs = FindObjectsOfType(typeof(QuestScene));
		return objs[0].name;
	}

	/// <summary>
	/// Runs from OnZoomClose after a zoom screen closes. It re-reads the "inventory_locked" flag
	/// through ValidateZoneScrolledTopPos, because the flag may have changed while the zoom was
	/// open.
	/// </summary>
	private void OnZoomCloseEx()
	{
		IngamePanel.HideTip();
		IngamePanel.instance.ShowReturnButtonIfNeeded(this);

		ValidateZoneScrolledTopPos();
	}

	/// <summary>
	/// Runs from OpenZoom just after the zoom screen is requested. It removes touch navigation
	/// cursors and any tip so that neither carries over into the zoom.
	/// </summary>
	private void OnZoomOpenEx(string zoomID)
	{
		TouchScreenHint.DestroyAllNavigationCursor(this);
		IngamePanel.HideTip();
	}

	/// <summary>
	/// Handler for IngamePanel.showHint. It refreshes the stored hint circle position and the value
	/// of x every time a hint appears.
	/// </summary>
	void HintScrollSeek(object sender, EventArgs e)
	{
		m_hintPos = IngamePanel.instance.hintCircle.globalPos;
		m_sceneSeek = x;
	}

	/// <summary>
	/// Closing the postcard first runs its onFinish chain, which restores scroll frontiers and
	/// scale before the scene goes away. The showHint handler is then removed, matching the
	/// subscription in OnStart.
	/// </summary>
	private void OnLeaveEx()
	{
		ClosePostCard(null);
		
		if (IngamePanel.instance != null)
		{
			IngamePanel.instance.showHint -= HintScrollSeek;
		}
	}
	
	// ==========================================================================

	// for mirror world
	public ActiveZone zoneScrollTop { get { return m_zoneScrolledTop; } }
	/// <summary>
	/// Exposes the top and bottom edge zones so that static callers such as GetZoneScroll can reach
	/// them through the screen stack.
	/// </summary>
	public ActiveZone zoneScrollBottom { get { return m_zoneScrolledBottom; } }

	// for render
	[SerializeField]
	protected UnityEngine.Camera m_camera;
	/// <summary>
	/// Root sprite that displays the camera's RenderTexture. OnAwakeScrollable creates it only when
	/// a camera is assigned.
	/// </summary>
	protected Sprite m_rootSprite;

	// render scroling
#region scrolling

	protected bool m_recalculateRenderQueue = true;
	/// <summary>
	/// Set through SetScrollActive. ScrollSceneIfNeeded does nothing while it is false, and the
	/// scroll distance setters only refresh indicators while it is true.
	/// </summary>
	protected bool m_scrolled = false; // turn on this flag to _enable_ seek mechanism
	protected ActiveZone m_zoneScrolledLeft;
	protected ActiveZone m_zoneScrolledRight;
	protected ActiveZone m_zoneScrolledTop;
	protected ActiveZone m_zoneScrolledBottom;

	/// <summary>
	/// Chooses which edge zone GetZoneScroll and MoveArrowScroll act on.
	/// </summary>
	public enum ZoneScrollType {
		Bottom,
		Top

	};

	/// <summary>
	/// Each flag is set when scrolling toward that side hits the camera bound and its zone is
	/// hidden. The matching Check* method clears the flag and shows the zone again.
	/// </summary>
	private bool m_scrolledLeftEnd = false;
	private bool m_scrolledRightEnd = false;
	private bool m_scrolledTopEnd = false;
	private bool m_scrolledBottomEnd = false;

	/// <summary>
	/// Cached scroll distances. The getters return these only when no PanZoomCameraController
	/// exists, but the indicator checks always compare x against these fields.
	/// </summary>
	protected float m_scrollLeftDistance;
	protected float m_scrollRightDistance;

	/// <summary>
	/// Speed grows with how deep the mouse sits inside the left zone. Mathf.Min keeps at least 1/6
	/// unit of movement per call. Example with leftSide 0, width 132, mouse x 32 and timeDelta
	/// 0.02: -0.02*10*(132-32) = -20. At the zone's inner edge the product is 0, so -1/6 is used.
	/// </summary>
	private void ScrollSceneLeft(float timeDelta)
	{
		if (camera == null)
		{
			return;
		}
		PanZoomCameraController panZoomController = camera.GetComponent<PanZoomCameraController>();

		Vector3 offset = Vector3.zero;
		Vector2 mousePos = App.mousePosition;
		
		offset.x = Mathf.Min(-1f / 6f, -timeDelta * SCROLL_SPEED * (UI.leftSide + ZONE_SCROLLED_WIDTH - mousePos.x));
		// CorrectOffset clamps the move to the camera bounds. A result of exactly zero on this
		// axis means the bound is already reached.
		offset = panZoomController.CorrectOffset(panZoomController.transform.localPosition, panZoomController.transform.localPosition + offset);
		
		// At the bound the left zone is hidden and flagged, and the camera is not moved.
		if (offset.x == 0f)
		{
			ScrollLeftEndAction();
		}
		else
		{
			panZoomController.MoveBy(offset);
		}

		// Moving left makes room on the right again. CheckScrollRight shows the right zone again
		// if it had been hidden at its end.
		CheckScrollRight();
	}

	private void ScrollSceneRight(float timeDelta)
	{
		if (camera == null)
		{
			return;
		}
		PanZoomCameraController panZoomController = camera.GetComponent<PanZoomCameraController>();

		Vector3 offset = Vector3.zero;
		Vector2 mousePos = App.mousePosition;

		// Mirror of the left case, using the mouse's depth inside the right zone. Example with
		// rightSide 1920, width 132, mouse x 1900 and timeDelta 0.02: 0.02*10*(132-20) = 22.4.
		offset.x = Mathf.Max(1f / 6f, timeDelta * SCROLL_SPEED * (ZONE_SCROLLED_WIDTH - (UI.rightSide - mousePos.x)));
		offset = panZoomController.CorrectOffset(panZoomController.transform.localPosition, panZoomController.transform.localPosition + offset);
	
		if (offset.x == 0f)
		{
			ScrollRightEndAction();
		}
		else
		{
			panZoomController.MoveBy(offset);
		}

		CheckScrollLeft();
	}
	
	private void ScrollSceneTop(float timeDelta)
	{
		if (camera == null)
		{
			return;
		}
		PanZoomCameraController panZoomController = camera.GetComponent<PanZoomCameraController>();
		
		Vector3 offset = Vector3.zero;
		Vector2 mousePos = App.mousePosition;
		
		// Measures from the top zone collider's lower edge to the mouse instead of from a fixed UI
		// edge. This keeps the speed correct after ValidateZoneScrolledTopPos or MoveArrowScroll
		// has shifted the zone. The offset is always at least 1/6.
		offset.y = Mathf.Max(1f / 6f, timeDelta * SCROLL_SPEED * (mousePos.y - m_zoneScrolledTop.collider.bounds.min.y));
		offset = panZoomController.CorrectOffset(panZoomController.transform.localPosition, panZoomController.transform.localPosition + offset);
		
		if (offset.y == 0f)
		{
			ScrollTopEndAction();
		}
		else
		{
			panZoomController.MoveBy(offset);
		}

		CheckScrollBottom();
	}
	
	private void ScrollSceneBottom(float timeDelta)
	{
		if (camera == null)
		{
			return;
		}
		PanZoomCameraController panZoomController = camera.GetComponent<PanZoomCameraController>();
		
		Vector3 offset = Vector3.zero;
		Vector2 mousePos = App.mousePosition;
		
		// Depth is measured from the mouse to the bottom zone collider's upper edge, negated and
		// capped at -1/6 or lower.
		offset.y = Mathf.Min(-1f / 6f, -timeDelta * SCROLL_SPEED * (m_zoneScrolledBottom.collider.bounds.max.y - mousePos.y));
		offset = panZoomController.CorrectOffset(panZoomController.transform.localPosition, panZoomController.transform.localPosition + offset);
		
		if (offset.y == 0f)
		{
			ScrollBottomEndAction();
		}
		else
		{
			panZoomController.MoveBy(offset);
		}

		CheckScrollTop();
	}


	/// <summary>
	/// Acts only while the end flag is set. Repeated calls are therefore harmless, and a zone
	/// hidden for another reason, such as SetScrollActive(false), is not shown again here.
	/// </summary>
	private void CheckScrollLeft()
	{
		if (m_scrolledLeftEnd)
		{
			m_scrolledLeftEnd = false;
			m_zoneScrolledLeft.Show();
			ValidateScrollArrowVisible(m_arrowScrollLeft);
		}
	}

	private void CheckScrollRight()
	{
		if (m_scrolledRightEnd)
		{
			m_scrolledRightEnd = false;
			m_zoneScrolledRight.Show();
			ValidateScrollArrowVisible(m_arrowScrollRight);
		}
	}


	private void CheckScrollTop()
	{
		if (m_scrolledTopEnd)
		{
			m_scrolledTopEnd = false;
			m_zoneScrolledTop.Show();
			ValidateScrollArrowVisible(m_arrowScrollTop);
		}
	}
	
	private void CheckScrollBottom()
	{
		if (m_scrolledBottomEnd)
		{
			m_scrolledBottomEnd = false;
			m_zoneScrolledBottom.Show();
			ValidateScrollArrowVisible(m_arrowScrollBottom);
		}
	}



	/// <summary>
	/// Virtual end hooks. Each one hides its zone, syncs the arrow to the zone's visibility and
	/// sets the end flag. An override that does not set the flag stops the matching Check* method
	/// from ever showing the zone again.
	/// </summary>
	protected virtual void ScrollLeftEndAction()
	{
		m_zoneScrolledLeft.Hide();
		ValidateScrollArrowVisible(m_arrowScrollLeft);
		m_scrolledLeftEnd = true;
	}

	protected virtual void ScrollRightEndAction()
	{
		m_zoneScrolledRight.Hide();
		ValidateScrollArrowVisible(m_arrowScrollRight);
		m_scrolledRightEnd = true;
	}

	protected virtual void ScrollTopEndAction()
	{
		m_zoneScrolledTop.Hide();
		ValidateScrollArrowVisible(m_arrowScrollTop);
		m_scrolledTopEnd = true;
	}

	protected virtual void ScrollBottomEndAction()
	{
		m_zoneScrolledBottom.Hide();
		ValidateScrollArrowVisible(m_arrowScrollBottom);
		m_scrolledBottomEnd = true;
	}

	/// <summary>
	/// Called every update. At most one direction scrolls per frame, with priority left, right,
	/// top, bottom. A zone that was never created is skipped.
	/// </summary>
	private void ScrollSceneIfNeeded(float timeDelta)
	{
		if (m_scrolled)
		{
			if (m_zoneScrolledLeft != null && m_zoneScrolledLeft.mouseOver)
			{
				ScrollSceneLeft(timeDelta);
			}
			else if (m_zoneScrolledRight != null && m_zoneScrolledRight.mouseOver)
			{
				ScrollSceneRight(timeDelta);
			}
			else
			if (m_zoneScrolledTop != null && m_zoneScrolledTop.mouseOver)
			{
				ScrollSceneTop(timeDelta);
			}
			else if (m_zoneScrolledBottom != null && m_zoneScrolledBottom.mouseOver)
			{
				ScrollSceneBottom(timeDelta);
			}
		}
	}

	/// <summary>
	/// Recomputes zone visibility from the camera position instead of from hover. Example: with
	/// startPos.x 960 and rightBound 200, the right zone is shown while x is below 1160 and ended
	/// at 1160 or above. Each axis is handled only when both of its zones exist.
	/// </summary>
	public void ValidateZoneScrolledVisible()
	{
		if (camera != null)
		{
			PanZoomCameraController panZoomController = camera.GetComponent<PanZoomCameraController>();
			if (m_zoneScrolledLeft != null && m_zoneScrolledRight != null)
			{
				if (panZoomController.transform.localPosition.x < panZoomController.startPos.x + panZoomController.rightBound)
				{
					CheckScrollRight();
				}
				else
				{
					ScrollRightEndAction();
				}
				
				if (panZoomController.transform.localPosition.x > panZoomController.startPos.x - panZoomController.leftBound)
				{
					CheckScrollLeft();
				}
				else
				{
					ScrollLeftEndAction();
				}
			}
			
			if (m_zoneScrolledTop != null && m_zoneScrolledBottom != null)
			{
				if (panZoomController.transform.localPosition.y < panZoomController.startPos.y + panZoomController.upperBound)
				{
					CheckScrollTop();
				}
				else
				{
					ScrollTopEndAction();
				}
				
				if (panZoomController.transform.localPosition.y > panZoomController.startPos.y - panZoomController.lowerBound)
				{
					CheckScrollBottom();
				}
				else
				{
					ScrollBottomEndAction();
				}
			}
		}
	}



	/// <summary>
	/// Ignores the incoming value and writes ARROW_SIZE.y into it.
	/// </summary>
	private void GET_REAL_ZONE_SCROLLED_WIDTH(ref float value)
	{
		value = ARROW_SIZE.y;
	}
	
	/// <summary>
	/// Builds one arrow sprite under a zone and wires its hover frames. It returns the new sprite,
	/// or null when the zone is null or an existing arrow was passed in.
	/// </summary>
	private Sprite CreataScrollArrow(ActiveZone scrollZone, Sprite scrollArrow, float angle, Vector2 offset)
	{
		if (scrollZone != null && scrollArrow == null)
		{
			BoxCollider col = scrollZone.gameObject.GetComponent<BoxCollider>();
			if (col != null)
			{
				// For 0 and 180 degrees the collider takes the arrow's 296 by 132 size. For 90 and
				// 270 degrees the size is swapped to 132 by 296 to match the rotated sprite.
				col.size = angle % 180 == 0 ? ARROW_SIZE : new Vector2(ARROW_SIZE.y, ARROW_SIZE.x);
			}
			scrollArrow = Sprite.Create("arrow_scroll_left",
			                                         Shader.Find("vexillum/Sprites/Normal"),
			                                         WebPTexturesCache.GetTextureEx("gui/common/arrow_scroll"),
			                                         ARROW_SIZE
			                                         );
			scrollArrow.gameObject.layer = LayerMask.NameToLayer("GUI");
			// The texture holds two frames stacked in two rows and one column. Frame 0 is the idle
			// frame and frame 1 is the hover frame.
			scrollArrow.framesCount = 2;
			scrollArrow.rowsCount = 2;
			scrollArrow.colsCount = 1;
			scrollArrow.HotSpotToCenter();
			scrollArrow.frame = 0;
			scrollArrow.transform.parent = scrollZone.transform;
			scrollArrow.transform.localPosition = new Vector3(offset.x, offset.y, 1);
			scrollArrow.transform.eulerAngles = new Vector3(0, 0, angle);
			// Copies the zone's current visibility so that an arrow created under a hidden zone
			// starts hidden.
			scrollArrow.visible = scrollZone.visible;

			scrollZone.cursor = Cursor.Type.Default;
			// These lambdas capture the local sprite and stay subscribed for the zone's lifetime,
			// switching to frame 1 on enter and back to frame 0 on leave.
			scrollZone.onMouseEnter += (MouseResponder a) => { scrollArrow.frame = 1; };
			scrollZone.onMouseLeave += (MouseResponder a) => { scrollArrow.frame = 0; };
			return scrollArrow;
		}
		return null;
	}
	
	/// <summary>
	/// Angles 180, 90, 270 and 0 turn the one arrow texture toward the bottom, left, right and top.
	/// The small offsets nudge each arrow away from its zone's centre.
	/// </summary>
	private void CreateScrollArrows()
	{
		m_arrowScrollBottom = CreataScrollArrow(m_zoneScrolledBottom, m_arrowScrollBottom, 180f, new Vector2(0, -3));
		m_arrowScrollLeft   = CreataScrollArrow(m_zoneScrolledLeft  , m_arrowScrollLeft  , 90f , new Vector2(-1, 0));
		m_arrowScrollRight  = CreataScrollArrow(m_zoneScrolledRight , m_arrowScrollRight , 270f, new Vector2(1 , 0));
		m_arrowScrollTop    = CreataScrollArrow(m_zoneScrolledTop   , m_arrowScrollTop   , 0   , Vector2.zero);

		// The top start position is taken before ValidateZoneScrolledTopPos applies the inventory
		// offset, so it stays the unshifted base that later offsets start from.
		if (m_zoneScrolledTop != null)
		{
			m_topZoneStartPos = m_zoneScrolledTop.transform.localPosition;
			ValidateZoneScrolledTopPos();
		}
		if (m_zoneScrolledBottom != null)
		{
			m_bottomZoneStartPos = m_zoneScrolledBottom.transform.localPosition;
		}
	}
		
	/// <summary>
	/// The arrow is parented under its zone in CreataScrollArrow, so this makes the arrow follow
	/// its zone's visibility after Show or Hide.
	/// </summary>
	private void ValidateScrollArrowVisible(Sprite scrollArrow)
	{
		if (scrollArrow != null && scrollArrow.parentElement != null)
		{
			scrollArrow.visible = scrollArrow.parentElement.visible;
		}
	}

	public Vector3 topZoneStartPos
	{
		get
		{
			return m_topZoneStartPos;
		}
	}
	
	public Vector3 bottomZoneStartPos
	{
		get
		{
			return m_bottomZoneStartPos;
		}
	}


	/// <summary>
	/// Acts on whichever Scene is on top of App.screenStack, not necessarily this instance. Running
	/// LocalMoveTo actions are removed first so that a new move does not fight an older one. A
	/// positive time animates to the start position plus the offset; otherwise the zone jumps
	/// there.
	/// </summary>
	public static void MoveArrowScroll(ZoneScrollType zoneType, float time, Vector3 offset)
	{
		KeyValuePair<ActiveZone, Vector3>? zone = GetZoneScroll(zoneType);
		if (zone != null)
		{
			if (zone.Value.Key != null)
			{
				// The static call does nothing when the top screen is not a Scene or that zone was
				// never created.
				zone.Value.Key.actionManager.RemoveAllActionByType<Actions.LocalMoveTo>();

				if (time > 0)
				{
					zone.Value.Key.RunAction(Actions.LocalMoveTo.Create(time, zone.Value.Value + offset));
				}
				else
				{
					zone.Value.Key.transform.localPosition = zone.Value.Value + offset;
				}
			}
		}
	}

	/// <summary>
	/// Returns null when the top screen is not a Scene. The pair's Key may still be null if that
	/// zone does not exist, which MoveArrowScroll checks.
	/// </summary>
	private static KeyValuePair<ActiveZone, Vector3>? GetZoneScroll(ZoneScrollType zoneType)
	{
		Screen screen = App.screenStack.Top();
		if (screen != null && screen is Scene)
		{
			Scene scene = screen as Scene;
			switch(zoneType)
			{
				case ZoneScrollType.Bottom:			return new KeyValuePair<ActiveZone, Vector3>(scene.zoneScrollBottom, scene.bottomZoneStartPos);
				case ZoneScrollType.Top:			return new KeyValuePair<ActiveZone, Vector3>(scene.zoneScrollTop   , scene.topZoneStartPos);
			}
		}
		return null;
	}

	/// <summary>
	/// Places the top zone at its recorded start position, minus InventoryPanel.INV_OFFSET while
	/// "inventory_locked" is set.
	/// </summary>
	private void ValidateZoneScrolledTopPos()
	{
		if (m_zoneScrolledTop != null)
		{
			m_zoneScrolledTop.transform.localPosition =  GameState.Has("inventory_locked") ? topZoneStartPos - InventoryPanel.INV_OFFSET: topZoneStartPos;
		}
	}
	// ==========================================================================

	// dialog system
	protected CharacterDialog CreateDialog(params object[] dialogData) {
		// Each frame's voice is looked up under "dialogs/" plus the frame's tag.
		CharacterDialog dialog = CharacterDialog.Create(this, dialogData);
		foreach (var frame in dialog.frames) {
			frame.voice = this.audioHost.GetVoiceItem("dialogs/" + frame.tag);
		}

		return dialog;
	}

	/// <summary>
	/// The finish handler is attached before Play, so it is in place even if the dialog ends during
	/// Play.
	/// </summary>
	protected CharacterDialog ShowDialog (System.Action onFinish, params object[] dialogData) {
		CharacterDialog dialog = CreateDialog(this, dialogData);
		dialog.onFinish += onFinish;

		dialog.Play();

		return dialog;
	}

	/// <summary>
	/// Plays the tip sound, then shows the tip text looked up by ID in the "tips" localization
	/// table.
	/// </summary>
	private void DoShowTip(string tipID)
	{
        AudioSystem.PlaySound("common/show_tip",false);
		IngamePanel.ShowTip(Localization.GetString(tipID, "tips"));
	}

	/// <summary>
	/// The sparkle helpers all read a GameObject stored in the element's userInfo under "sparkle".
	/// A null element or a missing key makes them do nothing. This one matches the sparkle to the
	/// element's visibility.
	/// </summary>
	protected void ToggleSparkleVisible(GameElement element) {
		if (element != null && element.userInfo.ContainsKey("sparkle")) {
			GameObject sparkle = element.userInfo["sparkle"] as GameObject;
			sparkle.SetActive(element.visible);
		}
	}

	protected void HideSparkle(GameElement element) {
		if (element != null && element.userInfo.ContainsKey("sparkle")) {
			GameObject sparkle = element.userInfo["sparkle"] as GameObject;
			sparkle.SetActive(false);
		}
	}

	protected void ShowSparkle(GameElement element) {
		if (element != null && element.userInfo.ContainsKey("sparkle")) {
			GameObject sparkle = element.userInfo["sparkle"] as GameObject;
			sparkle.SetActive(true);
		}
	}

	/// <summary>
	/// Sets the pause value on the stored sparkle's Sparkle component.
	/// </summary>
	protected void SetSparkleDelay(GameElement element, float delay) {
		if (element != null && element.userInfo.ContainsKey("sparkle")) {
			GameObject sparkle = element.userInfo["sparkle"] as GameObject;
			sparkle.GetComponent<Sparkle>().pause = delay;
		}
	}

	/// <summary>
	/// Shows the next of the three shared wrong-tool tips, then plays the wrong-tool sound.
	/// </summary>
	private void OnWrongToolEx(ApplyToolTask task)
	{
		ShowTip(s_wrongTipInfo.GetNext());
        AudioSystem.PlaySound("common/wrong_tool_apply",false);
	}

	/// <summary>
	/// Escape opens the in-game menu only when this scene is the top of its own stack. An active
	/// tool is dropped at the same time. Edge scrolling then runs on every update, whether or not
	/// Escape was pressed.
	/// </summary>
	private void OnUpdate(float timeDelta)
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			ScreenStack scr = m_screenStack;
			if(scr!=null && scr.Top() == this)
			{
				IngameMenuScreen.DoShow();
				
				if(InventoryPanel.instance != null)
				{
					InventoryPanel.instance.DropActiveTool(true,true);
				}
			}
		}

		ScrollSceneIfNeeded(timeDelta);
	}

	/// <summary>
	/// The sparkle is hidden for the whole drag. The wrapped finish callback brings it back only
	/// when onDragFinish returns false. onDragAbort is passed through unchanged, so an aborted drag
	/// does not bring the sparkle back.
	/// </summary>
	protected void DragItem(GameElement item, Func<Vector2, bool> onDragFinish, Action<Vector2> onDragAbort = null) {
		HideSparkle(item);
		App.DragItem(item, (Vector2 mp) => { 
			bool dragFinished = onDragFinish(mp);
			if (!dragFinished) ShowSparkle(item);
			return dragFinished;
		}, onDragAbort);
	}


	// letter sample {
	public class PostCard {
		/// <summary>
		/// Holds the card currently on screen and the delegate chain that ClosePostCard runs.
		/// </summary>
		public GameElement card;
		public Action onFinish;

		public void Close () {}
		public void Close (MouseResponder mrsp) { Close(); }
	}

	/// <summary>
	/// Only one postcard is tracked. Showing another before closing the first replaces this
	/// reference.
	/// </summary>
	private PostCard m_currentPostCard;
	/// <summary>
	/// Full-view black plane created in Awake. It dims the scene behind a postcard and catches
	/// clicks that close it.
	/// </summary>
	protected ColorPlane m_fade;

	/// <summary>
	/// Shows a postcard modally. It saves the view state, zeroes the ScrolledView frontiers so the
	/// scene cannot pan, and reparents the card into a temporary container. In a ZoomScene the
	/// container gets its own ScrolledView and ZoomedScreen so the card itself can be zoomed. The
	/// chained onFinish later undoes every step.
	/// </summary>
	protected virtual void ShowPostCard (GameElement postcard, Action onFinish) {
		var savedScale = scale;
		var savedPos = pos;
		// The Vector4 holds four saved frontiers: x is left, y is right, z is top and w is bottom.
		Vector4 scrollBounds = Vector4.zero; // left right top bottom;

		// Two restore modes. A normal scene is reset to unit scale at the origin and restored
		// afterwards. A ZoomScene keeps its own transform, and the postcard's scale and global
		// position are saved and restored instead.
		bool isZoomScreen = this is ZoomScene;
		ScrolledView scrollView = GetComponent<ScrolledView>();

		if (scrollView != null) {
			scrollBounds.x = scrollView.leftFrontier;
			scrollBounds.y = scrollView.rightFrontier;
			scrollBounds.z = scrollView.upFrontier;
			scrollBounds.w = scrollView.downFrontier;

			scrollView.leftFrontier = 0f;
			scrollView.rightFrontier = 0f;
			scrollView.upFrontier = 0f;
			scrollView.downFrontier = 0f;

			if (isZoomScreen) {
				scrollView.Sleep();
			}
		}

		 
		if (!isZoomScreen) {
			scale = Vector2.one;
			pos = Vector2.zero;
		} else {
			savedScale = postcard.scale;
			savedPos = postcard.globalPos;
		}

		// ignoreParentOpacity keeps the card from fading with the scene. The container copies the
		// scene scale, which has already been reset to one in the non-zoom case.
		GameElement container = new GameObject("postcarcontainer").AddComponent<GameElement>();
		container.ignoreParentOpacity = true;
		container.scale = scale;
		container.transform.parent = this.transform;
		postcard.transform.parent = container.transform;
		//add scroll wrapper
		if (isZoomScreen) {
			ScrolledView sv = container.gameObject.AddComponent<ScrolledView>();
			sv.leftFrontier = 0f;
			sv.rightFrontier = 0f;
			sv.upFrontier = 0f;
			sv.downFrontier = 0f;

			ZoomedScreen screen = container.gameObject.AddComponent<ZoomedScreen>();
			// The minimum zoom equals the starting container scale, so the card cannot be zoomed
			// out below its opening size. Phones additionally cap zoom-in at 1.8.
			screen.minZoomScale = container.scale.x;
			if (App.isPhone) {
				screen.maxZoomScale = 1.8f;
			}
		}
		m_currentPostCard = new PostCard();
		m_currentPostCard.card = postcard;
		m_currentPostCard.onFinish = onFinish;
		// Added after the caller's onFinish. Multicast delegates run in subscription order, so the
		// caller's callback runs before scroll bounds, parent and scale are restored.
		m_currentPostCard.onFinish += () => {
			if (scrollView != null) {
				scrollView.leftFrontier = scrollBounds.x;
				scrollView.rightFrontier = scrollBounds.y;
				scrollView.upFrontier = scrollBounds.z;
				scrollView.downFrontier = scrollBounds.w;

				if (isZoomScreen) {
					scrollView.WakeUp();
				}
			}

			// The card is moved back to the scene before the container is destroyed, so Destroy
			// does not take the card with it.
			postcard.transform.parent = container.transform.parent;
			Destroy(container.gameObject);

			if (!isZoomScreen) {
				scale = savedScale;
				pos = savedPos;
			} else {
				postcard.scale = savedScale;
				postcard.globalPos = savedPos;
			}
		};

		PlaySound("common/open_note");
		postcard.FadeIn();
		
		//animate all images insede postcard
		if (postcard.transform.GetChildCount() > 0)
		{
			// Every descendant fades in and ignores the mouse, so clicks reach the card itself and
			// close it.
			List<GameElement> _objects = postcard.GetObjects<GameElement>(true);
			foreach (GameElement obj in _objects)
			{
				obj.ShowAndFadeIn();
				obj.ignoreMouse = true;
			}
		}
	
		postcard.Show();
		// Earlier press and release handlers are cleared, and a click on the card closes it, as
		// does a click on m_fade.
		postcard.onMouseClick = ClosePostCard;
		postcard.cursor = Cursor.Type.HandAnimated;
		postcard.onMouseDown = null;
		postcard.onMouseUp = null;

		m_fade.FadeIn(0.5f);
		m_fade.Show();
		m_fade.ignoreMouse = false;
		m_fade.onMouseClick = ClosePostCard;
	}

	/// <summary>
	/// The default null parameter lets this method serve directly as a MouseResponder click
	/// handler. It does nothing when no postcard is open.
	/// </summary>
	public void ClosePostCard (MouseResponder mrsp = null) {

		if (m_currentPostCard != null) {
			// Mouse input is disabled on the fade and the card before their fade-out starts, so
			// clicks during the animation are ignored.
			m_fade.ignoreMouse = true;
			m_currentPostCard.card.ignoreMouse = true;
			m_currentPostCard.card.FadeOutAndHide();
			
			//animate all images insede postcard
			if (m_currentPostCard.card.transform.GetChildCount() > 0)
			{
				List<GameElement> _objects = m_currentPostCard.card.GetObjects<GameElement>(true);
				foreach (GameElement obj in _objects) 
				{
					obj.FadeOutAndHide();
				}
			}
			
			m_fade.FadeOutAndHide();

			// The chain runs right after the fade-outs start, so the card is reparented and
			// rescaled while it is still fading. The reference is cleared afterwards so that a
			// later call does nothing.
			if (m_currentPostCard.onFinish != null) {
				m_currentPostCard.onFinish();
			}
			
			m_currentPostCard = null;
		}

	}
	// } letter sample

	public void FlyToDiary(GameElement item, Action onFinish) {
		// Stops the item's running actions and restores full opacity so the flight starts from a
		// known state. A Timer component on the item is disabled, halting its pending timers.
		item.actionManager.RemoveAllActions();
		item.opacity = 1f;

		Timer timer = item.gameObject.GetComponent<Timer>();
		if (timer != null) { timer.enabled = false; }

		AudioSystem.PlaySound("common/paper_fly");

		// Detached from its parent and moved to z -999 so that the flight does not depend on the
		// former parent's transform.
		item.z = -999f;
		item.Detach();

		float flyTime = 1f;

		// One-second Bezier flight. The end point is shifted by App.ScreenOffset so it lands at
		// the same place on screen whatever the offset.
		item.RunAction(Actions.BezierTo.Create(
						   flyTime,
						   new Vector3(35f + App.ScreenOffset.x, 
									   +930f - App.ScreenOffset.y,
									   item.transform.position.z),
						   new Vector3(1920f,  0f, item.transform.position.z),
						   new Vector3(0f, 0f, item.transform.position.z)
						   ));

		// Shrinks the item to 0.2 scale over the same second as the flight.
		item.RunAction(Actions.ScaleTo.Create(flyTime, new Vector3(0.2f, 0.2f, 1f)));

		// Moves the item and its child sprites to layer 0. This takes them out of layer 15, the
		// only layer the scene camera renders after OnAwakeScrollable.
		item.gameObject.layer = 0;
		Sprite[] sprites = item.gameObject.GetComponentsInChildren<Sprite>();
		foreach (var s in sprites) {
			s.gameObject.layer = 0;
		}
		// After the flight, the timer destroys the item's GameObject and then calls onFinish if
		// one was given.
		item.AddTimer(flyTime, (t) => { 
			Destroy(t.gameObject); 
			if (onFinish != null) { onFinish(); }
		});
	}

	/// <summary>
	/// Expects a non-null storyPage. An empty string sends the item to the diary without adding a
	/// journal page.
	/// </summary>
	public virtual void FlyToDiary(GameElement item, string storyPage) {
		FlyToDiary(item, () => {
			// journal update
			if (storyPage.Length > 0) {
				Profiles.current.journal.AddPage(storyPage);
			}
		});
	}

	// random animation sample -------------------------------------------------{
	protected void MakeDaShake(bool showDust, bool randomRepeat) {
		// With randomRepeat, no shake happens at once. A timer fires first after 4 to 10 seconds,
		// and RestartDaShake picks a new delay in the same range each time it fires. Without it,
		// one shake plays immediately.
		if (randomRepeat) {
			m_sholdMakeDustOnNextDaShake = showDust;
			AddTimer(Randomizer.Float(4, 10), RestartDaShake, true);
		} else {
			MakeDaShake(showDust);
		}
	}

	/// <summary>
	/// Re-rolls the timer's timeToFire before shaking, so successive shakes are spaced irregularly.
	/// </summary>
	private void RestartDaShake(Timer tt) {
		if (tt != null) tt.timeToFire = Randomizer.Float(4, 10);
		MakeDaShake(m_sholdMakeDustOnNextDaShake);
	}

	/// <summary>
	/// One field serves all repeat timers of this scene, so the latest repeating call decides
	/// whether every later repeated shake shows dust.
	/// </summary>
	private bool m_sholdMakeDustOnNextDaShake = false;
	/// <summary>
	/// Picks variant 1, 2 or 3 at random.
	/// </summary>
	protected void MakeDaShake(bool showDust) {
		MakeDaShake(Randomizer.Select(new int[] { 1, 2, 3 }), showDust);
	}

	/// <summary>
	/// Variants 2 and 3 get their own key sets, and any other value falls back to variant 1. Each
	/// call adds a new Animator component to the scene object and plays it.
	/// </summary>
	protected void MakeDaShake(int variant, bool showDust) {
		Animator rep = null;
		switch (variant) {
			case 3:
				rep = MakeDaShakeDustAor3();
				break;
			case 2:
				rep = MakeDaShakeDustAor2();
				break;
			default:
				rep = MakeDaShakeDustAor1();
				break;
		}

		rep.Play();

		if (showDust) {
			// The dust sequence is built once, named, parented and set non-cyclic. Later shakes
			// find it by name and replay it.
			CompositionSequence dustShake = this.GetObject<CompositionSequence>("DaShakeDustAnim", false);
			if (dustShake == null) {
				dustShake = MakeDaShakeDust();
				dustShake.name = "DaShakeDustAnim";
				dustShake.transform.parent = this.transform;
				dustShake.z = -550f;
				dustShake.cyclic = false;
			}
			dustShake.Play();
		}
	}

	/// <summary>
	/// Keyframes that jitter position, scale and rotation for about 1.03 seconds. Position starts
	/// and ends at the same point, so the scene comes back to where it began.
	/// </summary>
	private Animator MakeDaShakeDustAor1() {
		Animator rep = this.gameObject.AddComponent<Animator>();
		rep.SetKey(Animator.Trace.Position, 0.00f, new Vector2(512.00f, 384.00f));
		rep.SetKey(Animator.Trace.Position, 0.03f, new Vector2(512.22f, 383.79f));
		rep.SetKey(Animator.Trace.Position, 0.07f, new Vector2(511.38f, 383.58f));
		rep.SetKey(Animator.Trace.Position, 0.13f, new Vector2(512.15f, 384.26f));
		rep.SetKey(Animator.Trace.Position, 0.17f, new Vector2(510.77f, 382.90f));
		rep.SetKey(Animator.Trace.Position, 0.23f, new Vector2(513.55f, 383.58f));
		rep.SetKey(Animator.Trace.Position, 0.27f, new Vector2(512.31f, 381.65f));
		rep.SetKey(Animator.Trace.Position, 0.30f, new Vector2(511.07f, 383.12f));
		rep.SetKey(Animator.Trace.Position, 0.33f, new Vector2(509.82f, 382.26f));
		rep.SetKey(Animator.Trace.Position, 0.40f, new Vector2(512.62f, 383.94f));
		rep.SetKey(Animator.Trace.Position, 0.43f, new Vector2(514.01f, 382.79f));
		rep.SetKey(Animator.Trace.Position, 0.47f, new Vector2(513.27f, 381.65f));
		rep.SetKey(Animator.Trace.Position, 0.53f, new Vector2(511.79f, 384.68f));
		rep.SetKey(Animator.Trace.Position, 0.63f, new Vector2(514.26f, 382.26f));
		rep.SetKey(Animator.Trace.Position, 0.67f, new Vector2(510.91f, 382.92f));
		rep.SetKey(Animator.Trace.Position, 0.73f, new Vector2(513.16f, 384.26f));
		rep.SetKey(Animator.Trace.Position, 0.80f, new Vector2(511.79f, 383.96f));
		rep.SetKey(Animator.Trace.Position, 0.83f, new Vector2(511.93f, 383.81f));
		rep.SetKey(Animator.Trace.Position, 0.90f, new Vector2(512.22f, 383.90f));
		rep.SetKey(Animator.Trace.Position, 0.93f, new Vector2(512.11f, 383.94f));
		rep.SetKey(Animator.Trace.Position, 0.97f, new Vector2(512.00f, 383.82f));
		rep.SetKey(Animator.Trace.Position, 1.00f, new Vector2(512.22f, 383.70f));
		rep.SetKey(Animator.Trace.Position, 1.03f, new Vector2(512.00f, 384.00f));

		rep.SetKey(Animator.Trace.Scale, 0.00f, new Vector2(1.00f, 1.00f));
		rep.SetKey(Animator.Trace.Scale, 0.07f, new Vector2(1.01f, 1.01f));
		rep.SetKey(Animator.Trace.Scale, 0.33f, new Vector2(1.03f, 1.03f));
		rep.SetKey(Animator.Trace.Scale, 0.43f, new Vector2(1.01f, 1.01f));
		rep.SetKey(Animator.Trace.Scale, 0.73f, new Vector2(1.01f, 1.01f));
		rep.SetKey(Animator.Trace.Scale, 1.03f, new Vector2(1.00f, 1.00f));

		rep.SetKey(Animator.Trace.Rotation, 0.27f,  0.000f);
		rep.SetKey(Animator.Trace.Rotation, 0.37f,  0.636f);
		rep.SetKey(Animator.Trace.Rotation, 0.50f,  0.500f);
		rep.SetKey(Animator.Trace.Rotation, 0.63f, -0.136f);
		rep.SetKey(Animator.Trace.Rotation, 0.93f,  0.000f);

		return rep;
	}

	private Animator MakeDaShakeDustAor2() {
		Animator rep = this.gameObject.AddComponent<Animator>();
		rep.SetKey(Animator.Trace.Position, 0.0f, new Vector2(512.00f, 384.00f));
		rep.SetKey(Animator.Trace.Position, 0.03f, new Vector2(512.44f, 383.62f));
		rep.SetKey(Animator.Trace.Position, 0.07f, new Vector2(512.88f, 383.92f));
		rep.SetKey(Animator.Trace.Position, 0.10f, new Vector2(512.02f, 384.22f));
		rep.SetKey(Animator.Trace.Position, 0.13f, new Vector2(511.16f, 383.96f));
		rep.SetKey(Animator.Trace.Position, 0.17f, new Vector2(514.14f, 383.69f));
		rep.SetKey(Animator.Trace.Position, 0.23f, new Vector2(512.50f, 383.17f));
		rep.SetKey(Animator.Trace.Position, 0.30f, new Vector2(510.86f, 384.56f));
		rep.SetKey(Animator.Trace.Position, 0.33f, new Vector2(510.04f, 383.80f));
		rep.SetKey(Animator.Trace.Position, 0.37f, new Vector2(509.23f, 384.56f));
		rep.SetKey(Animator.Trace.Position, 0.43f, new Vector2(514.79f, 383.44f));
		rep.SetKey(Animator.Trace.Position, 0.50f, new Vector2(510.96f, 382.33f));
		rep.SetKey(Animator.Trace.Position, 0.53f, new Vector2(512.58f, 381.77f));
		rep.SetKey(Animator.Trace.Position, 0.60f, new Vector2(515.81f, 384.34f));
		rep.SetKey(Animator.Trace.Position, 0.63f, new Vector2(512.46f, 385.63f));
		rep.SetKey(Animator.Trace.Position, 0.67f, new Vector2(513.70f, 384.58f));
		rep.SetKey(Animator.Trace.Position, 0.70f, new Vector2(514.93f, 384.86f));
		rep.SetKey(Animator.Trace.Position, 0.77f, new Vector2(509.54f, 381.71f));
		rep.SetKey(Animator.Trace.Position, 0.80f, new Vector2(510.43f, 380.13f));
		rep.SetKey(Animator.Trace.Position, 0.87f, new Vector2(512.20f, 385.46f));
		rep.SetKey(Animator.Trace.Position, 0.90f, new Vector2(511.08f, 388.12f));
		rep.SetKey(Animator.Trace.Position, 0.97f, new Vector2(514.14f, 384.92f));
		rep.SetKey(Animator.Trace.Position, 1.03f, new Vector2(509.21f, 381.73f));
		rep.SetKey(Animator.Trace.Position, 1.07f, new Vector2(510.45f, 382.13f));
		rep.SetKey(Animator.Trace.Position, 1.10f, new Vector2(511.69f, 382.12f));
		rep.SetKey(Animator.Trace.Position, 1.13f, new Vector2(510.80f, 384.11f));
		rep.SetKey(Animator.Trace.Position, 1.17f, new Vector2(511.38f, 386.10f));
		rep.SetKey(Animator.Trace.Position, 1.23f, new Vector2(512.53f, 382.65f));
		rep.SetKey(Animator.Trace.Position, 1.30f, new Vector2(511.69f, 385.63f));
		rep.SetKey(Animator.Trace.Position, 1.37f, new Vector2(512.20f, 383.62f));
		rep.SetKey(Animator.Trace.Position, 1.40f, new Vector2(511.94f, 384.22f));
		rep.SetKey(Animator.Trace.Position, 1.43f, new Vector2(511.69f, 383.62f));
		rep.SetKey(Animator.Trace.Position, 1.47f, new Vector2(512.00f, 384.00f));

		rep.SetKey(Animator.Trace.Scale, 0.00f, new Vector2(1.00f, 1.00f));
		rep.SetKey(Animator.Trace.Scale, 0.09f, new Vector2(1.01f, 1.01f));
		rep.SetKey(Animator.Trace.Scale, 0.43f, new Vector2(1.01f, 1.01f));
		rep.SetKey(Animator.Trace.Scale, 0.62f, new Vector2(1.02f, 1.02f));
		rep.SetKey(Animator.Trace.Scale, 0.80f, new Vector2(1.01f, 1.01f));
		rep.SetKey(Animator.Trace.Scale, 1.47f, new Vector2(1.00f, 1.00f));

		rep.SetKey(Animator.Trace.Rotation, 0.38f,  0.000f);
		rep.SetKey(Animator.Trace.Rotation, 0.57f, -0.136f);
		rep.SetKey(Animator.Trace.Rotation, 0.71f, -0.018f);
		rep.SetKey(Animator.Trace.Rotation, 0.95f,  0.071f);
		rep.SetKey(Animator.Trace.Rotation, 1.32f,  0.000f);

		return rep;
	}

	private Animator MakeDaShakeDustAor3() {
		Animator rep = this.gameObject.AddComponent<Animator>();
		
		// Reserves room for the 33 position keys that follow. This variant runs for 2 seconds,
		// against about 1.47 seconds for variant 2.
		rep.Reserve(Animator.Trace.Position, 33);

		rep.SetKey(Animator.Trace.Position, 0.00f, new Vector2(512.00f, 384.00f));
		rep.SetKey(Animator.Trace.Position, 0.05f, new Vector2(512.44f, 383.62f));
		rep.SetKey(Animator.Trace.Position, 0.09f, new Vector2(512.88f, 383.92f));
		rep.SetKey(Animator.Trace.Position, 0.14f, new Vector2(512.02f, 384.22f));
		rep.SetKey(Animator.Trace.Position, 0.18f, new Vector2(511.16f, 383.96f));
		rep.SetKey(Animator.Trace.Position, 0.23f, new Vector2(514.14f, 383.69f));
		rep.SetKey(Animator.Trace.Position, 0.32f, new Vector2(512.50f, 383.17f));
		rep.SetKey(Animator.Trace.Position, 0.41f, new Vector2(510.86f, 384.56f));
		rep.SetKey(Animator.Trace.Position, 0.45f, new Vector2(510.04f, 383.80f));
		rep.SetKey(Animator.Trace.Position, 0.50f, new Vector2(509.23f, 384.56f));
		rep.SetKey(Animator.Trace.Position, 0.59f, new Vector2(514.79f, 383.44f));
		rep.SetKey(Animator.Trace.Position, 0.68f, new Vector2(510.96f, 382.33f));
		rep.SetKey(Animator.Trace.Position, 0.73f, new Vector2(512.58f, 381.77f));
		rep.SetKey(Animator.Trace.Position, 0.82f, new Vector2(515.81f, 384.34f));
		rep.SetKey(Animator.Trace.Position, 0.86f, new Vector2(512.46f, 385.63f));
		rep.SetKey(Animator.Trace.Position, 0.91f, new Vector2(513.70f, 384.58f));
		rep.SetKey(Animator.Trace.Position, 0.95f, new Vector2(514.93f, 384.86f));
		rep.SetKey(Animator.Trace.Position, 1.05f, new Vector2(509.54f, 381.71f));
		rep.SetKey(Animator.Trace.Position, 1.10f, new Vector2(511.43f, 383.13f));
		rep.SetKey(Animator.Trace.Position, 1.18f, new Vector2(512.20f, 385.46f));
		rep.SetKey(Animator.Trace.Position, 1.23f, new Vector2(511.08f, 384.12f));
		rep.SetKey(Animator.Trace.Position, 1.33f, new Vector2(514.14f, 383.92f));
		rep.SetKey(Animator.Trace.Position, 1.41f, new Vector2(509.21f, 381.73f));
		rep.SetKey(Animator.Trace.Position, 1.47f, new Vector2(510.45f, 384.13f));
		rep.SetKey(Animator.Trace.Position, 1.50f, new Vector2(511.69f, 384.12f));
		rep.SetKey(Animator.Trace.Position, 1.55f, new Vector2(510.80f, 384.11f));
		rep.SetKey(Animator.Trace.Position, 1.59f, new Vector2(511.38f, 386.10f));
		rep.SetKey(Animator.Trace.Position, 1.68f, new Vector2(512.53f, 382.65f));
		rep.SetKey(Animator.Trace.Position, 1.77f, new Vector2(511.69f, 385.63f));
		rep.SetKey(Animator.Trace.Position, 1.86f, new Vector2(512.20f, 383.62f));
		rep.SetKey(Animator.Trace.Position, 1.91f, new Vector2(511.94f, 384.22f));
		rep.SetKey(Animator.Trace.Position, 1.95f, new Vector2(511.69f, 383.62f));
		rep.SetKey(Animator.Trace.Position, 2.00f, new Vector2(512.00f, 384.00f));

		rep.SetKey(Animator.Trace.Scale, 0.00f, new Vector2(1.00f, 1.00f));
		rep.SetKey(Animator.Trace.Scale, 0.13f, new Vector2(1.01f, 1.01f));
		rep.SetKey(Animator.Trace.Scale, 0.53f, new Vector2(1.00f, 1.00f));
		rep.SetKey(Animator.Trace.Scale, 0.84f, new Vector2(1.02f, 1.02f));
		rep.SetKey(Animator.Trace.Scale, 1.47f, new Vector2(1.01f, 1.01f));
		rep.SetKey(Animator.Trace.Scale, 2.00f, new Vector2(1.00f, 1.00f));

		rep.SetKey(Animator.Trace.Rotation, 0.52f,  0.000f);
		rep.SetKey(Animator.Trace.Rotation, 0.77f, -0.136f);
		rep.SetKey(Animator.Trace.Rotation, 0.97f,  0.053f);
		rep.SetKey(Animator.Trace.Rotation, 1.43f, -0.034f);
		rep.SetKey(Animator.Trace.Rotation, 1.81f,  0.000f);

		return rep;
	}

	/// <summary>
	/// Builds a 2-second, 1024 by 768 sequence of three debris overlays. Each overlay plays 60
	/// frames at 30 fps, which is exactly 2 seconds and matches the sequence duration.
	/// </summary>
	private static CompositionSequence MakeDaShakeDust() {
		CompositionSequence s = CompositionSequence.Create();
		s.manualUpdate = false;
		float v3seqDuration = 2f;
		s.duration = v3seqDuration;
		s.width = 1024f;
		s.height = 768f;
		s.hotSpot = s.pos / 2;
		// Created as cyclic, but MakeDaShake switches the sequence to non-cyclic after building
		// it.
		s.cyclic = true;

		CompositionElement e = null;
		Animator anim = null;
		float currentZ = -1.0f;
		// -- derbisAnim elements start
		Dictionary<string, string> k = new Dictionary<string, string>(); // tmp cache

		e = CompositionElement.Create("texture/common/derbis_anim");
		e.name = "derbis1_00_59_3";
		e.transform.parent = s.transform;
		e.z = currentZ;
		// Each element's z goes one step further down than the number of CompositionElements that
		// GetObjects reports under it, so nested elements keep room of their own.
		currentZ -= e.GetObjects<CompositionElement>().Count + 1;
		e.framesCount = 60;
		e.autoPlayType = ChangeType.StartToEnd;
		e.FPS = 30f;
		e.width = 170f;
		e.height = 400f;
		e.hotSpot = new Vector2(85f, 200f);
		e.Resize();
		e.pos = new Vector2(827f, 386f);
		e.scale = new Vector2(2.12f, 1.94f);
		e.opacity = 0.46f;
		// Relies on CompositionElement.Create having attached an Animator. Its lifetime is set to
		// the sequence's 0 to 2 seconds.
		anim = e.gameObject.GetComponent<Animator>();
		anim.SetLifeTime(0f, v3seqDuration);
		anim.Play();

		e = CompositionElement.Create("texture/common/derbis_anim");
		e.name = "derbis1_00_59_2";
		e.transform.parent = s.transform;
		e.z = currentZ;
		currentZ -= e.GetObjects<CompositionElement>().Count + 1;
		e.framesCount = 60;
		e.autoPlayType = ChangeType.StartToEnd;
		e.FPS = 30f;
		e.width = 170f;
		e.height = 400f;
		e.hotSpot = new Vector2(85f, 200f);
		e.Resize();
		e.pos = new Vector2(143f, 398f);
		// The negative x scale mirrors this overlay horizontally.
		e.scale = new Vector2(-1.07f, 2.02f);
		e.opacity = 0.46f;
		anim = e.gameObject.GetComponent<Animator>();
		anim.SetLifeTime(0f, v3seqDuration);
		anim.Play();

		e = CompositionElement.Create("texture/common/derbis_anim");
		e.name = "derbis1_00_59_1";
		e.transform.parent = s.transform;
		e.z = currentZ;
		currentZ -= e.GetObjects<CompositionElement>().Count + 1;
		e.framesCount = 60;
		e.autoPlayType = ChangeType.StartToEnd;
		e.FPS = 30;
		e.width = 170f;
		e.height = 400f;
		e.hotSpot = new Vector2(85f, 200f);
		e.Resize();
		e.pos = new Vector2(985f, 367f);
		e.scale = new Vector2(0.94f, 2.02f);
		e.opacity = 0.46f;
		anim = e.gameObject.GetComponent<Animator>();
		anim.SetLifeTime(0f, v3seqDuration);
		anim.Play();
		// -- derbisAnim elements end
		
		// init z-order of elements
		s.ResolveParentInfo(k);

		// Played before it is returned, so the first call to MakeDaShake starts the dust without
		// an extra Play call.
		s.Play();
		return s;
	}

	/// <summary>
	/// Sets the bool parameter to true, then back to false after 0.1 seconds, sending the Animator
	/// a one-time trigger. onFinish fires after the given duration, not when the animation ends. A
	/// null animator skips everything, including onFinish.
	/// </summary>
	public void PlayFrogAnimation(UnityEngine.Animator animatorFrog, string state, float duration, Action onFinish = null) {
		if (animatorFrog != null) {
			animatorFrog.SetBool(state, true);
			AddTimer(0.1f, (Timer t) => { if (animatorFrog != null) animatorFrog.SetBool(state, false); });

			if (onFinish != null) {
				AddTimer(duration, (Timer finish) =>  { onFinish(); });
			}
		}
	}

	/// <summary>
	/// The shadow animator gets the same 0.1-second pulse. Only the main animator's call schedules
	/// onFinish.
	/// </summary>
	public void PlayFrogAnimation(UnityEngine.Animator frogMain, UnityEngine.Animator frogShadow, string animation, float animTime, Action onFinish = null) {
		PlayFrogAnimation(frogMain, animation, animTime, onFinish);

		if (frogShadow != null) {
			frogShadow.SetBool(animation, true);
			AddTimer(0.1f, (Timer t) => { if (frogShadow != null) frogShadow.SetBool(animation, false); });
		}
	}

	protected void SetLightEnable(List<Light> light, bool enable)
	{
		foreach(Light l in light)
		{
			l.gameObject.SetActive(enable);
		}
	}
	
	/// <summary>
	/// Uses the default gap of 5 to 20 seconds.
	/// </summary>
	protected void PlayRandomAnimation(CompositionSequence animRandom)
	{
		PlayRandomAnimation(animRandom, new Vector2(5, 20));
	}

	protected void PlayRandomAnimation(CompositionSequence animRandom, Vector2 interval)
	{
		// Every call adds another onFinish handler. Calling this twice on one sequence therefore
		// schedules two replays after each finish.
		animRandom.onFinish += (CompositionSequence seq) => { seq.PlayAt(Randomizer.Float(interval.x, interval.y)); };
		animRandom.PlayAt(Randomizer.Float(interval.x, interval.y));
	}

	protected void PlayRandomAnimations(List<CompositionSequence> animRandom)
	{
		PlayRandomAnimations(animRandom, new Vector2(5, 20));
	}

	protected void PlayRandomAnimations(List<CompositionSequence> animRandom, Vector2 interval)
	{
		foreach (CompositionSequence o in animRandom)
		{
			PlayRandomAnimation(o, interval);
		}
	}

	protected void PlayRandomAnimation(Sprite animRandom)
	{
		PlayRandomAnimation(animRandom, new Vector2(5, 20));
	}

	/// <summary>
	/// The first wait uses the given interval. After the animation finishes, the restart goes
	/// through the default overload, so later gaps are always 5 to 20 seconds.
	/// </summary>
	protected void PlayRandomAnimation(Sprite animRandom, Vector2 interval)
	{
		animRandom.AddTimer(Randomizer.Float(interval.x, interval.y), (Timer t) => 
		{
			animRandom.PlayAnimation(ChangeType.StartToEnd).onFinish += () => { PlayRandomAnimation(animRandom); };
		});
	}

	protected void PlayRandomAnimations(List<Sprite> animRandom)
	{
		PlayRandomAnimations(animRandom, new Vector2(5, 20));
	}
	
	protected void PlayRandomAnimations(List<Sprite> animRandom, Vector2 interval)
	{
		foreach (Sprite o in animRandom)
		{
			PlayRandomAnimation(o, interval);
		}
	}
	// } random animation sample ------------------------------------------------

	public void ShowAchievement(string textureName, Action onFinish) {
        // Waits 0.5 seconds, then builds a centred achievement sheet with a caption strip and
        // localized text. The sheet scales up from zero over 0.5 seconds and is shown as a
        // postcard. Closing it sends the sheet to the diary, and onFinish runs when the flight
        // ends.
        AddTimer(0.5f, (Timer t) => {
			// Create achievement paper
			Texture tex = WebPTexturesCache.GetTextureEx("achievement/paper/" + textureName);
			Sprite achiev = Sprite.Create("achievement", Shader.Find("vexillum/Sprites/Normal"), tex, new Vector2(646, 866));
			achiev.HotSpotToCenter();
			achiev.transform.parent = this.transform;
			achiev.transform.localPosition = new Vector3(960, 540, -999);
			achiev.transform.localScale = Vector3.one;

			// Create text caption
			Texture back = WebPTexturesCache.GetTextureEx("achievement/paper/caption_back");
			Sprite backSprite = Sprite.Create("caption_back", Shader.Find("vexillum/Sprites/Normal"), back, new Vector2(779, 193));
			backSprite.HotSpotToCenter();
			backSprite.transform.parent = achiev.transform;
			backSprite.transform.localPosition = new Vector3(0, 330, -1);
			backSprite.transform.localScale = Vector3.one;

			GameObject text = new GameObject("text");
			text.transform.parent = backSprite.transform;
			text.transform.localPosition = new Vector3(55, 5, -1);
			text.transform.localScale = Vector3.one;

			TextMesh tm = text.AddComponent<TextMesh>();
			tm.text = Localization.GetString("new_achievement_paper", "achievements");
			// The font is loaded from Resources by path, and its material is reused for the text
			// renderer.
			tm.font = (Font)Resources.Load("gui/font/psicopatologia");
			tm.anchor = TextAnchor.MiddleCenter;
			tm.alignment = TextAlignment.Center;
			tm.characterSize = 15;

			MeshRenderer rend = text.AddComponent<MeshRenderer>();
			rend.castShadows = true;
			rend.receiveShadows = true;
			rend.material = tm.font.material;
			rend.material.color = new Color32(57, 45, 5, 255);

			TextMeshExtensions.AlignWords(tm, 500f, 90f);

			// Animate appearing
			achiev.transform.localScale = Vector3.zero;
			// Scale is zeroed just before this action, so the sheet grows from nothing to full
			// size.
			achiev.RunAction(
				Actions.Sequence.Create(
					Actions.ScaleTo.Create(0.5f, Vector3.one)
				)
			);

			// After delay - show achievement!
			ShowPostCard(achiev, () => FlyToDiary(achiev, onFinish));
        } );
	}

	/// <summary>
	/// Returns true as soon as any level whose numeric prefix lies within levelStart to levelEnd
	/// inclusive has its "_skipped" flag set.
	/// </summary>
	public bool AtLeastOneSkipped(int levelStart, int levelEnd) {
		bool isSkipped = false;

		foreach (var kvp in Levels.List()) {
			// Each key must start with an integer followed by '_'. For example, "12_forest" gives
			// 12. A key without '_' makes Substring throw.
			int currentLevel = int.Parse(kvp.Key.Substring(0, kvp.Key.IndexOf('_')));

			if ((currentLevel >= levelStart) && (currentLevel <= levelEnd) && GameState.Has(kvp.Key + "_skipped")) {
				isSkipped = true;
				break;
			}
		}

		return isSkipped;

	}

	/// <summary>
	/// The serialized camera. When it is set, the scene renders to a texture and scrolls through
	/// the camera controllers; when it is null, the ScrolledView fallbacks are used.
	/// </summary>
	public UnityEngine.Camera camera { get { return m_camera; } set { m_camera = value; } }

	/// <summary>
	/// Runs from Awake. It only does anything when a camera is assigned, in which case it routes
	/// the scene through that camera into a RenderTexture shown on a root sprite.
	/// </summary>
	private void OnAwakeScrollable()
	{
		if (m_camera != null)
		{

			foreach(Transform t in GetComponentsInChildren<Transform>())
			{
				if (t.name != "_camera") {
					// Every descendant except the camera object goes to layer 15, the only layer
					// the camera will render.
					t.gameObject.layer = 15; // IMAGES
				}
			}
			
			// invert order for letting true alpha transparency work
			if (m_recalculateRenderQueue)
			{
				foreach (Transform t in GetComponentsInChildren<Transform>())
				{
					if (t.renderer != null && t.renderer.sharedMaterial != null)
					{
						// Render queue is -(z*10) on the shared material. For example, z -500
						// gives 5000 and z -100 gives 1000, so more negative z draws later. Every
						// object that shares that material is affected.
						t.renderer.sharedMaterial.renderQueue = -(int)(t.transform.position.z * SCROLL_SPEED);
					}
				}
			}
			
			// The camera sees only layer 15.
			m_camera.cullingMask = 1 << 15;
			
			// camera need ALPHA channel for background render, so replace default camera script by AlphaFill
			if (m_camera.GetComponent<AlphaFill>() == null)
			{
				// AlphaFill is added once and never duplicated.
				m_camera.gameObject.AddComponent<AlphaFill>();
			}
			
			// setup background
			GameObject _gobj = new GameObject ("__root_sprite");
			// The root sprite is created after the layer pass, so it keeps its own layer and is
			// not drawn into its own texture.
			_gobj.transform.parent = this.transform;
			_gobj.transform.localPosition = new Vector3 (UI.middle.x, UI.middle.y, -900);
			m_rootSprite = _gobj.AddComponent<Sprite>();

			// rectangle that bound whole camera-seek zone
			m_rootSprite.hotSpot = new Vector2(UI.viewSize.x / 2, UI.viewSize.y / 2);

			// The RayCaster on the root sprite is given the scene camera.
			RayCaster raycaster = m_rootSprite.gameObject.AddComponent<RayCaster>();
			raycaster.camera = m_camera;

			// The assignment expression gives the camera a new RenderTexture of view size with a
			// 24-bit depth buffer, and the same texture becomes the sprite's image.
			m_rootSprite.Init(Shader.Find("vexillum/Sprites/Normal"),
									  m_camera.targetTexture = new RenderTexture((int)UI.viewSize.x, (int)UI.viewSize.y, 24));


			// For Direct3D devices, the texture is shifted by half a texel on each axis. For
			// example, a width of 1920 gives an x offset of 0.5/1920.
			if (SystemInfo.graphicsDeviceVersion.ToLower().StartsWith("direct"))
			{
				// Direct X shifting pixel by one
				m_rootSprite.material.SetTextureOffset("_MainTex", new Vector2(0.5f / UI.viewSize.x, 0.5f / UI.viewSize.y));
			}
		}
	}

	/// <summary>
	/// The getter prefers the PanZoomCameraController's bound and falls back to the cached field.
	/// </summary>
	public float scrollLeftDistance
	{
		get
		{
			if (camera != null && camera.GetComponent<PanZoomCameraController>() != null)
			{
				return camera.GetComponent<PanZoomCameraController>().scrollBoundsLeft;
			}
			return m_scrollLeftDistance;
		}
		
		set
		{
			// The change test compares against the cached field, not the getter. The value is then
			// pushed to the camera controller, or to the ScrolledView when there is no camera.
			if (m_scrollLeftDistance != value)
			{
				m_scrollLeftDistance = value;
				if (scrolled)
				{
					ValidateLeftScrollIndicator();
				}
				if (m_camera != null)
				{
					m_camera.GetComponent<PanZoomCameraController>().scrollBoundsLeft = value;
				}
				else if (GetComponent<ScrolledView>() != null)
				{
					GetComponent<ScrolledView>().leftFrontier = value;
				}
			}
		}
	}
	
	public float scrollRightDistance
	{
		get
		{
			if (camera != null && camera.GetComponent<PanZoomCameraController>() != null)
			{
				return camera.GetComponent<PanZoomCameraController>().scrollBoundsRight;
			}
			return m_scrollRightDistance;
		}
		
		set
		{
			if (m_scrollRightDistance != value)
			{
				m_scrollRightDistance = value;
				if (scrolled)
				{
					ValidateRightScrollIndicator();
				}
				if (m_camera != null)
				{
					m_camera.GetComponent<PanZoomCameraController>().scrollBoundsRight = value;
				}
				else if (GetComponent<ScrolledView>() != null)
				{
					GetComponent<ScrolledView>().rightFrontier = value;
				}
			}
		}
	}
	
	/// <summary>
	/// Setting the same value twice does nothing. A real change goes through SetScrollActive with
	/// scrollOnlyScale false.
	/// </summary>
	public bool scrolled
	{
		get
		{
			return m_scrolled;
		}
		
		set
		{
			if (m_scrolled != value)
			{
				SetScrollActive(value, false);
			}
		}
	}

	/// <summary>
	/// With a camera, activation enables the CameraController and creates edge zones along the axes
	/// that have non-zero bounds, plus indicators and arrows. Deactivation hides the zones and
	/// destroys the indicators. Without a camera, activation creates left and right zones at the
	/// screen edges.
	/// </summary>
	protected void SetScrollActive(bool active, bool scrollOnlyScale)
	{
		m_scrolled = active;
		if (m_camera != null)
		{
			// The CameraController component is enabled only while scrolling is active.
			var _cc = m_camera.GetComponent<CameraController>();
			if (_cc != null) {
				_cc.enabled = active;
			}

			if (active) {
				PanZoomCameraController cameraController = m_camera.GetComponent<PanZoomCameraController>();
				
				#region zone creating
				// Left and right zones are built once. Later activations reuse them.
				if (m_zoneScrolledLeft == null) {
					if (cameraController.scrollBoundsLeft != 0 || cameraController.scrollBoundsRight != 0) {
						// The zone is centred half a width in from the edge and spans the full
						// view height. With width 132 and leftSide 0, the centre x is 66.
						m_zoneScrolledLeft = CreateScrolledZone("zone_scrolled_left", new Vector2(UI.leftSide + ZONE_SCROLLED_WIDTH / 2, UI.middle.y), new Vector2(ZONE_SCROLLED_WIDTH, UI.viewSize.y));
						m_zoneScrolledRight = CreateScrolledZone("zone_scrolled_right", 
															   new Vector2(UI.rightSide - ZONE_SCROLLED_WIDTH / 2, UI.middle.y), 
															   new Vector2(ZONE_SCROLLED_WIDTH, UI.viewSize.y)
															   );
						m_zoneScrolledLeft.cursor = Cursor.Type.MoveLeft;
						m_zoneScrolledRight.cursor = Cursor.Type.MoveRight;
					}
				}

				// Top and bottom zones span the full view width and are placed half a width in
				// from the top and bottom edges.
				if (cameraController != null) {
					if (cameraController.scrollBoundsTop != 0 || cameraController.scrollBoundsBottom != 0) {
						m_zoneScrolledTop = CreateScrolledZone("zone_scrolled_top",
															 new Vector2(UI.middle.x, UI.topSide - ZONE_SCROLLED_WIDTH / 2),
															 new Vector2(UI.viewSize.x, ZONE_SCROLLED_WIDTH)
															 );
						m_zoneScrolledBottom = CreateScrolledZone("zone_scrolled_bottom",
															   new Vector2(UI.middle.x, UI.bottomSide + ZONE_SCROLLED_WIDTH / 2),
															   new Vector2(UI.viewSize.x, ZONE_SCROLLED_WIDTH)
															   );
						m_zoneScrolledTop.cursor = Cursor.Type.MoveUp;
						m_zoneScrolledBottom.cursor = Cursor.Type.MoveDown;
					}
				}
				#endregion zone creating

				// CreateScrollIndicators also creates the arrows. The validation then shows or
				// hides the indicators for the current x.
				CreateScrollIndicators();
				ValidateScrollIndicators();
			} else {
				// Zones are hidden rather than destroyed on this path, so a later activation can
				// reuse the left and right zones.
				if (m_zoneScrolledLeft != null) {
					m_zoneScrolledLeft.Hide();
					m_zoneScrolledRight.Hide();
				}

				if (m_zoneScrolledTop != null) {
					m_zoneScrolledTop.Hide();
					m_zoneScrolledBottom.Hide();
				}

				DestroyScrollIndicators();
			}
		} else {
			if (active) {
				// The no-camera zones are positioned from App.ScreenWidth and ScreenHeight rather
				// than UI sides, each half a zone width in from the edge.
				m_zoneScrolledLeft = CreateScrolledZone("zone_scrolled_left", new Vector2(ZONE_SCROLLED_WIDTH / 2, App.ScreenHeight / 2), new Vector2(ZONE_SCROLLED_WIDTH, UI.viewSize.y));
				m_zoneScrolledRight = CreateScrolledZone("zone_scrolled_right", 
				                                       new Vector2(App.ScreenWidth - ZONE_SCROLLED_WIDTH / 2, App.ScreenHeight / 2), 
				                                       new Vector2(ZONE_SCROLLED_WIDTH, UI.viewSize.y)
				                                       );
				m_zoneScrolledLeft.cursor = Cursor.Type.MoveLeft;
				m_zoneScrolledRight.cursor = Cursor.Type.MoveRight;
			} else if (m_scrolled) {
				if (m_zoneScrolledLeft != null) {
					Destroy(m_zoneScrolledLeft.gameObject);
				}
				
				if (m_zoneScrolledRight != null) {
					Destroy(m_zoneScrolledRight.gameObject);
				}

				if (m_zoneScrolledTop != null) {
					Destroy(m_zoneScrolledTop.gameObject);
				}

				if (m_zoneScrolledBottom != null) {
					Destroy(m_zoneScrolledBottom.gameObject);
				}

				DestroyScrollIndicators();
			}
		}

		// m_scrolled is set again at the end, so it equals active whichever branch ran.
		m_scrolled = active;
	}

	/// <summary>
	/// Creates a mouse zone with a BoxCollider of the given size under the scene, at z -910.
	/// </summary>
	private ActiveZone CreateScrolledZone(string name, Vector2 zonePosition, Vector2 size)
	{
		GameObject _gobj = new GameObject(name);
		ActiveZone res = _gobj.AddComponent<ActiveZone>();
		BoxCollider _bc = _gobj.AddComponent<BoxCollider>();
		_bc.size = size;
		_gobj.transform.parent = this.transform;
		// Every edge zone uses z -910.
		_gobj.transform.localPosition = new Vector3(zonePosition.x, zonePosition.y, -910);
		return res;
	}

	/// <summary>
	/// A negative animationTime, which is the default, jumps straight to newPos. Otherwise the
	/// target is clamped by CorrectDestination and approached with an ease-out of rate 2.
	/// </summary>
	public void ScrollTo(Vector2 newPos, float animationTime = -1)
	{
		if (camera != null)
		{
			var panZoomController = camera.GetComponent<CameraController>();
			if (animationTime < 0)
			{
				panZoomController.MoveTo(newPos);
			}
			else
			{
				Vector3 destination = new Vector3(newPos.x, newPos.y, panZoomController.transform.localPosition.z);
				destination = panZoomController.CorrectDestination(destination);
				
				Actions.EaseOut moveToAction = Actions.EaseOut.Create(Actions.LocalMoveTo.Create(animationTime, destination), 2.0f);
				
				// The controller is locked for the whole move. The CallFunc at the end of the
				// sequence unlocks it, so the lock is released only if the sequence completes.
				panZoomController.Lock();
				Actions.Action seqAction = Actions.Sequence.Create(
					moveToAction,
					Actions.CallFunc.Create(() =>
					                        {
						panZoomController.Unlock();
					})
					);
				RunAction(seqAction, panZoomController.gameObject);
			}
		}
	}

	/// <summary>
	/// Same as ScrollTo with a duration, but the movement is linear with no easing.
	/// </summary>
	public void SimpleScrollTo(Vector2 newPos, float animationTime = -1)
	{
		if (camera != null)
		{
			var panZoomController = camera.GetComponent<CameraController>();
			if (animationTime < 0)
			{
				panZoomController.MoveTo(newPos);
			}
			else
			{
				Vector3 destination = new Vector3(newPos.x, newPos.y, panZoomController.transform.localPosition.z);
				destination = panZoomController.CorrectDestination(destination);
				
				Actions.LocalMoveTo moveToAction = Actions.LocalMoveTo.Create(animationTime, destination);
				panZoomController.Lock();
				Actions.Action seqAction = Actions.Sequence.Create(
					moveToAction,
					Actions.CallFunc.Create(() =>
					                        {
						panZoomController.Unlock();
					})
					);
				RunAction(seqAction, panZoomController.gameObject);
			}
		}
	}

	/// <summary>
	/// Duration is the clamped distance divided by 300, capped at 0.5 seconds. For example, 90
	/// units takes 0.3 seconds and 600 units takes 0.5. The value is returned so callers can wait
	/// for it; 0 means the jump was instant or nothing happened.
	/// </summary>
	public float ScrollTo(Vector2 newPos, bool dynamically)
	{
		if (dynamically && camera != null)
		{
			var panZoomController = camera.GetComponent<CameraController>();
			Vector3 destination = new Vector3(newPos.x, newPos.y, panZoomController.transform.localPosition.z);
			destination = panZoomController.CorrectDestination(destination);
			
			// The distance is measured after clamping, so a target outside the bounds only pays
			// for the reachable part.
			float animationTime = Mathf.Min((destination - panZoomController.transform.localPosition).magnitude / 300f, 0.5f);
			ScrollTo(newPos, animationTime);

			return animationTime;
		}
		else
		{
			// Jumps immediately and returns 0. When there is no camera, nothing moves.
			ScrollTo(newPos, -1f);
		}
		return 0f;
	}

	/// <summary>
	/// With a positive duration, onFinish is called from a timer. Otherwise it runs synchronously
	/// before this method returns.
	/// </summary>
	public void ScrollTo(Vector2 destination, Action onFinish)
	{
		float timeScroll = ScrollTo(destination, true);
		if (timeScroll > 0)
		{
			AddTimer(timeScroll,
			         (t) => {
				onFinish();
			});
		}
		else
		{
			onFinish();
		}
	}

	/// <summary>
	/// Targets the PanZoomCameraController's startPos when the controller exists, otherwise
	/// UI.middle.
	/// </summary>
	public void ScrollToCenter(Action onFinish)
	{
		Vector2 destination = UI.middle;
		if (m_camera != null && m_camera.GetComponent<PanZoomCameraController>())
		{
			destination = (Vector2)m_camera.GetComponent<PanZoomCameraController>().startPos;
		}
		ScrollTo(destination, onFinish);
	}

	/// <summary>
	/// The zoom distance is used directly as the duration in seconds. For example, zoom 1.5 with
	/// minZoom 1.0 takes 0.5 seconds. The return value is that duration, or 0 when the change was
	/// instant.
	/// </summary>
	public float ZoomOut(bool dynamically = true)
	{
		if (camera != null)
		{
			PanZoomCameraController panZoomController = camera.GetComponent<PanZoomCameraController>();
			if (panZoomController != null)
			{
				// A non-dynamic call, or a zoom already at the minimum, sets minZoom immediately
				// and corrects the position.
				float scaleDistance = panZoomController.zoom - panZoomController.minZoom;
				if (dynamically && scaleDistance > 0) 
				{
					panZoomController.Lock();
					Actions.Action seqAction = Actions.Sequence.Create(
						Actions.ZoomTo.Create(scaleDistance, panZoomController.minZoom),
						Actions.CallFunc.Create(() =>
						                        {
							panZoomController.Unlock();
						})
						);
					panZoomController.RunAction(seqAction);
					return scaleDistance;
				}
				else
				{
					panZoomController.zoom = panZoomController.minZoom;
					panZoomController.CorrectPos();
				}
			}
		} else {
			// Without a camera, the ZoomedScreen's own zoom-out duration is returned, or 0 when
			// there is no ZoomedScreen.
			ZoomedScreen z = this.gameObject.GetComponent<ZoomedScreen>();
			if (z != null) return z.ZoomToMinScale();

		}
		return 0f;
	}

	public void ZoomOut(Action onFinish)
	{
		float timeScroll = ZoomOut(true);
		if (timeScroll > 0)
		{
			AddTimer(timeScroll,
			         (t) => {
				onFinish();
			});
		}
		else
		{
			onFinish();
		}
	}

	/// <summary>
	/// Scrolling and zooming start together, and the callback waits for the longer of the two. For
	/// example, a 0.3-second scroll with a 0.5-second zoom fires after 0.5 seconds.
	/// </summary>
	public void ZoomOutAndScroll(Vector2 destination, Action onFinish = null)
	{
		float timeAction = Mathf.Max(ScrollTo(destination, true), ZoomOut(true));
		if (timeAction > 0)
		{
			AddTimer(timeAction,
			         (t) => {
									    if (onFinish != null) { onFinish(); }
									});
		}
		else
		{
			if (onFinish != null) { onFinish(); }
		}
	}

	public void ZoomOutAndScrollToCenter(Action onFinish)
	{
		Vector2 destination = UI.middle;
		if (m_camera != null && m_camera.GetComponent<PanZoomCameraController>())
		{
			destination = (Vector2)m_camera.GetComponent<PanZoomCameraController>().startPos;
		}
		float timeAction = Mathf.Max(ZoomOut(true), ScrollTo(destination, true));
		if (timeAction > 0)
		{
			AddTimer(timeAction,
			         (t) => {
				onFinish();
			});
		}
		else
		{
			onFinish();
		}
	}

	/// <summary>
	/// Mirror of ZoomOut toward maxZoom. Without a PanZoomCameraController it returns 0, and there
	/// is no ZoomedScreen fallback.
	/// </summary>
	public float ZoomIn(bool dynamically = true)
	{
		if (camera != null)
		{
			PanZoomCameraController panZoomController = camera.GetComponent<PanZoomCameraController>();
			if (panZoomController != null)
			{
				float scaleDistance = panZoomController.maxZoom - panZoomController.zoom;
				if (dynamically && scaleDistance > 0) 
				{
					panZoomController.Lock();
					Actions.Action seqAction = Actions.Sequence.Create(
						Actions.ZoomTo.Create(scaleDistance, panZoomController.maxZoom),
						Actions.CallFunc.Create(() =>
						                        {
							panZoomController.Unlock();
						})
						);
					panZoomController.RunAction(seqAction);
					return scaleDistance;
				}
				else
				{
					panZoomController.zoom = panZoomController.maxZoom;
					panZoomController.CorrectPos();
				}
			}
		}
		return 0f;
	}

	public void ZoomIn(Action onFinish)
	{
		float timeScroll = ZoomIn(true);
		if (timeScroll > 0)
		{
			AddTimer(timeScroll,
			         (t) => {
				onFinish();
			});
		}
		else
		{
			onFinish();
		}
	}
	
#endregion scrolling

#region scrolling_indicators

	/// <summary>
	/// Left and right scroll hint sprites. They are created by CreateScrollIndicators and cleared
	/// by DestroyScrollIndicators.
	/// </summary>
	private Sprite m_layerIndicatorLeft;
	private Sprite m_layerIndicatorRight;

	/// <summary>
	/// Blinks only when SetIfNot reports that it set the per-scene flag, so once the flag exists
	/// the indicators do not blink again.
	/// </summary>
	protected void BlinkScrollArrowsIfNeeded()
	{
		if (GameState.SetIfNot(name + "indicators_blink", true))
		{
            IlluminateScrollsIndicator();
		}
	}

	private void ValidateScrollIndicators()
	{
		ValidateLeftScrollIndicator();
		ValidateRightScrollIndicator();
	}
	
	/// <summary>
	/// Hides the left indicator once x reaches the cached left distance. For example, with distance
	/// 200, x 200 hides it and x 150 shows it.
	/// </summary>
	private void ValidateLeftScrollIndicator()
	{
		if (x >= m_scrollLeftDistance)
		{
			HideLeftScrollIndicator();
		}
		else
		{
			ShowLeftScrollIndicator();
		}
	}
	
	/// <summary>
	/// Hides the right indicator once x reaches the negated right distance. For example, with
	/// distance 300, the indicator hides at x -300 or below.
	/// </summary>
	private void ValidateRightScrollIndicator()
	{
		if (x <= -m_scrollRightDistance)
		{
			HideRightScrollIndicator();
		}
		else
		{
			ShowRightScrollIndicator();
		}
	}
	
	/// <summary>
	/// Re-checks both indicators against the new position.
	/// </summary>
	private void OnPositionDidChange(GameElement scrollObject)
	{
		ValidateScrollIndicators();
	}
	
	/// <summary>
	/// Each indicator is built once, and only when its texture loads. Both use the same texture,
	/// and the left one is rotated by 180 degrees to point the other way. The arrows are created at
	/// the end either way.
	/// </summary>
	private void CreateScrollIndicators()
	{
		if (m_layerIndicatorLeft == null) {
			Texture indicatorLeftTex = WebPTexturesCache.GetTextureEx("gui/common/scene_scroll_indicator");
			if (indicatorLeftTex != null) {
				m_layerIndicatorLeft = Sprite.Create("indicator_left", Shader.Find("vexillum/Sprites/NormalShiny"), indicatorLeftTex, new Vector2(170, 86));
				m_layerIndicatorLeft.HotSpotToCenter();
				m_layerIndicatorLeft.transform.parent = this.transform;
				
				m_layerIndicatorLeft.transform.localPosition = new Vector3(55, -120, 0) + new Vector3(UI.leftSide + ZONE_SCROLLED_WIDTH / 2, UI.middle.y, -920);
				m_layerIndicatorLeft.transform.eulerAngles = new Vector3(0, 0, 180);
				
				// The indicators ignore the mouse so they do not take hover away from the edge
				// zones beneath them.
				m_layerIndicatorLeft.ignoreMouse = true;
			}
		}
		
		if (m_layerIndicatorRight == null) {
			Texture indicatorRightTex = WebPTexturesCache.GetTextureEx("gui/common/scene_scroll_indicator");
			if (indicatorRightTex != null) {
				m_layerIndicatorRight = Sprite.Create("indicator_right", Shader.Find("vexillum/Sprites/NormalShiny"), indicatorRightTex, new Vector2(170, 86));
				m_layerIndicatorRight.HotSpotToCenter();
				m_layerIndicatorRight.transform.parent = this.transform;
				
				m_layerIndicatorRight.transform.localPosition = new Vector3(-55, -120, 0) + new Vector3(UI.rightSide - ZONE_SCROLLED_WIDTH / 2, UI.middle.y, -920);

				m_layerIndicatorRight.ignoreMouse = true;
			}
		}

		CreateScrollArrows();
	}

	/// <summary>
	/// DestroyImmediate plus nulling the field lets CreateScrollIndicators rebuild the indicators
	/// on the next activation. The arrows are not destroyed here.
	/// </summary>
	protected void DestroyScrollIndicators()
	{
		if (m_layerIndicatorLeft != null)
		{
			DestroyImmediate(m_layerIndicatorLeft.gameObject);
			m_layerIndicatorLeft = null;
		}
		
		if (m_layerIndicatorRight != null)
		{
			DestroyImmediate(m_layerIndicatorRight.gameObject);
			m_layerIndicatorRight = null;
		}
	}

	/// <summary>
	/// Three cycles of 0.2 seconds up and 0.2 seconds down, 1.2 seconds in all. The right indicator
	/// gets a clone so that each sprite runs its own action instance.
	/// </summary>
	private void IlluminateScrollsIndicator()
	{
		if (m_layerIndicatorLeft != null && m_layerIndicatorRight != null)
		{
			Actions.IlluminateTo illumIn = Actions.IlluminateTo.Create(0.2f, 1f);
			Actions.IlluminateTo illumOut = Actions.IlluminateTo.Create(0.2f, 0f);
			Actions.Sequence sequence = Actions.Sequence.Create(illumIn, illumOut);
			Actions.SingleAction repeat = Actions.Repeat.Create(sequence, 3);
			
			m_layerIndicatorLeft.RunAction(repeat);
			m_layerIndicatorRight.RunAction(repeat.Clone());
		}
	}

	private void HideLeftScrollIndicator()
	{
		if (m_layerIndicatorLeft != null)
		{
			m_layerIndicatorLeft.Hide();
		}
	}
	
	private void HideRightScrollIndicator()
	{
		if (m_layerIndicatorRight != null)
		{
			m_layerIndicatorRight.Hide();
		}
	}

	protected void HideScrollIndicators()
	{
		HideLeftScrollIndicator();
		HideRightScrollIndicator();
	}

	private void ShowLeftScrollIndicator()
	{
		// Indicators stay hidden while "<name>_hide_scrolls" is true. OnStart resets this flag to
		// false.
		if (!(bool)GameState.Get(name + "_hide_scrolls", false) && m_layerIndicatorLeft != null)
		{
			m_layerIndicatorLeft.Show();
			m_layerIndicatorLeft.ignoreMouse = true;
		}
	}
	
	private void ShowRightScrollIndicator()
	{
		if (!(bool)GameState.Get(name + "_hide_scrolls", false) && m_layerIndicatorRight != null)
		{
			m_layerIndicatorRight.Show();
			m_layerIndicatorRight.ignoreMouse = true;
		}
	}

	private void ShowScrollIndicators()
	{
		ShowLeftScrollIndicator();
		ShowRightScrollIndicator();
	}

#endregion scrolling_indicators

	public override void OnBecameTop()
	{
		base.OnBecameTop();
	}

	public override void OnResignTop()
	{
		base.OnResignTop();
	}
	
	/// <summary>
	/// Delegates position correction to the CameraController when there is a camera, otherwise to
	/// the ScrolledView if one is present.
	/// </summary>
	public void CorrectPos()
	{
		if (m_camera != null)
		{
			m_camera.GetComponent<CameraController>().CorrectPos();
		} else {
			ScrolledView v = GetComponent<ScrolledView>();
			if (v != null) {
				v.CorrectPos();
			}
		}
	}
	
	// ===========================================================================

	private Vector2 m_lastMousePos = new Vector2(-1, -1);
	/// <summary>
	/// Becomes true once y drops by more than 2 between calls while a tool is carried. Only then
	/// can the lower-edge vertical scroll start. The flag resets when tool tracking stops.
	/// </summary>
	private bool m_doScrollByTool = false;

	/// <summary>
	/// Scrolls the camera while a tool is carried or the mouse is tracked. Speed grows with how
	/// deep the mouse is inside a 150-unit band along each edge.
	/// </summary>
	private void ScrollByActiveTool(float timeDelta)
	{
		Vector3 mousePos = App.mousePosition;
		// && binds tighter than ||, so the test reads: (an active tool not taken by click) or
		// App.trackingMouse.
		if (InventoryPanel.instance != null && InventoryPanel.instance.activeTool != null && !InventoryPanel.instance.toolTakedByClick || App.trackingMouse)
		{
			// Also stores the mouse position for the next comparison.
			if (mousePos.y < m_lastMousePos.y - 2)
			{
				// avoid scrolling by simple mouse move
				m_doScrollByTool = true;
			}
			m_lastMousePos = mousePos;
			
			Vector2 scrollSpeed = Vector2.zero;
			// Example with leftSide 0, mouse x 50 and timeDelta 0.02: -0.02*10*(150-50) = -20.
			if (mousePos.x < UI.leftSide + c_zoneScrolledWidth)
			{
				scrollSpeed.x = -timeDelta * SCROLL_SPEED * (UI.leftSide + c_zoneScrolledWidth - mousePos.x);
			}
			else if (mousePos.x > UI.rightSide - c_zoneScrolledWidth)
			{
				scrollSpeed.x = timeDelta * SCROLL_SPEED * (c_zoneScrolledWidth - (UI.rightSide - mousePos.x));
			}
			
			// The lower-edge vertical scroll needs both the fixed threshold and the downward-move
			// flag set above.
			if (mousePos.y < 109.994995f && m_doScrollByTool)
			{
				scrollSpeed.y = -timeDelta * SCROLL_SPEED * (c_zoneScrolledWidth - mousePos.y);
			}
			else if (mousePos.y > UI.viewSize.y - c_zoneScrolledWidth)
			{
				scrollSpeed.y = timeDelta * SCROLL_SPEED * (c_zoneScrolledWidth - (UI.viewSize.y - mousePos.y));
			}
			// The vector is applied only when a camera exists. Otherwise it is computed and
			// dropped.
			if (camera != null) {
				camera.GetComponent<CameraController>().MoveBy(scrollSpeed);
			}
		}
		else
		{
			m_doScrollByTool = false;
			m_lastMousePos = new Vector2(-1, -1);
		}
	}

	// ==========================================================================

	#region release black box

	/* ****************************** *
	 * Scene Controller Model         *
	 * used for hints and interations *
	 * areas scene navigation         *
	 * ****************************** */

	// registered child scenes. It might be activated by map click interaction.
	private Dictionary<string, ActiveZone> m_portals = new Dictionary<string, ActiveZone>();

	// are all tasks a complete
	protected bool m_complete;

	protected string m_returnLocationID = string.Empty;
	
	protected string m_lastHintedName = string.Empty;
	public string ReturnLocationID { get { return m_returnLocationID; } }

	/// <summary>
	/// Stored in GameState under "&lt;name&gt;_lastHintedName", so the choice of which zone not to
	/// repeat survives leaving and returning to the scene.
	/// </summary>
	public string lastHintedName { 
		get { return (string)GameState.Get(name + "_lastHintedName", string.Empty); } 
		set { GameState.Set(name + "_lastHintedName", value); } 
	}

	/// <summary>
	/// Keyed by trigger GameObject name, so triggers with the same name share one list. Only tasks
	/// incomplete when registered are added, and nothing here removes them after completion.
	/// </summary>
	private Dictionary<string, List<Task>> m_activeTasks = new Dictionary<string, List<Task>>();
	public Dictionary<string, List<Task>> activeTasks { get { return m_activeTasks; } }


	// ignore for hint closes apply tools
	private Dictionary<MouseResponder, List<string>> m_closesApplyTools = new Dictionary<MouseResponder, List<string>>();
	/// <summary>
	/// Zones added here are offered by HintCandidate whenever they accept the mouse.
	/// </summary>
	private List<MouseResponder> m_zonesForHint = new List<MouseResponder>();

	public bool complete
	{
		get { return m_complete; }
		set { m_complete = true; }
	}


	public Dictionary<string, ActiveZone> portals
	{
		get { return m_portals; }
	}

	/// <summary>
	/// Builds the global task before base.Awake. Then it creates the half-opacity black postcard
	/// fade, runs OnAwake and OnAwakeScrollable, listens for "ScreenStarted", destroys the objects
	/// marked for optimisation and clears "_is_needed_visit".
	/// </summary>
	public override void Awake()
	{
		m_globalTask = new Task(name + "_global");
		base.Awake();

		GameObject go = new GameObject("__fade");
		m_fade = go.AddComponent<ColorPlane>();
		m_fade.hotSpot = new Vector2(UI.viewSize.x / 2, UI.viewSize.y / 2);
		m_fade.Init(new Vector2(UI.viewSize.x, UI.viewSize.y));
		go.transform.parent = this.transform;
		// The whole scene position is subtracted here, unlike the movie fade, which subtracts only
		// z.
		go.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -700) - transform.localPosition;

		go.renderer.material.color = Color.black;
		m_fade.opacity = 0.5f;
		m_fade.Hide();

		this.OnAwake();

		OnAwakeScrollable();

		NotificationCenter.AddObserver("ScreenStarted", ScreenStarted);
		
		// Runs after the camera layer and render queue pass, so that pass has already visited the
		// objects destroyed here.
		DestroyObjectsIfNeeded();

		// Removes "<name>_is_needed_visit" when a profile exists.
		this.isNeededVisit = false;
	}
	
	/// <summary>
	/// Sets the static CurrentScene, gives every MouseResponder under the scene a right-click that
	/// drops the active tool, runs OnStart and marks the scene visited.
	/// </summary>
	public override void Start()
	{
		base.Start();

		CurrentScene = this;

		MouseResponder[] mrsp = GetComponentsInChildren<MouseResponder>();

		foreach(var obj in mrsp)
		{
			// Plain assignment replaces any right-click handler set earlier on that responder.
			obj.onRightMouseDown = DropActiveTool;
		}

		OnStart();

		// Set only on the first start. IsHaveFindTools and IsHaveTriggers treat a scene without
		// this flag as still having work.
		GameState.SetIfNot(name + "_visited", true);
	}

	public override void OnLeave()
	{
		// Flags are recalculated before leaving so that IsHaveFindTools and IsHaveTriggers, read
		// from other scenes, see this scene's final state.
		RecalcTasksFlag();
		OnLeaveEx();
		GlobalHint.RewriteGameInfo(this);
		base.OnLeave();
	}

	/// <summary>
	/// Removes the observer added in Awake.
	/// </summary>
	public virtual void OnDestroy()
	{
		NotificationCenter.RemoveObserver(ScreenStarted);
	}

	#region optimized zoom

	/// <summary>
	/// Objects listed here are destroyed in Awake only when UI.needOptimizeGraphics is set.
	/// </summary>
	[SerializeField]
	protected List<GameObject> m_objectsForDestroy = new List<GameObject>();

	private void DestroyObjectsIfNeeded()
	{
		if (UI.needOptimizeGraphics)
		{
			foreach (GameObject go in m_objectsForDestroy)
			{
				GameObject.Destroy(go);
			}
		}
	}
	
	#endregion optimized zoom

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		OnUpdate(timeDelta);
	}

	private Task m_globalTask;
	
	public Task globalTask { get { return m_globalTask; } }

	/// <summary>
	/// Assigned in Start and never cleared here, so it keeps the last started scene.
	/// </summary>
	public static Scene CurrentScene;

	// =============================================
#region level navigation
	private bool m_isNeedToReloadInventoryOnToolBeginFly = true;

	protected void AddAttractionStar(GameElement obj)
	{
	}
	
	/// <summary>
	/// A null portal is ignored. The default cursor is MoveUp.
	/// </summary>
	public void CreateLevelLink(ActiveZone portal, string levelID, Cursor.Type? cursor = null)
	{
		if (portal != null)
		{
			portal.onMouseClick += GoToLevel;
			// userInfo.Add and m_portals.Add both throw if the portal already has "levelID" or the
			// levelID is already registered, so each portal and levelID can be linked only once.
			portal.userInfo.Add("levelID", levelID);
			portal.cursor = cursor.HasValue ? cursor.Value : Cursor.Type.MoveUp;
			
			m_portals.Add(levelID, portal);
		}
	}

	public void CreateLevelLink(string activeZoneName, string levelID, Cursor.Type? cursor = null)
	{
		CreateLevelLink(this.GetObject<ActiveZone>(activeZoneName, false), levelID, cursor);
	}

	/// <summary>
	/// Keeps the loading animation no lower than TouchScreenHint.minLowBound. For example, with
	/// bound 100, a portal at y 40 places it at y 100.
	/// </summary>
	private void SetupLoadingAnimationPos(MouseResponder portal)
	{
		Vector2 pos = portal.transform.position;
		if (pos.y < TouchScreenHint.minLowBound)
		{
			pos.y = TouchScreenHint.minLowBound;
		}
		LoadingAnimation.animationPos = pos;
	}
	
	/// <summary>
	/// When a tool is active and dropping it succeeds, the click is used up by the drop and no
	/// level loads. s_dontDropTool or a tool taken by click skips this, so the level loads with the
	/// tool still held.
	/// </summary>
	protected void GoToLevel(MouseResponder portal)
	{
		if (InventoryPanel.instance != null && !s_dontDropTool && !InventoryPanel.instance.toolTakedByClick && InventoryPanel.instance.DropActiveTool(true, true))
		{
			return;
		}
		m_inputBlocker.Show();
		App.LoadLevel(portal.userInfo["levelID"] as string);
		// The input blocker is shown and the portal stops accepting the mouse, so repeated clicks
		// cannot start a second load.
		portal.ignoreMouse = true;
	}

	// hidden objects zoomScene -----
	private List<ActiveZone> m_hiddenObjects = new List<ActiveZone>();
	/// <summary>
	/// Uses the Zoom cursor and also records the portal in m_hiddenObjects, which HintCandidate
	/// offers as a later fallback.
	/// </summary>
	public void CreateHOLink(ActiveZone portal, string levelID)
	{
		CreateLevelLink(portal, levelID, Cursor.Type.Zoom);
		if (portal != null)
		{
			m_hiddenObjects.Add(portal);
		}
	}
	
	public void CreateHOLink(string activeZoneName, string levelID)
	{
		CreateHOLink(this.GetObject<ActiveZone>(activeZoneName, false), levelID);
	}
	// -----

	// minigame -----
	private List<ActiveZone> m_miniGames = new List<ActiveZone>();
	/// <summary>
	/// Also records the portal in m_miniGames, which both hint methods check separately.
	/// </summary>
	public void CreateMGLink(ActiveZone portal, string levelID, Cursor.Type? cursor = null)
	{
		CreateLevelLink(portal, levelID, cursor);
		if (portal != null)
		{
			m_miniGames.Add(portal);
		}
	}
	
	public void CreateMGLink(string activeZoneName, string levelID, Cursor.Type? cursor = null)
	{
		CreateMGLink(this.GetObject<ActiveZone>(activeZoneName, false), levelID, cursor);
	}
	// ----

	// fullscreen zoom scene ---
	protected List<ActiveZone> m_zooms = new List<ActiveZone>();

	/// <summary>
	/// The "&lt;levelID&gt;_is_fs_zoom" flag lets GlobalHintCandidate recognise this portal as a
	/// full-screen zoom.
	/// </summary>
	public void CreateFSZoomLink(ActiveZone portal, string levelID, Cursor.Type? cursor = null)
	{
		CreateLevelLink(portal, levelID, cursor);
		if (portal != null)
		{
			m_zooms.Add(portal);
			// Set every time the link is made, independent of visits.
			GameState.Set(levelID + "_is_fs_zoom", true);

			if (!cursor.HasValue || cursor.Value == Cursor.Type.Zoom)
			{
				AddAttractionStar(portal);
			}
		}
	}

	public void CreateFSZoomLink(string activeZoneName, string levelID, Cursor.Type? cursor = null)
	{
		CreateFSZoomLink(this.GetObject<ActiveZone>(activeZoneName, false), levelID, cursor);
	}

	/// <summary>
	/// A zoom opens as a screen over this scene instead of loading a level. It is registered in
	/// m_zooms and m_portals even when disabled, so OnZoomClose and the hint code can still find
	/// it.
	/// </summary>
	public void CreateZoomLink(ActiveZone portal, string levelID)
	{
		if (portal != null)
		{
			// A level flagged "<levelID>_disabled" gets no click handler or levelID; its portal is
			// only hidden.
			if (!GameState.Has(levelID + "_disabled"))						
			{											
				portal.onMouseClick += OpenZoom;						
				portal.userInfo.Add("levelID", levelID);
				portal.userInfo.Add("zoomPortal", true);						
				portal.cursor = Cursor.Type.Zoom;						
				AddAttractionStar(portal);						
			}											
			else 
			{
				portal.Hide();											
			}											
			
			m_zooms.Add(portal);
			m_portals.Add(levelID, portal);
		}
	}

	public void CreateZoomLink(string activeZoneName, string levelID)
	{
		CreateZoomLink(this.GetObject<ActiveZone>(activeZoneName, false), levelID);
	}
	
	/// <summary>
	/// Throws ArgumentException for an empty tip list. A null trigger is then ignored. Existing tip
	/// info is replaced, but the ShowTip handler is subscribed again on every call.
	/// </summary>
	public void ShowTipOnClick(GameElement trigger, params string[] tips)
	{
		if (tips.Length < 1) { throw new System.ArgumentException(); } // forse args length >= 1

		if (trigger != null)
		{
			trigger.cursor = Cursor.Type.Zoom;
			if (trigger.userInfo.ContainsKey("tip_info"))
			{
				trigger.userInfo["tip_info"] = new ShowTipInfo(tips);
			}
			else
			{
				trigger.userInfo.Add("tip_info", new ShowTipInfo(tips));
			}
			// Clicking cycles through the given tips with ShowTipInfo.GetNext.
			trigger.onMouseClick += ShowTip;
		}
	}

	/// <summary>
	/// Replaces tips only on triggers already set up by ShowTipOnClick. The empty-list check runs
	/// before the null check.
	/// </summary>
	public void OverrideTip(GameElement trigger, params string[] tips)
	{
		if (tips.Length < 1) { throw new System.ArgumentException(); } // forse args length >= 1
		if (trigger != null && trigger.userInfo.ContainsKey("tip_info"))
		{
			trigger.userInfo["tip_info"] = new ShowTipInfo(tips);
		}
	}

	public void RemoveTip(GameElement trigger)
	{
		if (trigger != null && trigger.userInfo.ContainsKey("tip_info"))
		{
			trigger.onMouseClick -= ShowTip;
			trigger.userInfo.Remove("tip_info");
		}
	}

	public void ShowTipOnClick(string triggerName, params string[] tips)
	{
		ShowTipOnClick(this.GetObject<GameElement>(triggerName, true), tips);
	}

	public void OverrideTip(string triggerName, params string[] tips)
	{
		OverrideTip(this.GetObject<GameElement>(triggerName, true), tips);
	}

	public void RemoveTip(string triggerName)
	{
		RemoveTip(this.GetObject<GameElement>(triggerName, true));
	}
	
	/// <summary>
	/// Unlike the MouseResponder overload, this one shows the tip even while a tool is active.
	/// </summary>
	private void ShowTip(GameEvent gameEvent)
	{
		ShowTipInfo info = gameEvent.author.userInfo["tip_info"] as ShowTipInfo;
		ShowTip(info.GetNext());
	}

	/// <summary>
	/// No tip is shown while a tool is active, so the click stays with tool handling.
	/// </summary>
	private void ShowTip(MouseResponder responder)
	{
		if (InventoryPanel.instance.activeTool != null)
		{
			return;
		}
		ShowTipInfo info = responder.userInfo["tip_info"] as ShowTipInfo;
		ShowTip(info.GetNext());
	}

	public void ShowTip(string tipID)
	{
		DoShowTip(tipID);
	}

	protected virtual void OnZoomOpen(ZoomScene zoom)
	{
	}

	/// <summary>
	/// Reads the zoom ID that CreateZoomLink stored on the portal.
	/// </summary>
	protected void OpenZoom(MouseResponder portal)
	{
		string zoomLevelID = portal.userInfo["levelID"] as string;
		OpenZoom(zoomLevelID);
	}

	/// <summary>
	/// Requests the screen, then records its ID so that ScreenStarted can recognise the screen by
	/// name and hook onClose. s_dontDropTool is set so the carried tool survives into the zoom.
	/// </summary>
	protected void OpenZoom(string zoomLevelID)
	{
		App.LoadScreen(zoomLevelID);
		// Entries stay in this list until a screen with a matching name starts.
		m_requestedZooms.Add(zoomLevelID);
		s_dontDropTool = true;
		OnZoomOpenEx(zoomLevelID);
	}

	/// <summary>
	/// The first tap only shows the navigation cursor. A tap after the cursor is shown, or any tap
	/// while holding a tool, opens the zoom.
	/// </summary>
	private void OpenZoomOnTouchScreen(MouseResponder portal)
	{
		object cursorShowed;
		// && binds tighter than ||, so this reads: (cursorShowed is present and true) or an active
		// tool.
		if (portal.userInfo.TryGetValue("cursorShowed", out cursorShowed) && (bool)cursorShowed || InventoryPanel.instance.activeTool != null)
		{
			SetupLoadingAnimationPos(portal);
			TouchScreenHint.DestroyAllNavigationCursor(this);
			OpenZoom(portal.userInfo["levelID"] as string);
		}
		else
		{
			TouchScreenHint.ShowNavigationCursor(portal);
		}
	}
	
	/// <summary>
	/// Same as the string overload, but marks the event processed first.
	/// </summary>
	private void OpenZoom(GameEvent gameEvent)
	{
		gameEvent.processed = true;
		string zoomLevelID = gameEvent.author.userInfo["levelID"] as string;
		App.LoadScreen(zoomLevelID);
		m_requestedZooms.Add(zoomLevelID);
		s_dontDropTool = true;
		OnZoomOpenEx(zoomLevelID);
	}

	/// <summary>
	/// When the zoom has disabled itself and a portal is registered under the zoom's name, that
	/// portal is hidden. The zoom's name must therefore match the levelID used at registration.
	/// </summary>
	public virtual void OnZoomClose(ZoomScene zoom)
	{
		if (!zoom.enabled && m_portals.ContainsKey(zoom.name))
		{
			ActiveZone portal = m_portals[zoom.name];
			portal.Hide();
		}
		OnZoomCloseEx();
	}

	/// <summary>
	/// Zoom IDs requested by OpenZoom that have not started yet.
	/// </summary>
	private List<string> m_requestedZooms = new List<string>();

	/// <summary>
	/// Matches a newly started screen against the pending zoom IDs. The first match gets OnZoomOpen
	/// and an onClose hook, and is removed from the list.
	/// </summary>
	private void ScreenStarted(Notification notify)
	{
		Screen screen = notify.sender as Screen;
		foreach(string zoomID in m_requestedZooms)
		{
			if (zoomID == screen.name)
			{
				ZoomScene zoom = screen as ZoomScene; 
				OnZoomOpen(zoom);
				zoom.onClose += OnZoomClose;
				// Removing inside the foreach is followed by break, so enumeration never resumes
				// on the changed list.
				m_requestedZooms.Remove(zoomID);
				break;
			}
		}
	}

#endregion level navigation

	/// <summary>
	/// Task names skipped by HintCandidate.
	/// </summary>
	protected List<string> m_hintIgnoredTasks = new List<string>();

	/// <summary>
	/// Writes "&lt;name&gt;_is_has_find_tools" as true if any incomplete find-tool task that still
	/// has a reference has a clickable trigger or a "_trigger_active" flag. Passing true skips
	/// every match, so the flag is written false.
	/// </summary>
	protected void RecalcFindToolsFlag(bool taskComplete = false)
	{
		foreach (var _tasks in activeTasks)
		{
			foreach (var _task in _tasks.Value)
			{
				var _findTask = _task as FindToolTask;
				
				// The reference check means tasks whose reference was destroyed in OnToolFound no
				// longer count.
				if (!taskComplete && (_findTask != null) && (_findTask.reference != null) && !_findTask.complete)
				{
					if (!_findTask.trigger.ignoreMouse || (bool)GameState.Get(_findTask.trigger.name + "_trigger_active", false))
					{				
						GameState.Set(name + "_is_has_find_tools", true);
						return;
					}
				}
			}
		}
		
		GameState.Set(name + "_is_has_find_tools", false);
	}
	
	/// <summary>
	/// Same rule as RecalcFindToolsFlag for trigger tasks, written to
	/// "&lt;name&gt;_is_has_triggers", without the reference requirement.
	/// </summary>
	protected void RecalcTriggersFlag(bool taskComplete = false)
	{
		foreach (var _tasks in activeTasks)
		{
			foreach (var _task in _tasks.Value)
			{
				var _triggersTask = _task as TriggerTask;
				
				if (!taskComplete && (_triggersTask != null) && !_triggersTask.complete)
				{
					if (!_triggersTask.trigger.ignoreMouse || (bool)GameState.Get(_triggersTask.trigger.name + "_trigger_active", false))
					{				
						GameState.Set(name + "_is_has_triggers", true);
						return;
					}
				}
			}
		}
		
		GameState.Set(name + "_is_has_triggers", false);
	}

	public void RecalcTasksFlag()
	{
		RecalcFindToolsFlag();
		RecalcTriggersFlag();
	}

#region tasks

	/// <summary>
	/// The overloads funnel into the private version. A GameElement overload passes a null
	/// reference object, and the name overloads look the reference up with GetChild.
	/// </summary>
	public FindToolTask AddFindToolTask(string toolName, GameElement trigger, Action<Task> callback = null)
	{
		return AddFindToolTask(toolName, null, trigger, callback);
	}
	
	public FindToolTask AddFindToolTask(string toolName, string refObjectName, Action<Task> callback = null)
	{
		return AddFindToolTask(toolName, refObjectName, null, callback);
	}
	
	public FindToolTask AddFindToolTask(string toolName, string refObjectName, ActiveZone proxy, Action<Task> callback = null)
	{
		return AddFindToolTask(toolName, this.GetChild(refObjectName, false), proxy, callback);
	}
	
	public FindToolTask AddFindToolTask(string toolName, GameObject refObject, ActiveZone proxy, Action<Task> callback = null)
	{
		return AddFindToolTask(toolName, refObject, proxy as GameElement, callback);
	}
	
	/// <summary>
	/// With no trigger, the reference object's GameElement is used, and null is returned when
	/// neither exists. With no reference object, the trigger's own GameObject is used.
	/// </summary>
	private FindToolTask AddFindToolTask(string toolName, GameObject refObject, GameElement trigger, Action<Task> callback)
	{
		if (trigger == null)
		{
			if (refObject == null)
			{
				return null;
			}
			trigger = refObject.GetComponent<GameElement>();
			if (trigger == null)
			{
				return null;
			}
		}
		// From here on both trigger and refObject are non-null.
		if (refObject == null)
		{
			refObject = trigger.gameObject;
		}
		
		trigger.cursor = Cursor.Type.HandAnimated;
		FindToolTask findToolTask = new FindToolTask(toolName, refObject, trigger);
		// Completion handlers run in this order: OnToolFound, then clearing "_trigger_active" and
		// recalculating (which writes false), then the caller's callback.
		findToolTask.onComplete += OnToolFound;
		findToolTask.onComplete += (a) => { GameState.Remove(trigger.name + "_trigger_active"); RecalcFindToolsFlag(true); };
		if (callback != null)
		{
			findToolTask.onComplete += callback;
		}
		
		// Added to the global task even if already complete. Only incomplete tasks go into
		// m_activeTasks.
		m_globalTask.AddSubtask(findToolTask);
		
		AddAttractionStar(trigger);
		
		if (!findToolTask.complete)
		{
			List<Task> _tasks = null;
			if (m_activeTasks.ContainsKey(trigger.name))
			{
				_tasks = m_activeTasks[trigger.name];
			}
			else
			{
				_tasks = new List<Task>();
				m_activeTasks.Add(trigger.name, _tasks);
			}
			_tasks.Add(findToolTask);
		}

		return findToolTask;
	}

	// virtual for case, that child is need to close attached zoom of parent
	public virtual void OnToolFound(Task task)
	{
		// If the task already reports complete, the trigger is hidden and the reference destroyed.
		// Otherwise the tool is added or fetched, its piece count advanced, and ToolFoundScreen
		// shown, with OnToolFoundFinish run when that screen is done.
		FindToolTask findToolTask = task as FindToolTask;
		if (findToolTask.complete)
		{
			if (findToolTask.trigger != null)
			{
				findToolTask.trigger.Hide();
			}
			
			if (findToolTask.reference != null)
			{
				Destroy(findToolTask.reference);
				findToolTask.reference = null;
			}
		}
		else
		{
			if (findToolTask.trigger != null)
			{
				findToolTask.trigger.Hide();
			}
			
			Tool newTool = null;
			if (!Tools.Have(findToolTask.toolName))
			{
				newTool = Tools.Add(findToolTask.toolName);
			}
			else
			{
				newTool = Tools.Get(findToolTask.toolName);
			}
			
			// For multi-piece tools, one piece is counted and the task tag is set in GameState.
			// For example, with 3 pieces, piecesFound goes from 0 to 1.
			if (newTool.pieces > 1)
			{
				newTool.piecesFound++;
				GameState.Set(findToolTask.tag, true);
			}
			
			// can be redundant (can be set flying in ToolFoundScreen)
			newTool.flying = true;
			
			// The flying flag stays true until this callback, so the inventory reload happens only
			// after the found-tool screen.
			ToolFoundScreen.Show(findToolTask, (ToolFoundScreen scr) => {
				if (m_isNeedToReloadInventoryOnToolBeginFly)
				{
					newTool.flying = false;
					InventoryPanel.Reload();			
				}
				OnToolFoundFinish(newTool);
			});
		}
	}

	protected virtual void OnToolFoundFinish(Tool tool)
	{

	}

	/// <summary>
	/// Sets the trigger's cursor and wires wrong-tool handling. It returns null for a null trigger,
	/// and only incomplete tasks are filed in m_activeTasks.
	/// </summary>
	public ApplyToolTask AddApplyToolTask(string toolName, GameElement trigger, Action<Task> callback, Cursor.Type cursor, bool multiuse = false)
	{
		if (trigger != null)
		{
			trigger.cursor = cursor;
			ApplyToolTask applyToolTask = new ApplyToolTask(name, toolName, trigger, multiuse);
			if (callback != null)
			{
				applyToolTask.onComplete += callback;
			}
			
			// Every wrong application goes through OnWrongTool, which also resets s_dontDropTool.
			applyToolTask.onWrongTool += OnWrongTool;
			m_globalTask.AddSubtask(applyToolTask);
			
			if (!applyToolTask.complete)
			{
				List<Task> _tasks = null;
				if (m_activeTasks.ContainsKey(trigger.name))
				{
					_tasks = m_activeTasks[trigger.name];
				}
				else
				{
					_tasks = new List<Task>();
					m_activeTasks.Add(trigger.name, _tasks);
				}
				_tasks.Add(applyToolTask);
				
				AddAttractionStar(trigger);
			}
			return applyToolTask;
		}
		return null;
	}

	public ApplyToolTask AddApplyToolTask(string toolName, string triggerName, Action<Task> callback, bool multiuse = false)
	{
		return AddApplyToolTask(toolName, this.GetObject<GameElement>(triggerName, true), callback, Cursor.Type.Zoom, multiuse);
	}

	public ApplyToolTask AddApplyToolTask(string toolName, GameElement trigger, Action<Task> callback, bool multiuse = false)
	{
		return AddApplyToolTask(toolName, trigger, callback, Cursor.Type.Zoom, multiuse);
	}
	
	/// <summary>
	/// Resets s_dontDropTool, so the next level link will drop the tool again, then shows the next
	/// wrong-tool tip.
	/// </summary>
	public virtual void OnWrongTool(ApplyToolTask task)
	{
        s_dontDropTool = false;
		OnWrongToolEx(task);
	}
	
	private void DropActiveTool(MouseResponder obj)
	{
		if (InventoryPanel.instance != null) 
		{
			InventoryPanel.instance.DropActiveTool();
		}
	}

	/// <summary>
	/// A click with an active tool first tries to drop it. The callback runs only when nothing was
	/// dropped or there is no inventory panel. Null arguments are ignored.
	/// </summary>
	public void AddTrigger(MouseResponder trigger, Action<MouseResponder> callback)
	{
		if (trigger == null || callback == null)
		{
			return;
		}
		trigger.onMouseClick += (MouseResponder mrsp) => 
		{
			// A successful drop uses up the click.
			if (InventoryPanel.instance == null || !InventoryPanel.instance.DropActiveTool())
			{
				callback(trigger);
			}
		};
	}

	/// <summary>
	/// Wraps a clickable object as a completable task. A null trigger returns null, and the cursor
	/// changes only when one is given.
	/// </summary>
	public TriggerTask AddTriggerTask(MouseResponder trigger, Action<Task> onTask, Cursor.Type? cursor = null)
	{
		if (trigger != null)
		{
			// The task name is the scene name, the trigger name and "_trg" joined together. For
			// example, "hall" and "door" give "halldoor_trg".
			TriggerTask triggerTask = new TriggerTask(name + trigger.name + "_trg", trigger);
			triggerTask.onComplete += (a) => { GameState.Remove(trigger.name + "_trigger_active"); RecalcTriggersFlag(true); };
			if (onTask != null)
			{
				triggerTask.onComplete += onTask;
			}
			m_globalTask.AddSubtask(triggerTask);
			
			if (!triggerTask.complete)
			{
				AddAttractionStar(trigger as GameElement);
				List<Task> _tasks = null;
				if (m_activeTasks.ContainsKey(trigger.name))
				{
					_tasks = m_activeTasks[trigger.name];
				}
				else
				{
					_tasks = new List<Task>();
					m_activeTasks.Add(trigger.name, _tasks);
				}
				_tasks.Add(triggerTask);
			}
			
			if (cursor.HasValue)
			{
				trigger.cursor = cursor.Value;
			}
			
			return triggerTask;
		}
		return null;
	}

	/// <summary>
	/// Moves the given tasks out of the global task into a new group, then adds the group back to
	/// the global task. An empty list returns null.
	/// </summary>
	public Task MakeCompositeTask(string task_name, params Task[] tasks)
	{
		if (tasks.Length < 1)
		{
			return null;
		}

		Task result = new Task(task_name);
		foreach(Task t in tasks)
		{
			m_globalTask.RemoveSubtask(t);
			result.AddSubtask(t);
		}
		m_globalTask.AddSubtask(result);
		return result;
	}

	/// <summary>
	/// Adds the tool name to the zone's list, creating the list on first use. Duplicate names are
	/// ignored, and a null zone is ignored.
	/// </summary>
	protected void RegisterClosesApplyTool(string toolName, MouseResponder zone)
	{
		if (zone == null)
		{
			return;
		}
		
		if (!m_closesApplyTools.ContainsKey(zone))
		{
			m_closesApplyTools.Add(zone, new List<string>() { toolName });
		}
		else
		{
			List<string> toolNames = m_closesApplyTools[zone];
			if (!toolNames.Contains(toolName))
			{
				toolNames.Add(toolName);
			}
		}
	}
	
	protected void RegisterClosesApplyTool(string toolName, string zoneName)
	{
		RegisterClosesApplyTool(toolName, this.GetObject<MouseResponder>(zoneName, true));
	}
	
	protected void RemoveClosesApplyTool(string toolName, MouseResponder zone)
	{
		if (zone == null)
		{
			return;
		}
		List<string> toolNames = null;
		if (m_closesApplyTools.TryGetValue(zone, out toolNames))
		{
			toolNames.Remove(toolName);
		}
	}
	
	protected void RemoveClosesApplyTool(string toolName, string zoneName)
	{
		RemoveClosesApplyTool(toolName, this.GetObject<MouseResponder>(zoneName, true));
	}

	/// <summary>
	/// Duplicates and null zones are ignored.
	/// </summary>
	protected void RegisterZoneForHint(MouseResponder zone)
	{
		if (zone == null)
		{
			return;
		}
		
		if (!m_zonesForHint.Contains(zone))
		{
			m_zonesForHint.Add(zone);
		}
	}
	
	protected void RemoveZoneForHint(MouseResponder zone)
	{
		if (zone == null)
		{
			return;
		}
		
		m_zonesForHint.Remove(zone);
	}
	
	/// <summary>
	/// Write-only. It does nothing without a current profile. true sets
	/// "&lt;name&gt;_is_needed_visit" and false removes it.
	/// </summary>
	protected bool isNeededVisit
	{
		set
		{
			if (Profiles.current != null)
			{
				if (value == true)
				{
					GameState.Set(name + "_is_needed_visit", true);
				}
				else
				{
					GameState.Remove(name + "_is_needed_visit");
				}
			}
		}
	}

	/// <summary>
	/// Rebuilt on every GlobalHintCandidate call and filled by FindActiveTasks. The apply zone and
	/// tool name lists are parallel, so equal indexes belong together.
	/// </summary>
	private List<MouseResponder> activeFindToolTaskZones;
	private List<MouseResponder> activeApplyToolTaskZones;
	private List<string> activeApplyToolTaskToolNames;
	private List<MouseResponder> activeTriggerTaskZones;

	/// <summary>
	/// Walks the task tree depth first. Completed tasks and everything below them are skipped. Each
	/// incomplete task with a clickable trigger is sorted into its list.
	/// </summary>
	private void FindActiveTasks(Task rootTask)
	{
		if (rootTask.subTasks.Count != 0)
		{
			foreach (Task subTask in rootTask.subTasks)
			{
				if (!subTask.complete)
				{
					// An apply task counts only while the player holds its tool whole: either one
					// piece, or every piece found.
					if (subTask is ApplyToolTask && !(subTask as ApplyToolTask).trigger.ignoreMouse)
					{
						ApplyToolTask applyToolTask = subTask as ApplyToolTask;
						foreach(Tool tool in Tools.GetAllAlive())
						{
							if (applyToolTask.toolName == tool.name)
							{
								if (tool.pieces <= 1 || tool.piecesFound >= tool.pieces)
								{
									activeApplyToolTaskZones.Add(applyToolTask.trigger);
									activeApplyToolTaskToolNames.Add(applyToolTask.toolName);
									break;
								}
							}
						}
					}
					
					if (subTask is FindToolTask && !(subTask as FindToolTask).trigger.ignoreMouse)
					{
						FindToolTask findToolTask = subTask as FindToolTask;
						activeFindToolTaskZones.Add(findToolTask.trigger);
					}

					if (subTask is TriggerTask && !(subTask as TriggerTask).trigger.ignoreMouse)
					{
						TriggerTask triggerTask = subTask as TriggerTask;
						activeTriggerTaskZones.Add(triggerTask.trigger);
					}
					
					// Recursion descends only into incomplete tasks.
					FindActiveTasks(subTask);
				}
			}
		}
	}

	/// <summary>
	/// Picks a zone to hint and records its name. One zone, or several all with the same name,
	/// returns the first. Otherwise a random zone whose name differs from the last hint is chosen.
	/// For example, with zones A and B and last hint A, B is chosen.
	/// </summary>
	private Vector2 GetRandomPosition(List<MouseResponder> activeTaskZones)
	{
		if (activeTaskZones.Count == 1)
		{
			lastHintedName = activeTaskZones[0].name;
			return activeTaskZones[0].transform.position;
		}
		
		// Catches lists that repeat one name, where the avoid-last rule could not find another
		// zone.
		bool equals = true;
		for (int i = 1; i < activeTaskZones.Count; ++i)
		{
			if (activeTaskZones[i].name != activeTaskZones[0].name)
			{
				equals = false;
				break;
			}
		}
		
		if (equals)
		{
			lastHintedName = activeTaskZones[0].name;
			return activeTaskZones[0].transform.position;
		}
		
		// The new name is written through lastHintedName, so the next call avoids it.
		MouseResponder hintedZone = Randomizer.Select<MouseResponder>(activeTaskZones, (zone) => { return zone.name != lastHintedName; });
		lastHintedName = hintedZone.name;
		return hintedZone.transform.position;
	}
	
	/// <summary>
	/// Same selection rule as the MouseResponder overload, for ActiveZone lists.
	/// </summary>
	private Vector2 GetRandomPosition(List<ActiveZone> activeTaskZones)
	{
		if (activeTaskZones.Count == 1)
		{
			lastHintedName = activeTaskZones[0].name;
			return activeTaskZones[0].transform.position;
		}
		
		bool equals = true;
		for (int i = 1; i < activeTaskZones.Count; ++i)
		{
			if (activeTaskZones[i].name != activeTaskZones[0].name)
			{
				equals = false;
				break;
			}
		}
		
		if (equals)
		{
			lastHintedName = activeTaskZones[0].name;
			return activeTaskZones[0].transform.position;
		}
		
		ActiveZone hintedZone = Randomizer.Select<ActiveZone>(activeTaskZones, (zone) => { return zone.name != lastHintedName; });
		lastHintedName = hintedZone.name;
		return hintedZone.transform.position;
	}

	private bool ZOOMS_HINTED
	{
		get
		{
			bool isHinted = false;
			return isHinted;
		}
	}

	private bool PORTALS_HINT_AVAILABLE
	{
		get
		{
			bool available = true;
			return available;
		}
	}

	public bool isAllZoomsVisited
	{
		get { return m_isAllZoomsVisited; }
	}

	/// <summary>
	/// Global hint order: find-tool zones, apply-tool zones, trigger zones, mini quests, minigames,
	/// zoom portals, then level portals. Returns null when none qualify. Several GameState flags
	/// tell other code which kind of hint was chosen.
	/// </summary>
	public virtual Vector2? GlobalHintCandidate()
	{
		Task rootTask = globalTask;
		
		activeFindToolTaskZones = new List<MouseResponder>();
		activeApplyToolTaskZones = new List<MouseResponder>();
		activeApplyToolTaskToolNames = new List<string>();
		activeTriggerTaskZones = new List<MouseResponder>();
		
		FindActiveTasks(rootTask);

		// Find-tool zones win even when apply or trigger zones also exist.
		if (activeFindToolTaskZones.Count != 0)
		{
			return GetRandomPosition(activeFindToolTaskZones);
		}

		if (activeApplyToolTaskZones.Count != 0)
		{
			Vector2 pos = GetRandomPosition(activeApplyToolTaskZones);
			
			// In Regular game type, the hinted tool name is stored by finding the hinted zone by
			// name and taking its index in the parallel lists. The first zone with that name
			// supplies the index.
			if (Profiles.current.options.gameType == (int)ProfileOptions.GameType.Regular)
			{
				MouseResponder activeZone = this.GetObject<MouseResponder>(lastHintedName, true);
				int index = activeApplyToolTaskZones.IndexOf(activeZone);
				GameState.Set("is_applytooltask_hinted", activeApplyToolTaskToolNames[index]);
			}
			return pos;
		}

		if (activeTriggerTaskZones.Count != 0)
		{
			return GetRandomPosition(activeTriggerTaskZones);
		}
		// Set once all task-based candidates are exhausted. It is cleared again only if the method
		// ends with null.
		GameState.Set("is_transition_hinted", true);

		// complete mini way 
		List<MiniQuestsInfo> miniQuests = GlobalHint.GetMiniQuestsInfo(name);
		// A mini quest object qualifies when it accepts the mouse and its ready state in GameState
		// equals the expected value.
		if (miniQuests != null) {
			List<MouseResponder> candidats = new List<MouseResponder>();
			foreach (var mq in miniQuests) {
				MouseResponder mqObj = this.GetObject<MouseResponder>(mq.objectName, true);
				if (mqObj != null && !mqObj.ignoreMouse && ((bool)GameState.Get(mq.readyStateName, false) == mq.readyStateValue))
				{
					candidats.Add(mqObj);
				}
			}
			if (candidats.Count > 0) {
				return GetRandomPosition(candidats);
			}
		}

		// mini game
		List<ActiveZone> miniListToUse = new List<ActiveZone>();
		// A minigame portal qualifies as a candidate, as a scene needing a visit, or when its
		// ready state is true.
		foreach (var portal in m_miniGames)
		{
			if (!portal.ignoreMouse)
			{
				object levelID = string.Empty;
				if (portal.userInfo.TryGetValue("levelID", out levelID))
				{
					string lvl = levelID as string;
					
					GlobalHint.ReloadVisitedCandidate(name);
					if (GlobalHint.Candidate(lvl) || GlobalHint.IsSceneNeededVisit(lvl))
					{
						miniListToUse.Add(portal);
					}
					else if (GlobalHint.GetMGReadyState(lvl) != null) {
						// A null ready state means no minigame state is recorded, and the portal
						// is skipped.
						if (GlobalHint.GetMGReadyState(lvl).Value) {
							miniListToUse.Add(portal);
						}
					}
				}
			}
		}			
		if (miniListToUse.Count != 0)
		{
			return GetRandomPosition(miniListToUse);
		}

		if (PORTALS_HINT_AVAILABLE)
		{
			// zooms and portals calculation
			Dictionary<string, ActiveZone> safeSearchPortals = portals;
			
			// Portal entries are re-keyed by zone GameObject name, because LevelInfo refers to
			// zones by name. Two zones with the same name would make Add throw.
			Dictionary<string, MouseResponder> zoomportals = new Dictionary<string, MouseResponder>();
			Dictionary<string, MouseResponder> portalsToUse = new Dictionary<string, MouseResponder>();
			
			// Full-screen zooms whose cursor is not Zoom. Hinting one of them sets
			// "is_portal_hinted".
			List<string> toolOrZoomProvokers = new List<string>(); // fs zooms with hot spot and others... used for weigh -1f;
			
			foreach (var kvp in safeSearchPortals)
			{
				if (!kvp.Value.ignoreMouse)
				{
					// levelIDs containing "_zoom_" count as zooms; every other enabled portal
					// counts as a level portal.
					if (kvp.Key.Contains("_zoom_"))
					{
						zoomportals.Add(kvp.Value.name, kvp.Value);
						// The "_is_fs_zoom" flag comes from CreateFSZoomLink.
						if (GameState.Has(kvp.Key + "_is_fs_zoom") && kvp.Value.cursor != Cursor.Type.Zoom)
						{
							toolOrZoomProvokers.Add(kvp.Value.name);
						}
					}
					else
					{
						portalsToUse.Add(kvp.Value.name, kvp.Value);
					}
				}
			}
			
			// Without level info for this scene, zoom and portal hints are skipped and the method
			// returns null.
			LevelInfo currentInfo = GlobalHint.GetLevelInfo(name);
			if (currentInfo != null)
			{
				List<MouseResponder> zooms = new List<MouseResponder>();
				foreach (ZoomsInfo zi in currentInfo.Zooms)
				{
					if (zoomportals.ContainsKey(zi.zoneName) && !zoomportals[zi.zoneName].ignoreMouse)
					{
						if (GlobalHint.Candidate(zi.zoomName) || GlobalHint.IsSceneNeededVisit(zi.zoomName))
						{
							zooms.Add(zoomportals[zi.zoneName]);
						}
					}
				}
				
				GlobalHint.ReloadVisitedCandidate(name);
				
				// randomize and hint
				if (zooms.Count != 0)
				{
					Vector2 pos = GetRandomPosition(zooms);
					// Records the hinted zoom only when it is one of the full-screen zooms
					// collected above.
					if (ZOOMS_HINTED || toolOrZoomProvokers.Contains(lastHintedName))
					{
						GameState.Set("is_portal_hinted", lastHintedName);
					}
					return pos;
				}
				
				// Level portals are tried only when no zoom qualified, and always record the
				// hinted portal.
				List<MouseResponder> Portals = new List<MouseResponder>();
				foreach (PortalsInfo pi in currentInfo.Portals)
				{
					if (portalsToUse.ContainsKey(pi.zoneName) && !portalsToUse[pi.zoneName].ignoreMouse)
					{
						if (GlobalHint.Candidate(pi.levelName) || GlobalHint.IsSceneNeededVisit(pi.levelName))
						{
							Portals.Add(portalsToUse[pi.zoneName]);
						}
					}
				}
				
				GlobalHint.ReloadVisitedCandidate(name);
				
				// randomize and hint
				if (Portals.Count != 0)
				{
					Vector2 pos = GetRandomPosition(Portals);
					GameState.Set("is_portal_hinted", lastHintedName);
					return pos;
				}
			}
		}
		
		// Reaching this point means nothing was hinted, so the transition flag set earlier is
		// undone.
		GameState.Set("is_transition_hinted", false);
		return null;
	}

	/// <summary>
	/// A scene never visited counts as still having tools to find. A visited scene without a stored
	/// flag counts as having none.
	/// </summary>
	public static bool IsHaveFindTools(string zoomName)
	{
		if (!GameState.Has(zoomName + "_visited"))
		{
			return true;
		}
		object haveFindTools = GameState.Get(zoomName + "_is_has_find_tools");
		return haveFindTools == null ? false : (bool)haveFindTools;
	}
	
	public static bool IsHaveTriggers(string zoomName)
	{
		if (!GameState.Has(zoomName + "_visited"))
		{
			return true;
		}
		object haveTriggers = GameState.Get(zoomName + "_is_has_triggers");
		return haveTriggers == null ? false : (bool)haveTriggers;
	}

    private bool m_isAllZoomsVisited = true;
	/// <summary>
	/// Names added here are skipped by HintCandidate's task checks.
	/// </summary>
	public void AddTaskToHintIgnore(string triggerTaskName)
	{
		m_hintIgnoredTasks.Add(triggerTaskName);
	}

	/// <summary>
	/// In-scene hint order: usable apply-tool targets, registered close zones and m_zonesForHint;
	/// then find-tool or trigger zones; then a null result if an enabled zoom or minigame is still
	/// unvisited; then hidden-object links and ready minigames; then zooms or minigames whose
	/// levels still report work.
	/// </summary>
	public virtual Vector2? HintCandidate()
	{		
		m_isAllZoomsVisited = true;
		
		List<MouseResponder> objects = this.GetObjects<MouseResponder>(true);
		
		List<MouseResponder> triggers = new List<MouseResponder>();
		
		foreach(var trigger in objects)
		{
			List<Task> tasks = null;
			// Triggers that ignore the mouse or have no filed tasks are skipped.
			if (trigger.ignoreMouse || !m_activeTasks.TryGetValue(trigger.name, out tasks)) { continue; }
			
			foreach (var _task in tasks)
			{
				// Only incomplete, non-ignored apply tasks with a clickable trigger go on to the
				// tool check.
				if (m_hintIgnoredTasks.Contains(_task.name) || _task.complete || (!(_task is ApplyToolTask) || (_task as ApplyToolTask).trigger.ignoreMouse)) { continue; }
				
				foreach (Tool tool in Tools.GetAllAlive())
				{
					if ((_task as ApplyToolTask).toolName == tool.name)
					{
						if (tool.pieces <= 1 || tool.piecesFound >= tool.pieces)
						{
							// A trigger is added once per matching task, so a trigger with several
							// matching tasks appears several times in the list.
							triggers.Add(trigger);
							break;
						}
					}
				}
			}
		}
		
		// A zone registered with RegisterClosesApplyTool is added once while any of its tool names
		// is held whole.
		foreach(var keyPair in m_closesApplyTools)
		{
			foreach(Tool tool in Tools.GetAllAlive())
			{
				if (keyPair.Value.Contains(tool.name))
				{
					if (tool.pieces <= 1 || tool.piecesFound >= tool.pieces)
					{
						if (!triggers.Contains(keyPair.Key) && !keyPair.Key.ignoreMouse)
						{
							triggers.Add(keyPair.Key);
						}
					}
				}
			}
		}

		// These zones are added without a duplicate check, so they can appear alongside the same
		// zone from the loops above.
		foreach(MouseResponder triger in m_zonesForHint)
		{
			if (!triger.ignoreMouse)
			{
				triggers.Add(triger);
			}
		}

		// Unlike GetRandomPosition, there is no same-name check here. Several entries with the
		// last-hinted name rely on Randomizer.Select's handling.
		if (triggers.Count != 0)
		{
			if (triggers.Count == 1)
			{
				lastHintedName = triggers[0].name;
				return triggers[0].transform.position;
			}
			
			MouseResponder hintedTrigger = Randomizer.Select<MouseResponder>(triggers, (zone) => { return zone.name != lastHintedName; });
			lastHintedName = hintedTrigger.name;
			
			return hintedTrigger.transform.position;
		}

		// Each trigger is added once, at its first incomplete find-tool or trigger task.
		List<MouseResponder> findToolsOrTriggers = new List<MouseResponder>();
		
		foreach(var trigger in objects)
		{
			List<Task> tasks = null;
			if (trigger.ignoreMouse || !m_activeTasks.TryGetValue(trigger.name, out tasks)) { continue; }
			
			foreach (var _task in tasks)
			{
				if (m_hintIgnoredTasks.Contains(_task.name)) { continue; }
				
				if (!_task.complete && (_task is FindToolTask || _task is TriggerTask))
				{
					findToolsOrTriggers.Add(trigger);
					break;
				}
			}
		}
		
		if (findToolsOrTriggers.Count != 0)
		{
			if (findToolsOrTriggers.Count == 1)
			{
				lastHintedName = findToolsOrTriggers[0].name;
				return findToolsOrTriggers[0].transform.position;
			}
			
			MouseResponder hintedZone = Randomizer.Select<MouseResponder>(findToolsOrTriggers, (zone) => { return zone.name != lastHintedName; });
			lastHintedName = hintedZone.name;
			
			return hintedZone.transform.position;
		}
		
		// Returns null while any enabled zoom or minigame portal is unvisited. m_isAllZoomsVisited
		// is set false so callers can tell this case apart from having nothing to hint.
		foreach(System.Collections.Generic.KeyValuePair<string, ActiveZone> keyPair in m_portals)
		{
			if (!GameState.Has(keyPair.Key+ "_visited"))
			{
				if (m_zooms.Contains(keyPair.Value) || m_miniGames.Contains(keyPair.Value))
				{
					if (!keyPair.Value.ignoreMouse)
					{
						m_isAllZoomsVisited = false;
						return null;
					}
				}
			}
		}

		// Enabled hidden-object links are offered together with minigames that MinigameScene
		// reports as ready to play.
		List<ActiveZone> badForNowHiddenObjects = new List<ActiveZone>();
		foreach (var badForNowObj in m_hiddenObjects)
		{
			if (!badForNowObj.ignoreMouse)
			{
				badForNowHiddenObjects.Add(badForNowObj);
			}
		}

		foreach(ActiveZone activeZone in m_miniGames) // for minigame target logic
		{
			if (!activeZone.ignoreMouse)
			{
				object levelID = string.Empty;
				if (activeZone.userInfo.TryGetValue("levelID", out levelID))
				{
					string lvl = levelID as string;
					if (MinigameScene.GetReadyToPlayState(lvl))
					{
						badForNowHiddenObjects.Add(activeZone);
					}
				}
			}
		}

		if (badForNowHiddenObjects.Count != 0)
		{
			if (badForNowHiddenObjects.Count == 1)
			{
				lastHintedName = badForNowHiddenObjects[0].name;
				return badForNowHiddenObjects[0].transform.position;
			}
			
			ActiveZone hintedZone = Randomizer.Select<ActiveZone>(badForNowHiddenObjects, (zone) => { return zone.name != lastHintedName; });
			lastHintedName = hintedZone.name;
			
			return hintedZone.transform.position;
		}
		
		// hint reactive(only ze) content
		List<ActiveZone> userActionHint = new List<ActiveZone>();

		// Zooms and minigames qualify when their level still has find tools or triggers. Per
		// IsHaveFindTools, an unvisited level always qualifies.
		List<ActiveZone> allZones = new List<ActiveZone>(m_zooms);
		allZones.AddRange(m_miniGames);

		// mouse state ignore scene visiting state
		foreach(ActiveZone zone in allZones)
		{
			object levelID = string.Empty;
			if (zone == null)
			{
				// Null entries are logged and skipped.
				DebugUtils.Log("your manul management with m_zooms are not correctly.");
				continue;
			}

			if (zone.userInfo.TryGetValue("levelID", out levelID) && !zone.ignoreMouse)
			{
				if (IsHaveFindTools(levelID as string) || IsHaveTriggers(levelID as string))
				{
					userActionHint.Add(zone);
				}
			}
		}
		
		if (userActionHint.Count != 0)
		{
			if (userActionHint.Count == 1)
			{
				lastHintedName = userActionHint[0].name;
				return userActionHint[0].transform.position;
			}
			
			ActiveZone hintedZone = Randomizer.Select<ActiveZone>(userActionHint, (zone) => { return zone.name != lastHintedName; });
			lastHintedName = hintedZone.name;
			
			return hintedZone.transform.position;
		}
		
		return null;
	}

#endregion tasks

#region skip

	// Use this function to state what to do when the skip btn of the scene is pressed.
	public virtual void OnSkip(){}

	/// <summary>
	/// Stored as "&lt;name&gt;_skipped". AtLeastOneSkipped reads the same key shape for level IDs.
	/// </summary>
	public bool skipped {
		get {
			return GameState.Has(name + "_skipped");
		}
		set {
			if (value) {
				GameState.Set(name + "_skipped");
			} else {
				GameState.Remove(name + "_skipped");
			}
		}
	}

#endregion skip

	/// <summary>
	/// An incomplete task fades the item out and disables its mouse input. A completed task hides
	/// the item at once.
	/// </summary>
	protected void HideItemForTask(GameElement item, Task task) {
		if (!task.complete) {
			item.FadeOut();
			item.ignoreMouse = true;
		} else {
			item.Hide();
		}
	}

	/// <summary>
	/// Always shows the item, and fades it in only while the task is incomplete.
	/// </summary>
	protected void ShowItemForTask(GameElement item, Task task) {
		item.Show();
		if (!task.complete) {
			item.FadeIn();
		}
	}

	/// <summary>
	/// Wraps both callbacks so they receive positions passed through Retrace. The finish callback
	/// is optional.
	/// </summary>
	protected void TrackMouse(Action<Vector2> onTrackUpdate, Action<Vector2> onTrackFinish = null)
	{
		App.TrackMouse(
			(v1 => onTrackUpdate(Retrace(v1))),
			(v2 => { 
				if (onTrackFinish != null){
					onTrackFinish(Retrace(v2)); 
				}
			})
		);
	}

	/// <summary>
	/// With a camera and a CameraController, the position is converted by RecastMousePos. Otherwise
	/// it is returned unchanged.
	/// </summary>
	private Vector2 Retrace(Vector2 v)
	{
		if (m_camera != null)
		{
			CameraController ccon = m_camera.GetComponent<CameraController>();
			if (ccon != null)
			{
				v = ccon.RecastMousePos(v);
			}
		}
		return v;
	}
	// ==========================================================================
}
#endregion release black box
