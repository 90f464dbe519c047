/*
 * Shows a screen announcing a found tool or tool piece, then flies its image into the inventory
 * panel when the player closes it. The static Show overloads put the tool and piece in
 * s_pendingTools, store the finish callback and load the screen, optionally after a one-shot
 * delay. Start on the loaded screen dequeues that entry, builds the image and takes over the
 * callback. Close blocks input, starts the flight and pops the screen. The flight opens the
 * inventory, picks a target slot and animates along a curve while shrinking, then calls the
 * callback and destroys the image.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Actions;

public class ToolFoundScreen : Screen
{
	private class ToolInfo
	{
		public Tool tool;
		/// <summary>
		/// Set to -1 when Show is given no piece.
		/// </summary>
		public int pieceID = -1;

		public ToolInfo(Tool theTool, int thePieceID)
		{
			tool = theTool;
			pieceID = thePieceID;
		}
	}

	[SerializeField] private ColorPlane m_fade;
	[SerializeField] private TextMesh m_yhvf;
	[SerializeField] private TextMesh m_toolNameTitle;
	[SerializeField] private ActiveZone m_zoneClose;

	private Tool m_tool;

	public System.Action<ToolFoundScreen> onFinish;

	private Sprite m_toolImage;
	
	public override void Start()
	{
		base.Start();

		m_fade.onMouseClick += Close;
		m_zoneClose.onMouseClick += Close;
		m_zoneClose.cursor = Cursor.Type.HandAnimated;

		// Queue.Dequeue throws on an empty queue, so each Start needs a Show before it.
		var toolInfo = s_pendingTools.Dequeue();
		if(toolInfo != null)
        {
			Init(toolInfo);
		}

		if(s_pendingCallback != null)
        {
			this.onFinish += s_pendingCallback;
			s_pendingCallback = null;
		}

		PlaySound("common/tool_found");
	}

	private static Queue<ToolInfo> s_pendingTools = new Queue<ToolInfo>();
	private static System.Action<ToolFoundScreen> s_pendingCallback = null;

	private static float s_showDelay = -1.0f;

	private static void DoShow(Tool tool, System.Action<ToolFoundScreen> onFinishCallback)
	{
		DoShow(tool, -1, onFinishCallback);
	}

	private static void DoShow(Tool tool, int pieceID, System.Action<ToolFoundScreen> onFinishCallback)
	{
		s_pendingTools.Enqueue(new ToolInfo(tool, pieceID));
		// Only one callback is held; a second Show before the screen starts replaces the first.
		s_pendingCallback = onFinishCallback;

		// A delay set by Show applies to this load only and is then reset.
		if (s_showDelay > 0.0f)
        {
			App.LoadScreen("tool_found_screen", s_showDelay);
			s_showDelay = -1;
		}
		else
        {
			App.LoadScreen("tool_found_screen");
		}
	}
	private static void DoShow(FindToolTask task, System.Action<ToolFoundScreen> onFinishCallback)
	{
		// The task's referenced object is destroyed before the tool is queued.
		Destroy(task.reference.gameObject);
		DoShow(Tools.Get(task.toolName), task.pieceID, onFinishCallback);
	}

	private void Init(ToolInfo toolInfo)
	{
		Tool tool = toolInfo.tool;
		m_tool = tool;

		m_toolNameTitle.text = tool.localizedName;

		GameObject go = new GameObject("toolIcon");
		go.transform.parent = transform;
		m_toolImage = go.AddComponent<Sprite>();
		Texture image = tool.imageForPiece(toolInfo.pieceID);
		m_toolImage.hotSpot = new Vector2(160, 130);
		m_toolImage.width = 320;
		m_toolImage.height = 260;
		m_toolImage.Init(null, image);
		m_toolImage.transform.localPosition = new Vector3(950, 570, -150);

		m_yhvf.text = Localization.GetString("found_tool");
	}

	public void Close(MouseResponder closeZone)
	{
		// Input is ignored from here on, so a second click cannot start another flight.
		m_fade.ignoreMouse = true;
		m_zoneClose.ignoreMouse = true;

		FlyToPanel(m_toolImage, m_tool.name, onFinish);

		if (m_screenStack != null)
		{
			m_screenStack.Pop(this);
		}
	}

	public static void FlyToPanel(GameElement obj, System.Action<ToolFoundScreen> onFinishCallback)
	{
		FlyToPanel(obj, null, onFinishCallback);
	}
	public static void FlyToPanel(GameElement obj, string toolName, System.Action<ToolFoundScreen> onFinishCallback)
	{
		float time = 1.0f;
		// Default target, used when there is no inventory panel.
		Vector3 pos = new Vector3(960, 50, -5750);

		if (InventoryPanel.instance != null)
		{
			if (!InventoryPanel.instance.opened)
			{
				InventoryPanel.DoOpen();
			}

			// A true result makes the inventory play its scrolling animation; the inventory then
			// closes 0.25 s after the flight ends.
			if (GetPosForTool(toolName, out pos))
			{
				InventoryPanel.instance.PlayScrollingAnimation();
			}

			InventoryPanel.instance.AddTimer(time + 0.25f, t => InventoryPanel.DoClose());
		}

		FlyToPanel(obj, time, pos, onFinishCallback);
	}
	private static void FlyToPanel(GameElement obj, float time, Vector3 targetPos, System.Action<ToolFoundScreen> onFinishCallback)
	{
		// The object is detached, moved recursively to the Default layer and given the target's z.
		obj.Detach();

		SetChildLayer(obj.transform);

		float z = targetPos.z;
		obj.z = z;

		Transform objTransform = null;

		// For a composition sequence the trail follows its first element, or the object itself
		// when the sequence has none.
		CompositionSequence sequence = obj as CompositionSequence;
		if (sequence != null)
		{
			var elements = sequence.GetObjects<CompositionElement>();
			objTransform = elements.Count > 0 ? elements[0].transform : obj.transform;
		}
		else
		{
			objTransform = obj.transform;
		}

		obj.RunAction(Actions.BezierTo.Create(time, targetPos, new Vector3(1920, 0, z), new Vector3(0, 0, z)));
		obj.RunAction(Actions.ScaleTo.Create(time, new Vector3(0.2f, 0.2f, 1)));
		// When the flight ends, the sprite is hidden and stops taking mouse input, the callback
		// gets null, and the object is destroyed; the trail is removed by its own timer after the
		// same time.
		obj.AddTimer(time, (timer) =>
		{
			Sprite sprite = obj.GetComponent<Sprite>();
			if (sprite != null)
			{
				sprite.Hide();
				sprite.ignoreMouse = true;
			}

			if (onFinishCallback != null)
			{
				onFinishCallback(null);
			}

			Destroy(obj.gameObject);
		});

		GameObject particle = (GameObject)Instantiate(Resources.Load("particles/ho_trail"), objTransform.position, Quaternion.identity);
		particle.transform.parent = objTransform;
		particle.transform.localPosition = new Vector3(0, 0, 1);
		particle.transform.localScale = new Vector3(1, 1, 1);


		Timer t = particle.AddComponent<Timer>();
		t.Init(time, (a) => Destroy(a.gameObject), false);

		AudioSystem.PlaySound("common/tool_fly");
	}

	private static bool GetPosForTool(string toolName, out Vector3 targetPos)
	{
		// Returns true only when several tools are alive and the tool has no slot of its own and
		// is not a multi-piece tool with more than one piece found; the target is then the first
		// slot. A found slot returns false with that slot's position, and a single alive tool
		// targets the first slot.
		if (Tools.GetAllAlive().Count > 1)
		{
			if (toolName != null && InventoryPanel.instance.getSlotForTool(toolName, out targetPos))
			{
				return false;
			}
			else
			{
				if (toolName != null)
				{
					Tool tool = Tools.Get(toolName);
					if (tool != null && tool.pieces > 1 && tool.piecesFound > 1)
					{
						targetPos = InventoryPanel.instance.getFirstSlot();
						return false;
					}
				}
				targetPos = InventoryPanel.instance.getFirstSlot();
				return true;
			}
		}
		else
		{
			targetPos = InventoryPanel.instance.getFirstSlot();
			return false;
		}
	}

	private static void SetChildLayer(Transform tr)
	{
		tr.gameObject.layer = LayerMask.NameToLayer("Default");
		foreach (Transform ch in tr)
		{
			SetChildLayer(ch);
		}
	}
	public override bool freezesStackOnPush
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// The screen fades out when another screen covers it and fades back in when it is on top
	/// again.
	/// </summary>
	public override void OnResignTop()
	{
		FadeOut();
		base.OnResignTop();
	}

	public override void OnBecameTop()
	{
		FadeIn();
		base.OnBecameTop();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		// Escape opens the in-game menu only while this screen is on top.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (m_screenStack != null && m_screenStack.Top() == this)
			{
				IngameMenuScreen.DoShow();
			}
		}
	}

	public static void Show(Tool tool, System.Action<ToolFoundScreen> onFinishCallback = null)
	{
		DoShow(tool, onFinishCallback);
	}

	public static void Show(Tool tool, int pieceID, System.Action<ToolFoundScreen> onFinishCallback)
	{
		DoShow(tool, pieceID, onFinishCallback);
	}

	public static void Show(Tool tool, System.Action<ToolFoundScreen> onFinishCallback, float delay)
	{
		// s_showDelay is set before DoShow, which consumes it.
		s_showDelay = delay;
		DoShow(tool, onFinishCallback);
	}
	public static void Show(FindToolTask task, System.Action<ToolFoundScreen> onFinishCallback)
	{
		DoShow(task, onFinishCallback);
	}
	public static void Show(FindToolTask task, System.Action<ToolFoundScreen> onFinishCallback, float delay)
    {
		s_showDelay = delay;
		DoShow(task, onFinishCallback);
	}

}
