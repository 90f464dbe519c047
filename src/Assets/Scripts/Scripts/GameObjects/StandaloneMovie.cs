/*
 * Plays a full-screen video as a self-contained cutscene that removes itself when done. A static
 * Create loads the video texture into a sprite, attaches this component to the sprite's
 * GameObject, adds a skip button and stores the duration. The subtitle overload then loads
 * subtitles. Play hides the in-game panel and stops music and ambient noise, remembering their
 * names, then starts the video and sets a timer for the duration. Ending by timer or by skip goes
 * through StopAndHide, which restores panel and audio and runs the finish callback; Destroy then
 * releases the timer and subtitle objects.
 */
using UnityEngine;
using System;

public class StandaloneMovie : Movie
{
	private Timer m_timerFinish;

	private Button m_buttonSkip;	
	
	private Sprite m_videoMovie;

	private TextMesh m_subtitleTextObject;
	private TextMesh m_subtitleTextShadow;

	
	protected Font m_subtitleFont = null;
	/// <summary>
	/// An x of -1 marks the position as unset; CreateSubtitleText replaces it with the screen's
	/// horizontal middle.
	/// </summary>
	protected Vector3 m_subtitleTextPos = new Vector3(-1, 25, -5100);
	protected Color m_subtitleColor = Color.white;
	private float m_subtitleFontSize = 20f;
		
	private float m_movieDuration = 0;

	/// <summary>
	/// Static, so the names saved by HideGUI are shared by all instances and outlive a destroyed
	/// movie; ShowGUI reads them to resume audio.
	/// </summary>
	static string m_currentMusicName = string.Empty;
	static string m_currentInternoiseName = string.Empty;

	/// <summary>
	/// Besides building the skip button under the video sprite, this switches subtitles to a
	/// smaller font centred 45 units up. It must therefore run before the subtitle text meshes are
	/// created, which Create guarantees.
	/// </summary>
	private void AddSkipButton()
	{	
		var ss = TextButton.Create ("button_skip", Shader.Find ("vexillum/Sprites/Normal"), 				
			WebPTexturesCache.GetTextureEx ("gui/common/button_skip"), 
			new Vector2 (270, 75)
		);	

		ss.transform.parent = m_videoMovie.transform;
		ss.transform.localPosition = new Vector3(UI.rightSide-145, UI.viewSize.y-50, -5100);
		
		ss.MouseEnterSound		= "common/button_enter";
		ss.MouseClickSound		= "common/button_click";
		
		ss.m_text.transform.localPosition = new Vector3 (0, 2, 1);
		ss.m_text.characterSize = 15;
		ss.m_text.font = (Font)Resources.Load ("gui/font/psicopatologia");
		ss.m_text.text = Localization.GetString("skip_button");
		
		ss.m_defaultColor = new Color (192f / 255f, 195f / 255f, 157f / 255f, 255f / 255f);
		ss.m_overColor = new Color (227f / 255f, 229f / 255f, 202f / 255f, 255f / 255f);
		ss.m_pressedColor = new Color (115f / 255f, 117f / 255f, 95f / 255f, 255f / 255f);
		ss.m_disableColor = new Color (115f / 255f, 117f / 255f, 95f / 255f, 255f / 255f);
		ss.m_text.renderer.sharedMaterial.color = ss.m_defaultColor;

		ss.alignHeight = ss.height;
		// The label is aligned within the button's area, narrowed by 10 units in width.
		ss.alignWidth = ss.width - 10;
		ss.Autoalign ();
		
		m_subtitleTextPos = new Vector3 (UI.middle.x, 45, -5100);
		m_subtitleFont = Resources.Load ("gui/font/nrkis") as Font;
		m_subtitleFontSize = 11f;

		m_buttonSkip = ss;
	}

	/// <summary>
	/// Records the current music and ambient-noise names before stopping them, so ShowGUI can
	/// restart them after the movie.
	/// </summary>
	private void HideGUI()
	{	
		IngamePanel.HideDynamically();
		IngamePanel.HideTip();
		
		if(IngamePanel.instance != null)
		{
			IngamePanel.instance.HideHint();
		}

		if (AudioSystem.Instance != null)
		{
			if (AudioSystem.Instance.currentMusic != null)
				m_currentMusicName = AudioSystem.Instance.currentMusic.name;
			
			if (AudioSystem.Instance.currentInternoise != null)
				m_currentInternoiseName = AudioSystem.Instance.currentInternoise.name.Substring(7);
		}
    
		AudioSystem.StopMusic();
		AudioSystem.StopInternoise();
    }

