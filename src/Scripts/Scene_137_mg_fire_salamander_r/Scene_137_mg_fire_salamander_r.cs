/*
 * Runs a rotating-wheel puzzle. Clicking the centre turns the wheel in 60-degree steps, and
 * clicking a loose element sends it to its slot only when the wheel sits at that element's angle
 * and the element may move. Start restores saved progress from GameState before wiring the mouse
 * handlers: placed flags, wheel angle and bulb playback time. Each correct placement advances the
 * bulb animation by one sixth of its length. When every element is placed, RotateToZero turns the
 * wheel home, plays the bulb backwards and completes; skipping places the rest without animation
 * and ends the same way.
 */
using UnityEngine;
using System.Collections.Generic;
using Actions;

public class Scene_137_mg_fire_salamander_r : MinigameScene 
{
	/// <summary>
	/// Step added to the wheel angle on each centre click, so six clicks make a full turn.
	/// </summary>
	const float ANGLE = -60;
	[SerializeField] GameObject m_layers;
	[SerializeField] GameElement m_gameElements;
	[SerializeField] List <Sprite>m_elements;
	[SerializeField] Element m_mainElement;
	[SerializeField] Sprite m_arrow;
	[SerializeField] CompositionSequence m_animBulb;
	/// <summary>
	/// Wheel rotation in degrees, saved per scene; an element can only be placed when this equals
	/// its Angle.
	/// </summary>
	float m_curentAngle;
	/// <summary>
	/// Playback position of the bulb animation, advanced by a sixth of its duration per correct
	/// placement and saved so the bulb resumes there.
	/// </summary>
	float m_CurentTimeAnim;

	/// <summary>
	/// Empty here; derived scenes assign their own pump and resolve sounds.
	/// </summary>
	protected string m_pumpSound = string.Empty ;
	protected string m_resovleSound = string.Empty;

	public override void Awake ()
	{
		base.Awake ();

		m_returnLocationID = "137_fiery_cave_r";
	}

	public override void Start ()
	{
		base.Start ();

		m_returnPortal.Hide();
		m_animBulb.Stop();
		HideBacklightForElements();
		m_arrow.Hide();
		SetStartPosElements ();
		SetDeligateForElements ();
		m_gameElements.cursor = Cursor.Type.HandAnimated;
		m_gameElements.onMouseClick += (MouseResponder click) =>{


			PlaySound( "137_mg/137_mg_center_turn",false);
			m_curentAngle += ANGLE;
			// Wraps after a full turn: five clicks give -300, and the sixth gives -360, which is
			// stored as 0 so it still matches element angles.
			if(m_curentAngle == -360)m_curentAngle = 0;
			// Blocks clicks until the 0.4 s turn ends; the angle is saved only once the turn has
			// finished.
			m_gameElements.ignoreMouse = true;
			m_gameElements.RunAction(Actions.Sequence.Create(
				RotateBy.Create(0.4f,ANGLE),
				CallFunc.Create(()=>{
				m_gameElements.ignoreMouse = false;
				GameState.Set( this.name+ "_curent_angle",m_curentAngle);
			}) ));


		};

		m_gameElements.onMouseEnter += (MouseResponder enter) =>{
			PlaySound( "137_mg/137_mg_element_light",false);
			m_mainElement.ShowBacklight();
			m_arrow.Show();



		};

		m_gameElements.onMouseLeave += (MouseResponder leave) =>{
			m_mainElement.HideBacklight();
			m_arrow.Hide();
		};


	}

	void HideBacklightForElements()
	{
		m_mainElement.HideBacklight();
		foreach (var p in m_elements) {
			p.GetComponent<Element>().HideBacklight();
		}
	}

	void ShowBacklightForElements()
	{
		m_mainElement.HideBacklight();
		foreach (var p in m_elements) {
			p.GetComponent<Element>().ShowBacklight();
		}
	}
	void SetStartPosElements ()
	{
		for (int i = 0; i < m_elements.Count; i++) {
			m_elements [i].cursor = Cursor.Type.HandAnimated;
			var p = m_elements [i].GetComponent <Element>(); 
			p.IsWinPos = (bool)GameState.Get( m_elements [i].name +"_is_win_pos",false);
			if(p.IsWinPos == false)
			{
			// The wheel is turned to the element's angle so the position read now is its slot in
			// that orientation. That value is kept as LocalPos and, after the element moves under
			// m_layers, as WinPos; the element then goes to its start position and the wheel
			// rotation is reset.
			m_gameElements.transform.localEulerAngles = new Vector3 (0, 0, p.Angle);
			p.LocalPos = m_elements [i].pos;
			m_elements [i].transform.parent = m_layers.transform;
			p.WinPos =m_elements [i].pos;
			m_elements [i].pos = p.StartPos;
			m_gameElements.transform.localRotation = new Quaternion ();
			}
			else
			{
				// Already placed elements are reattached to the main element and made unclickable.
				m_mainElement.AddChildren(p);
				m_elements[i].ignoreMouse = true;
				// A placed element at index 1 or 5 unlocks the element at index 0.
				if(i == 1 || i == 5)m_elements [0].GetComponent <Element>().IsMove = true;
			}

		}
		// Restored after the loop because the loop resets the wheel rotation for each unplaced
		// element.
		m_curentAngle = (float)GameState.Get(this.name + "_curent_angle",0f);
		m_gameElements.transform.localEulerAngles = new Vector3 (0, 0, m_curentAngle);

		m_CurentTimeAnim = (float)GameState.Get ( this.name+ "_curent_time",0f);
		m_animBulb.Rewind ( m_CurentTimeAnim);
	}

