/*
 * Plays a full-screen video from a movie file through a WebMPlayer, drawing the player's texture
 * on a Sprite and attaching a StandaloneWebMMovie component to that sprite's GameObject to drive
 * it. The public Create overloads build the player and the sprite. The private Create then wires
 * up the component, a skip button and an optional finish callback, and the subtitle overload loads
 * subtitles after that. Play hides the in-game panel, records and stops the current music and
 * internoise, starts the player and sets a timer for the given duration, while DoUpdate feeds
 * frame time to the player. StopAndHide, reached from the timer, the skip button or Stop, fades
 * the sprite out and restores the panel and the audio.
 */
using UnityEngine;

using UObject = UnityEngine.Object;

public class StandaloneWebMMovie : Movie
{
    /// <summary>
    /// Created by Play to end the movie after m_movieDuration seconds; Destroy removes it and
    /// clears the reference.
    /// </summary>
    private Timer m_timerFinish = null;
    private Button m_buttonSkip = null;
    /// <summary>
    /// The full-screen sprite showing the player's texture; it also hosts this component and is the
    /// parent of the skip button.
    /// </summary>
    private Sprite m_videoMovie = null;
    private TextMesh m_subtitleTextShadow = null;
    private TextMesh m_subtitleTextObject = null;

    /// <summary>
    /// CreateSubtitleText reads the subtitle position, colour, font and size. AddSkipButton
    /// replaces the position, font and size, and Create adds the button before any subtitles are
    /// loaded, so the replaced values are the ones subtitles use.
    /// </summary>
    protected Vector3 m_subtitleTextPos = new Vector3(512.0f, 25.0f, -5100.0f);
    protected Color m_subtitleColor = Color.white;
    protected Font m_subtitleFont = null;
    private float m_subtitleFontSize = 20.0f;
    /// <summary>
    /// Length in seconds supplied by the caller; Play uses it for the finish timer rather than any
    /// length read from the video.
    /// </summary>
    private float m_movieDuration = 0.0f;
    private WebMPlayer m_player = null;

    /// <summary>
    /// Static, so every movie shares them: HideGUI records the names of the audio playing when a
    /// movie starts, and ShowGUI replays them afterwards. They are never reset here, so if nothing
    /// is playing when a later movie starts, the names kept from an earlier movie are replayed.
    /// </summary>
    static string m_currentMusicName = string.Empty;
    static string m_currentInternoiseName = string.Empty;

    /// <summary>
    /// Builds the skip button as a child of the movie sprite, placed 145 units left of UI.rightSide
    /// and 50 below the top of the view, and gives it sounds, a font, a label and four state
    /// colours.
    /// </summary>
    private void AddSkipButton()
    {
        TextButton button = TextButton.Create("button_skip", 
                                              Shader.Find("evnodor/Sprites/Normal"), 
                                              WebPTexturesCache.GetTextureEx("gui/common/button_skip"),
                                              new Vector2(270.0f, 75.0f));
        // parent
        button.transform.parent = m_videoMovie.transform;
        button.transform.localPosition = new Vector3(UI.rightSide - 145.0f, (float)UI.viewSize.y - 50.0f, -5100.0f);
        button.MouseEnterSound = "common/button_enter";
        button.MouseClickSound = "common/button_click";
        // text
        button.m_text.transform.localPosition = new Vector3(0, 2.0f, 1.0f);
        button.m_text.characterSize = 15.0f;
        button.m_text.font = Resources.Load("gui/font/psicopatologia") as Font;
        button.m_text.text = Localization.GetString("skip_button");
        // colors
        button.m_defaultColor = new Color(192.0f / 255.0f, 195.0f / 255.0f, 157.0f / 255.0f, 1.0f);
        button.m_overColor = new Color(227.0f / 255.0f, 229.0f / 255.0f, 202.0f / 255.0f, 1.0f);
        button.m_pressedColor = new Color(115.0f / 255.0f, 117.0f / 255.0f, 95.0f / 255.0f, 1.0f);
        button.m_disableColor = new Color(115.0f / 255.0f, 117.0f / 255.0f, 95.0f / 255.0f, 1.0f);
        // Tints the label with the default colour now, so it matches the idle state before any
        // mouse event.
        button.m_text.renderer.sharedMaterial.color = button.m_defaultColor;

        button.alignHeight = button.height;
        button.alignWidth = button.width - 10.0f;
        button.Autoalign();

        // Subtitle settings are also changed here, so any subtitle text created later is centred
        // horizontally at height 45, in the nrkis font at size 11.
        m_subtitleTextPos = new Vector3(UI.middle.x, 45.0f, -5100.0f);
        m_subtitleFont = Resources.Load("gui/font/nrkis") as Font;
        m_subtitleFontSize = 11.0f;

        m_buttonSkip = button;
    }

