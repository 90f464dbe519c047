/*
 * Runs the book room scene: a paged book whose pages are prefabs loaded from Resources, and a frog
 * that guards a casket. Saved GameState flags drive the progression. Applying the golden sun tool
 * sets 106_golden_sun_applied, pushing the frog sets 106_push_frog_yellow and opens the casket,
 * and taking the portrait sets 106_frog_yellow_getout, after which the frog leaves and the page
 * buttons appear. Awake wires up the zones and buttons, and Start registers the three tasks in
 * that order. m_frogTimer is shared by the idle animation loop and the click handlers, so a click
 * postpones the next idle animation.
 */
using UnityEngine;


public class Scene_106_book_wh : QuestScene
{

    [SerializeField]
    private ActiveZone m_zoneApplyGoldenSun;

    [SerializeField]
    private ActiveZone m_zoneClickFrogFirst;

    [SerializeField]
    private ActiveZone m_zoneClickFrogSecond;

    [SerializeField]
    private ActiveZone m_zonePushFrogYellow;

    [SerializeField]
    private ActiveZone m_zoneTakePortraitR;

    [SerializeField]
    private ActiveZone m_zoneTipCasket;

    [SerializeField]
    private int m_pageCount = 8;

    [SerializeField]
    private Sprite m_layerBookOpen;

    [SerializeField]
    private Sprite m_layerPortraitR;

    [SerializeField]
    private CompositionSequence m_animationApplyGoldenSun;

    [SerializeField]
    private CompositionSequence m_animationCasketOpen;

    [SerializeField]
    private UnityEngine.Animator m_animatorFrogYellow;

    [SerializeField]
    private UnityEngine.Animator m_animatorFrogShadow;

    [SerializeField]
    private Button m_buttonLeft;

    [SerializeField]
    private Button m_buttonRight;

    /// <summary>
    /// Cached page number; it stays null until the currentPage getter first reads it from
    /// GameState.
    /// </summary>
    private int? m_currentPage;

    /// <summary>
    /// Instance of the page prefab now shown on the open book; ShowCurrentPage replaces it.
    /// </summary>
    private GameObject m_prefab;

    /// <summary>
    /// Pending timer for the next idle frog animation, or null while none is scheduled; click
    /// handlers extend it and taking the portrait destroys it.
    /// </summary>
    private Timer m_frogTimer;

    /// <summary>
    /// Page number saved across visits. The getter loads it once, stored as a float with 1 as the
    /// default, so a first visit shows page 1; the setter writes every change back, e.g. pressing
    /// right on page 3 stores 4f.
    /// </summary>
    private int currentPage
    {
        get
        {
            if (!m_currentPage.HasValue)
            {
                m_currentPage = (int)(float)GameState.Get("06_book_current_page", 1f);
            }
            return m_currentPage.Value;
        }
        set
        {
            m_currentPage = value;
            GameState.Set("06_book_current_page", (float)m_currentPage.Value);
        }
    }


