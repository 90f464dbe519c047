/*
 * Runs a hidden-object level. Start builds the HUD and a screen-wide punish zone, and subclasses
 * fill the find list with PrepareTaskList and then StoreTaskList, either by generating it from
 * HOItem children or by reading it back from GameState. A pick either hides the item at once or
 * flies it to its panel description. m_flyingObjects counts running animations and postcards, so
 * CheckForComplete finishes the level only when every task is done and nothing is still moving.
 * Rapid wrong clicks lock input for a while, and hints and cheat keys read the same subtask list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class HiddenObjectScene : Scene
{	
	/// <summary>
	/// Seconds the punish zone blocks clicks, and also the wait before the cursor's punish-out
	/// animation.
	/// </summary>
	private const float c_punishTime = 2.5f;

	/// <summary>
	/// Full-screen collider created in Start. It ignores the mouse except during a punishment, when
	/// it swallows every click.
	/// </summary>
	protected ActiveZone m_punishZone;
	/// <summary>
	/// Recent misses. Each miss is undone 0.5 s later, so only quick bursts of misses reach the
	/// punish threshold.
	/// </summary>
	protected int m_wrongClicksCount;
	/// <summary>
	/// Fly-to-panel animations and postcards still running. CheckForComplete waits until this is
	/// back to 0.
	/// </summary>
	private int m_flyingObjects;
	private ActiveZone m_returnPortal;
	private List<HiddenObjectActiveZone> m_activeZones;

	/// <summary>
	/// Tool granted by OnComplete when non-empty and not already owned.
	/// </summary>
	protected string m_targetToolID = string.Empty;
	public string itemClickSound = string.Empty;
	public string clickPunishSound = string.Empty;
	
	/// <summary>
	/// Per-pass exclusions, chosen by GetBannedItemsForCurrentState from the scene's HOState.
	/// </summary>
	public List<HOItem> bannedItemsForFirstPass = new List<HOItem>();
	public List<HOItem> bannedItemsForSecondPass = new List<HOItem>();
	
	/// <summary>
	/// Pulses the object's scale, then flies it on a Bezier curve to targetPos while it shrinks to
	/// 0.2. On return, flyTime holds 2.0, which is the 1 s pulse plus the 1 s flight, and the
	/// caller uses it to schedule follow-up work.
	/// </summary>
	private	void					ObjectFlyToPanel(GameObject obj, Vector3 targetPos, ref float flyTime)
	{
		m_flyingObjects++;
		flyTime = 1.0f;
		// A ref parameter cannot be captured by a lambda, so the timers below use this copy of the
		// flight time.
		float flyTimeNonRef = flyTime;
		float scaleTime = 1.0f;
		// Moves the object to the front for the whole animation so other sprites do not cover it.
		float bringToFrontZ = -450.0f;
		
		Vector3 newPos = obj.transform.localPosition;
		newPos.z = bringToFrontZ;
		obj.transform.localPosition = newPos;
				

		// Stops the flying object from taking further clicks.
		obj.GetComponent<MouseResponder>().ignoreMouse = true;
		obj.transform.localScale = Vector3.one;

		float scaleActionTIme = scaleTime / 4.0f;
		float scalePower = 0.500f;
		
		// Four 0.25 s steps (+0.5, −0.5, +0.5, −0.5) add up to scaleTime, so the pulse ends when
		// the flight timer fires with the scale back at 1.
		Actions.ScaleBy sx = Actions.ScaleBy.Create(scaleActionTIme, new Vector3(scalePower, scalePower, 0));
		Actions.ScaleBy si = Actions.ScaleBy.Create(scaleActionTIme, new Vector3(-scalePower, -scalePower, 0));
		obj.transform.GetActionManager().RunAction(Actions.Sequence.Create(new Actions.SingleAction[] 
		{ 	
			sx, si,
			(Actions.SingleAction)sx.Clone(),
			(Actions.SingleAction)si.Clone()
		}));

		AddTimer(scaleTime, (Timer tt) =>	
		{
			obj.transform.GetActionManager().RunAction(
				Actions.BezierTo.Create(flyTimeNonRef, targetPos, new Vector3(1024.0f, 768, bringToFrontZ),new Vector3(0, 768, bringToFrontZ)));
			obj.transform.GetActionManager().RunAction(
				Actions.ScaleTo.Create(flyTimeNonRef, new Vector3(0.2f, 0.2f, 1.0f)));


			// The sprite is hidden only once the flight ends, which leaves it invisible and
			// unclickable at its panel position.
			obj.AddComponent<Timer>().Init(flyTimeNonRef, (Timer timer) => 	
	        {
	            Sprite spr = obj.GetComponent<Sprite>();
	            spr.Hide();
	            spr.ignoreMouse = true;
	        }, false);

			GameObject flyingTrailPrefab = (GameObject)Instantiate(Resources.Load("particles/ho_trail"));
			flyingTrailPrefab.transform.parent = obj.transform;
			flyingTrailPrefab.transform.localPosition = new Vector3(0, 0, 1);
			
			// The particle trail is parented to the object so it follows the flight, and it is
			// destroyed once the flight ends.
			flyingTrailPrefab.AddComponent<Timer>().Init(flyTimeNonRef, (Timer t) => 	
	        {
	            Destroy(t.gameObject);
	        }, false);
		});

		flyTime = 2.0f;
		// Fires at 2.0 s, as the flight ends, so CheckForComplete scheduled for 2.25 s sees the
		// counter back down.
		AddTimer(flyTime, (Timer timer) => 	
        {
            m_flyingObjects--;
        });
	}

	void	OnAwake()
	{
		itemClickSound = "common/ho_item_click";
		clickPunishSound = "common/many_clicks_ho";
	}	
	
	/// <summary>
	/// Counts the postcard as a flying object, so the level cannot complete while it is on screen.
	/// The counter is released through onFinish, which is wrapped or created so the decrement
	/// always runs.
	/// </summary>
	protected override void ShowPostCard(GameElement postcard, Action onFinish)
	{
		m_flyingObjects++;

		if (onFinish != null)
		{
			onFinish += () =>
			{
				m_flyingObjects--;
			};
		}
		else
		{
			onFinish = () =>
			{
				m_flyingObjects--;
			};
		}

		base.ShowPostCard(postcard, onFinish);
	}

	public override void	Awake()
	{
		base.Awake();
		
		// stop music
		AudioSystem.StopInternoise();
		
		OnAwake();
	}

	/// <summary>
	/// Records this level as the profile's last level, clears the panel and builds the punish zone.
	/// It then switches to the hidden-object panel, adds a return portal when a return location is
	/// set, starts music and saves the profile.
	/// </summary>
	public override void	Start()
	{
		base.Start();
		
// save last LevelID
		if (Profiles.current != null)
		{
			Profiles.current.lastLevel = name;
		}
		
		HiddenObjectPanel.Clear();
		
// Punish check zone
		GameObject punishZoneObj = new GameObject("punisher");
		m_punishZone = punishZoneObj.AddComponent<ActiveZone>();
		m_punishZone.transform.parent = transform;
		// z of −995 puts the collider in front of the scene sprites, so once enabled it catches
		// clicks meant for them.
		m_punishZone.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -995);
		BoxCollider boxCollider = punishZoneObj.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(App.ScreenWidth, App.ScreenHeight, 0);
		m_punishZone.ignoreMouse = true;

		
		GenericPanel<InventoryPanel>.Hide();
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<HiddenObjectPanel>.Show();
		
		if (m_returnLocationID.Length > 0)
		{
			if ( !Application.isEditor)
			{
				CreateReturnPortal();
			}
			else
			{
				// In the editor the portal is created 0.5 s later rather than right away.
				AddTimer(0.5f, (t) => { CreateReturnPortal(); } );
			}
		}
		
		AudioSystem.PlayRandomMusic();
		
		Profiles.current.Save();
	}	
	
	private void CreateReturnPortal()
	{
		if (GenericPanel<HiddenObjectPanel>.instance != null)
		{		
			m_returnPortal = GenericPanel<HiddenObjectPanel>.instance.CreateReturnPortal();
			m_returnPortal.onMouseClick = OnReturnPortal;
		}
	}

	/// <summary>
	/// Leaves the level and disables the portal so it cannot be clicked again during the
	/// transition.
	/// </summary>
	private void OnReturnPortal(MouseResponder portal)
	{
		ReturnToParentLocation();
		portal.ignoreMouse = true;
	}
		
	protected void	ReturnToParentLocation()
	{
		App.LoadLevel(m_returnLocationID);
		PostEffectsSystem.StopWaterDrop();		
	}
	
	/// <summary>
	/// GameState key marking an object as found. For scene "hall" and object "key" it gives
	/// "hall[key]fnd".
	/// </summary>
	protected string FindObjectTag(string objName)
	{
		return name + "[" + objName + "]fnd";
	}
	
	/// <summary>
	/// GameState key marking an enclosed object as unlocked, built like FindObjectTag but ending in
	/// "act".
	/// </summary>
	protected string FindObjectActivateTag(string objName)
	{
		return name + "[" + objName + "]act";
	}
	
	/// <summary>
	/// Uses the trigger's GameObject if one is given, otherwise looks up the named child. Returns
	/// null when neither is found. Otherwise it adds a subtask to globalTask, lists it on the panel
	/// and stores the task under "fo_task" on the element's userInfo, where CreateActiveZone and
	/// SetZoneInversedObjects look it up.
	/// </summary>
	public FindObjectTask AddFindObjectTask(string refObjectName, MouseResponder trigger = null)
	{
		GameObject refGameObject= null;
		if (trigger != null) 
		{
			refGameObject = trigger.gameObject;
		}
			
		if (refGameObject == null) 
		{
			refGameObject = GetChild(refObjectName, true);
		}
	
		if (refGameObject != null) 
		{
			FindObjectTask findTask = new FindObjectTask(FindObjectTag(refGameObject.name), refGameObject);
			findTask.onComplete += OnItemPick;
			globalTask.AddSubtask(findTask);

			HiddenObjectPanel.AddTaskDescription(findTask, name);
			
			GameElement gameElement = refGameObject.GetComponent<GameElement>();				
			try 
			{
				gameElement.userInfo.Add("fo_task", findTask);
			}
			catch (ArgumentException)
			{
				DebugUtils.Log("element \"" + findTask.reference.name + "\" already exist.");
			}
			catch (Exception exc)
			{
				DebugUtils.Log(exc.ToString());
			}

			return findTask;
		}
		
		return null;
	}
	
	public	void	HideItem(string refObjectName)
	{
		GameObject refGameObject = GetChild(refObjectName, false);		
		
		if (refGameObject != null)
		{
			GameElement gameElement = refGameObject.GetComponent<GameElement>();				
			
			if (gameElement != null)
			{
				gameElement.Hide();
			}
		}
	}

	/// <summary>
	/// A task stays enclosed until ActivateEnclosedTask has saved its activation tag, so enclosed
	/// items stay unlocked across reloads.
	/// </summary>
	public FindObjectTask	AddFindEnclosedObjectTask(string refObjectName, MouseResponder trigger = null)
	{
		FindObjectTask findTask = AddFindObjectTask(refObjectName, trigger);
		findTask.enclosed = !GameState.Has(FindObjectActivateTag(refObjectName));

		if (!findTask.complete && findTask.enclosed)
		{
			HiddenObjectPanel.HighlightAZEnclosedItem(refObjectName, true);
		}
		
		return findTask;
	}
	
	public	void	ActivateEnclosedTask(FindObjectTask task)
	{
		task.enclosed = false;
		task.trigger.ignoreMouse = false;
		GameState.Set(FindObjectActivateTag(task.reference.name), true);
		HiddenObjectPanel.HighlightAZEnclosedItem(task.reference.name, false);
	}
	
	protected void	OnItemPickBefore(FindObjectTask findTask)
	{
		if (findTask.reference != null)
		{
			Sprite s = findTask.reference.GetComponent<Sprite>();
			s.Hide();
			s.opacity = 0;
			s.ignoreMouse = true;
		}
	}
	
	/// <summary>
	/// Plays the click sound and flies the item to its panel description, or to the screen's bottom
	/// centre if it has none. After the flight (fade becomes 2.0) the description turns gray, and
	/// CheckForComplete is invoked at 2.0 + 0.25 = 2.25 s.
	/// </summary>
	protected void	OnItemPickNow(FindObjectTask findTask)
	{
		GameObject currentObject = findTask.reference;
		if (currentObject != null)
		{
			if (itemClickSound != string.Empty)
			{
				PlaySound(itemClickSound, false);
			}
			
			float fade = 0.25f;
			float scale = 0.25f;
			
			Vector3 targetPos = new Vector3(App.ScreenWidth / 2, 50, -999);		
			TextMesh description = HiddenObjectPanel.GetTaskDestription(currentObject.name);
			if (description != null)
			{
				targetPos.x = description.transform.position.x;
				targetPos.y = description.transform.position.y;
			}
			
			ObjectFlyToPanel(currentObject, targetPos, ref fade);			
			
			if (description != null)
			{			   
				description.gameObject.AddComponent<Timer>().Init(fade, (Timer timer) => 	
				{
					description.renderer.material.color = Color.gray;
				}, false);
			}
			
			Invoke("CheckForComplete", fade + scale);		
		}
	}
	
	/// <summary>
	/// Subscribed to every find task's onComplete. If the task already reports complete, the sprite
	/// is hidden at once with no animation; otherwise the fly animation runs.
	/// </summary>
	public virtual void		OnItemPick(Task task)
	{
		FindObjectTask findTask = task as FindObjectTask;
		
		if (findTask.complete)
		{
			OnItemPickBefore(findTask);
		}
		else
		{
			OnItemPickNow(findTask);
		}
	}

	void	StrikeOutDescription(GameObject obj)
	{
	}

	/// <summary>
	/// Builds a zone from the named sprites, skipping missing ones. If the task list has not been
	/// stored yet, it picks up to nObjectsToAddToList of them, excluding "layer" names and
	/// already-found items, as new tasks. Every zone object with a task is then removed from the
	/// zone now or when it is found. The zone starts closed, with an attraction star on triggerIn.
	/// </summary>
	protected HiddenObjectActiveZone	CreateActiveZone(	GameElement triggerIn, 
												GameElement triggerOut, 
												string[] objectNames, 
												int nObjectsToAddToList, 
												string inTip = "")
	{		
		List<Sprite> objects = new List<Sprite>();
		foreach(string objName in objectNames)
		{
			Sprite obj = GetObject<Sprite>(objName, true);
			if (obj)
			{
				objects.Add (obj);
			}
		}
		HiddenObjectActiveZone az = new HiddenObjectActiveZone(triggerIn, triggerOut, objects);

		if (nObjectsToAddToList > 0 && !GameState.Has(name+"objlistgen"))
		{		
			IEnumerable<Sprite> selectedObjects = objects.Select(nObjectsToAddToList, 
											spr => !spr.name.Contains("layer") && 
												   !GameState.Has(FindObjectTag(spr.name)) );
			foreach (Sprite spr in selectedObjects)
			{
				AddFindObjectTask(spr.name);
			}
		}

		foreach (Sprite spr in objects)
		{
			if (spr.userInfo.ContainsKey("fo_task"))
			{					
				FindObjectTask findTask = spr.userInfo["fo_task"] as FindObjectTask;
				
				if ( findTask.complete )
				{
					az.RemoveObjFromList(findTask);
				}

				findTask.onComplete += az.RemoveObjFromList;
			}
		}	
		if (m_activeZones == null)
		{
			m_activeZones = new List<HiddenObjectActiveZone>();
		}
		m_activeZones.Add(az);

		az.Close(null);
		
		AddAttractionStar(triggerIn);
			
		if (inTip.Length > 0)
		{
			ShowTipOnClick(az.tipInHolder, inTip);
		}
		else
		{
			// With no tip text, the tip holder is made click-through.
			az.tipInHolder.ignoreMouse = true;
		}
		
		return az;		
	}

	/// <summary>
	/// Passes only incomplete tasks' sprites to the zone and skips the call when none remain.
	/// </summary>
	protected void	SetZoneInversedObjects(HiddenObjectActiveZone zone, params string[] objectNames)
	{
		List<Sprite> objects = new List<Sprite>();
		foreach(string objName in objectNames)
		{
			Sprite obj = GetObject<Sprite>(objName, true);
			if ( obj && obj.userInfo.ContainsKey("fo_task") )
			{
				FindObjectTask findTask = obj.userInfo["fo_task"] as FindObjectTask;
				if ( !findTask.complete )
				{
					objects.Add (obj);
				}
			}
		}

		if (objects.Count > 0)
		{
			zone.SetInversedObjects(objects);
		}
	}
	
	public void	AddFindObjectTaskToActiveZone(HiddenObjectActiveZone zone, string itemName)
	{
		FindObjectTask findTask = AddFindObjectTask(itemName);
		if (findTask.complete )
		{
			zone.RemoveObjFromList(findTask);
		}
		else 
		{
			findTask.onComplete += zone.RemoveObjFromList;
			// The item is highlighted as enclosed while the zone is closed.
			HiddenObjectPanel.HighlightAZEnclosedItem(itemName, !zone.open);
		}
	}
	
	/// <summary>
	/// Runs both after each pick and on global task completion. Both conditions must hold, so the
	/// last pick completes the level only after its animation ends.
	/// </summary>
	private void CheckForComplete()
	{
		if (globalTask.complete && m_flyingObjects == 0)
		{
			OnComplete(	);
		}
	}
	
	/// <summary>
	/// Runs only once per scene thanks to m_complete. Removing objlistgen makes the next visit
	/// generate a fresh list.
	/// </summary>
	public virtual void		OnComplete()
	{
		if (m_complete)
		{
			return;
		}
		m_complete = true;
		
		GameState.Remove(name + "objlistgen");
		
		// ORs the original state with the current state shifted left one bit. For example,
		// original 0b01 and current 0b01 give 0b11.
		HOState.SetState(name, HOState.GetStateOriginal(name) | (HOState.GetState(name) << 1));
		
		ReturnToParentLocation();
		
		HiddenObjectPanel.Clear();
		
		if (m_targetToolID.Length > 0 && Tools.Get(m_targetToolID) == null)
		{
			Tools.Add(m_targetToolID);
			ToolFoundScreen.Show(Tools.Registered()[m_targetToolID]);
		}
	}
	
	private void OnGlobalTaskComplete(Task task)
	{
		CheckForComplete();
		m_returnPortal.ignoreMouse = true;
	}
	
	/// <summary>
	/// Any state other than the two pass states bans nothing.
	/// </summary>
	private List<HOItem> GetBannedItemsForCurrentState()
	{
		if (HOState.GetState(name) == HOState.State1Enabled) // first pass
		{
			return bannedItemsForFirstPass;
		}
		else if (HOState.GetState(name) == HOState.State2Enabled) // second pass
		{
			return bannedItemsForSecondPass;
		}
		return new List<HOItem>();
	}
	
	/// <summary>
	/// Until StoreTaskList has written objlistgen, each call generates a new random list. After
	/// that it replays the stored order. The caller's filters list is changed by the two added
	/// entries.
	/// </summary>
	protected void	PrepareTaskList(int count, List<string> filters)
	{
		if (!GameState.Has(name+"objlistgen"))
		{			
			filters.Add ("layer");
			filters.Add ("background");

			List<HOItem> banned = GetBannedItemsForCurrentState();			
			List<HOItem> candidates = new List<HOItem>();
			
			// Passing true includes inactive children here, though the filter below drops them
			// again.
			HOItem[] hoItems = GetComponentsInChildren<HOItem>(true);
			
			foreach (HOItem item in hoItems)
			{
				candidates.Add(item);
			}
			
			foreach (HOItem item in banned)
			{
				candidates.Remove(item);
			}

			// Drops found or inactive items and any whose name contains a filter as a substring,
			// so "layer" also removes "layer_2".
			candidates.RemoveAll(item => {
				bool activeSelf = false;
				activeSelf = item.gameObject.activeSelf;
				
				if (GameState.Has(FindObjectTag(item.name)) || !activeSelf)
				{
					return true;
				}
				
				string itemName = item.name;
				foreach(var filter in filters)
				{
					if ( itemName.Contains(filter) )
					{
						return true;
					}
				}
							
				return false;
			});
			
			GenerateTaskList(count, candidates);			
		}
		else
		{
			ReadTaskList();
		}	
	}

	/// <summary>
	/// Picks count candidates through the Select extension and adds a task for each. The returned
	/// names are not saved here.
	/// </summary>
	protected List<string>	GenerateTaskList(int count, List<HOItem> candidates)
	{
		List<string> taskList = new List<string>();
		
		IEnumerable<HOItem> resultCandidates = candidates.Select(count);
		foreach (HOItem s in resultCandidates)
		{
			AddFindObjectTask(s.name);
			taskList.Add(s.name);
		}
		
		return taskList;
	}
	
	void	ReadTaskList()
	{
		// The count was stored as a float by StoreTaskList and is read back as one.
		float tasksCount = (float)GameState.Get(name+"objlistgen");	
		for (int i = 0; i < tasksCount; i++)
		{		
			string objName = (string)GameState.Get(name+"objlistord"+i);
			AddFindObjectTask(objName);
		}
	}
	
	void	StoreTaskList(List<string> taskList)
	{
		int i = 0;
		foreach (var taskItem in taskList)
		{
			GameState.Set(name+"objlistord"+i, taskItem);
		    i++;
		}		
	}
	
	protected void	StoreTaskList()
	{
		List<Task> tasks = globalTask.subTasks;
		// Float index: concatenating 0f, 1f and so on gives "0", "1", so the keys match
		// ReadTaskList's integer loop. Every subtask advances it, including ones that are not find
		// tasks.
		float i = 0;
		foreach (Task task in tasks)
		{
			FindObjectTask findTask = task as FindObjectTask;
			if(findTask != null)
			{
				GameState.Set(name+"objlistord"+i, findTask.reference.name);
			}
			i++;
		}
		GameState.Set(name+"objlistgen", i);
		
		// Sprites without a click handler count as wrong clicks on mouse up.
		Sprite[] sprites = GetComponentsInChildren<Sprite>();
		foreach (Sprite sprite in sprites)
		{
			if (sprite.onMouseClick == null)
			{
				sprite.onMouseUp = OnWrongClick;
			}
		}
	}
	
	/// <summary>
	/// Subscribes to globalTask.onComplete, which calls CheckForComplete and disables the return
	/// portal.
	/// </summary>
	protected void	TaskListGenerated()
	{
		globalTask.onComplete += OnGlobalTaskComplete;
	}
	
	#region hint system stuff
	public override Vector2?	GlobalHintCandidate()
	{
		return HintCandidate();
	}
	
	/// <summary>
	/// Collects hint targets from incomplete tasks. Items in an open activated zone offer their own
	/// trigger, and items in other zones offer the zone's triggerIn once. Zone-less items offer
	/// their trigger. When several targets exist it avoids the last one hinted. Substitutes
	/// registered by RegisterHintRedirecting apply only if no item sits in an activated zone and
	/// every zone-less item is enclosed.
	/// </summary>
	public override Vector2?	HintCandidate()
	{
		List<Task> tasks = globalTask.subTasks;
		List<MouseResponder> responders = new List<MouseResponder>();
		
		bool canHintTriggers = true;
		
		foreach (Task task in tasks)
		{
			FindObjectTask findTask = task as FindObjectTask;
			
			if (findTask.complete)
			{
				continue;
			}
			
			HOItem hoitem = findTask.reference.GetComponent<HOItem>();

			if (hoitem != null && hoitem.zone != null)
			{
				if (hoitem.zone.activated)
				{
					canHintTriggers = false;
					
					if (hoitem.zone.open)
					{
						responders.Add(findTask.trigger);
						continue;
					}			
				}
				
				if (!responders.Contains(hoitem.zone.triggerIn))
				{
					responders.Add(hoitem.zone.triggerIn);
				}
			}
			else
			{
				if (!findTask.enclosed)
				{
					canHintTriggers = false;
				}
				
				responders.Add(findTask.trigger);
			}
						
		}
		
		MouseResponder mr = null;
		
		if (responders.Count == 1)
		{
			mr = responders[0];
		}
		else if (responders.Count > 0)
		{
			mr = responders.Select(candidate => {
				return candidate.name != lastHintedName;
			});
		}
		
		if (mr != null)
		{
			lastHintedName = mr.name;

			if (canHintTriggers)
			{
				object substitute = null;

				if (mr.userInfo.TryGetValue("hint_substitute", out substitute))
				{
					mr = substitute as MouseResponder;
				}
			}

			return (Vector2)mr.transform.position;
		}
		
		return null;
	}
	
	/// <summary>
	/// Null on either side is ignored, which makes the name overloads no-ops when a lookup fails.
	/// </summary>
	protected void	RegisterHintRedirecting(MouseResponder candidate, MouseResponder substitute)
	{
		if (candidate == null || substitute == null)
		{
			return;
		}
		
		candidate.userInfo.Add("hint_substitute", substitute);
	}
	
	protected void	RegisterHintRedirecting(string candidateName, string substituteName)
	{
		RegisterHintRedirecting(GetObject<MouseResponder>(candidateName, false), GetObject<MouseResponder>(substituteName, false));
	}
	
	protected void	RegisterHintRedirecting(string candidateName, MouseResponder substitute)
	{
		RegisterHintRedirecting(GetObject<MouseResponder>(candidateName, false), substitute);
	}
	
	protected void	RegisterHintRedirecting(MouseResponder candidate, string substituteName)
	{
		RegisterHintRedirecting(candidate, GetObject<MouseResponder>(substituteName, false));
	}
	
	#endregion hint system stuff
	
	#region cheats and cheats-related stuff
	
	void	HighlightNonLayerSprites(bool flag)
	{
		Sprite[] sprites = GetComponentsInChildren<Sprite>();
		
		foreach (Sprite sprite in sprites)
		{
			if (sprite.name.Contains("layer") || sprite.name == "background")
			{
				continue;
			}
			
			if (sprite.renderer)
			{
				// sharedMaterial is changed, so every sprite using the same material is tinted.
				sprite.renderer.sharedMaterial.color = flag ? Color.red : Color.white;
			}
		}
	}
	
	void	HighlightTaskSprites(bool flag)
	{
		List<Task> tasks = globalTask.subTasks;

		foreach (Task task in tasks)
		{
			FindObjectTask findTask = task as FindObjectTask;
			if(findTask != null && !findTask.complete)
			{
				findTask.reference.renderer.sharedMaterial.color = flag ? Color.magenta : Color.white;
			}
		}
	}
	
	/// <summary>
	/// Marks every subtask complete, which runs each task's onComplete handlers.
	/// </summary>
	void	Win()
	{
		List<Task> tasks = globalTask.subTasks;

		foreach (Task task in tasks)
		{
			task.complete = true;
		}
	}
	
	public override void		DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		
		// Keys are read only when cheats are enabled: Tab shows decor, Space shows targets, Enter
		// wins unless the console is open.
		if (!App.CHEATS_ENABLED)
		{
			return;
		}
		
		if ( Input.GetKeyDown(KeyCode.Tab) )
		{
			HighlightNonLayerSprites(true);
		}
		
		if ( Input.GetKeyUp(KeyCode.Tab) )
		{
			HighlightNonLayerSprites(false);
		}

		
		if ( Input.GetKeyDown(KeyCode.Space) )
		{
			HighlightTaskSprites(true);
		}
		
		if ( Input.GetKeyUp(KeyCode.Space) )
		{
			HighlightTaskSprites(false);
		}
		
		if ( Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) )
		{
			if ( !Console.visible)
			{
				Win();
			}
		}
	}
	#endregion cheats and cheats-related stuff

	/// <summary>
	/// A mouse release that reaches the scene itself counts as a miss.
	/// </summary>
	public override void LeftMouseUp (Vector2 mp)
	{
		OnWrongClick(this);
	}
	
	/// <summary>
	/// Ignored once all tasks are done. A third miss within 0.5 s triggers punishment. The count
	/// then drops back to 2, and pending delayed decrements lower it further.
	/// </summary>
	void	OnWrongClick(MouseResponder trg)
	{
		if (globalTask.complete)
		{
			return;
		}
		
		m_wrongClicksCount++;
		
		if (m_wrongClicksCount > 2)
		{
			PlaySound(clickPunishSound, false);
			PunishClicking();
			m_wrongClicksCount--;
		}
		else
		{
			Invoke("DecreaseClickCount", 0.5f);
		}
	}
	
	private void	DecreaseClickCount()
	{
		m_wrongClicksCount--;
	}
	
    /// <summary>
    /// Unblocks the punish zone so it eats clicks for 2.5 s. The cursor plays punish-in, a water
    /// drop appears after 0.2 s, and after another 2.5 s the cursor plays punish-out. The override
    /// is cleared 0.2 s after that.
    /// </summary>
    private void	PunishClicking()
    {
		m_punishZone.ignoreMouse = false;
        Invoke("StopPunishing", c_punishTime);

		App.OverrideCursor(Cursor.Type.PunishIn);
		App.CurrentCursor.PlayAnimation(ChangeType.StartToEnd);
        AddTimer(0.2f, (Timer a) =>
		{
			PostEffectsSystem.DropWater(App.mousePosition);
			App.CurrentCursor.frame = 0;
			App.OverrideCursor(Cursor.Type.None);
			
			AddTimer(c_punishTime, (Timer c) =>
			{
				App.OverrideCursor(Cursor.Type.PunishOut);
				App.CurrentCursor.PlayAnimation(ChangeType.StartToEnd);
				AddTimer(0.2f, (Timer b) =>
				{
					App.CurrentCursor.frame = 0;
					App.OverrideCursor(default(Cursor.Type?));
				});
			});
		});
    }
		
    private void	StopPunishing()
    {
		m_punishZone.ignoreMouse = true;
    }
}
