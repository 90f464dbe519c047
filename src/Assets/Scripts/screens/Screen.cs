/*
 * Base screen on a screen stack. It builds a full-screen input blocker, passes freeze and unfreeze
 * on to its child behaviours, fades its opacity and plays sounds through a lazily created audio
 * host. It also keeps a persisted list of locked music tracks, stored in the game state as one
 * '+'-joined string and applied to the audio system by ResetUnlockedMusic. In the editor, Awake
 * builds an app root when none exists, so a screen can run on its own. OnLeave fades out the
 * ambient loop and warns children before they are destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Screen : GameElement
{
    protected ScreenStack m_screenStack;

    protected ActiveZone m_inputBlocker;
    protected AudioHost m_audioHost;
    protected AudioItem m_internoise;
    private UsageCounter m_inputBlockerCounter = new UsageCounter();
    [SerializeField]
    [HideInInspector]
    public SoudList m_sounds = new SoudList();

    /// <summary>
    /// Splits the stored string on '+', so "a+b" gives [a, b]. Without a current profile, or when
    /// the value is empty, the list is empty.
    /// </summary>
    private List<string> LoadLockedMusicNames()
    {
        if (Profiles.current != null)
        {
            string names = GameState.Get("locked_music", "vedma_tango+hero").ToString();
            if (!string.IsNullOrEmpty(names))
            {
                string[] ss = names.Split('+');
                return new List<string>(ss);
            }
        }
        return new List<string>();
    }

    /// <summary>
    /// Joins names with '+' and drops the trailing separator: [a, b] becomes "a+b+", then "a+b". An
    /// empty list stores an empty string. Nothing is written without a current profile.
    /// </summary>
    private void SaveLockedMusicNames(List<string> names)
    {
        if (Profiles.current != null)
        {
            string unlocked = string.Empty;
            foreach(var s in names)
                unlocked += s + "+";
            if (unlocked.Length > 0)
                unlocked = unlocked.Remove(unlocked.Length - 1);
            GameState.Set("locked_music", unlocked);
        }
    }                    

    /// <summary>
    /// Clears the audio system's locks, then locks each persisted name again.
    /// </summary>
    protected void ResetUnlockedMusic()
    {
        AudioSystem.ResetUnlockedMusic();
        foreach(var music in LoadLockedMusicNames())
            AudioSystem.LockMusic(music);
    }

    /// <summary>
    /// The persisted list changes only when the audio system reports that the unlock took effect.
    /// </summary>
    protected void UnlockMusic(string musicResourceName)
    {
        if (AudioSystem.UnlockMusic(musicResourceName))
        {
            var names = LoadLockedMusicNames();
            if (names.Contains(musicResourceName))
                names.Remove(musicResourceName);
            SaveLockedMusicNames(names);
        }
    }

    /// <summary>
    /// A newly locked track that is currently playing is stopped, and its name is added to the
    /// persisted list at most once.
    /// </summary>
    protected void LockMusic(string musicResourceName)
    {
        if (AudioSystem.LockMusic(musicResourceName))
        {
            if (AudioSystem.Instance.currentMusic != null && 
                AudioSystem.Instance.currentMusic.name == musicResourceName)
            {
                AudioSystem.StopMusic();
            }

            var names = LoadLockedMusicNames();
            if (!names.Contains(musicResourceName))
                names.Add(musicResourceName);

            SaveLockedMusicNames(names);
        }
    }

    /// <summary>
    /// Skips the call when the requested track is already the current music, so that track is not
    /// restarted.
    /// </summary>
    protected void PlayMusic(string musicResourceName)
    {
        if (AudioSystem.Instance.currentMusic == null || AudioSystem.Instance.currentMusic.name != musicResourceName)
            AudioSystem.PlayMusic(musicResourceName);
    }

    public Action onBecameTop { get; set; }
    public Action onResignTop { get; set; }

    override public void Awake()
	{
        if (Application.isEditor && GameObject.Find("app_root") == null)
        {
            InitApp();

            if (Profiles.current == null)
            {
                Profiles.AddProfile("default", true);
            }
        }

        var ZoneInputBlockerGO = new GameObject("zone_input_blocker");
		
		m_inputBlocker = ZoneInputBlockerGO.AddComponent<ActiveZone>();

		ZoneInputBlockerGO.transform.parent = transform;
		// Subtracting the screen's local position centres the blocker on the screen area, so its
		// screen-sized collider covers the whole view at z -650.
		ZoneInputBlockerGO.transform.localPosition =  
			new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -650) - 
				transform.localPosition;
		var coll = ZoneInputBlockerGO.AddComponent<BoxCollider>();
		coll.size = new Vector3(App.ScreenWidth, App.ScreenHeight, 0);
		
		// Starts hidden; BlockInput and UnblockInput decide its visibility.
		m_inputBlocker.Hide();
		
		LoadingAnimation.HideLoadingAnim();
	}
    /// <summary>
    /// Builds a minimal app root. It holds a console, a debug informer, an audio system, App, an
    /// audio listener and post effects. Its orthographic camera sits at z -10000, frames the
    /// screen-sized area and clears to black.
    /// </summary>
    private void InitApp()
    {
        App.SkipLevelLoading = true;         

        var go = new GameObject("app_root");
        go.AddComponent<Console>();
        go.AddComponent<DebugInformer>();
        go.AddComponent<AudioSystem>();
        go.AddComponent<App>();
        var cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = App.ScreenHeight / 2;
        cam.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -10000);
        cam.far = 11000;
        cam.clearFlags = CameraClearFlags.SolidColor;
        cam.backgroundColor = Color.black;
        cam.cullingMask = 267354111;
        go.AddComponent<AudioListener>();

        // Post Effects
        if (go.GetComponent<PostEffectsSystem>() == null)
            go.AddComponent<PostEffectsSystem>();
    }
	virtual public void Start()
	{
		NotificationCenter.Post("ScreenStarted", this);
	}

	virtual public void OnEnter()
	{
	}
	
	/// <summary>
	/// Detaches the ambient loop, fades it over 1 s and destroys it after the fade. Then it warns
	/// each MonoBehaviourEx from GetObjects, and freezes only through the base implementation,
	/// which leaves out the child freezing done in OnFreeze.
	/// </summary>
	virtual public void OnLeave()
	{
		NotificationCenter.Post("ScreenLeaved", this);
		
		if (m_internoise != null)
		{
			m_internoise.Detach();
			m_internoise.FadeOut (1.0f);
			m_internoise.Invoke ("Destroy", 1.0f);
			m_internoise = null;
		}
		
		var children = GetObjects<MonoBehaviourEx>(true);
		foreach (var c in children)
			c.WillDestroy ();

		base.OnFreeze ();
	}
	
	virtual public void OnBecameTop()
	{
        if (onBecameTop != null)
            onBecameTop();
	}
	
	virtual public void OnResignTop()
	{
        if (onResignTop != null)
            onResignTop();
	}
	
	virtual public bool freezesStackOnPush { get {  return true; }}
	
	/// <summary>
	/// GetComponentsInChildren also returns components on this GameObject, so the check keeps this
	/// screen from freezing itself twice.
	/// </summary>
	public override void OnFreeze()
	{
		base.OnFreeze();

		var members = GetComponentsInChildren<MonoBehaviourEx>();
		foreach (var member in members)
			if (member != this)
				member.Freeze();
	}
	
	public override void OnUnFreeze()
	{
		base.OnUnFreeze();

		var members = GetComponentsInChildren <MonoBehaviourEx>();
		foreach (var member in members)
			if (member != this)
				member.UnFreeze();
	}

	public override void FadeIn(float to)
	{
		FadeIn (to, 0.5f);
	}

	/// <summary>
	/// Resets opacity to 0 before fading to the target; without an App instance nothing changes.
	/// </summary>
	public override void FadeIn(float to, float time)
	{
		if (App.instance != null)
		{
			opacity = 0;
			App.instance.RunAction(Actions.FadeTo.Create(time, to), gameObject);
		}
	}	

	override public void FadeOut()
	{
		FadeOut (0.5f);
	}
	public override void FadeOut (float time)
	{
		if (App.instance != null)
			App.instance.RunAction(Actions.FadeTo.Create(time, 0), gameObject);
	}

	public ScreenStack screenStack {
		get { return m_screenStack;}
		set { m_screenStack = value;}
	}
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;

        Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0), new Vector3(App.ScreenWidth, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(0, App.ScreenHeight), Vector2.zero);
    }
	
	protected AudioHost audioHost
	{
		get 
		{
			if (m_audioHost == null)
				m_audioHost = new AudioHost (gameObject);

			return m_audioHost;
		}
	}

	public AudioItem PlaySound (string soundResourceName, bool loop=false)
	{
		return audioHost.PlaySound (soundResourceName, loop);
	}
	
	public AudioItem PlaySoundAt (string soundResourceName, float time)
	{
		return audioHost.PlaySoundAt (soundResourceName, time);
	}

	public AudioItem PlaySoundFrom (string soundResourceName, float time)
	{
		return audioHost.PlaySoundFrom (soundResourceName, time);
	}

	public AudioItem PlaySoundMultiShot (string soundResourceName)
	{
		return audioHost.PlaySoundMultiShot (soundResourceName);
	}
	
	public AudioItem ContinueSound (string soundResourceName)
	{
		return audioHost.ContinueSound (soundResourceName);
	}

	public void StopSound (string soundResourceName)
	{
		audioHost.StopSound (soundResourceName);
	}
	
	public void StopVoice (string voiceResourceName)
	{
		audioHost.StopVoice (voiceResourceName);
	}
	
	protected AudioItem PlayVoice (string voiceResourceName)
	{
		return audioHost.PlayVoice (voiceResourceName);
	}

	/// <summary>
	/// Any previous ambient loop fades out over 1 s before it is replaced. The new item loops and
	/// fades in, and null is returned when the host has no item for the name.
	/// </summary>
	protected AudioItem PlayInternoise (string soundResourceName)
	{
		if (m_internoise != null)
		{
			m_internoise.FadeOut (1.0f);
			m_internoise = null;
		}

		m_internoise = audioHost.GetInternoiseItem (soundResourceName);
		if (m_internoise != null)
		{
			m_internoise.cyclic = true;
			m_internoise.Play ();		
			m_internoise.FadeIn ();

			return m_internoise;
		}
		
		return null;
	}

	/// <summary>
	/// Loads the sound under sounds/ and, after each finish, plays it again via PlayAt with
	/// Randomizer.Float(4, 10).
	/// </summary>
	protected AudioItem PlayRandomFxSound (string soundResourceName)
	{
		var afxsound = audioHost.GetMusicItem ("sounds/"+ soundResourceName);
		if (afxsound != null)
		{
			afxsound.onFinish = RestartFxSound;
			RestartFxSound (afxsound);
			return afxsound;
		}
		
		return null;
	}

	void RestartFxSound (AudioItem sound)
	{
		sound.PlayAt (Randomizer.Float (4, 10));
	}

	public Movie PlayMovie(string movieName, float duration, Action onstart)
	{
		var movie = Movie.Play (movieName, duration, onstart);
		movie.transform.parent = transform;
		
		return movie;
	}		
	
	public Movie PlayMovie(string movieName, float duration, string subtitles, Action onstart)
	{
		var movie = PlayMovie (movieName, duration, onstart);
		movie.LoadSubtitles (subtitles);
		
		return movie;
	}		

	/// <summary>
	/// The blocker is visible while the counter reports use, so nested BlockInput calls need
	/// matching UnblockInput calls.
	/// </summary>
	public	void BlockInput()
	{
		m_inputBlockerCounter.Use();
		m_inputBlocker.visible = m_inputBlockerCounter.used;
	}
	
	public	void UnblockInput()
	{
		m_inputBlockerCounter.Unuse();
		m_inputBlocker.visible = m_inputBlockerCounter.used;
	}

	/// <summary>
	/// Starts the animation. For a non-empty sound name, it also plays the sound and stops it when
	/// the animation finishes.
	/// </summary>
	protected CompositionSequence PlayAnimWithSound(CompositionSequence anim, string sound, bool cyclic = false)
	{
		anim.ShowAndPlay ();
	
		if (sound != string.Empty)
		{
			anim.onFinish += (animParameter) => { StopSound (sound);};
			PlaySound (sound, cyclic);			
		}
	
		return anim;
	}
}