    public override void Awake()
    {

        base.Awake();

        AudioSystem.PlayInternoise("06/06_idle");

        m_returnLocationID = "104_first_floor_wh";

        //создание линка

        CreateLevelLink("portal_back", "104_first_floor_wh", Cursor.Type.MoveDown);

        //показ тултипа при клике на зону

        ShowTipOnClick(m_zoneApplyGoldenSun, "106_no_golden_sun");

        ShowTipOnClick(m_zoneTipCasket, "106_after_apply_golden_sun");

        //настройка курсоров и событий для мышки

        m_zoneClickFrogFirst.cursor = Cursor.Type.HandAnimated;
        m_zoneClickFrogFirst.onMouseClick = OnFrogFirstClick;

        m_zoneClickFrogSecond.cursor = Cursor.Type.HandAnimated;
        m_zoneClickFrogSecond.onMouseClick = OnFrogSecondClick;
        // The second frog zone stays hidden until the frog's open animation finishes after the
        // casket push.
        m_zoneClickFrogSecond.Hide();

        //изначальное скрытие элементов и прочее

        m_zonePushFrogYellow.Hide();

        m_zoneTakePortraitR.Hide();

        m_zoneTipCasket.Hide();

        m_animationApplyGoldenSun.Stop();

        m_animationCasketOpen.StopAndHide();

        //нажатия кнопок книжки

        m_buttonLeft.onMouseClick = OnLeftClick;

        m_buttonRight.onMouseClick = OnRightClick;
    }


    
    public override void Start()
    {

        base.Start();

        //отображение текущей страницы книжки

        ShowCurrentPage();

        //проигрывание случайных анимаций лягушки

        if (!GameState.Has("106_frog_yellow_getout"))
        {
            // Hidden after ShowCurrentPage, whose ValidateButtons call would otherwise show them;
            // they stay hidden while the frog sits on the book, until ValidateButtons runs again
            // after the frog's exit.
            m_buttonLeft.Hide();
            m_buttonRight.Hide();
            PlayRandomAnimFrog();
        }

        //условия для нанесения "зеленая смазка"

        AddApplyToolTask(
            toolName: "107_golden_sun",
            trigger: m_zoneApplyGoldenSun,
            callback: (task) =>
            {
                // Both branches end with the casket visible and the push zone armed. The first
                // frog zone is hidden for good, because its click animation re-shows it only while
                // 106_golden_sun_applied is unset.
                m_zoneApplyGoldenSun.Hide();

                m_zoneClickFrogFirst.Hide();

                if (!task.complete)
                {
                    // Saved before the animation starts, so a frog click animation that finishes
                    // meanwhile will not re-show the first frog zone.
                    GameState.Set("106_golden_sun_applied", true);

                    PlaySound("106/106_apply_golden_sun", false);

                    m_animationApplyGoldenSun.Play();

                    // The casket and its zones are revealed only when the golden sun animation
                    // ends.
                    m_animationApplyGoldenSun.onFinish = (animSeq) =>
                    {
                        m_animationApplyGoldenSun.Hide();

                        m_animationCasketOpen.Show();

                        m_animationCasketOpen.Rewind(false);

                        m_zonePushFrogYellow.Show();

                        m_zoneTipCasket.Show();

                        //показ тултипа после успешного нанесения "зеленая смазка"

                        ShowTip("106_after_apply_golden_sun");
                    };

                }
                else
                {
                    // Replay path: jumps straight to the post-animation layout without sound, tip
                    // or flag write.
                    m_animationApplyGoldenSun.Hide();

                    m_animationCasketOpen.Show();

                    m_animationCasketOpen.Rewind(false);

                    m_zonePushFrogYellow.Show();

                    m_zoneTipCasket.Show();
                }
            },
            cursor: Cursor.Type.Apply);

        //нажатие на лягушку квака и открытие шкатулки

        AddTriggerTask(
            trigger: m_zonePushFrogYellow,
            onTask: (task) =>
            {
                m_zonePushFrogYellow.Hide();

                m_zoneTipCasket.Hide();

                if (!task.complete)
                {
                    GameState.Set("106_push_frog_yellow", true);

                    // The casket starts opening 2.25 s after the push, while the frog's 4.6 s open
                    // animation is still playing; only when the casket animation finishes does the
                    // portrait become takeable.
                    AddTimer(2.25f, (Timer t) =>
                    {
                        PlaySound("06/06_open_casket", false);

                        m_animationCasketOpen.Play();

                        m_animationCasketOpen.onFinish = (cs) =>
                        {
                            m_zoneTakePortraitR.Show();
                        };
                    });

                    // Every frog sound that may be playing is stopped before the open sound, since
                    // the idle sound is started looping.
                    StopSound("106/106_frog_idle");

                    StopSound("106/106_frog_idle2");

                    StopSound("106/106_frog_negative");

                    PlaySound("106/106_frog_open", false);

                    // Reuses the click helper on the still-hidden second zone: when the open
                    // animation ends, the love zone appears and the idle sound resumes, unless the
                    // portrait was already taken in the meantime.
                    PlayClickAnimFrog(m_zoneClickFrogSecond, "106_frog_yellow_getout", "open", 4.6f, () => 
                    {
                        if (!GameState.Has("106_frog_yellow_getout"))
                        {
                            PlaySound("106/106_frog_idle", true);
                        }
                    });
                }
                else
                {
                    // Replay: the casket is shown through Rewind(true) with no sound, and both the
                    // portrait and love zones are exposed directly.
                    m_animationCasketOpen.Rewind(true);

                    m_zoneTakePortraitR.Show();

                    m_zoneClickFrogSecond.Show();
                }
            },
            cursor: Cursor.Type.HandAnimated);

        //взятие портрета

        AddTriggerTask(
            trigger: m_zoneTakePortraitR,
            onTask: (task) =>
            {
                m_zoneTakePortraitR.Hide();
                m_zoneClickFrogSecond.Hide();

                // The portrait layer is destroyed on both paths, so the scene does not show it
                // once this task has fired.
                Destroy(m_layerPortraitR.gameObject);

                if (!task.complete)
                {
                    //Получение вещи

                    GameState.Set("106_frog_yellow_getout", true);

                    // Cancelling the pending idle timer stops the random animation loop;
                    // PlayRandomAnimFrog would also stop on its next call, because the getout flag
                    // is now set.
                    if (m_frogTimer != null)
                    {
                        Destroy(m_frogTimer);
                    }

                    ToolFoundScreen.Show(Tools.Add("106_portrait_r"), (screen) =>
                    {
                        InventoryPanel.Reload();
                        // The tool screen callback may arrive after the scene object was
                        // destroyed; Unity's overloaded null comparison makes this false then, so
                        // the frog objects are not touched.
                        if (this != null)
                        {
                            StopSound("106/106_frog_idle");

                            StopSound("106/106_frog_indicate");

                            StopSound("106/106_frog_love");

                            PlaySound("106/106_frog_exit", false);

                            PlayFrogAnimation(
                                frogMain: m_animatorFrogYellow,
                                frogShadow: m_animatorFrogShadow,
                                animation: "exit",
                                animTime: 0.68f,
                                onFinish: () =>
                                {
                                    Destroy(m_animatorFrogYellow.gameObject);
                                    Destroy(m_animatorFrogShadow.gameObject);

                                    // The frog no longer covers the book, so the page buttons are
                                    // shown according to the current page.
                                    ValidateButtons();
                                });
                        }
                    });
                }
                else
                {
                    // Replay: the frog left on an earlier visit, so its objects are removed
                    // without the exit animation.
                    Destroy(m_animatorFrogYellow.gameObject);
                    Destroy(m_animatorFrogShadow.gameObject);
                }
            },
            cursor: Cursor.Type.HandAnimated);
    }



