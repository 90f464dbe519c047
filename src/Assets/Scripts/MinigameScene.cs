using UnityEngine;

public class MinigameScene : Scene
{
	protected ActiveZone m_returnPortal;
	private bool m_returnPortalEnlarged;
	protected bool m_needReturnToParentLocationOnComplete = true;
	// used to disables activation of the mini-game from the special location
	private const string notReadyToPlayName = "_notReadyToPlay";
	public bool readyToPlay
	{
		get
		{
			return !(bool)GameState.Get(name + notReadyToPlayName, false) && !GameState.Has(name + "_complete");
		}
		protected set
		{
			GameState.Set(name + notReadyToPlayName, !value);
		}

	}
	
	public static bool GetReadyToPlayState(string mgName)
	{
		return !(bool)GameState.Get(mgName + notReadyToPlayName, false) && !GameState.Has(mgName + "_complete");
	}
	
	// Awake is called when the script instance is being loaded
	public override void Awake()
	{
		base.Awake();
		
		// stop any already playing internoise
		AudioSystem.StopInternoise();
	}

	// Start is called just before any of the Update methods is called the first time
	public override void Start()
	{
		base.Start();

		if (Profiles.current != null) {
			Profiles.current.lastLevel = name;
		}

		// create return portal at the bottom
		if (m_returnLocationID.Length > 0)
		{
			GameObject portalGO = new GameObject("portal_back");
			m_returnPortal = portalGO.AddComponent<ActiveZone>();
			m_returnPortal.transform.parent = transform;
			m_returnPortal.transform.position = new Vector3(App.ScreenWidth / 2, 75f, -990f);
			m_returnPortal.cursor = Cursor.Type.MoveDown;
			BoxCollider collider = portalGO.AddComponent<BoxCollider>();
			collider.size = new Vector3(725f, 150f, 0f);
			
			m_returnPortal.onMouseClick = OnReturnPortal;
			
			portals.Add(m_returnLocationID, m_returnPortal);
		}
		
		// hide inventory
		GenericPanel<InventoryPanel>.Hide();

		GenericPanel<HiddenObjectPanel>.Hide();
		
		GenericPanel<MinigamePanel>.Show();

		GameState.SetIfNot(name + "skp_time", 60f);

		MinigamePanel.skipCooldown = 60f;

		AudioSystem.PlayRandomMusic();
		
		Profiles.current.Save();

		InventoryPanel.Reload(true);
	}
	
	// Update is called once per frame
	public override void DoUpdate(float timeDelta)
	{
		if(m_returnPortal != null)
		{
			if (GenericPanel<InventoryPanel>.instance != null &&
				GenericPanel<InventoryPanel>.visible &&
				GenericPanel<InventoryPanel>.instance.open)
			{
				if(!m_returnPortalEnlarged)
				{
					m_returnPortal.transform.position = new Vector3(App.ScreenWidth/2, 100f, -990f);
					m_returnPortal.GetComponent<BoxCollider>().size = new Vector3(725f, 200f, 0f);
				
					m_returnPortalEnlarged = true;
				}
			}
			else
			{
				if(m_returnPortalEnlarged)
				{
					m_returnPortal.transform.position = new Vector3(App.ScreenWidth/2, 75f, -990f);
					m_returnPortal.GetComponent<BoxCollider>().size = new Vector3(725f, 150f, 0f);
				
					m_returnPortalEnlarged = false;
				}
			}		
		}
		
		base.DoUpdate(timeDelta);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		GameState.Set(name + "skp_time",
					  MinigamePanel.skipCooldown);

	}

	private void OnReturnPortal(MouseResponder portal)
	{
		portal.userInfo["levelID"] = m_returnLocationID;
		GoToLevel(portal);
	}
	
	protected virtual void ReturnToParentLocation()
	{
		App.LoadLevel(m_returnLocationID);		
	}
	
	public virtual void OnComplete()
	{
		SetComplete();
		
		bool isSkipped = GameState.Has(name + "_skipped");

		PublisherLib.instance.reporter.MiniGameFinished(name, isSkipped);

		if (isSkipped) {
			PublisherLib.instance.reporter.MiniGameSkipped(name);
		}

		if (m_needReturnToParentLocationOnComplete) {
			ReturnToParentLocation();
		}
	}

	public override void OnSkip()
	{
		base.OnSkip();
		SetSkipped();
		OnComplete();
	}

	/// <summary>
	/// Set the game as complete
	/// </summary>
	protected void SetComplete()
	{
		GameState.Set(name + "_complete");
	}

	/// <summary>
	/// Set the game as skipped
	/// </summary>
	protected void SetSkipped()
	{
		GameState.Set(name + "_skipped");
	}
	
	/// <summary>
	/// Shortcut for OnComplete function
	/// </summary>
	public void Win ()
	{
		OnComplete();
	}
}
