using UnityEngine;

public class DebugInformer : MonoBehaviourEx
{
    public static bool s_globalTimerEnabled = true;

    private bool s_debugDraw = false;
    private bool s_logHitTest = false;
    private bool s_playingTimeTest = false;

    private float m_currentPlayingTime = 0.0f;
	private float m_timeToUpdateTimerResult = 0.0f;
	private TextMesh s_mouseCoordsOutput = null;
    private TextMesh s_hitTestList = null;
    private TextMesh s_PlayingTime = null;

    private ColorPlane s_planeTimerBg = null;

    RaycastHit[] m_rayHits = null;
    public RaycastHit[] rayHits
    {
        get { return m_rayHits; }
        set
        {
            m_rayHits = value;
            s_hitTestList.text = string.Empty;
            foreach (var hit in m_rayHits)
                s_hitTestList.text += hit.collider.name + "(" + hit.collider.transform.position.z + ")" + "\n";
        }
    }
    private void Awake()
    {
        UnityEngine.GameObject mouseCoordsOutput = new UnityEngine.GameObject("dbg_mouse_coords");
        s_mouseCoordsOutput = mouseCoordsOutput.AddComponent<TextMesh>();
        s_mouseCoordsOutput.text = "0, 0";
        s_mouseCoordsOutput.transform.parent = transform;
        s_mouseCoordsOutput.transform.localPosition = new UnityEngine.Vector3(0.0f, 0.0f, 1.0f);
        s_mouseCoordsOutput.anchor = UnityEngine.TextAnchor.LowerLeft;
        s_mouseCoordsOutput.characterSize = 12;

        MeshRenderer mesh = mouseCoordsOutput.AddComponent<MeshRenderer>();
        mesh.castShadows = false;
        mesh.receiveShadows = false;
        mesh.material = new Material(s_mouseCoordsOutput.font.material);
        mesh.material.color = Color.green;
        mesh.enabled = false;


        UnityEngine.GameObject hitTestList = new UnityEngine.GameObject("dbg_hit_test_list");
        s_hitTestList = hitTestList.AddComponent<TextMesh>();
        s_hitTestList.text = "0, 0";
        s_hitTestList.transform.parent = transform;
        s_hitTestList.transform.localPosition = new UnityEngine.Vector3(0.0f, 0.0f, 1.0f);
        s_hitTestList.anchor = UnityEngine.TextAnchor.UpperLeft;
        s_hitTestList.fontStyle = UnityEngine.FontStyle.Normal;
        s_hitTestList.characterSize = 12;

        MeshRenderer meshHit = hitTestList.AddComponent<MeshRenderer>();
        meshHit.castShadows = false;
        meshHit.receiveShadows = false;
        meshHit.material = new Material(s_hitTestList.font.material);
        meshHit.material.color = Color.white;
        meshHit.enabled = false;


        UnityEngine.GameObject playingTime = new UnityEngine.GameObject("dbg_playing_time");
        s_PlayingTime = playingTime.AddComponent<TextMesh>();
        s_PlayingTime.text = "0:0:0";
        s_PlayingTime.transform.parent = transform;
        s_PlayingTime.transform.localPosition = new UnityEngine.Vector3(App.ScreenWidth / 2f - 100, App.ScreenHeight / 2f - 50, 1.0f);
        s_PlayingTime.anchor = UnityEngine.TextAnchor.UpperRight;
        s_PlayingTime.fontStyle = UnityEngine.FontStyle.Normal;
        s_PlayingTime.characterSize = 12;

        MeshRenderer meshPlayingTime = playingTime.AddComponent<MeshRenderer>();
        meshPlayingTime.castShadows = false;
        meshPlayingTime.receiveShadows = false;
        meshPlayingTime.material = new Material(s_PlayingTime.font.material);
        meshPlayingTime.material.color = Color.green;
        meshPlayingTime.enabled = false;

        s_planeTimerBg = ColorPlane.Create("timer_bg", new Vector2(70, 20));
        s_planeTimerBg.transform.parent = s_PlayingTime.transform;
        s_planeTimerBg.transform.localPosition = new Vector3(-30, -10, 1.0f);
        s_planeTimerBg.color = Color.black;
        s_planeTimerBg.opacity = 0.8f;
        s_planeTimerBg.Hide();
    }

    private void Start()
    {
        if (App.CHEATS_ENABLED)
        {
            if (Profiles.current != null)
            {
                m_currentPlayingTime = (float)(GameState.Get("playing_time", 0.0f));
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
            s_debugDraw = !s_debugDraw;
            s_mouseCoordsOutput.renderer.enabled = s_debugDraw;
            s_hitTestList.renderer.enabled = s_debugDraw && s_logHitTest;
        }

        if (Input.GetKeyDown(KeyCode.F9))
        {
            s_logHitTest = !s_logHitTest;
            s_hitTestList.renderer.enabled = s_debugDraw && s_logHitTest;
        }

        if (Input.GetKeyDown(KeyCode.F7))
        {
            s_playingTimeTest = !s_playingTimeTest;
            s_PlayingTime.renderer.enabled = s_playingTimeTest;
            s_planeTimerBg.visible = s_playingTimeTest;
        }

        if (s_debugDraw && s_mouseCoordsOutput != null)
        {
            UnityEngine.Vector3 mp = App.mousePosition;
            s_mouseCoordsOutput.text = mp.x + ", " + mp.y;

            UnityEngine.Vector3 pos = s_mouseCoordsOutput.transform.position;
            pos.x = mp.x;
            pos.y = mp.y;
            s_mouseCoordsOutput.transform.position = pos;
            s_hitTestList.transform.position = pos;

            s_mouseCoordsOutput.anchor = (mp.x + s_mouseCoordsOutput.renderer.bounds.size.x > App.ScreenWidth) ? TextAnchor.LowerRight : TextAnchor.LowerLeft;
            s_hitTestList.anchor = (mp.x + s_hitTestList.renderer.bounds.size.x > App.ScreenWidth) ? TextAnchor.UpperRight : TextAnchor.UpperLeft;
        }

        ++m_frames;
        float timeNow = Time.realtimeSinceStartup;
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
            if (m_timeToUpdateTimerResult > 1.0f)
            {
                int hours = Mathf.FloorToInt(m_currentPlayingTime / 3600);
                int minutes = Mathf.FloorToInt((m_currentPlayingTime - hours * 3600) / 60);
                int seconds = Mathf.FloorToInt(m_currentPlayingTime - hours * 3600 - minutes * 60);

                string hourText = hours.ToString(); 
                string minuteText =(minutes < 10 ? "0" : string.Empty) + minutes.ToString();
                string secondText = (seconds < 10 ? "0" : string.Empty) + seconds.ToString();
                s_PlayingTime.text = hourText + ":" + minuteText + ":" + secondText;

                if(seconds % 10 == 0)
                {
                    if(GameState.Has("playing_time"))
                    {
                        GameState.Set("playing_time", m_currentPlayingTime);
                    }
                    else
                    {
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
        if (s_debugDraw && Camera.current.name == "app_root")
        {
            UnityEngine.Vector3 mp = App.mousePosition;
            DrawingUtilities.DrawLine(new Vector2(mp.x, 0), new Vector2(mp.x, App.ScreenHeight), UnityEngine.Color.green);
            DrawingUtilities.DrawLine(new Vector2(0, mp.y), new Vector2(App.ScreenWidth, mp.y), UnityEngine.Color.green);
        }
    }

    private void OnGUI()
    {
        if (s_debugDraw)      
            GUILayout.Label("" + m_fps.ToString("f2"));
    }
}
