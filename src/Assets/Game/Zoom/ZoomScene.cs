/*
 * Base class for a close-up scene shown on the screen stack. Awake adds a full-view dark click
 * zone and a close button, and both route to Close. A click on the zone is ignored when it falls
 * inside the content area, which subclasses define through isPointInside. Closing happens once,
 * pops the scene and notifies onClose. It is refused while the scene is being disabled, is already
 * closing, or is within a 0.25 s fade. The class also keeps the scene faded out while a postcard
 * is shown, switches inventory and minigame panels for minigame zooms, and picks hint positions.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class ZoomScene : Scene
{
    /// <summary>
    /// While true, becoming top again does not fade in, so the scene stays dark behind a postcard.
    /// </summary>
    protected bool m_stayFadedOut = false;

    private bool m_enabled = true;

    protected Sprite m_border;
    protected Sprite m_glow;

    public bool enabled { get { return m_enabled; } }

    /// <summary>
    /// Shared by all zoom scenes and loaded on first use.
    /// </summary>
    static Texture s_closeButtonTexture = null;

    private bool m_isMinigameZoom = false;
    private bool m_disabling = false;
    /// <summary>
    /// True for 0.25 s after FadeIn or FadeOut, which matches the fade duration; Close ignores
    /// clicks during that time.
    /// </summary>
    private bool m_fading = false;
	
	protected ColorPlane m_closeZone;
    protected Button m_closeButton;
    private bool m_closing = false;

    protected Vector2 offset { get; set; }

    public System.Action<ZoomScene> onClose;

    /// <summary>
    /// Runs at the end of Awake, after the close zone exists; it raises the zone's opacity from 0.5
    /// to 0.8.
    /// </summary>
    void OnAwake()
    {
        m_closeZone.opacity = 0.8f;
        if (ReferenceEquals(s_closeButtonTexture, null))
            s_closeButtonTexture = WebPTexturesCache.GetTextureEx("gui/zoom/button_close");
        m_closeButton = Button.Create("close_button", null, s_closeButtonTexture, new Vector2(108, 124));
        m_closeButton.MouseEnterSound = "common/button_enter";
        m_closeButton.MouseClickSound = "common/button_click";
        m_closeButton.onMouseClick = Close;
        PlaySound("common/zoom_open");
    }

    void IsPointInside(Vector2 point, ref bool res)
    {
        res = isPointInside(point);
    }

    /// <summary>
    /// The base class has no content area, so a click anywhere on the zone closes a plain
    /// ZoomScene.
    /// </summary>
    protected virtual bool isPointInside(Vector2 point)
    {
        return false;
    }

    public override void FadeIn(float to)
    {
        base.FadeIn(to, 0.25f);
        m_fading = true;
        // The flag is cleared by a name-based Invoke, so DropFadingFlag must keep its name.
        Invoke(@"DropFadingFlag", 0.25f);
    }

    public override void FadeOut()
    {
        base.FadeOut(0.25f);
        m_fading = true;
        Invoke(@"DropFadingFlag", 0.25f);
    }

    void DropFadingFlag()
    {
        m_fading = false;
    }

    void OnDisabling()
    {
        if (!ReferenceEquals(IngamePanel.instance, null))
        {
            IngamePanel.instance.DisableReturnButton();
        }
    }
	
    public override void OnResignTop()
    {
        FadeOut();
        base.OnResignTop();
    }
	
	public override void OnBecameTop()
	{
		if (!m_stayFadedOut)
		{
			FadeIn();
		}
		base.OnBecameTop();
	}

    void OpenInventory()
    {
    }

    protected override void ShowPostCard(GameElement postcard, Action onFinish)
    {
        // Moves the fade plane to z -995 and lets it ignore the parent's opacity, so it darkens
        // the scene behind the postcard. When the postcard finishes, the caller's handler runs
        // first, then FadeBackFromNowhere, then the opacity setting is restored.
        FadeOutAndStayThere();

        m_fade.z = -995;
        m_fade.ignoreParentOpacity = true;

        if (!ReferenceEquals(onFinish, null))
        {
            onFinish += FadeBackFromNowhere;
        }
        else
        {
            onFinish = FadeBackFromNowhere;
        }
        onFinish += () => { m_fade.ignoreParentOpacity = false; };

        base.ShowPostCard(postcard, onFinish);

        // Layer 0 is outside the zoom camera's culling mask (layer 20). Only the postcard and its
        // direct children are moved to it.
        postcard.gameObject.layer = 0;
        foreach (Transform part in postcard.transform)
        {
            part.gameObject.layer = 0;
        }
    }

    private void FadeOutAndStayThere()
    {
        FadeOut();
        m_stayFadedOut = true;
    }

    private void FadeBackFromNowhere()
    {
        // The fade plane always returns to z -700. A disabled scene stays faded out.
        m_fade.z = -700;
        if (!m_enabled)
            return;

        m_stayFadedOut = false;
        FadeIn();
    }

    protected bool isMinigameZoom
    {
        get { return m_isMinigameZoom; }

        set
        {
            // Setting the same value again is ignored, so the panels are not toggled twice.
            // isNeededVisit follows the value.
            if (m_isMinigameZoom == value)
                return;

            m_isMinigameZoom = value;

            if (m_isMinigameZoom)
            {
                GenericPanel<InventoryPanel>.Hide();
                GenericPanel<MinigamePanel>.Show();
                MinigamePanel.skipCooldown = 60f;
            }
            else
            {
                GenericPanel<MinigamePanel>.Hide();
                GenericPanel<InventoryPanel>.Show();
            }

            isNeededVisit = value;
        }
    }

    public override void OnLeave()
    {
        if (isMinigameZoom)
        {
            GenericPanel<MinigamePanel>.Hide();
            GenericPanel<InventoryPanel>.Show();
        }

        base.OnLeave();
    }

    public override void Awake()
    {
        base.Awake();

        GameObject closeZoneObj = new GameObject(@"close_zone");
        closeZoneObj.transform.parent = this.transform;
        m_closeZone = closeZoneObj.AddComponent<ColorPlane>();
        // Centred on the screen and sized to the larger of the screen and the view, so it covers
        // the whole visible area.
        m_closeZone.transform.position = new Vector3(App.ScreenWidth/2, App.ScreenHeight/2, 1);
        Vector2 closeZoneSize = new Vector2(Mathf.Max(App.ScreenWidth, UI.viewSize.x), Mathf.Max(App.ScreenHeight, UI.viewSize.y));
        m_closeZone.hotSpot = closeZoneSize / 2;
        m_closeZone.Init(closeZoneSize);
        m_closeZone.transform.parent = this.transform;
        m_closeZone.renderer.sharedMaterial.color = Color.black;
        m_closeZone.opacity = .5f;

        m_closeZone.onMouseClick = Close;

        OnAwake();
    }

    public override void Start()
    {
        base.Start();
    }

    public void Close(MouseResponder closeZone)
    {
        if (m_disabling || m_closing || m_fading)
            return;

        // Only clicks that come from the dark zone are tested against the content area; the close
        // button always closes.
        if (m_closeZone == closeZone)
        {
            bool isInside = false;
            Vector2 mousePos = App.mousePosition;
            IsPointInside(mousePos, ref isInside);
            if (isInside)
                return;
        }

        DoClose();
        Scene.s_dontDropTool = true;
    }

    public void Close(GameEvent gameEvent)
    {
        Close(gameEvent.author);
        // The event counts as handled only if closing actually started.
        gameEvent.processed = m_closing;
    }

    public void CloseAt(float time)
    {
        Invoke("DoClose", time);
    }

    private void DoClose()
    {
        // Guarded so that close-zone, button, timed and disable paths run the close sequence only
        // once.
        if (m_closing)
            return;

        m_closing = true;
		
		// Input is turned off before onClose and Pop, so no second click can arrive during the
		// close.
		if (!ReferenceEquals(m_closeZone, null))
			m_closeZone.ignoreMouse = true;
        if (!ReferenceEquals(m_closeButton, null))
            m_closeButton.Disable();

        if (!ReferenceEquals(onClose, null))
            onClose(this);

        if (!ReferenceEquals(m_screenStack, null))
            m_screenStack.Pop(this);
    }

    public void Disable()
    {
        m_enabled = false;
        // Saves 1 under "<name>_disabled", then closes.
        GameState.Set(name + @"_disabled", 1);

        DoClose();
    }

    public void DisableAt(float time)
    {
        if (!ReferenceEquals(m_closeButton, null))
            m_closeButton.Disable();
        // From here on, clicks on Close are ignored until Disable runs after the given delay.
        m_disabling = true;
        OnDisabling();
        Invoke("Disable", time);
    }

    /// <summary>
    /// Linear search that returns the first responder with a matching name, or null. With no
    /// container given, it searches this scene's own objects.
    /// </summary>
    private MouseResponder GetResponderByName(string name, List<MouseResponder> searchContainer = null)
    {
        List<MouseResponder> collection;
        if (searchContainer == null)
        {
            collection = this.GetObjects<MouseResponder>(true);
        }
        else
        {
            collection = searchContainer;
        }
        foreach (MouseResponder mr in collection)
        {
            if (mr.name == name)
            {
                return mr;
            }
        }
        return null;
    }

    /// <summary>
    /// Works in two passes, one entry per activeTasks key. The first pass takes apply-tool tasks
    /// whose tool is ready and whose trigger accepts the mouse; only if there are none does the
    /// second pass take find-tool and trigger tasks. One candidate is returned directly, several go
    /// through a random pick that excludes the last hinted name, and null means nothing to hint.
    /// </summary>
    public override Vector2? HintCandidate()
    {
        List<MouseResponder> toolTasks = new List<MouseResponder>();
        foreach (KeyValuePair<string, List<Task>> keyValTask in activeTasks)
        {
            foreach (Task task in keyValTask.Value)
            {
                if (!m_hintIgnoredTasks.Contains(task.name) && task is ApplyToolTask && !task.complete && !(task as ApplyToolTask).trigger.ignoreMouse && Tools.ReadyToUse((task as ApplyToolTask).toolName))
                {
                    toolTasks.Add(GetResponderByName(keyValTask.Key));
                    break;
                }
            }
        }

        if (toolTasks.Count != 0)
        {
            if (toolTasks.Count == 1)
            {
                OpenInventory();
                lastHintedName = toolTasks[0].name;
                return toolTasks[0].transform.position;
            }
            
            // With candidates A and B and lastHintedName "A", the predicate rejects A, so repeated
            // hints move between zones.
            MouseResponder randomMR = Randomizer.Select (toolTasks, zone => zone.name != lastHintedName);
            OpenInventory();
            lastHintedName = randomMR.name;
            return randomMR.transform.position;
        }

        List<MouseResponder> otherTasks = new List<MouseResponder>();
        foreach (KeyValuePair<string, List<Task>> keyValTask in activeTasks)
        {
            foreach (Task task in keyValTask.Value)
            {
                if (!m_hintIgnoredTasks.Contains(task.name) && !task.complete)
                {
                    if (task is FindToolTask || task is TriggerTask)
                    {
                        MouseResponder theMR = GetResponderByName(keyValTask.Key);
                        if (theMR != null && !theMR.ignoreMouse)
                        {
                            otherTasks.Add(theMR);
                            break;
                        }
                    }
                }
            }
        }
        if (otherTasks.Count != 0 )
        {
            if (otherTasks.Count == 1)
            {
                lastHintedName = otherTasks[0].name;
                return otherTasks[0].transform.position;
            }
            
            MouseResponder randomMR = Randomizer.Select (otherTasks, zone => zone.name != lastHintedName);
            lastHintedName = randomMR.name;
            return randomMR.transform.position;
        }
		
		return null;
    }
}
