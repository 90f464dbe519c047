/*
 * Plays the credits as a column of logos and localized text that scrolls upward until it has
 * passed the screen, then returns to the main menu. Awake starts the music, places the close
 * button and logo, and launches the looping picture cross-fades. Start builds the column under one
 * child object, tracking its running bottom edge in m_MaxPositionY, and reveals it after half a
 * second. DoUpdate moves the column every frame and also leaves on Escape.
 */
using System.Collections.Generic;
using UnityEngine;

using Actions;

public class Credits : Screen
{
    #region Inspector

    [SerializeField] private float ScrollSpeed = 30f;
    [SerializeField] private Vector2 Size = new Vector2(1024, 768);
    [SerializeField] private Font MainFont;

    [SerializeField]
    private Texture Logo2;
    [SerializeField]
    private Texture m_gameLogoTextureCE;
    [SerializeField]
    private Texture m_gameLogoTexture;
    [SerializeField]
    private Button m_btnClose;

    [SerializeField]
    private Sprite m_layerWitch;

    [SerializeField]
    private List<Sprite> m_layerPicture1;
    [SerializeField]
    private List<Sprite> m_layerPicture2;

    #endregion





    /// <summary>
    /// Parent of everything that scrolls, so moving it moves the whole credits column.
    /// </summary>
    GameObject m_ScrolledObject;
    /// <summary>
    /// Running y of the column's bottom. It is negative and falls as items are stacked downward,
    /// and it later sets the scroll limit.
    /// </summary>
    float m_MaxPositionY;

    public override void Awake()
    {
        base.Awake();
        
        AudioSystem.StopInternoise();
        AudioSystem.PlayMusic("vedma_tango");
        
        m_btnClose.x -= App.ScreenOffset.x;
        m_btnClose.onMouseClick += a => App.LoadLevel("main_menu");

        var animLogo = AnimatedLogo.Create();
        animLogo.AttachTo(gameObject);

        animLogo.transform.localScale = new Vector3(0.4f, 0.4f, 1);
        animLogo.transform.position = new Vector3(920, 910, -500);

        PictureAnimLogic();
    }

    public override void Start()
    {
        base.Start();

        IngamePanel.Hide();
        
        m_ScrolledObject = new GameObject("ScrolledArea");
        m_ScrolledObject.transform.parent = gameObject.transform;
        m_ScrolledObject.transform.localPosition = new Vector3(960, 100, -200);
        m_ScrolledObject.AddComponent<GameElement>();
        m_MaxPositionY = 0;
        
        if (Logo2 != null)
        {
            var logo2 = Sprite.Create("Logo2", null, Logo2);
            logo2.HotSpotToCenter();
            logo2.AttachTo(m_ScrolledObject);
            logo2.transform.localPosition = new Vector3(0, m_MaxPositionY, 0);
            m_MaxPositionY -= logo2.renderer.bounds.size.y + 10;
        }
        
        // The collectors edition swaps in its own logo texture when one is assigned.
        if(App.COLLECTORS_EDITION && m_gameLogoTextureCE != null)
            m_gameLogoTexture = m_gameLogoTextureCE;
        if ( m_gameLogoTexture != null)
        {
            var logo3 = Sprite.Create("Logo3", null, m_gameLogoTexture);
            logo3.HotSpotToCenter();
            logo3.AttachTo(m_ScrolledObject);
            logo3.transform.localPosition = new Vector3(0, m_MaxPositionY, 0);
            logo3.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
            m_MaxPositionY -= logo3.renderer.bounds.size.y/2 + 10;
        }


        var logo4 = Sprite.Create("shaman_logo", null, (Texture)Resources.Load("zaldano_shared_res/logo/shaman_logo_small"), new Vector2(140, 110), new Vector2(140*2, 110*2));
        logo4.AttachTo(m_ScrolledObject);
        logo4.transform.localPosition = new Vector3(15, m_MaxPositionY, 0);
        m_MaxPositionY -= logo4.renderer.bounds.size.y / 2;
        m_MaxPositionY -= 25;

        foreach (var key in Localization.TableKeys("credits"))
        {
            var text = LocalizedText.Create(key, "credits");
            text.AttachTo(m_ScrolledObject);
            text.transform.localScale = new Vector3(10, 10, 1);
            var textMesh = text.GetComponent<TextMesh>();
            textMesh.font = MainFont;
            textMesh.lineSpacing = 1f;
            textMesh.renderer.sharedMaterial = MainFont.material;
            textMesh.AlignWords(500);
            textMesh.alignment = TextAlignment.Center;
            textMesh.anchor = TextAnchor.UpperCenter;
            // Keys containing "title" become dark-blue headings with an extra 20 units of space
            // above them.
            if (key.Contains("title"))
            {
                textMesh.renderer.material.color = new Color(0f, 0f, 0.44705883f);
                m_MaxPositionY -= 20;
            }
            else
                textMesh.renderer.material.color = Color.black;
            
            text.transform.localPosition = new Vector3(0, m_MaxPositionY, 0);
            // Each text is placed at the current bottom, then the bottom moves down by the text's
            // height plus a 10-unit gap.
            m_MaxPositionY -= textMesh.renderer.bounds.size.y + 10;
        }

        m_layerWitch.AttachTo(m_ScrolledObject);
        m_layerWitch.transform.localPosition = new Vector3(0, m_MaxPositionY - m_layerWitch.renderer.bounds.size.y /2, 0);

        
        m_ScrolledObject.SetActive(false);
        AddTimer(0.5f, (t) =>
        {
            m_ScrolledObject.SetActive(true);
        });
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        if (m_ScrolledObject != null)
        {
            m_ScrolledObject.transform.localPosition += new Vector3(0, timeDelta*ScrollSpeed);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
            App.LoadLevel("main_menu");

        // Leaves once the column has risen past its own length plus 1.3 screen heights. With
        // m_MaxPositionY at -3000 and Size.y at 768, the limit is |-3000 - 998.4| = 3998.4,
        // reached after about (3998.4 - 100) / 30 ≈ 130 s at the default speed.
        if (m_ScrolledObject.transform.localPosition.y > Mathf.Abs(m_MaxPositionY - Size.y*1.3f))
            App.LoadLevel("main_menu");
    }

    /// <summary>
    /// Every picture in both lists starts invisible, and each pair at the same index gets its own
    /// endless cross-fade. m_layerPicture2 is indexed by the first list's count.
    /// </summary>
    void PictureAnimLogic()
    {
        foreach (var sprite in m_layerPicture1)
        {
            sprite.opacity = 0;
        }
        foreach (var sprite in m_layerPicture2)
        {
            sprite.opacity = 0;
        }


        for (int i = 0; i < m_layerPicture1.Count; i++)
        {
            var index = i;
            PlayFadeAnim(m_layerPicture1[index], m_layerPicture2[index]);
        }
    }

    /// <summary>
    /// After a random wait of 3 to 7 seconds, fades first to 0 over one second, then second to 1
    /// over one second. It then calls itself with the roles swapped, so the pair alternates
    /// forever.
    /// </summary>
    void PlayFadeAnim(Sprite first, Sprite second)
    {
        AddTimer(Randomizer.Int(3, 7), t =>
        {
            var fo = FadeTo.Create(1, 0.0f);
            var fi = FadeTo.Create(1, 1.0f);
            first.RunAction(Sequence.Create(fo, CallFunc.Create(() =>
                second.RunAction(Sequence.Create(fi, CallFunc.Create(() =>
                    PlayFadeAnim(second, first)))))));

        });
    }
}
