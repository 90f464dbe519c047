/*
 * Keeps a row of extras buttons loaded alongside each extras screen. It highlights the button for
 * the current screen and loads the screen a button names. One instance is tracked statically.
 * DoLoad loads the bonus gameplay screen and adds this panel's scene, and DoDestroy removes the
 * panel on close, when the game is started or on quit. The active index is static, so it outlives
 * any one panel instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExtrasPanel : MonoBehaviourEx
{
    private const float POS_DIF = 45f;
    #region Inspector

    [SerializeField]
    private Button m_buttonClose;
    [SerializeField]
    private List<TextButton> m_panelButton;
    [SerializeField]
    private List<string> m_panelScreen;
    [SerializeField]
    private TextButton m_buttonGameVideo;
    [SerializeField]
    private string m_screenGameVideo;


    #endregion
    /// <summary>
    /// Each button's original x, recorded in PanelButtonInit before any shifting. ValidateButtons
    /// reads it, so PanelButtonInit must run first.
    /// </summary>
    private List<float> m_buttonPosX = new List<float>();
    private static ExtrasPanel s_instance;
    private static int s_currentScreen = -1;
    public static ExtrasPanel instance
    {
        get
        {
            return s_instance;
        }
    }
    void Awake()
    {
        s_instance = this;
        transform.position = new Vector3(0,0,-1000);
        IngamePanel.Hide();
        IngamePanel.HideTip();
        AudioSystem.StopInternoise();
        AudioSystem.PlayMusic("hero");
        PanelButtonInit();
        ValidateButtons();

        m_buttonClose.x -= App.ScreenOffset.x;
        m_buttonClose.onMouseClick = OnCloseClick;
        
    }

    void Start()
    {
       
    }

    void OnApplicationQuit()
    {
        DoDestroy();
    }

    void OnCloseClick(MouseResponder m)
    {
        DoDestroy();
        App.LoadLevel("main_menu");
    }

    void ValidateButtons()
    {
        foreach (var _button in m_panelButton)
        {
            _button.transform.localScale = new Vector3(0.75f, 0.75f, 1);
            _button.Enable();
        }
        // The current screen's button is disabled and shown full size at its original x. Buttons
        // before it move 45 left and those after it move 45 right. With current index 2, buttons 0
        // and 1 shift by -45 and buttons 3 onward by +45.
        m_panelButton[s_currentScreen].Disable();
        m_panelButton[s_currentScreen].transform.localScale = Vector3.one;

        m_panelButton[s_currentScreen].x = m_buttonPosX[s_currentScreen];
        for (int i = s_currentScreen - 1; i >= 0; i--)
        {
            m_panelButton[i].x = m_buttonPosX[i] - POS_DIF;
        }

        for (int i = s_currentScreen + 1; i < m_panelButton.Count; i++)
        {
            m_panelButton[i].x = m_buttonPosX[i] + POS_DIF;
        }
    }

    private void PanelButtonInit()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            m_buttonGameVideo.Hide();
            
        }
        else
        {
            // Outside Windows, the game-video button and its screen take the first slot in place
            // of the first panel button.
            m_panelButton[0].Hide();
            m_panelButton[0] = m_buttonGameVideo;
            m_panelScreen[0] = m_screenGameVideo;
        }

        for (int i = 0; i < m_panelButton.Count; i++)
        {
            m_buttonPosX.Add(m_panelButton[i].transform.localPosition.x);
            // The loop index is copied so each click handler keeps its own button index.
            var ind = i; 
            m_panelButton[i].onMouseClick = ( a => {
                s_currentScreen = ind;
                ValidateButtons();
                App.LoadLevel(m_panelScreen[ind]);
            });
        }
    }

    public static void DoLoad()
    {
        if (instance == null)
        {
            // The panel opens with button 2 active, while the bonus gameplay screen is loaded and
            // the panel scene is added over it.
            s_currentScreen = 2;
            App.LoadLevel("bonus_gameplay_screen");
            Application.LoadLevelAdditive(App.GetLevelName("extras_panel"));
        }
        else
        {
            Debug.Log("Extras panel already exists!");
        }
    }

    public static void DoDestroy()
    {
        if (s_instance != null)
        {
            Destroy(s_instance.gameObject);
            s_instance = null;
        }
    }

    /// <summary>
    /// Outlines the App screen area in the editor scene view.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0), new Vector3(App.ScreenWidth, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(0, App.ScreenHeight), Vector2.zero);
    }
}
