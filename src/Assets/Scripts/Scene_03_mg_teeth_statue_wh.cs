/*
 * Runs the teeth-statue minigame. The teeth start in a shuffled arrangement of their authored
 * positions, or in their saved one. The player clicks one tooth to lower it and a second to swap
 * the two. Each swap is animated with input blocked, then the positions are saved to GameState and
 * compared with the recorded winning layout. Solving or skipping raises the teeth layer, plays the
 * bell and resolve animations and completes the scene; ringing the bell early only shakes the
 * teeth and shows a hint.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_03_mg_teeth_statue_wh : MinigameScene {

	[SerializeField] private ActiveZone m_zonePushBell;
	[SerializeField] private GameContainer m_layerTeeth;
	[SerializeField] private List<Sprite> m_teeth;

	[SerializeField] private CompositionSequence m_animationBellActionLong;
	[SerializeField] private CompositionSequence m_animationBellActionShort;	
	[SerializeField] private CompositionSequence m_animationTeethIdle;
	[SerializeField] private CompositionSequence m_animationTeethResolve;
	[SerializeField] private List<CompositionSequence> m_animRandom;

	/// <summary>
	/// Authored local position of each tooth, captured in Initialization before any shuffling;
	/// index i is the slot m_teeth[i] must end up in to win.
	/// </summary>
	private List<Vector3> m_winPos = new List<Vector3>();
	private Sprite m_target;
	/// <summary>
	/// Offset for the selected tooth: selecting subtracts it so the tooth drops 50 units, and
	/// deselecting, skipping or ringing the bell adds it back.
	/// </summary>
	private Vector3 DEEP = new Vector3(0, 50, 0);
	private Vector3 DOWN = new Vector3(0, -200, 0);

	public override void Awake() 
	{
		base.Awake();
		m_returnLocationID = "03_statue_wh";
		m_animationBellActionLong.StopAndHide();
		m_animationBellActionShort.Stop();
		m_animationTeethResolve.StopAndHide();
		m_zonePushBell.cursor = Cursor.Type.HandAnimated;        
        m_zonePushBell.onMouseClick = OnPushBellClick;
		PlayRandomAnimations(m_animRandom,new Vector2(5,10));
	}
	
	public override void Start() 
	{
		base.Start();
        readyToPlay = true;
		m_layerTeeth.y = -150;
		// Initialization must come first: it records m_winPos from the scene layout before
		// SetStartPos moves any tooth.
		Initialization();	
		AddChangeLogic();
	}	

	public override void OnSkip()
	{
		if (m_target != null)
		{
			m_target.transform.localPosition += DEEP;
            m_target.renderer.material.SetFloat("_Shininess", 0);
			m_target = null;
		}
		m_inputBlocker.Show();
		float moveTime = 0.25f;
		// Each tooth slides straight to its winning slot, and IfWin is invoked when the 0.25 s
		// moves are due to end.
		for (int i = 0; i < m_teeth.Count; i++)
		{
            m_teeth[i].RunAction(Actions.LocalMoveTo.Create(moveTime, m_winPos[i]));
		}
		Invoke("IfWin", moveTime);
	}

	void Initialization()
	{
		foreach (Sprite tooth in m_teeth)
		{
			m_winPos.Add(tooth.transform.localPosition);
			tooth.onMouseEnter = (m) => m.renderer.material.SetFloat("_Shininess", 1);
			tooth.onMouseLeave = (m) => m.renderer.material.SetFloat("_Shininess", 0);
		}
		SetStartPos();
	}

	void SetStartPos()
	{
		// Saved positions are keyed by tooth index, and the presence of the first key alone
		// chooses restoring over shuffling.
		if (!GameState.Has("03_mg_teeth_statue_pos_0"))
		{
			List<Sprite> order = new List<Sprite>();
			for (int i = 0; i < m_teeth.Count; i++)
			{
				// Only teeth not yet in order can be picked, so each tooth gets a distinct winning
				// slot and the result is a random permutation of the layout.
				Sprite tooth = Randomizer.Select<Sprite>(m_teeth,(Sprite sp) => !order.Contains(sp));
				order.Add(tooth);
				tooth.transform.localPosition = m_winPos[i];
			}
		}
		else
		{
			for (int i = 0; i < m_teeth.Count; i++)
			{
				string pos = (string)GameState.Get("03_mg_teeth_statue_pos_" + i);
				// Each entry is "x_y_z" as written by SaveTeethPos; for example "12_-40_0"
				// restores (12, -40, 0).
				string[] posSplit = pos.Split('_');
				Vector3 v = new Vector3(float.Parse(posSplit[0]), float.Parse(posSplit[1]), float.Parse(posSplit[2]));
				m_teeth[i].transform.localPosition = v;
			}
		}
	}

	void SaveTeethPos()
	{
		for (int i = 0; i < m_teeth.Count; i++)
		{
			Vector3 v = m_teeth[i].transform.localPosition;
			GameState.Set("03_mg_teeth_statue_pos_" + i, v.x + "_" + v.y + "_" + v.z);
		}
	}

	void AddChangeLogic()
	{
		foreach (Sprite sprite in m_teeth)
		{
			sprite.cursor = Cursor.Type.HandAnimated;
            // A first click selects and lowers a tooth, a click on another tooth swaps the two,
            // and a click on the same tooth lowers it back into place.
            sprite.onMouseDown = (m) => {
			if (m_target == null)
			{
				m_target = m as Sprite;
				m_target.transform.localPosition -= DEEP;
				PlaySound("03_mg/03_mg_tooth");
			}
			else
			{
				Sprite to = (m as Sprite);
				if (to != m_target)
				{
					m_inputBlocker.Show();
					float time = 0.8f;
					Vector3 targetPos = m_target.transform.localPosition;
					Vector3 toPos = to.transform.localPosition;
					MoveTooth(m_target, toPos, time);
					// Swap example: the target was authored at y=0 and lowered to -50, and the
					// other tooth sits at y=10. The target goes to 10 and the other to -50+50=0,
					// so both end in unlowered slots.
					MoveTooth(to, targetPos + DEEP, time);	
					PlaySound("03_mg/03_mg_change_teeth");						
					// The extra 0.1 s lets both moves finish before positions are checked; input
					// stays blocked until CheckWinPos hides the blocker or the win sequence
					// starts.
					AddTimer(time + 0.1f, (t) => {
						CheckWinPos();
					});
				}
				else
				{
					m_target.transform.localPosition += DEEP;
					PlaySound("03_mg/03_mg_tooth");
				}
				// The selection is cleared in both branches, so the next click starts a new pick.
				m_target = null;
			}				
        	}; 
		}
	}

	void CheckWinPos()
	{
		SaveTeethPos();
		bool win = true;
		for (int i = 0; i < m_teeth.Count; i++)
		{
			// Each tooth is compared only with its own recorded slot, and one mismatch is enough
			// to keep playing.
			if (m_teeth[i].transform.localPosition != m_winPos[i])
			{
				win = false;
				break;
			}
		}
		if (win)
			IfWin();
		else
			m_inputBlocker.Hide();
	}

	void IfWin()
	{
		// The completion flag is set before the animation starts; the statue and frog-zoom scenes
		// check it to open the hands.
		GameState.Set("03_mg_teeth_statue_wh_complete", true);		
		var moveUp = Actions.MoveBy.Create(.3f, new Vector3(0,150,0));
		var finishScene = Actions.Sequence.Create(moveUp, Actions.CallFunc.Create(() => {
			m_layerTeeth.Hide();
			m_animationBellActionShort.StopAndHide();
			PlaySound("03_mg/03_mg_ball");
			m_animationBellActionLong.ShowAndPlay();
			m_animationTeethIdle.StopAndHide();
			PlaySound("03_mg/03_mg_resolve");
			m_animationTeethResolve.ShowAndPlay();
			// OnComplete is invoked by name two seconds after the resolve animation starts.
			Invoke("OnComplete", 2);
		}));
		m_layerTeeth.RunAction(finishScene);	
	}

	void MoveTooth(Sprite obj, Vector3 to, float time)
	{
		// The tooth moves by DOWN over half the time, is snapped to 200 units below its
		// destination, then rises to it over the other half.
		Actions.MoveBy up = Actions.MoveBy.Create(time / 2, DOWN); 
		Actions.LocalMoveTo down = Actions.LocalMoveTo.Create(time / 2, to);
		var move = Actions.Sequence.Create(up, Actions.CallFunc.Create(() => {
			obj.transform.localPosition = to + DOWN;
		}), down);
		obj.RunAction(move);		
	}

	void OnPushBellClick(MouseResponder m)
	{	
		m_zonePushBell.Hide();
		m_inputBlocker.Show();
		// An open selection is undone first, so the tooth returns to its slot and loses its
		// highlight.
		if (m_target != null)
		{
			m_target.transform.localPosition += DEEP;
			m_target.renderer.material.SetFloat("_Shininess", 0);
			m_target = null;
		}

		PlaySound("03_mg/03_mg_ball");
		m_animationBellActionShort.Play();
		// The bell zone and input come back only when the short bell animation ends, followed by
		// the not-solved tip.
		m_animationBellActionShort.onFinish = (a) => {
			m_zonePushBell.Show();
			m_inputBlocker.Hide();
			ShowTip("03_mg_not_resolve");	
		};
		float time = .6f;
		var action = Actions.MoveBy.Create(time / 2, new Vector3(0, 50, 0));
		var back  = action.Reverse();
		// The teeth layer bobs up 50 units and back, 0.3 s each way.
		var seq = Actions.Sequence.Create(action, back);
		PlaySound("03_mg/03_mg_teeth_wrong");
		m_layerTeeth.RunAction(seq);
	}
}