    /// <summary>
    /// Reaction to the frog before the golden sun is applied: it plays the 3.84 s negative
    /// animation. This zone is re-shown afterwards only while 106_golden_sun_applied is unset, and
    /// the idle sound resumes only while the casket push has not happened.
    /// </summary>
    private void OnFrogFirstClick(MouseResponder m)
    {
        //звук при клике упрямой лягушки

        StopSound("106/106_frog_idle");

        StopSound("106/106_frog_idle2");

        PlaySound("106/106_frog_negative", false);

        PlayClickAnimFrog(m_zoneClickFrogFirst, "106_golden_sun_applied", "negative", 3.84f, () =>
        {
            if (!GameState.Has("106_push_frog_yellow"))
            {
                PlaySound("106/106_frog_idle", true);
            }
        });

        //тултип про лягушку при нажатии

        ShowTip("106_frog_no_golden_sun");
    }


    /// <summary>
    /// Reaction to the frog once the casket is open: it plays the 10.56 s love animation and
    /// re-shows this zone afterwards only while the portrait has not been taken.
    /// </summary>
    private void OnFrogSecondClick(MouseResponder m)
    {
        //звук при нажатии на влюбленную лягушку

        //присутствует проверка квеста

        StopSound("106/106_frog_idle");

        StopSound("106/106_frog_indicate");

        PlaySound("106/106_frog_love", false);

        PlayClickAnimFrog(m_zoneClickFrogSecond, "106_frog_yellow_getout", "love", 10.56f, () =>
        {
            //звук idle, пока лягушка не ушла

            if (!GameState.Has("106_frog_yellow_getout"))
            {
                PlaySound("106/106_frog_idle", true);
            }
        });

        //тултип про лягушку при нажатии

        ShowTip("106_frog_princess");
    }


    /// <summary>
    /// Shared click sequence: it hides the clicked zone for the length of the animation and
    /// postpones any pending idle timer by the same amount. Afterwards it re-shows the zone unless
    /// the stateCheck flag was set meanwhile, then runs onFinish. Example: the idle timer has 5 s
    /// left and a negative click adds 3.84 s, so the idle animation fires 8.84 s from now instead
    /// of during the click animation.
    /// </summary>
    private void PlayClickAnimFrog(ActiveZone zoneClick, string stateCheck, string animState, float animTime, System.Action onFinish)
    {
        //если кликнул пока анимировалась лягушка, то увеличивается длина таймера на случайную анимацию

        if (m_frogTimer != null)
        {
            m_frogTimer.timeToFire += animTime;
        }

        zoneClick.Hide();

        PlayFrogAnimation(
            frogMain: m_animatorFrogYellow,
            frogShadow: m_animatorFrogShadow,
            animation: animState,
            animTime: animTime,
            onFinish: () =>
            {
                if (!GameState.Has(stateCheck))
                {
                    zoneClick.Show();
                }
                if (onFinish != null)
                {
                    onFinish();
                }
            });
    }