	private void ShowGUI()
	{	
		IngamePanel.ShowDynamically();
		
		// An empty name means nothing was recorded, so that track is not restarted.
		if (m_currentMusicName != string.Empty)
			AudioSystem.PlayMusic(m_currentMusicName);

		if (m_currentInternoiseName != string.Empty)
			AudioSystem.PlayInternoise(m_currentInternoiseName);
    }
	
	public override void Stop()
	{	
		m_isPlaying = false;
		StopAndHide();
	}

	/// <summary>
	/// Builds one subtitle TextMesh under this movie. The shadow variant is black and offset 3
	/// units right, 3 down and 1 further along z from the main text.
	/// </summary>
	private TextMesh CreateSubtitleText(bool isShadow = false)
	{	
		if (m_subtitleTextPos.x == -1)
			m_subtitleTextPos.x = UI.middle.x;
		
		GameObject subtitleTextObject = new GameObject();
		
		subtitleTextObject.name = isShadow ? "Subtitle shadow" : "Subtitle text";
		TextMesh textMesh =  subtitleTextObject.AddComponent<TextMesh>();
		textMesh.transform.parent = transform;
		
		textMesh.transform.localPosition = isShadow ? new Vector3(m_subtitleTextPos.x + 3, m_subtitleTextPos.y - 3, m_subtitleTextPos.z + 1) : m_subtitleTextPos;
		MeshRenderer renderer = subtitleTextObject.AddComponent<MeshRenderer>();
		renderer.castShadows = false;
		renderer.receiveShadows = false;
		if(m_subtitleFont != null)
		{
			textMesh.font = m_subtitleFont;
		}
		// Uses the material of the subtitle font set just above, or of the TextMesh's default font
		// when no subtitle font is loaded.
		renderer.material = textMesh.font.material;
		textMesh.characterSize = m_subtitleFontSize;
		textMesh.anchor = TextAnchor.UpperCenter;
		textMesh.alignment = TextAlignment.Center;
		renderer.material.color = isShadow ? Color.black : m_subtitleColor;
		
		return textMesh;
	}
	
	
	/// <summary>
	/// Shows the text on the main mesh and, when a shadow exists, on the shadow too, wrapping at
	/// 100 units less than the view width.
	/// </summary>
	public override void SetSubtitles(string text)
	{
		if(m_subtitleTextShadow != null)
		{
			m_subtitleTextShadow.renderer.enabled = true;
			m_subtitleTextShadow.text = text;
			m_subtitleTextShadow.AlignWords(UI.viewSize.x - 100);		
		}
		
		m_subtitleTextObject.renderer.enabled = true;
		m_subtitleTextObject.text = text;
		m_subtitleTextObject.AlignWords(UI.viewSize.x - 100);
	}
	
	public override void ClearSubtitles()
	{
		m_subtitleTextObject.renderer.enabled = false;
		
		if(m_subtitleTextShadow != null)	
			m_subtitleTextShadow.renderer.enabled = false;
	}
	/// <summary>
	/// Reads from the external localization XML node Localization/table_&lt;fileName&gt; when that
	/// XML is loaded, otherwise from a TextAsset in the localization root folder. Text meshes are
	/// built only when parsing succeeds. The show and hide callbacks are wired either way, and the
	/// result is true in every case.
	/// </summary>
	public override bool LoadSubtitles(string fileName)
	{
		bool parsedOk = false;
	
		if (m_subtitles == null)
			m_subtitles = new MovieSubtitles();
	
		if(Localization.extLocKit != null)
		{
			parsedOk = m_subtitles.Load(Localization.extLocKit.SelectSingleNode("Localization/table_"+fileName));
		}
		else
		{
			TextAsset text = Resources.Load(Localization.rootDirectory+"/"+fileName) as TextAsset;
			parsedOk = text != null && m_subtitles.Load(text.bytes);
		}

		if (parsedOk)
		{

			// With this flag false, only the main text mesh is built. m_subtitleTextShadow
			// therefore stays null, and the null checks in SetSubtitles and ClearSubtitles skip
			// it.
			bool shadows = false;

			if(shadows)
			{
				m_subtitleTextObject = CreateSubtitleText(false);
				m_subtitleTextShadow = CreateSubtitleText(true);
			}
			else 
			m_subtitleTextObject = CreateSubtitleText(false);
			
		}
		
		m_subtitles.Prepare();
		m_subtitles.onSubtitleHide = (sub) => {
			ClearSubtitles();
		};
		m_subtitles.onSubtitleShow = (sub) => {
			SetSubtitles(sub.text);
		};
		
		return true;
	}
		