	void SetDeligateForElements ()
	{
		foreach (var p in m_elements) {
			var item = p;
			var e = item.GetComponent < Element>();
			item.onMouseEnter += (MouseResponder enter)=>{


				PlaySound( "137_mg/137_mg_element_light",false);
				e.ShowBacklight();



			};

			item.onMouseLeave += (MouseResponder leave)=>{
				
				e.HideBacklight();
				
			};
			item.onMouseClick += (MouseResponder click)=>{
				if(!e.IsWinPos)
				{
					item.ignoreMouse = true;
					// A correct element stays unclickable; it moves in 0.3 s and is reparented
					// after 0.4 s, once the move has ended.
					if(e.Angle ==m_curentAngle && e.IsMove)
					{
						PlaySound( "137_mg/137_mg_move_right",false);
						item.MoveTo( e.WinPos,0.3f);
					AddTimer ( 0.4f,delegate(Timer timer) {
						if(m_elements.IndexOf(item) == 1 || m_elements.IndexOf(item) == 5)m_elements [0].GetComponent <Element>().IsMove = true;
						// Reparented under the wheel with the local position captured in
						// SetStartPosElements, so it turns with the wheel from now on.
						item.transform.parent = m_gameElements.transform;
						item.pos = e.LocalPos;
						m_mainElement.AddChildren(e);
						// Saved so SetStartPosElements treats it as placed on the next visit.
						GameState.Set(item.name + "_is_win_pos",true);
						e.IsWinPos = true;
						if(IsWin()){
	
							RotateToZero();
						}
						else
						{
						PlayAnim ( m_CurentTimeAnim);
						}

					});



					}
					else
					{			
					// For a wrong angle or a locked element, it slides toward its slot, returns to
					// its start 0.4 s later, and stays clickable.
					PlaySound( "137_mg/137_mg_move_wrong",false);
					item.MoveTo( e.WinPos,0.3f);
						AddTimer ( 0.4f,delegate(Timer timer) {
							item.MoveTo( e.StartPos,0.3f);
						});
					item.ignoreMouse = false;

					}


				}
			};
		}


	}

	bool IsWin()
	{
		foreach (var p in m_elements) {
			if( p.GetComponent<Element>().IsWinPos == false)return false;
		}
		return true;
	}

	/// <summary>
	/// Plays the bulb from the saved time for one sixth of its duration, then pauses and stores the
	/// new time. With a 3 s animation, each placement plays from, say, 1.0 s to 1.5 s.
	/// </summary>
	void PlayAnim ( float time)
	{
			PlaySound(m_pumpSound);
			m_animBulb.PlayFrom( time);
		AddTimer ( m_animBulb.duration/6f,delegate(Timer tim) {
			m_animBulb.Pause();
			m_CurentTimeAnim += m_animBulb.duration/6f;
			GameState.Set( this.name+ "_curent_time",m_CurentTimeAnim);
		});

	}

	/// <summary>
	/// Marks completion, lights the elements and locks the wheel while it turns back to 0 in 0.4 s.
	/// After a sixth of the bulb duration, the bulb is reset and played backwards, and OnComplete
	/// runs when it finishes.
	/// </summary>
	protected virtual void RotateToZero()
	{
		GameState.Set( this.name + "_complete");
		ShowBacklightForElements();
			m_gameElements.ignoreMouse = true;
		AddTimer ( m_animBulb.duration/6f ,delegate(Timer tim) {
			m_animBulb.Rewind(false);
			m_animBulb.Rewind(true);
			PlaySound ( m_resovleSound);
			m_animBulb.PlayBackwards();
			m_animBulb.onFinish += (CompositionSequence finish) =>{
				OnComplete();
			};


		});
		m_gameElements.RunAction(RotateTo.Create( 0.4f,0f));

	}
	public override void OnComplete ()
	{
		base.OnComplete ();
	}

	/// <summary>
	/// Puts each unplaced element straight into its slot as in the correct-click path, with input
	/// blocked from here on.
	/// </summary>
	void Scip()
	{
		m_inputBlocker.Show();
		for (int i = 0; i < m_elements.Count; i++) {
			var p = m_elements [i].GetComponent <Element>(); 
			if(p.IsWinPos == false)
			{
				m_gameElements.transform.localEulerAngles = new Vector3 (0, 0, p.Angle);
				m_elements [i].pos =p.WinPos;
				m_elements [i].transform.parent = m_gameElements.transform;
				m_elements [i].pos =p.LocalPos;
				m_mainElement.AddChildren(p);
				p.IsWinPos = true;
				m_gameElements.transform.localRotation = new Quaternion ();
			}
			
		}
		RotateToZero();

	}

	public override void OnSkip ()
	{
		GameState.Set( this.name+ "_complete");
		Scip ();
	}
}
