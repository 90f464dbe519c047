using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// One step of a dialog: an optional background element, an optional voice clip, a localization key
/// for the text and an auto-advance time in seconds.
/// </summary>
public class DialogFrame
{
	public GameElement background;
	public AudioItem voice;
	public string tag = string.Empty;
	/// <summary>
	/// A value of zero or below means the frame waits for a click. A positive value is copied into
	/// m_skipFrameTime by ShowFrame, and UpdateFrameTime then advances after that many seconds.
	/// </summary>
	public float displayTime = -1f;

	public DialogFrame( GameElement bg, string t )
	{
		background = bg;
		tag = t;
	}
}

/// <summary>
/// Plays a list of DialogFrames over the scene. Each frame advances on a click, on its timer or
/// through the skip button, and the game's music and panel are restored at the end.
/// </summary>
public class CharacterDialog : MonoBehaviourEx
{
	protected List< DialogFrame > m_frames;
	
	public virtual event Action onFinish;
	
	public List< DialogFrame > frames { get { return m_frames; } }

	/// <summary>
	/// Index of the frame on screen, or -1 before any frame is shown, so the first ShowNextFrame
	/// call shows frame 0.
	/// </summary>
	protected int m_currentFrame = -1;
	private Sprite m_frameSprite;
	private TextMesh m_dialogText;
	private TextMesh m_dialogClickText;
	private TextButton m_skipButton;
	/// <summary>
	/// Seconds left before the frame advances by itself. Continue and Finish reset it to -1 so the
	/// countdown stops.
	/// </summary>
	protected float m_skipFrameTime = -1f;

	/// <summary>
	/// Name of the music that was playing when the dialog began, which OnDialogFinish resumes. An
	/// empty name means there is nothing to resume.
	/// </summary>
	private string m_currentMusicName = string.Empty;
	/// <summary>
	/// True only when this dialog started the internoise itself, so OnDialogFinish stops that one
	/// and leaves an internoise that was already playing alone.
	/// </summary>
	private bool m_playTempInternoise = false;

	/// <summary>
	/// Expects entries in pairs: a background (GameElement or null), then a tag string. For example
	/// (bgA, "t1", null, "t2") gives two frames, and the second has no background. Entries of
	/// another type become null through the as casts. Clearing onFinish drops handlers from an
	/// earlier run when the component is reused.
	/// </summary>
	protected virtual void Init( params object[] dialogData )
	{ 
		onFinish = null;
		m_frames = new List< DialogFrame >();
		for ( int i = 0 ; i < dialogData.Length ; i += 2 )
		{	
			GameElement bg = dialogData[i] as GameElement;
			string msg = dialogData[i + 1] as string;
			
			m_frames.Add( new DialogFrame( bg, msg ) );	
		}
		m_currentFrame = -1;
	}