	/// <summary>
	/// After the base teardown, removes the finish timer and subtitle meshes and nulls their
	/// fields, so a repeat call skips them.
	/// </summary>
	public override void Destroy ()
	{
		base.Destroy ();
		
		if (m_timerFinish != null)
		{
			GameObject.Destroy(m_timerFinish);
			m_timerFinish = null;
		}

		if (m_subtitleTextObject != null)
		{
			GameObject.Destroy(m_subtitleTextObject);
			m_subtitleTextObject = null;
		}

		if (m_subtitleTextShadow != null)
		{
			GameObject.Destroy(m_subtitleTextShadow);
			m_subtitleTextShadow = null;
		}
	}
	
	/// <summary>
	/// The movie component lives on the video sprite's GameObject. The skip handler marks the movie
	/// skipped, stops it, tears it down and unloads unused assets. onFinish is stored only when not
	/// null.
	/// </summary>
	private static StandaloneMovie Create(Sprite video, float duration, System.Action onFinish)
	{	
		var movie = video.gameObject.AddComponent <StandaloneMovie>();		
		movie.m_videoMovie = video;
	
		if (onFinish != null)
			movie.m_onFinish = onFinish;
	
		movie.AddSkipButton ();
		if (movie.m_buttonSkip != null) 
			movie.m_buttonSkip.onMouseClick += (a) => {
				movie.Skipped ();
				movie.StopAndHide ();
				movie.Destroy ();	
				Resources.UnloadUnusedAssets();
			};

		movie.m_movieDuration = duration;	
		
		return movie;
		
	}

	/// <summary>
	/// Always clears the flag, so Create loads the video from Resources rather than the external
	/// folder.
	/// </summary>
	static void LoadVideoExternal(ref bool flag)
	{
		flag = false;
	}
	

	/// <summary>
	/// Wraps the named video in a full-screen sprite and a movie with no finish callback. On the
	/// external path it reads &lt;movieName&gt;.ogv from extra_data/movie under the data folder,
	/// looping until the request is done. If the request reports an error, the duration is set to
	/// zero.
	/// </summary>
	public static StandaloneMovie Create(string movieName, float duration)
	{	
		Texture movieMusic = null;
		
		bool isExtAviable = true;
		LoadVideoExternal(ref isExtAviable);
		
		if(isExtAviable)
		{
			string moviePath = string.Empty;
			moviePath = "file://";
			moviePath+= Application.dataPath + "/extra_data/movie/";
			
			WWW vwww = new WWW(moviePath + movieName +".ogv");
			while(!vwww.isDone)
			{
				
			}			
			
			if(!string.IsNullOrEmpty(vwww.error))
			{
				duration = 0;
			}	
			
			movieMusic = vwww.movie;
		}
		else
			movieMusic = Resources.Load(Movie.moviePath + "/" + movieName) as Texture;
		
		var mt = Sprite.Create(movieName, Shader.Find("vexillum/Sprites/Normal"), movieMusic, Vector2.zero, new Vector2(App.ScreenWidth, App.ScreenHeight));
	    mt.z = -3000;
		
		var movie = Create(mt, duration, null);
	
		return movie;
	}

	public static StandaloneMovie Create(string movieName, float duration, string subtitles)
	{
		var movie = Create (movieName, duration);		
		movie.LoadSubtitles (subtitles);

		return movie;
	}
	
	/// <summary>
	/// The timer set here, after m_movieDuration, stops the movie, restores the GUI and destroys
	/// the movie. Stop only stops and hides, without this teardown.
	/// </summary>
	public override void Play()
	{
		if (m_onStart != null)
			m_onStart.Invoke();
		
		ShowAndPlay();
		m_isPlaying = true;

		m_timerFinish = AddTimer(m_movieDuration, (t) => {
			StopAndHide();
			Destroy();
		});	
	}
	
	/// <summary>
	/// Opacity stays at 0 while the GUI is hidden and the video starts, and is set to 1 afterwards.
	/// </summary>
	private void ShowAndPlay()
	{
		m_videoMovie.Show ();
		m_videoMovie.opacity = 0;
		HideGUI ();
		m_videoMovie.PlayVideo (false);
		m_videoMovie.opacity = 1;
	}
		
	
	/// <summary>
	/// Shared end path: hides the skip button, stops and fades out the video, and restores panel
	/// and audio. Only when a finish callback is set does it call it and unload unused assets.
	/// </summary>
	private void StopAndHide()
	{	
		if (m_buttonSkip != null)
			m_buttonSkip.Hide ();
		
		m_videoMovie.StopVideo ();
		m_videoMovie.FadeOutAndHide ();
		ShowGUI ();
		if (m_onFinish != null)
		{
			m_onFinish.Invoke ();		
			
			Resources.UnloadUnusedAssets();
		}
	}

}