    /// <summary>
    /// Hides the in-game panel with its tip and hint, then records which music and internoise are
    /// playing before stopping both, so that ShowGUI can restore them.
    /// </summary>
    private void HideGUI()
    {
        IngamePanel.HideDynamically();
        IngamePanel.HideTip();

        if (IngamePanel.instance != null)
        {
            IngamePanel.instance.HideHint();
        }

        if (AudioSystem.Instance != null)
        {
            if (AudioSystem.Instance.currentMusic != null)
            {
                m_currentMusicName = AudioSystem.Instance.currentMusic.name;
            }

            if (AudioSystem.Instance.currentInternoise != null)
            {
                // Stores the internoise name without its first seven characters, which is the form
                // ShowGUI passes to PlayInternoise; a name shorter than seven characters makes
                // Substring throw.
                m_currentInternoiseName = AudioSystem.Instance.currentInternoise.name.Substring(7);
            }
        }

        AudioSystem.StopMusic();
        AudioSystem.StopInternoise();
    }

    /// <summary>
    /// Shows the panel again and restarts the recorded music and internoise; an empty name means
    /// that channel is not restarted.
    /// </summary>
    private void ShowGUI()
    {
        IngamePanel.ShowDynamically();

        if (m_currentMusicName != string.Empty)
        {
            AudioSystem.PlayMusic(m_currentMusicName);
        }

        if (m_currentInternoiseName != string.Empty)
        {
            AudioSystem.PlayInternoise(m_currentInternoiseName);
        }
    }

    /// <summary>
    /// Always reports false through flag.
    /// </summary>
    private static void LoadVideoExternal(ref bool flag)
    {
        flag = false;
    }

    /// <summary>
    /// Clears the playing flag and runs the shared stop path; unlike the timer and the skip button,
    /// it leaves the component and the player for Destroy to release.
    /// </summary>
    public override void Stop()
    {
        m_isPlaying = false;

        StopAndHide();
    }

    /// <summary>
    /// Makes a centred TextMesh on its own GameObject under this movie's transform. The shadow copy
    /// is black and is offset 3 right, 3 down and 1 along z from the main text.
    /// </summary>
    private TextMesh CreateSubtitleText(bool isShadow = false)
    {
        GameObject textObject = new GameObject();
        textObject.name = isShadow ? "Subtitle shadow" : "Subtitle text";
        TextMesh text = textObject.AddComponent<TextMesh>();
        text.transform.parent = transform;
        text.transform.localPosition = isShadow ? new Vector3(m_subtitleTextPos.x + 3.0f, m_subtitleTextPos.y - 3.0f, m_subtitleTextPos.z + 1.0f) : m_subtitleTextPos;
        MeshRenderer meshRenderer = textObject.AddComponent<MeshRenderer>();
        meshRenderer.castShadows = false;
        meshRenderer.receiveShadows = false;

        if (m_subtitleFont != null)
        {
            text.font = m_subtitleFont;
        }

        // The renderer draws with the font's material, which is then tinted black for the shadow
        // or m_subtitleColor for the main text.
        meshRenderer.material = text.font.material;
        text.characterSize = m_subtitleFontSize;
        text.anchor = TextAnchor.MiddleCenter;
        text.alignment = TextAlignment.Center;
        meshRenderer.material.color = isShadow ? Color.black : m_subtitleColor;

        return text;
    }

    /// <summary>
    /// Makes the subtitle meshes visible with the new text and passes a wrapping width 100 less
    /// than the view width. It relies on LoadSubtitles having created m_subtitleTextObject.
    /// </summary>
    public override void SetSubtitles(string text)
    {
        if (m_subtitleTextShadow != null)
        {
            m_subtitleTextShadow.renderer.enabled = true;
            m_subtitleTextShadow.text = text;
            m_subtitleTextShadow.AlignWords(UI.viewSize.x - 100);
        }

        m_subtitleTextObject.renderer.enabled = true;
        m_subtitleTextObject.text = text;
        m_subtitleTextObject.AlignWords(UI.viewSize.x - 100);
    }

    /// <summary>
    /// Hides the subtitle meshes but keeps their text; SetSubtitles turns them back on.
    /// </summary>
    public override void ClearSubtitles()
    {
        m_subtitleTextObject.renderer.enabled = false;

        if (m_subtitleTextShadow != null)
        {
            m_subtitleTextShadow.renderer.enabled = false;
        }
    }

    /// <summary>
    /// Loads subtitles from the external localisation XML node Localization/table_ plus fileName
    /// when that XML is present, and otherwise from a Resources text asset under
    /// Localization.rootDirectory. Text meshes are created only when loading succeeds, but Prepare
    /// and the callbacks run either way, and the method always returns true.
    /// </summary>
    public override bool LoadSubtitles(string fileName)
    {
        bool subLoaded = false;

        if (m_subtitles == null)
        {
            m_subtitles = new MovieSubtitles();
        }

        if (Localization.extLocKit != null)
        {
            subLoaded = m_subtitles.Load(Localization.extLocKit.SelectSingleNode("Localization/table_" + fileName));
        }
        else
        {
            TextAsset textAsset = Resources.Load(Localization.rootDirectory + "/" + fileName) as TextAsset;
            subLoaded = textAsset != null && m_subtitles.Load(textAsset.bytes);
        }

        if (subLoaded)
        {
            bool isShadowNeeded = false;

            m_subtitleTextObject = CreateSubtitleText(false);

            if (isShadowNeeded)
            {
                m_subtitleTextShadow = CreateSubtitleText(true);
            }
        }

        m_subtitles.Prepare();
        // The subtitle player drives the on-screen text through these callbacks: show sets the
        // cue's text, and hide blanks it.
        m_subtitles.onSubtitleHide = (sub) => { ClearSubtitles(); };
        m_subtitles.onSubtitleShow = (sub) => { SetSubtitles(sub.text); };

        return true;
    }