	/// <summary>
	/// Returns false when the last frame is already showing. Continue relies on that to call
	/// Finish.
	/// </summary>
	protected bool ShowNextFrame()
	{
		if ( m_currentFrame < m_frames.Count - 1 )
		{
			ShowFrame( m_currentFrame + 1 );
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Needs the frames and UI set up by Create first.
	/// </summary>
	public virtual void Play()
	{
		OnDialogStart();
		ShowNextFrame();
	}

	protected void OnDialogStart()
	{
		IngamePanel.HideDynamically();
		IngamePanel.HideTip();
		if(IngamePanel.instance != null) 
		{
			IngamePanel.instance.HideHint (); 
		}

		if (AudioSystem.Instance.currentMusic != null)
		{
			m_currentMusicName = AudioSystem.Instance.currentMusic.name;
			AudioSystem.StopMusic();
		}
		
		if (AudioSystem.Instance.currentInternoise == null)
		{
			m_playTempInternoise = true;
			AudioSystem.PlayInternoise("common/dialog_internoise");
		}

	}

	protected void OnDialogFinish()
	{
		IngamePanel.ShowDynamically();
		
		if (m_currentMusicName != string.Empty)
		{
			AudioSystem.PlayMusic(m_currentMusicName);
		}
		
		if (m_playTempInternoise)
		{
			m_playTempInternoise = false;
			AudioSystem.StopInternoise();
		}
	}

	/// <summary>
	/// Frame 0 fades in the panel and its background. Later frames cross-fade only when the
	/// background changes. The new one starts at 0.25 opacity and fades to 1 over 0.15 s. The old
	/// one waits 0.1 s and then fades to 0 over 0.15 s, so the two overlap for about 0.05 s.
	/// </summary>
	protected virtual void ShowFrame( int frameNum )
	{
		DialogFrame newFrame = m_frames[frameNum];
		GameElement newBg = newFrame.background;
		if ( frameNum == 0 )
		{
			m_frameSprite.Show();
			m_frameSprite.FadeIn();
			m_frameSprite.ignoreMouse = true;

			if ( newBg != null)
			{
				Sprite bgSprite = newBg as Sprite;
				bgSprite.PlayVideo(false);
				newBg.Show();	
				newBg.FadeIn();
				newBg.ignoreMouse = true;
			}
		}
		else
		{
			// m_currentFrame still holds the previous index here, because it is updated only at
			// the end of this method.
			DialogFrame oldFrame = m_frames[m_currentFrame];
			GameElement oldBg = oldFrame.background;
			
			if ( newBg != oldBg )
			{
				if ( newBg != null )
				{
					Sprite bgSprite = newBg as Sprite;
					bgSprite.PlayVideo(false);
					newBg.Show();
					newBg.opacity = 0.25f;
					newBg.RunAction( Actions.FadeTo.Create( 0.15f, 1f ) );
					newBg.ignoreMouse = true;
				}
				
				if ( oldBg != null )
				{
					oldBg.opacity = 1;
					oldBg.RunAction( Actions.Sequence.Create( Actions.Nop.Create( 0.1f ), Actions.FadeTo.Create( 0.15f, 0f ) ) );

					Sprite oldBgSprite = oldBg as Sprite;
					oldBgSprite.PlayVideo(false);
				}
			}

			// Stops the previous line's voice so two clips never play at once.
			if ( oldFrame.voice != null )
				oldFrame.voice.Stop();
		}

		if ( newFrame.voice != null )
			newFrame.voice.Play();

		m_dialogText.text = Localization.GetString( newFrame.tag, "dialogs" );
		m_dialogText.renderer.enabled = true;
		m_dialogText.AlignWords(910f);
		m_dialogText.FadeInOldWay(1f, 0.25f);

		m_dialogClickText.renderer.enabled = true;

		// The full-screen click zone is built once, with a BoxCollider the size of the screen. On
		// later frames it is only re-enabled, since Continue disabled it.
		ActiveZone az = gameObject.GetComponent< ActiveZone >();
		if ( az == null )
		{
			az = gameObject.AddComponent< ActiveZone >();
			BoxCollider bc = gameObject.AddComponent< BoxCollider >();
			bc.size = new Vector3( (float)App.ScreenWidth, (float)App.ScreenHeight, 0f );
		}
		else
			az.ignoreMouse = false;
		az.onMouseClick = Continue;

		// Stored after the visuals are set up so the countdown starts from this frame's
		// displayTime.
		m_currentFrame = frameNum;
		m_skipFrameTime = newFrame.displayTime;
	}

	/// <summary>
	/// With displayTime 2, the countdown reaches zero after 2 seconds of deltas and calls Continue
	/// once. Continue then sets the time to -1, so nothing more happens until a new timed frame is
	/// shown.
	/// </summary>
	protected virtual void UpdateFrameTime( float timeDelta )
	{
		if ( m_skipFrameTime > 0 )
		{
			m_skipFrameTime -= timeDelta;
			if ( m_skipFrameTime <= 0 )
				Continue();
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		
		UpdateFrameTime( timeDelta );
	}

	/// <summary>
	/// A click passes the click zone as mrsp. The timer passes null, so the zone is looked up
	/// instead. Mouse input is disabled before moving on so extra clicks are ignored until
	/// ShowFrame turns it back on.
	/// </summary>
	protected virtual void Continue( MouseResponder mrsp = null )
	{
		m_skipFrameTime = -1f;

		if ( mrsp != null )
			mrsp.ignoreMouse = true;
		else
		{
			ActiveZone az = gameObject.GetComponent< ActiveZone >();
			if ( az != null )
				az.ignoreMouse = true;
		}

		if ( !ShowNextFrame() )
			Finish();
	}
	
	/// <summary>
	/// Serves both the normal end and the skip button. It hides the current frame's background and
	/// stops its voice, restores audio and the panel, disables the click zone, and raises onFinish
	/// last, once the dialog is already closed.
	/// </summary>
	protected virtual void Finish()
	{
		m_skipFrameTime = -1f;

		m_frameSprite.Hide();
		m_skipButton.Hide();
		m_dialogText.renderer.enabled = false;
		m_dialogClickText.renderer.enabled = false;
		
		// Uses the frame on screen, so at least one frame must have been shown.
		DialogFrame frame = m_frames[m_currentFrame];
		GameElement bg = frame.background;
		if (bg != null)
			bg.Hide();

		if ( frame.voice != null )
			frame.voice.Stop();

		OnDialogFinish();

		ActiveZone az = gameObject.GetComponent< ActiveZone >();
		if ( az != null )
			az.ignoreMouse = true;

		if ( onFinish != null )
			onFinish();
	}

	/// <summary>
	/// Shared by all instances and loaded on the first Prepare that needs them.
	/// </summary>
	private static Texture s_dialogFrameTexture = null;
	private static Texture s_skipButtonTexture = null;

	/// <summary>
	/// Each UI child ("frame", "click_text", "text", "button_skip_dialog") is reused if it already
	/// exists and built otherwise. This lets repeated Create calls on one parent share the same
	/// objects.
	/// </summary>
	private void Prepare()
	{
		Transform trans = transform.FindChild( "frame" );
		m_frameSprite = null;
		if ( trans == null )
		{
			if(s_dialogFrameTexture == null)
			{
				s_dialogFrameTexture = Resources.Load( "gui/character_dialog/panel" ) as Texture;
			}
			
			m_frameSprite = Sprite.Create( "frame", Shader.Find( "evnodor/Sprites/Normal" ), s_dialogFrameTexture, new Vector2( 1028,216 ) );
			m_frameSprite.transform.parent = transform;
			// Half of the 1028x216 size, so the sprite is placed by its centre.
			m_frameSprite.hotSpot = new Vector2( 514,108 );
			m_frameSprite.omitColliderAutoCreation = true;
			m_frameSprite.transform.localPosition = new Vector3( 0f, -325f, -50f );
		}
		else
		{
			m_frameSprite = trans.gameObject.GetComponent<Sprite>();
		}

		GameObject textObject = null;
		trans = transform.FindChild( "click_text" );
		if ( trans != null )
			textObject = trans.gameObject;
		m_dialogClickText = null;
		if ( textObject == null )
		{
			textObject = new GameObject( "click_text" );
			textObject.transform.parent = transform;
			textObject.transform.localPosition = new Vector3( 358f,-242f,-51f );

			m_dialogClickText = textObject.AddComponent<TextMesh>();
			m_dialogClickText.font = Resources.Load( "gui/font/nrkis" ) as Font;
			m_dialogClickText.anchor = TextAnchor.MiddleCenter;
			m_dialogClickText.alignment = TextAlignment.Center;
			m_dialogClickText.characterSize = 6f;
			m_dialogClickText.lineSpacing = 0.8f;
			m_dialogClickText.text = Localization.GetString( "character_dialog_click_phrase" );

			MeshRenderer mr = textObject.AddComponent<MeshRenderer>();
			mr.castShadows = false;
			mr.receiveShadows = false;
			mr.material = m_dialogClickText.font.material;
			mr.material.color = new Color( 241f / 255f, 238f / 255f, 195f / 255f, 255f / 255f );

			m_dialogClickText.AlignWords( 180f, 25f );
		}
		else
		{
			m_dialogClickText = textObject.GetComponent<TextMesh>();
		}

		textObject = null;
		trans = transform.FindChild( "text" );
		if ( trans != null )
			textObject = trans.gameObject;
		m_dialogText = null;
		if ( textObject == null )
		{
			textObject = new GameObject( "text" );
			textObject.transform.parent = transform;
			textObject.transform.localPosition = new Vector3( -455f,-275f,-55f );

			m_dialogText = textObject.AddComponent<TextMesh>();
			m_dialogText.font = Resources.Load( "gui/font/nrkis" ) as Font;
			m_dialogText.anchor = TextAnchor.UpperLeft;
			m_dialogText.characterSize = 8.5f;
			m_dialogText.lineSpacing = 1f;

			MeshRenderer mr = textObject.AddComponent<MeshRenderer>();
			mr.castShadows = false;
			mr.receiveShadows = false;
			mr.material = m_dialogText.font.material;
			mr.material.color = new Color( 241f / 255f, 238f / 255f, 195f / 255f, 255f / 255f );
		}
		else
		{
			m_dialogText = textObject.GetComponent<TextMesh>();
		}
		
		
		textObject = null;
		trans = transform.FindChild( "button_skip_dialog" );
		if ( trans != null )
			textObject = trans.gameObject;
		m_skipButton = null;
		if ( textObject == null )
		{
			if(s_skipButtonTexture == null)
			{
				s_skipButtonTexture = Resources.Load( "gui/character_dialog/button_skip_dialog" ) as Texture;
			}
			
			m_skipButton = TextButton.Create( "button_skip_dialog", Shader.Find( "evnodor/Sprites/Normal" ), s_skipButtonTexture, new Vector2( 212,57.5f ) );
			m_skipButton.transform.parent = transform;
			m_skipButton.transform.localPosition = new Vector3( 404,355,-50 );
			
			m_skipButton.MouseEnterSound = "common/button_enter";
			m_skipButton.MouseClickSound = "common/button_click";
		
			m_skipButton.m_text.characterSize = 7f;
			m_skipButton.m_text.font = Resources.Load( "gui/font/psicopatologia" ) as Font;
			m_skipButton.m_text.text = Localization.GetString( "character_dialog_skip_button" );
		
			m_skipButton.m_defaultColor = new Color( 192f / 255f, 195f / 255f, 157f / 255f, 255f / 255f );
			m_skipButton.m_overColor = new Color( 227f / 255f, 229f / 255f, 202f / 255f, 255f / 255f );
			m_skipButton.m_pressedColor = new Color( 115f / 255f, 117f / 255f, 95f / 255f, 255f / 255f );
			m_skipButton.m_disableColor = new Color( 115f / 255f, 117f / 255f, 95f / 255f, 255f / 255f );
			m_skipButton.m_text.renderer.sharedMaterial.color = m_skipButton.m_defaultColor;
			m_skipButton.alignHeight = m_skipButton.height;
			m_skipButton.alignWidth = m_skipButton.width - 10;
			m_skipButton.Autoalign();
		}
		else
		{
			m_skipButton = textObject.GetComponent<TextButton>();
			// A reused button has to be shown again because Finish hides it.
			m_skipButton.Show();
		}
		
		// Assigned on every Prepare, which replaces any handler set by an earlier call.
		m_skipButton.onMouseClick = ( a ) =>
		{
			Finish();
		};
	}

	/// <summary>
	/// Finds or creates a "dialogs" child at the screen centre with z -700, and reuses the
	/// CharacterDialog already on it. Because Init clears onFinish, callers must subscribe after
	/// Create returns and then call Play.
	/// </summary>
	public static CharacterDialog Create( Component parent, params object[] data )
	{
		GameObject dlgGO = parent.GetChild( "dialogs", false );
		if ( dlgGO == null )
		{
			dlgGO = new GameObject();
			dlgGO.name = "dialogs";
			dlgGO.transform.parent = parent.transform;
			dlgGO.transform.localPosition = new Vector3( App.ScreenWidth / 2,App.ScreenHeight / 2,-700f );
		}

		CharacterDialog cdlg = dlgGO.GetComponent<CharacterDialog>();
		if ( cdlg == null )
			cdlg = dlgGO.AddComponent< CharacterDialog >();
		cdlg.Prepare();
		cdlg.Init( data );

		return cdlg;
	}
}
