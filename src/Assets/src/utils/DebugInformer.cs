/*
 * Provides a debug overlay that runs only when cheats are on, plus a saved play-time counter for
 * the current profile. Awake builds three hidden TextMesh readouts under this object: mouse
 * coordinates, a raycast hit list fed through rayHits, and a play-time clock with a dark backing
 * plane. DoUpdate does nothing unless App.CHEATS_ENABLED. Otherwise it toggles the readouts with
 * F10, F9 and F7, moves the coordinate and hit readouts to the pointer, and measures frames per
 * second. It also advances the play time and writes it to GameState under "playing_time". While
 * F10 mode is on, OnRenderObject draws a crosshair and OnGUI prints the frame rate.
 */
using UnityEngine;

public class DebugInformer : MonoBehaviourEx
{
    /// <summary>
    /// When false, the play-time total stops growing while its display keeps refreshing.
    /// </summary>
    public static bool s_globalTimerEnabled = true;

    private bool m_debugDraw = false;
    private bool m_logHitTest = false;
    private bool m_playingTimeTest = false;

    private float m_currentPlayingTime = 0.0f;
	private float m_timeToUpdateTimerResult = 0.0f;
	private TextMesh m_mouseCoordsOutput = null;
    private TextMesh m_hitTestList = null;
    private TextMesh m_playingTime = null;

    private ColorPlane m_planeTimerBg = null;

    RaycastHit[] m_rayHits = null;
    /// <summary>
    /// Each assignment rebuilds the list text, one line per hit with the collider's name and world
    /// z, e.g. "door(2.5)".
    /// </summary>
    public RaycastHit[] rayHits
    {
        get { return m_rayHits; }
        set
        {
            m_rayHits = value;
            m_hitTestList.text = string.Empty;
            foreach (var hit in m_rayHits)
                m_hitTestList.text += hit.collider.name + "(" + hit.collider.transform.position.z + ")" + "\n";
        }
    }
    private void Awake()
    {
        UnityEngine.GameObject mouseCoordsOutput = new UnityEngine.GameObject("dbg_mouse_coords");
        m_mouseCoordsOutput = mouseCoordsOutput.AddComponent<TextMesh>();
        m_mouseCoordsOutput.text = "0, 0";
        m_mouseCoordsOutput.transform.parent = transform;
        m_mouseCoordsOutput.transform.localPosition = new UnityEngine.Vector3(0.0f, 0.0f, 1.0f);
        m_mouseCoordsOutput.anchor = UnityEngine.TextAnchor.LowerLeft;
        m_mouseCoordsOutput.characterSize = 12;

        MeshRenderer mesh = mouseCoordsOutput.AddComponent<MeshRenderer>();
        mesh.castShadows = false;
        mesh.receiveShadows = false;
        // Copies the font material so that tinting it green does not recolor other text using the
        // same font.
        mesh.material = new Material(m_mouseCoordsOutput.font.material);
        mesh.material.color = Color.green;
        // Hidden until F10 is pressed.
        mesh.enabled = false;


        UnityEngine.GameObject hitTestList = new UnityEngine.GameObject("dbg_hit_test_list");
        m_hitTestList = hitTestList.AddComponent<TextMesh>();
        m_hitTestList.text = "0, 0";
        m_hitTestList.transform.parent = transform;
        m_hitTestList.transform.localPosition = new UnityEngine.Vector3(0.0f, 0.0f, 1.0f);
        m_hitTestList.anchor = UnityEngine.TextAnchor.UpperLeft;
        m_hitTestList.fontStyle = UnityEngine.FontStyle.Normal;
        m_hitTestList.characterSize = 12;

        MeshRenderer meshHit = hitTestList.AddComponent<MeshRenderer>();
        meshHit.castShadows = false;
        meshHit.receiveShadows = false;
        meshHit.material = new Material(m_hitTestList.font.material);
        meshHit.material.color = Color.white;
        meshHit.enabled = false;


        UnityEngine.GameObject playingTime = new UnityEngine.GameObject("dbg_playing_time");
        m_playingTime = playingTime.AddComponent<TextMesh>();
        m_playingTime.text = "0:0:0";
        m_playingTime.transform.parent = transform;
        // Offset from this object by half the logical screen size, less a 100 by 50 margin.
        m_playingTime.transform.localPosition = new UnityEngine.Vector3(App.ScreenWidth / 2f - 100, App.ScreenHeight / 2f - 50, 1.0f);
        m_playingTime.anchor = UnityEngine.TextAnchor.UpperRight;
        m_playingTime.fontStyle = UnityEngine.FontStyle.Normal;
        m_playingTime.characterSize = 12;

        MeshRenderer meshPlayingTime = playingTime.AddComponent<MeshRenderer>();
        meshPlayingTime.castShadows = false;
        meshPlayingTime.receiveShadows = false;
        meshPlayingTime.material = new Material(m_playingTime.font.material);
        meshPlayingTime.material.color = Color.green;
        meshPlayingTime.enabled = false;

        m_planeTimerBg = ColorPlane.Create("timer_bg", new Vector2(70, 20));
        // Parented to the clock so it moves with it; hidden like the clock until F7 is pressed.
        m_planeTimerBg.transform.parent = m_playingTime.transform;
        m_planeTimerBg.transform.localPosition = new Vector3(-30, -10, 1.0f);
        m_planeTimerBg.color = Color.black;
        m_planeTimerBg.opacity = 0.8f;
        m_planeTimerBg.Hide();
    }

