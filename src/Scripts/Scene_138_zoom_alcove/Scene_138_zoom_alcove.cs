/*
 * Runs the alcove zoom's chameleon puzzle and the frog's snowflake key reward. Applying the
 * chameleon tool calls StartGame, which shows the pieces and lets only the piece at index
 * rightCount be dragged. Dropping that piece inside the zone with the same index fixes it and
 * unlocks the next, so pieces go in list order. Progress is the single saved count rightCount,
 * which StartGame replays on each visit. Once all pieces are placed, IfWin reveals the hole tip;
 * after the frog has helped in the tower scene, an animation exposes the snowflake key, and taking
 * it disables the zoom.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_138_zoom_alcove : ZoomSceneBig 
{
	[SerializeField] ActiveZone m_zoneApplyChameleon;
	[SerializeField] List<ActiveZone> m_zoneChameleon;
	[SerializeField] ActiveZone m_zoneTakeSnowflakeKey;
	[SerializeField] ActiveZone m_zoneTipHole;
	[SerializeField] GameContainer m_containerChameleon;
	[SerializeField] List<Sprite> m_layerChameleon;
	[SerializeField] Sprite m_layerFrogIdle;
	[SerializeField] Sprite m_layerFrogKey;
	[SerializeField] Sprite m_layerSnowflakeKey;
	[SerializeField] CompositionSequence m_animationFrogKey;
	[SerializeField] CompositionSequence m_animationResolve;
	[SerializeField] List<CompositionSequence> m_animationRight;

	/// <summary>
	/// Index of the dragged piece, found from the sprite that got the mouse down.
	/// </summary>
	int m_targetIndex;
	/// <summary>
	/// Cache of the saved count; null until first read.
	/// </summary>
	int? m_rightCount;
	/// <summary>
	/// Local position of the dragged piece at mouse down, used to put it back after a wrong drop.
	/// </summary>
	Vector3 m_startPos = Vector3.zero;

	/// <summary>
	/// Lazily loads the placed-piece count, stored as a float, and writes back only when it changes
	/// or was never loaded. A saved 2.0 reads as 2, and incrementing it stores 3.0.
	/// </summary>
	int rightCount
	{
		get
		{
			if (!m_rightCount.HasValue)
			{
				m_rightCount = (int)(float)GameState.Get("138_right_count", 0f);
			}
			
			return m_rightCount.Value;
		}
		
		set
		{
			if (m_rightCount != value || !m_rightCount.HasValue)
			{
				m_rightCount = value;
				GameState.Set("138_right_count", (float)m_rightCount.Value);
			}
		}
	}

	public override void Awake ()
	{
		base.Awake ();
		
		AddMiniQuest();
		
		ShowTipOnClick(m_zoneApplyChameleon, new string[] {"138_no_chameleon_1", "138_no_chameleon_2"});
		ShowTipOnClick(m_zoneTipHole, new string[] {"138_tip_hole_1", "138_tip_hole_2"});
		
		foreach (var i in m_zoneChameleon)
		{
			i.Hide();
		}
		
		m_zoneTakeSnowflakeKey.Hide();
		m_zoneTipHole.Hide();
		m_containerChameleon.Hide();
		m_layerFrogIdle.Hide();
		m_layerFrogKey.Hide();
		
		m_animationFrogKey.Stop();
		m_animationResolve.Stop();
		
		foreach (var i in m_animationRight)
		{
			i.StopAndHide();
		}
	}

	public override void Start ()
	{
		base.Start ();
		
		// StartGame runs both on first application and when the task is already complete, so the
		// puzzle is rebuilt on every later visit.
		AddApplyToolTask("136_chameleon", m_zoneApplyChameleon, delegate (Task task) {
			m_zoneApplyChameleon.Hide();
			StartGame();
			
			if (!task.complete)
			{
				GameState.Set("138_chameleon_applied", true);
				ShowTip("138_after_apply_chameleon");
				PlaySound("138/138_apply_chameleon");
			}
		}, Cursor.Type.Apply);
		
		if (GameState.Has("138_frog_help_alcove"))
		{
			m_zoneTipHole.Hide();
			
			// The first visit after the frog helps plays the key animation and shows the take zone
			// when it ends; later visits jump to the end state.
			if (!GameState.Has("138_frog_key"))
			{
				GameState.Set("138_frog_key", true);
				
				m_layerFrogKey.Show();
				
				m_layerFrogKey.PlayAnimation(ChangeType.StartToEnd).onFinish = delegate {
					m_layerFrogKey.Hide();
					m_layerFrogIdle.Show();
					m_layerFrogIdle.PlayAnimation(ChangeType.StartToEndCycled);
				};
				
				PlaySound("138/138_frog_key");
				
				m_animationFrogKey.Play();
				m_animationFrogKey.onFinish = delegate (CompositionSequence a) {
					m_zoneTakeSnowflakeKey.Show();
					ShowTip("138_frog_key");
				};
			}
			else
			{
				m_layerFrogIdle.Show();
				m_layerFrogIdle.PlayAnimation(ChangeType.StartToEndCycled);
				m_animationFrogKey.Rewind(true);
				m_zoneTakeSnowflakeKey.Show();
			}
		}
		
		AddFindToolTask("138_snowflake_key", m_layerSnowflakeKey.gameObject, m_zoneTakeSnowflakeKey, delegate (Task task) {
			Disable();
		});
	}

	public override Vector2? GlobalHintCandidate()
	{
		// While the puzzle is unsolved, the hint points at the next piece and its zone, both
		// chosen by rightCount.
		if (GameState.Has("138_chameleon_applied") && ! GameState.Has("138_chameleon_resolve"))
		{
			IngamePanel.ShowHintCircleOnObject(m_zoneChameleon[rightCount].gameObject, m_layerChameleon[rightCount].gameObject.layer, Vector3.zero);
			
			return (Vector2)m_layerChameleon[rightCount].transform.position;
		}
		
		return base.GlobalHintCandidate();
	}

	void StartGame ()
	{
		isNeededVisit = true;
		m_containerChameleon.Show();
		
		foreach (var i in m_layerChameleon)
		{
			i.ignoreMouse = true;
		}
		
		EnableChameleon();
		
		// Already placed pieces are destroyed and their success animations shown at the end frame,
		// matching the saved count.
		for (int i = 0; i < rightCount; ++i)
		{
			Object.Destroy(m_layerChameleon[i].gameObject);
			m_zoneChameleon[i].Hide();
			m_animationRight[i].Show();
			m_animationRight[i].Rewind(true);
		}
		
		if (!CheckWinPos())
		{
			foreach (var i in m_layerChameleon)
			{
				i.cursor = Cursor.Type.HandAnimated;
				
				i.onMouseDown = m => {
					App.OverrideCursor(Cursor.Type.Hand);
					
					PlaySound("138/138_take_chameleon");
					
					m_targetIndex = m_layerChameleon.IndexOf(m as Sprite);
					m_startPos = m_layerChameleon[m_targetIndex].transform.localPosition;
					// Brought forward so the dragged piece draws above the others.
					m_layerChameleon[m_targetIndex].z = -500;
					
					// Each move puts the piece at the clamped mouse point; on release the drop is
					// checked and the win tested.
					TrackMouse(v1 => {
						m_layerChameleon[m_targetIndex].pos = CheckMoveOut(v1);
					}, v2 => {
						App.OverrideCursor(null);
						
						CheckTargetPos(CheckMoveOut(v2));
						
						if (CheckWinPos())
						{
							IfWin();
						}
					});
				};
			}
		}
		else
		{
			IfWin();
		}
	}

	void EnableChameleon ()
	{
		// Guards the case where every piece is placed and rightCount equals the list size.
		if (rightCount < m_layerChameleon.Count)
		{
			m_layerChameleon[rightCount].ignoreMouse = false;
		}
	}

	void CheckTargetPos (Vector2 pos)
	{
		// A drop counts only strictly inside the bounds of the zone with the piece's own index.
		if (pos.x > m_zoneChameleon[m_targetIndex].collider.bounds.min.x && pos.x < m_zoneChameleon[m_targetIndex].collider.bounds.max.x &&
		    pos.y > m_zoneChameleon[m_targetIndex].collider.bounds.min.y && pos.y < m_zoneChameleon[m_targetIndex].collider.bounds.max.y)
		{
			Object.Destroy(m_layerChameleon[m_targetIndex].gameObject);
			m_zoneChameleon[m_targetIndex].Hide();
			
			PlaySound("138/138_chameleon_right");
			m_animationRight[m_targetIndex].ShowAndPlay();
			
			// Incrementing saves the new count through the property setter.
			++ rightCount;
			EnableChameleon();
			
			ShowTip("138_right_use_" + Randomizer.Int(1, 3));
		}
		else
		{
			PlaySound("138/138_chameleon_wrong");
			m_layerChameleon[m_targetIndex].transform.localPosition = m_startPos;
			ShowTip("138_wrong_use");
		}
	}

	Vector2 CheckMoveOut (Vector2 pos)
	{
		// Clamps to a zoomSize rectangle centred on the screen. With a 1024×768 screen and an
		// 800×600 zoom, x stays in 112..912 and y in 84..684.
		Vector2 center = new Vector2(App.ScreenWidth / 2, App.ScreenHeight / 2);
		Vector2 size = new Vector2(zoomSize.x / 2, zoomSize.y / 2);
		
		pos.x = Mathf.Clamp(pos.x, center.x - size.x, center.x + size.x);
		pos.y = Mathf.Clamp(pos.y, center.y - size.y, center.y + size.y);
		
		return pos;
	}

	bool CheckWinPos ()
	{
		return rightCount == m_layerChameleon.Count;
	}

	void IfWin ()
	{
		isNeededVisit = false;
		
		// The first win plays the resolve animation and shows the hole tip when it ends. Later
		// visits rewind to the end and show the tip at once.
		if (!GameState.Has("138_chameleon_resolve"))
		{
			GameState.Set("138_chameleon_resolve", true);
			PlaySound("138/138_chameleon_resolve");
			m_animationResolve.Play();
			m_animationResolve.onFinish = delegate (CompositionSequence a) {
				m_zoneTipHole.Show();
			};
		}
		else
		{
			m_animationResolve.Rewind(true);
			m_zoneTipHole.Show();
		}
	}

	/// <summary>
	/// Registers the snowflake-key zone as a mini-quest hint keyed by 138_mq_frog_help, and resets
	/// that flag to false if it was set.
	/// </summary>
	void AddMiniQuest ()
	{
		GlobalHint.RegisterMiniQuestInfo(this.name, m_zoneTakeSnowflakeKey.name, "138_mq_frog_help");
		
		if ((bool)GameState.Get("138_mq_frog_help", false))
		{
			GameState.Set("138_mq_frog_help", false);
		}
	}
}