    /// <summary>
    /// Self-rescheduling idle loop: it loops the idle sound, waits Randomizer.Int(7, 15) seconds,
    /// plays one idle animation and calls itself when that ends. It stops at the first call after
    /// 106_frog_yellow_getout is set.
    /// </summary>
    private void PlayRandomAnimFrog()
    {
        if (!GameState.Has("106_frog_yellow_getout"))
        {
            PlaySound("106/106_frog_idle", true);

            m_frogTimer = AddTimer(Randomizer.Int(7, 15), (Timer t) =>
            {
                // Cleared on firing, so later clicks do not extend a timer that already ran.
                m_frogTimer = null;

                string soundName = string.Empty;
                string animName = string.Empty;
                float animTime = 0f;

                // Before the casket push the frog plays idle2 (3.44 s); afterwards it plays
                // indicate (1.88 s).
                if (!GameState.Has("106_push_frog_yellow"))
                {
                    soundName = "106/106_frog_idle2";
                    animName = "idle2";
                    animTime = 3.44f;
                }
                else
                {
                    soundName = "106/106_frog_indicate";
                    animName = "indicate";
                    animTime = 1.88f;
                }

                StopSound("106/106_frog_idle");

                PlaySound(soundName, false);

                PlayFrogAnimation(
                    frogMain: m_animatorFrogYellow,
                    frogShadow: m_animatorFrogShadow,
                    animation: animName,
                    animTime: animTime,
                    onFinish: () =>
                    {
                        PlayRandomAnimFrog();
                    });
            });
        }
    }


    /// <summary>
    /// Going below page 1 is prevented only by ValidateButtons hiding the left button on page 1.
    /// </summary>
    private void OnLeftClick(MouseResponder m)
    {
        currentPage--;
        ShowCurrentPage();
    }


    /// <summary>
    /// Likewise, the upper bound m_pageCount is kept only by hiding the right button.
    /// </summary>
    private void OnRightClick(MouseResponder m)
    {
        currentPage++;
        ShowCurrentPage();
    }


    /// <summary>
    /// Replaces the page prefab. It destroys the old instance and loads book/page_N for the current
    /// page, e.g. page 3 loads book/page_3. The new page is attached to the open book layer with
    /// zero local position and rotation and unit scale, then the buttons are updated. If no
    /// resource exists for N, the book shows no page, but the buttons are still updated.
    /// </summary>
    private void ShowCurrentPage()
    {
        //уничтожение предыдущей страницы на книжке

        Destroy(m_prefab);
        m_prefab = null;

        //загрузка и установка новой страницы на книжке

        UnityEngine.Object resource = Resources.Load(string.Concat("book/page_", currentPage));

        if (resource != null)
        {
            m_prefab = (GameObject)Instantiate(resource);

            m_prefab.transform.parent = m_layerBookOpen.transform;
            m_prefab.transform.localPosition = new Vector3(0f, 0f, 0f);
            m_prefab.transform.localEulerAngles = Vector3.zero;
            m_prefab.transform.localScale = Vector3.one;

            // When the scene has a camera, the page and its direct children, not deeper
            // descendants, are put on layer 15.
            if (camera != null)
            {
                m_prefab.layer = 15;
                foreach (Transform item in m_prefab.transform)
                {
                    item.gameObject.layer = 15;
                }
            }

            TextMesh[] components = m_prefab.GetComponentsInChildren<TextMesh>();

            foreach (var item in components)
            {
                // Each text gets its own copy of its font material, so changing the shader and
                // colour affects only this text and not the shared font material.
                item.renderer.sharedMaterial = new Material(item.font.material);
                item.renderer.sharedMaterial.shader = Shader.Find("evnodor/Text Shader");
                item.renderer.sharedMaterial.color = new Color32(42, 13, 59, 255);
            }
        }

        //валидация кнопочек страниц книжки
        ValidateButtons();

    }

    private void ValidateButtons()
    {
        // The left button is hidden on page 1 and the right button on m_pageCount (8 by default);
        // every page in between shows both.
        if (currentPage == 1f)
        {
            m_buttonLeft.Hide();
        }
        else
        {
            m_buttonLeft.Show();
        }

        if (currentPage == m_pageCount)
        {
            m_buttonRight.Hide();
        }
        else
        {
            m_buttonRight.Show();
        }
    }
}