    private void Start()
    {
        if (App.CHEATS_ENABLED)
        {
            if (Profiles.current != null)
            {
                // Resumes from the total saved for the current profile, passing 0 as the fallback.
                m_currentPlayingTime = (float)(GameState.Get("playing_time", 0.0f));
                // Starting above the one-second threshold makes the first DoUpdate refresh the
                // clock immediately rather than a second later.
                m_timeToUpdateTimerResult = 31.0f;
            }
        }
    }

    float m_lastFpsInterval = 0;
    int m_frames = 0;
    float m_fpsUpdateInterval = 0.5F;
    float m_fps = 0;
    public override void DoUpdate(float timeDelta)
	{

        if (App.CHEATS_ENABLED == false)
            return;

        if (Input.GetKeyDown(KeyCode.F10))
        {
            m_debugDraw = !m_debugDraw;
            m_mouseCoordsOutput.renderer.enabled = m_debugDraw;
            // The hit list needs both F10 and F9 on, so either toggle recomputes its visibility.
            m_hitTestList.renderer.enabled = m_debugDraw && m_logHitTest;
        }

        if (Input.GetKeyDown(KeyCode.F9))
        {
            m_logHitTest = !m_logHitTest;
            m_hitTestList.renderer.enabled = m_debugDraw && m_logHitTest;
        }

        if (Input.GetKeyDown(KeyCode.F7))
        {
            m_playingTimeTest = !m_playingTimeTest;
            m_playingTime.renderer.enabled = m_playingTimeTest;
            m_planeTimerBg.visible = m_playingTimeTest;
        }

        if (m_debugDraw && m_mouseCoordsOutput != null)
        {
            UnityEngine.Vector3 mp = App.mousePosition;
            m_mouseCoordsOutput.text = mp.x + ", " + mp.y;

            UnityEngine.Vector3 pos = m_mouseCoordsOutput.transform.position;
            pos.x = mp.x;
            pos.y = mp.y;
            m_mouseCoordsOutput.transform.position = pos;
            m_hitTestList.transform.position = pos;

            // Flips the anchor so the text stays on screen. At x 1000 with text 60 wide on a 1024
            // screen, 1060 exceeds the width, so the text is drawn to the left of the pointer.
            m_mouseCoordsOutput.anchor = (mp.x + m_mouseCoordsOutput.renderer.bounds.size.x > App.ScreenWidth) ? TextAnchor.LowerRight : TextAnchor.LowerLeft;
            m_hitTestList.anchor = (mp.x + m_hitTestList.renderer.bounds.size.x > App.ScreenWidth) ? TextAnchor.UpperRight : TextAnchor.UpperLeft;
        }

        ++m_frames;
        float timeNow = Time.realtimeSinceStartup;
        // Frame rate over windows of just over 0.5 s of real time, unaffected by time scaling; 30
        // frames in 0.52 s gives about 57.7. The first window is measured from startup.
        if (timeNow > m_lastFpsInterval + m_fpsUpdateInterval)
        {
            m_fps = m_frames / (timeNow - m_lastFpsInterval);
            m_frames = 0;
            m_lastFpsInterval = timeNow;
        }

        if (Profiles.current != null)
        {
            if (s_globalTimerEnabled)
                m_currentPlayingTime += timeDelta;

            m_timeToUpdateTimerResult += timeDelta;
            // The clock refreshes once the accumulator passes one second, then the accumulator
            // restarts at zero.
            if (m_timeToUpdateTimerResult > 1.0f)
            {
                int hours = Mathf.FloorToInt(m_currentPlayingTime / 3600);
                int minutes = Mathf.FloorToInt((m_currentPlayingTime - hours * 3600) / 60);
                // Example: 3725.4 s gives hours 1, minutes floor(125.4 / 60) = 2 and seconds
                // floor(5.4) = 5, shown as "1:02:05"; hours are not zero-padded.
                int seconds = Mathf.FloorToInt(m_currentPlayingTime - hours * 3600 - minutes * 60);

                string hourText = hours.ToString(); 
                string minuteText =(minutes < 10 ? "0" : string.Empty) + minutes.ToString();
                string secondText = (seconds < 10 ? "0" : string.Empty) + seconds.ToString();
                m_playingTime.text = hourText + ":" + minuteText + ":" + secondText;

                // Saves only on refreshes whose displayed second is a multiple of ten. Refreshes
                // are a little over a second apart, so some ten-second marks pass without a save.
                if(seconds % 10 == 0)
                {
                    if(GameState.Has("playing_time"))
                    {
                        GameState.Set("playing_time", m_currentPlayingTime);
                    }
                    else
                    {
                        // With no saved key, the counter restarts from zero and the key is
                        // created.
                        m_currentPlayingTime = 0.0f;
                        GameState.Set("playing_time", 0.0f);
                    }
                }
                m_timeToUpdateTimerResult = 0.0f;
            }
        }
    }

    private void OnRenderObject()
    {
        // OnRenderObject runs once per camera; the name check limits the crosshair to the camera
        // called app_root.
        if (m_debugDraw && Camera.current.name == "app_root")
        {
            UnityEngine.Vector3 mp = App.mousePosition;
            DrawingUtilities.DrawLine(new Vector2(mp.x, 0), new Vector2(mp.x, App.ScreenHeight), UnityEngine.Color.green);
            DrawingUtilities.DrawLine(new Vector2(0, mp.y), new Vector2(App.ScreenWidth, mp.y), UnityEngine.Color.green);
        }
    }

    private void OnGUI()
    {
        // Shows the frame rate with two decimals.
        if (m_debugDraw)      
            GUILayout.Label("" + m_fps.ToString("f2"));
    }
}
