/*
 * Screen that plays an editor-assigned video sprite, with a skip button, an optional timed finish,
 * subtitles and a cursor that hides itself. Awake starts a finish timer when m_duration is
 * positive, creates the skip button, hooks it to FinishMovie and restarts the video. FinishMovie
 * pauses the video and calls m_onFinish once. Mouse movement shows the cursor and skip button and
 * restarts a half-second hide timer. After LoadSubtitles, subtitles advance on each DoUpdate.
 */
using UnityEngine;
using System;

public class MovieScreen : Screen
{
	#region Consts/Unity Editor
	[SerializeField] protected Sprite m_video;
	#endregion

	private MovieSubtitles m_subtitles;
	
	protected Font m_subtitleFont = null;
	private TextMesh m_subtitleTextObject = null;
	protected Vector3 m_subtitleTextPos = new Vector3(App.ScreenWidth / 2, 33, -250);
	private float m_subtitleFontSize = 20f;

	private bool m_finishing = false;
	
	protected Action m_onFinish;
	protected bool m_autohideCursor = true;
	private Timer m_cursorHideTimer = null;
	protected float m_duration;
	
	protected Button m_skipButton;
	/// <summary>
	/// Sets the smaller subtitle font and size used by any subtitle object created later, and
	/// places the skip button under this screen.
	/// </summary>
	private void OnAwake()
	{
		m_subtitleFont = Resources.Load ("gui/font/nrkis") as Font;
		m_subtitleFontSize = 7.2f;

		m_skipButton = Button.Create ("button_skip", null, WebPTexturesCache.GetTextureEx ("gui/common/button_skip"), new Vector2 (74, 52));
		
		m_skipButton.transform.parent = transform;
		m_skipButton.transform.localPosition = new Vector3 (975, 736, -400);
	}

	/// <summary>
	/// m_duration and m_autohideCursor must already be set when this runs, because the finish timer
	/// and the initial cursor hiding are decided here.
	/// </summary>
	override public void Awake()
	{
		base.Awake();
		
		if (m_duration > 0)
			AddTimer (m_duration, (timer) => {
				FinishMovie ();
			});
		
		OnAwake();
		
		if (m_skipButton != null) 
		{
			m_skipButton.onMouseClick += FinishMovie;
			m_skipButton.onMouseEnter += (a) => {
				if (m_autohideCursor)
					App.OverrideCursor();
			};
		}
		
		if (m_autohideCursor)
			App.OverrideCursor(Cursor.Type.None);
		
		if (m_video != null)
		{
			m_video.ignoreMouse = true;
			m_video.StopVideo();
			m_video.PlayVideo(false);
		}
		else DebugUtils.Log("MovieScreen::Awake : video sprite not assigned.");
	}

	/// <summary>
	/// m_finishing makes repeat calls from the timer or the skip button return early, so m_onFinish
	/// runs at most once.
	/// </summary>
	protected void FinishMovie (MouseResponder trigger=null)
	{
		if (m_finishing)
			return ;

		if (m_video != null)
			m_video.PauseVideo();

		m_finishing = true;

		if (m_onFinish != null)
			m_onFinish();
	}	

	public override void MouseMoved(Vector2 mp)
	{
		base.MouseMoved (mp);
		
		AutohideCursor ();
	}
	
	public override void MouseEntered(Vector2 mp)
	{
		base.MouseEntered (mp);
		
		AutohideCursor ();
	}
	
	/// <summary>
	/// Each mouse event shows the cursor and skip button. The first event creates a 0.5 s timer,
	/// and later events reset its countdown to 0.5 s. If the timer fires while finishing or while
	/// the pointer is over the skip button, the cursor stays shown and the field is kept.
	/// </summary>
	private void AutohideCursor ()
	{
		if (m_autohideCursor)
		{
			App.OverrideCursor();
	
			if (m_skipButton != null)
				m_skipButton.Show ();

			if (!m_cursorHideTimer)
			{
				m_cursorHideTimer = gameObject.AddComponent <Timer> ();

				m_cursorHideTimer.Init (0.5f, (timer) => {
					if (m_finishing || (m_skipButton != null && m_skipButton.mouseOver))
						return;
					
					m_cursorHideTimer = null;
					App.OverrideCursor(Cursor.Type.None);
		
				}, false);
			}
			else  m_cursorHideTimer.timeToFire = 0.5f;
		}
	}

	/// <summary>
	/// The show and hide callbacks are wired even when parsing fails, in which case no text object
	/// is created.
	/// </summary>
	protected void LoadSubtitles(string fileName)
	{
		if (m_subtitles == null)
			m_subtitles = new MovieSubtitles();
	
		TextAsset text = Resources.Load(Localization.rootDirectory+"/"+fileName) as TextAsset;
		if (text != null && m_subtitles.Load(text.bytes))
			CreateSubtitleTextObject();
		else Debug.Log("cannot parse subtitles : " + fileName);
		
		m_subtitles.Prepare();
		m_subtitles.onSubtitleHide = (sub) => {
			m_subtitleTextObject.renderer.enabled = false;
		};
		m_subtitles.onSubtitleShow = (sub) => {
			m_subtitleTextObject.renderer.enabled = true;
			m_subtitleTextObject.text = sub.text;
			m_subtitleTextObject.AlignWords(App.ScreenWidth - 100);
		};
	}

	public override void DoUpdate (float timeDelta)
	{
		base.DoUpdate (timeDelta);

		if (m_subtitles != null)
			m_subtitles.Update (timeDelta);
	}

	/// <summary>
	/// Creates the text object once, and later calls keep it. It is placed in world coordinates at
	/// m_subtitleTextPos, not relative to the screen.
	/// </summary>
	private void CreateSubtitleTextObject()
	{
		if (m_subtitleTextObject == null)
		{
			GameObject subtitleTextObject = new GameObject();
			subtitleTextObject.name = "Subtitle text";
			m_subtitleTextObject = subtitleTextObject.AddComponent<TextMesh>();
			m_subtitleTextObject.transform.parent = transform;
			m_subtitleTextObject.transform.position = m_subtitleTextPos;
			MeshRenderer renderer = subtitleTextObject.AddComponent<MeshRenderer>();
			renderer.castShadows = false;
			renderer.receiveShadows = false;
			if(m_subtitleFont != null)
			{
				m_subtitleTextObject.font = m_subtitleFont;
			}
			renderer.material = m_subtitleTextObject.font.material;
			m_subtitleTextObject.characterSize = m_subtitleFontSize;
			m_subtitleTextObject.anchor = TextAnchor.UpperCenter;
			m_subtitleTextObject.alignment = TextAlignment.Center;
		}
	}
	public override void FadeOut ()
	{
		base.FadeOut ();
		if (m_subtitleTextObject != null)
			m_subtitleTextObject.FadeOutOldWay(0.25f);
	}
}
