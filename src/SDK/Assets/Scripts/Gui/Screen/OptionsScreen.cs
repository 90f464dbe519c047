/*
 * Options screen for four volume sliders plus fullscreen and custom-cursor check boxes. Start
 * loads values from the current profile and snapshots them in m_optionValues. Slider moves write
 * straight to the profile and AudioSystem and play a preview sound at the new level. OK saves the
 * profile. Cancel or Escape writes the snapshot back and calls Apply. Both paths end in Close,
 * which pops the screen and disables its controls. Decorative animations replay after random
 * delays; each check-box animation runs only while its box is checked.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using UnityEngine;

public class OptionsScreen : Screen
{
	[SerializeField]
	ColorPlane			m_fade;
	[SerializeField]
	TextButton			m_buttonOK;
	[SerializeField]
	TextButton 			m_buttonCancel;
	[SerializeField]
	TextButton			m_buttonSelectMode;
	[SerializeField]
	ScrollBar			m_sliderMusicVolume;
	[SerializeField]
	ScrollBar			m_sliderSoundVolume;
	[SerializeField]
	ScrollBar 			m_sliderAmbientVolume;
	[SerializeField]
	ScrollBar 			m_sliderVoiceVolume;
	[SerializeField]
	CheckBox			m_fullScreenCheckBox;
	[SerializeField]
	CheckBox			m_customCursorCheckBox;
	[SerializeField]
	CompositionSequence[]	m_animationSliders;
	[SerializeField]
	CompositionSequence 	m_animationFullScreen;
	[SerializeField]
	CompositionSequence 	m_animationCustomCursor;

	/// <summary>
	/// Values as they were when the screen started, used by Cancel to undo live edits.
	/// </summary>
	private struct OptionValues{
		public float music;
		public float sound;
		public float interNoise;
		public float voice;
		public bool  fullScreen;
		public bool  customCursor;
	}
	
	private OptionValues m_optionValues = new OptionValues();

	/// <summary>
	/// Pending replay timers of the check-box animations, kept so that unchecking can destroy them.
	/// </summary>
	private Timer m_timerFullScreen;
	private Timer m_timerCustomCursor;

	/// <summary>
	/// Last seen Screen.fullScreen; DoUpdate compares against it to keep the check box in step when
	/// fullscreen changes by other means.
	/// </summary>
	private bool m_prevFullscreenState;
	
	private AudioItem m_sliderSound;
	

	public override void Awake()
	{
		base.Awake();		
		m_buttonOK.onMouseClick+=OnBtnOk;		
		m_buttonCancel.onMouseClick+=OnBtnCancel;		
		// Plain assignment replaces any handler already on this button.
		m_buttonSelectMode.onMouseClick = OnBtnSelectMode;
		
		// Each slider animation is hidden and then loops forever through PlayRandom, with no timer
		// kept to stop it.
		foreach (var anim in m_animationSliders)
		{
			anim.StopAndHide();
			PlayRandom(anim);
		}
		
		// The check-box animations are optional, so each is checked for null.
		if(m_animationCustomCursor!=null)
			m_animationCustomCursor.StopAndHide();
		if(m_animationFullScreen!=null)
			m_animationFullScreen.StopAndHide();
		
	}
	
	public override void Start()
	{
		base.Start();
		
		m_prevFullscreenState = UnityEngine.Screen.fullScreen;
		
		m_sliderMusicVolume.Value = Profiles.current.options.musicVolume;
		m_sliderSoundVolume.Value = Profiles.current.options.soundVolume;
		m_sliderAmbientVolume.Value = Profiles.current.options.interNoiseVolume;
		m_sliderVoiceVolume.Value = Profiles.current.options.voiceVolume;
		
		if(m_fullScreenCheckBox!=null)
		{
			m_fullScreenCheckBox.Value = Profiles.current.options.fullScreen;
			m_optionValues.fullScreen = m_fullScreenCheckBox.Value;
		}
		

		if(m_customCursorCheckBox!=null)
		{
			m_customCursorCheckBox.Value = Profiles.current.options.customCursor;
			m_optionValues.customCursor = m_customCursorCheckBox.Value;
		}
			
		
		m_optionValues.music = m_sliderMusicVolume.Value;
		m_optionValues.sound = m_sliderSoundVolume.Value;
		m_optionValues.interNoise = m_sliderAmbientVolume.Value;
		m_optionValues.voice = m_sliderVoiceVolume.Value;
		
		// Starts a check-box animation at once if its option is already on.
		ValidateAnimation(m_optionValues.fullScreen, m_animationFullScreen, ref m_timerFullScreen);
		ValidateAnimation(m_optionValues.customCursor, m_animationCustomCursor, ref m_timerCustomCursor);
		
		// The volume callback always returns 1; each slider handler then sets the preview volume
		// to the slider value before Continue.
		m_sliderSound = AudioItem.Create("sounds/common/options_slider",gameObject, () => { return 1.0f; });
		m_sliderMusicVolume.onChange += (ScrollBar sender) => 
		{ 
			Profiles.current.options.musicVolume = sender.Value; 
			AudioSystem.MusicVolume = (sender).Value;
			m_sliderSound.volume = sender.Value; 
			m_sliderSound.Continue();
		};
		m_sliderSoundVolume.onChange += (ScrollBar sender) => 
		{ 
			Profiles.current.options.soundVolume = sender.Value; 
			AudioSystem.SoundVolume = (sender).Value;
			m_sliderSound.volume = sender.Value;
			m_sliderSound.Continue();
		};
		m_sliderAmbientVolume.onChange += (ScrollBar sender) => 
		{ 
			Profiles.current.options.interNoiseVolume = sender.Value; 
			AudioSystem.InternoiseVolume = (sender).Value;
			m_sliderSound.volume = sender.Value;
			m_sliderSound.Continue();
		};
		m_sliderVoiceVolume.onChange += (ScrollBar sender) => 
		{ 
			Profiles.current.options.voiceVolume = sender.Value; 
			AudioSystem.VoiceVolume = (sender).Value;
			m_sliderSound.volume = sender.Value;
			m_sliderSound.Continue();
		};
		
		if(m_fullScreenCheckBox)
		{
			m_fullScreenCheckBox.onChange += (CheckBox sender) => 
			{ 
				// Fullscreen goes through App.SetFullscreen rather than the profile field; only
				// Cancel writes the profile's fullScreen value here.
				App.SetFullscreen(sender.Value);
				ValidateAnimation(sender.Value, m_animationFullScreen, ref m_timerFullScreen);
			};
		}
		if(m_customCursorCheckBox)
		{
			
			m_customCursorCheckBox.onChange += (CheckBox sender) => 
			{
				Profiles.current.options.customCursor = sender.Value;
				// The system cursor is used exactly when the custom cursor is off.
				App.useSystemCursor = !(sender.Value);
				ValidateAnimation(sender.Value, m_animationCustomCursor, ref m_timerCustomCursor);
			};
		}
		
	}
	
	public override void DoUpdate (float timeDelta)
	{
		base.DoUpdate(timeDelta);
		
		// Escape behaves like the Cancel button.
		if (Input.GetKeyUp(KeyCode.Escape))
			OnBtnCancel(null);
		
		bool isFullScreen = UnityEngine.Screen.fullScreen;
		if(m_prevFullscreenState != isFullScreen)
		{
			m_prevFullscreenState = isFullScreen;
			m_fullScreenCheckBox.Value = isFullScreen;
		}
	}
	
	private void PLaySliderSound(ref float p)
	{

	}
	
	/// <summary>
	/// Waits a delay from Randomizer.Int(3,5), plays the animation, then on finish hides it and
	/// schedules itself again, so the loop lasts as long as the screen.
	/// </summary>
	private void PlayRandom(CompositionSequence anim)
	{
		this.AddTimer(Randomizer.Int(3,5),(t)=>{
			anim.ShowAndPlay();
			anim.onFinish = (a)=>{
				anim.Hide();
				PlayRandom(anim);
			};
		});
	}
	/// <summary>
	/// Same loop as above, but it returns the timer added for the first delay so the caller can
	/// destroy it.
	/// </summary>
	private Timer PlayRandom(CompositionSequence anim, Timer animTimer)
	{
		animTimer = this.AddTimer(Randomizer.Int(3,5),(t)=>{
			anim.ShowAndPlay();
			anim.onFinish = (a)=>{
				anim.Hide();
				animTimer = PlayRandom(anim,animTimer);
			};
		});		
		return animTimer;
	}
	
	/// <summary>
	/// A null animation is ignored. A true check starts the loop and stores its timer. A false
	/// check stops and hides the animation and destroys and clears any stored timer.
	/// </summary>
	private void ValidateAnimation(bool check, CompositionSequence anim, ref Timer animTimer)
	{
		if(anim==null) return;
		if(check)
		{
			animTimer = PlayRandom(anim, animTimer);			
		}
		else
		{
			anim.StopAndHide();
			if(animTimer!=null)
			{
				GameObject.Destroy(animTimer);
				animTimer = null;
			}
		}
	}
	
	private void Close(MouseResponder close)
	{
		// m_fade.ignoreMouse also acts as a closing flag: it is set on the first close, so later
		// clicks or Escape return here.
		if (m_fade.ignoreMouse)
			return;
		
		if (m_screenStack != null)
			m_screenStack.Pop(this);
		
		m_fade.ignoreMouse = true;
		
		m_buttonOK.Disable();
		m_buttonCancel.Disable();
		m_sliderMusicVolume.Disable();
		m_sliderSoundVolume.Disable();
		m_sliderAmbientVolume.Disable();
		m_sliderVoiceVolume.Disable();
		if(m_fullScreenCheckBox!= null)
			m_fullScreenCheckBox.Disable();
		if(m_customCursorCheckBox!= null)
			m_customCursorCheckBox.Disable();
	}

	private void OnBtnOk(MouseResponder responder)
	{	
		Profiles.current.Save();
		Close(null);
	}

	/// <summary>
	/// Writes the snapshot back into the profile, undoing the slider handlers' direct writes, and
	/// calls Apply before closing.
	/// </summary>
	private void OnBtnCancel(MouseResponder responder)
	{
		//	There are possible cons: slider change will change the audiosystem Direct and this volume will set in current profile 

		Profiles.current.options.musicVolume = m_optionValues.music;
		Profiles.current.options.soundVolume = m_optionValues.sound;
		Profiles.current.options.interNoiseVolume = m_optionValues.interNoise;
		Profiles.current.options.voiceVolume = m_optionValues.voice;

	    Profiles.current.options.fullScreen = m_optionValues.fullScreen;
	    Profiles.current.options.customCursor = m_optionValues.customCursor;		
		
		Profiles.current.Apply();		
		
		Close(null);
	}
	
	void OnBtnSelectMode(MouseResponder m)
	{
		// The chosen mode is written to the profile as soon as the dialog reports it; it is not
		// part of the snapshot, so Cancel does not revert it.
		RequestDialog<int>.DoShow("mode_select",(d)=>{
			Profiles.current.options.gameType = d.result;
		});
	}
	
	public override void OnResignTop ()
	{	
		// The screen fades out when another screen covers it and fades back in when it returns to
		// the top.
		FadeOut();
		base.OnResignTop ();
	}
	
	public override void OnBecameTop ()
	{
		FadeIn();
		base.OnBecameTop ();
	}
}