    /// <summary>
    /// After base.Destroy, releases the player, then destroys the finish timer and the subtitle
    /// meshes, nulling each of those references so a repeat call skips them.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();

        m_player.destroy();

        if (m_timerFinish != null)
        {
            UObject.Destroy(m_timerFinish);
            m_timerFinish = null;
        }

        if (m_subtitleTextObject != null)
        {
            UObject.Destroy(m_subtitleTextObject);
            m_subtitleTextObject = null;
        }

        if (m_subtitleTextShadow != null)
        {
            UObject.Destroy(m_subtitleTextShadow);
            m_subtitleTextShadow = null;
        }
    }

    /// <summary>
    /// Attaches the component to the sprite's GameObject and stores the player, the sprite and the
    /// duration. A null onFinish leaves the inherited callback untouched.
    /// </summary>
    private static StandaloneWebMMovie Create(WebMPlayer video_player, Sprite video, float duration, System.Action onFinish)
    {
        StandaloneWebMMovie movie = video.gameObject.AddComponent<StandaloneWebMMovie>();
        movie.m_videoMovie = video;
        movie.m_player = video_player;

        if (onFinish != null)
        {
            movie.m_onFinish = onFinish;
        }

        movie.AddSkipButton();

        if (movie.m_buttonSkip != null)
        {
            // Skipping stops and fades the movie, destroys its resources, then clears the texture
            // cache and unloads unused assets.
            movie.m_buttonSkip.onMouseClick = (a) =>
            {
                movie.StopAndHide();
                movie.Destroy();
                WebPTexturesCache.CleanupCache();
                Resources.UnloadUnusedAssets();
            };
        }


        movie.m_movieDuration = duration;

        return movie;
    }
    
    // New movie!
    public static StandaloneWebMMovie Create(string movieName, float duration)
    {  
        // The file name is movieName with .shv appended and no directory added. The sprite is
        // built from movie_player.texture, so create has to run first.
        WebMPlayer movie_player = new WebMPlayer();
        string file_patch = string.Empty;

        file_patch = file_patch + movieName + ".shv";

        movie_player.create(file_patch);

        // A screen-sized sprite anchored at the origin that shows the player's texture, placed at
        // z -3000.
        Sprite video_movie = Sprite.Create(movieName, Shader.Find("evnodor/Sprites/Normal"), movie_player.texture, Vector2.zero, new Vector2(App.ScreenWidth, App.ScreenHeight));
        video_movie.z = -3000.0f;
         
        StandaloneWebMMovie movie = Create(movie_player, video_movie, duration, null);

        return movie;
    }

    // New movie with subtitles
    public static StandaloneWebMMovie Create(string movieName, float duration, string subtitles)
    {
        // Subtitles are loaded after Create, so the skip button has already set the subtitle
        // position, font and size.
        StandaloneWebMMovie movie = Create(movieName, duration);
        movie.LoadSubtitles(subtitles);

        return movie;
    }

    /// <summary>
    /// Runs the start callback and shows and starts the video. It then sets a timer that stops the
    /// movie, restores the GUI and destroys the movie after m_movieDuration seconds.
    /// </summary>
    public override void Play()
    {
        if (m_onStart != null)
        {
            m_onStart();
        }

        ShowAndPlay();
        m_isPlaying = true;

        m_timerFinish = AddTimer(m_movieDuration, (t) =>
        {
            StopAndHide();
            Destroy();
        });
    }

    /// <summary>
    /// Shows the sprite at zero opacity while the GUI is hidden and the player started, then raises
    /// it to full opacity.
    /// </summary>
    private void ShowAndPlay()
    {
        m_videoMovie.Show();
        m_videoMovie.opacity = 0.0f;

        HideGUI();

        m_player.play();

        m_videoMovie.opacity = 1.0f;
    }

    /// <summary>
    /// Shared end path: hides the skip button, fades the sprite out and restores the panel and
    /// audio. Cache cleanup and unloading of unused assets happen only when a finish callback is
    /// set, right after it runs.
    /// </summary>
    private void StopAndHide()
    {
        if (m_buttonSkip != null)
        {
            m_buttonSkip.Hide();
        }

        m_videoMovie.FadeOutAndHide();

        ShowGUI();

        if (m_onFinish != null)
        {
            m_onFinish();

            WebPTexturesCache.CleanupCache();
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Advances the player by the frame time, but only while the player reports that it is playing.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        if (m_player.is_playing())
        {
            m_player.update(timeDelta);
        }
    }
}
