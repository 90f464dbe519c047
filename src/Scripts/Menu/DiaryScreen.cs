/*
 * Shows the diary as two tabs that share one content slot: story pages listed by the profile's
 * journal, and achievement papers loaded by number. Each page or paper is a prefab created under
 * the background and destroyed before the next one is shown, and the left and right buttons hide
 * at either end. The current page and paper are stored as floats in GameState and cached in
 * nullable fields. Start freezes the inventory panel, which OnLeave unfreezes. It also opens a
 * newly added journal page once, and makes the achievement tab pulse while a new paper is pending.
 */
using System.Collections.Generic;
using UnityEngine;

using Actions;


public class DiaryScreen : Screen
{
    private enum Tab
    {
        diary,
        achievement
    }

    #region Inspector

    [SerializeField]
    private Button m_buttonClose;
    [SerializeField]
    private Button m_buttonLeft;
    [SerializeField]
    private Button m_buttonRight;
    [SerializeField]
    private Button m_buttonTabAchievement;
    [SerializeField]
    private Button m_buttonTabDiary;
    [SerializeField]
    private Sprite m_background;
    [SerializeField]
    private Sprite m_layerAchievement;
    [SerializeField]
    private ColorPlane m_fade;

    [SerializeField]
    private CompositionSequence m_animationPageTurn;
    [SerializeField] private List<CompositionSequence> m_animCaterpillar;

    #endregion





    private Journal m_journal;
    private GameObject m_prefab;
    /// <summary>
    /// Null means not yet read. The first get loads the value from GameState, and each set writes
    /// it back, so the position is kept when the diary is reopened.
    /// </summary>
    private int? m_currentPage;
    private int currentPage
    {
        get
        {
            if(m_currentPage == null) m_currentPage = (int)(float)GameState.Get(kDiaryCurrentPage, 0f);
            return m_currentPage.Value;
        }
        set
        {
            m_currentPage = value;
            GameState.Set(kDiaryCurrentPage, (float)m_currentPage);
        } 
    }

    private int? m_pagesCount;
    private int pagesCount
    {
        get
        {
            if (m_pagesCount == null) m_pagesCount = m_journal.pagesCount;
            return m_pagesCount.Value;
        }
    }

    private int? m_currentPaper;
    private int currentPaper
    {
        get
        {
            if (m_currentPaper == null) m_currentPaper = (int)(float)GameState.Get(kDiaryCurrentPaper, 0f);
            return m_currentPaper.Value;
        }
        set
        {
            m_currentPaper = value;
            GameState.Set(kDiaryCurrentPaper, (float)m_currentPaper);
        }
    }

    private int? m_papersCount;
    private int papersCount
    {
        get
        {
            // Two papers before the standard game is complete and four after, computed once per
            // screen instance.
            if (m_papersCount == null) m_papersCount = GameState.Has("STANDART_GAME_HAS_COMPLETE") ? 4 : 2;
            return m_papersCount.Value;
        }
    }

    /// <summary>
    /// Defaults to diary, the first enum member, which matches the diary tab button being made
    /// unclickable in Awake.
    /// </summary>
    private Tab m_currentTab;

#region Tutorial

    TutorialStep step8;

#endregion

    public override void Awake()
    {
        base.Awake();

        foreach (var anim in m_animCaterpillar)
        {
            anim.StopAndHide();
        }
        PlayAnimCaterpillar();


        // The active tab's button ignores the mouse so it cannot be selected again; the diary tab
        // starts active.
        m_buttonTabDiary.ignoreMouse = true;
        m_layerAchievement.Hide();
        m_animationPageTurn.Stop();
    }


    public override void Start()
    {
        base.Start();
        AddTutorial();

        z = -8000;

        if (GenericPanel<InventoryPanel>.instance != null) GenericPanel<InventoryPanel>.instance.Freeze();

        m_buttonLeft.onMouseClick = OnLeftButtonClick;
        m_buttonRight.onMouseClick = OnRightButtonClick;
        m_buttonClose.onMouseClick = OnCloseButtonClick;
        m_buttonTabAchievement.onMouseClick = OnTabAchievementClick;
        m_buttonTabDiary.onMouseClick = OnTabDiaryClick;


        m_journal = Profiles.current.journal;
        m_journal.currentTab = Journal.TabType.Story;

        // A page added since the last visit is opened once. The marker is then cleared to -1 and
        // the saved page is updated.
        if (m_journal.lastAddedPage >=0)
        {
            m_journal.GoToPage(m_journal.lastAddedPage);
            m_journal.lastAddedPage = -1;
            currentPage = m_journal.currentPage;
        }

        ShowCurrentPage();
        CheckNewPaper();
    }

    public override void OnLeave()
    {
        base.OnLeave();
        // Undoes the inventory freeze applied in Start.
        if (IngamePanel.instance != null) GenericPanel<InventoryPanel>.instance.UnFreeze();
    }

    void OnLeftButtonClick(MouseResponder m)
    {
        if (m_currentTab == Tab.diary)
            RewindLeft();
        else
            ShowPrevPaper();

    }

    void OnRightButtonClick(MouseResponder m)
    {
        if (m_currentTab == Tab.diary)
            RewindRight();
        else
            ShowNextPaper();
    }

    void OnCloseButtonClick(MouseResponder m)
    {
        if (m_prefab != null)
        {
            Destroy(m_prefab);
        }
        screenStack.Pop(this);

        // After the page prefab is destroyed and the screen popped, assets nothing refers to any
        // more are released.
        Resources.UnloadUnusedAssets();
    }

    void OnTabAchievementClick(MouseResponder m)
    {
        SwitchTabButton(m_buttonTabDiary, m_buttonTabAchievement);
        m_currentTab = Tab.achievement;
        m_layerAchievement.Show();
        // Opening the achievement tab clears the pending-paper marker and stops the tab's pulse.
        ResetNewPaper();
        ShowCurrentPaper();
    }

    void OnTabDiaryClick(MouseResponder m)
    {
        SwitchTabButton(m_buttonTabAchievement, m_buttonTabDiary);
        m_currentTab = Tab.diary;
        m_layerAchievement.Hide();
        ShowCurrentPage();
    }

    void RewindLeft()
    {
        currentPage--;
        ShowCurrentPage();
    }

    void RewindRight()
    {
        currentPage++;
        ShowCurrentPage();
    }

    void ShowCurrentPage()
    {
        if (m_prefab != null)
        {
            Destroy(m_prefab);
            m_prefab = null;
        }
        // An empty journal shows nothing, resets the page to 0 and hides both arrows.
        if (pagesCount == 0)
        {
            currentPage = 0;
            m_buttonLeft.Hide();
            m_buttonRight.Hide();
            return;
        }

        // The journal entry names a prefab under Resources/diary. currentPage must stay within
        // 0..pagesCount-1, which the arrows keep by hiding at the ends.
        var prefab = Resources.Load( string.Format("diary/{0}", m_journal.pages[currentPage]) );
        if (prefab != null)
        {
            m_prefab = Instantiate( prefab ) as GameObject;
            m_prefab.transform.parent = m_background.transform;
            m_prefab.transform.localPosition = new Vector3(0,0,-10);
            m_prefab.transform.localEulerAngles = Vector3.zero;
            m_prefab.transform.localScale = Vector3.one;

            foreach (var c in m_prefab.GetComponentsInChildren<TextMesh>())
            {
                c.renderer.sharedMaterial = c.font.material;
                // Each text gets its font's material and the fixed colour (27, 1, 48). Localized
                // texts are then rebuilt and realigned for the current language.
                c.renderer.material.color = new Color32(27, 1, 48, 255);
            }

            foreach (var t in m_prefab.GetComponentsInChildren<LocalizedText>())
            {
                t.Build();
                t.Autoalign();
            }

            foreach (var sp in m_prefab.GetComponentsInChildren<Sprite>())
            {
                sp.z = -1;
            }
        }
        else
        {
            Debug.Log(string.Format("Cannot load prefab {0}", m_journal.pages[currentPage]));
        }
        ValidateButtons();
    }

    void ValidateButtons()
    {
        if (currentPage == 0)
            m_buttonLeft.Hide();
        else
            m_buttonLeft.Show();

        // With a single page, that page is both first and last, so both arrows hide.
        if (currentPage == pagesCount-1)
            m_buttonRight.Hide();
        else
            m_buttonRight.Show();
    }






    void ShowPrevPaper()
    {
        currentPaper--;
        ShowCurrentPaper();
    }

    void ShowNextPaper()
    {
        currentPaper++;
        ShowCurrentPaper();
    }

    void ShowCurrentPaper()
    {
        if (m_prefab != null)
        {
            Destroy(m_prefab);
            m_prefab = null;
        }

        // Papers are loaded by number, for example paper 3 from achievement/paper_frog_3. A
        // missing prefab is only logged, and the arrows are still updated.
        var path = string.Format("achievement/paper_frog_{0}", currentPaper);
        var prefab = Resources.Load( path );
        if (prefab != null)
        {
            m_prefab = Instantiate( prefab ) as GameObject;
            m_prefab.transform.parent = m_background.transform;
            m_prefab.transform.localPosition = new Vector3(0,0,-10);
            m_prefab.transform.localEulerAngles = Vector3.zero;
            m_prefab.transform.localScale = Vector3.one;

            foreach (var c in m_prefab.GetComponentsInChildren<TextMesh>())
            {
                c.renderer.sharedMaterial = c.font.material;
                c.renderer.material.color = new Color32(27, 1, 48, 255);
            }

            foreach (var t in m_prefab.GetComponentsInChildren<LocalizedText>())
            {
                t.Build();
                t.Autoalign();
            }

        }
        else
        {
            Debug.Log(string.Format("Cannot load prefab {0}", path));
        }
        ValidatePaperButtons();
    }

    void ValidatePaperButtons()
    {
        if (currentPaper == 0)
            m_buttonLeft.Hide();
        else
            m_buttonLeft.Show();

        if (currentPaper == papersCount-1)
            m_buttonRight.Hide();
        else
            m_buttonRight.Show();
    }




    /// <summary>
    /// The tab being shown gets z -106 on its parent sprite and stops taking clicks. The other tab
    /// gets z -103 and becomes clickable again.
    /// </summary>
    void SwitchTabButton(Button btnHide, Button btnShow)
    {
        btnHide.transform.parent.gameObject.GetComponent<Sprite>().z = -103;
        btnHide.ignoreMouse = false;
        btnShow.transform.parent.gameObject.GetComponent<Sprite>().z = -106;
        btnShow.ignoreMouse = true;
    }

    private const string kNewPaper = "take_achievement";
    /// <summary>
    /// Paper numbers 2 and 3, which CheckNewPaper swaps when it maps the pending value to the paper
    /// to open.
    /// </summary>
    private const int kConcluzia = 2, kAchievement = 3;
    private const string kDiaryCurrentPage = "diary_current_page", kDiaryCurrentPaper = "diary_current_paper";

    /// <summary>
    /// When a paper is pending, the stored number is mapped to the paper to show, with 2 and 3
    /// exchanged: a stored 2 opens paper 3, a stored 3 opens paper 2, and other numbers are kept.
    /// The achievement tab's parent element then pulses its illumination between 0.5 and 0 in
    /// half-second steps until ResetNewPaper runs.
    /// </summary>
    void CheckNewPaper()
    {
        if (GameState.Has(kNewPaper))
        {
            currentPaper = (int)(float)GameState.Get(kNewPaper);

            switch(currentPaper)
            {
                case kConcluzia:
                    currentPaper = kAchievement;
                    break;
                case kAchievement:
                    currentPaper = kConcluzia;
                    break;
            }
            var clyc = Actions.Cyclic.Create(Sequence.Create(
                IlluminateTo.Create(.5f, .5f),
                IlluminateTo.Create(.5f, 0)
                ));
            var btn = m_buttonTabAchievement.parentElement;
            btn.RunAction(clyc);
        }
    }

    void ResetNewPaper()
    {
        m_buttonTabAchievement.parentElement.actionManager.RemoveAllActions();
        // Stops the pulse and sets the material's _Shininess back to 0. It then removes the
        // pending marker, so the pulse does not restart on the next visit.
        m_buttonTabAchievement.parentElement.renderer.material.SetFloat("_Shininess", 0.0f);
        GameState.Remove(kNewPaper);
    }

    /// <summary>
    /// Plays one randomly chosen caterpillar animation at a time. When it finishes, it is hidden
    /// and another randomly chosen one is started.
    /// </summary>
    void PlayAnimCaterpillar()
    {
        var rand = Randomizer.Int(0, m_animCaterpillar.Count - 1);
        m_animCaterpillar[rand].ShowAndPlay();
        m_animCaterpillar[rand].onFinish = (_ =>
        {
            m_animCaterpillar[rand].Hide();
            PlayAnimCaterpillar();
        });
    }

    void AddTutorial()
    {
        // The diary hint runs only while the tutorial is unfinished and at step 8, and not while
        // hint information is being collected.
        if (GlobalHint.NeedCollectGameInfo || Tutorial.isComplete || Tutorial.currentStep != 8) return;

        var tutorial = Tutorial.instance;

        step8 = new TutorialStep()
        {
            number = 8,
            actionText = "tutorial_default_click",
            text = "01_about_diary",
            position = new Vector2(960, 540),
            screen = this,

            availableObjects = new HashSet<TutorialStep.TutorialActionObject>()
            {
                new TutorialStep.TutorialActionObject()
                {
                    alredyUsed = false,
                    displayAction = TutorialStep.DisplayAction.Hide,
                    stepAction = TutorialStep.StepAction.AcivateAllResponders,
                    element = m_fade
                }
            }
        };

        // Clicking the fade plane completes the step: the plane goes back to z 0 at 0.75 opacity
        // and the action is reported to step 8.
        m_fade.onMouseClick += a =>
        {
            this.m_fade.z = 0;
            this.m_fade.opacity = 0.75f;
            step8.OnElementAction(this.m_fade);
        };

        // When the step starts, the fade plane is moved to z -500 at half opacity.
        step8.onStart += b =>
        {
            this.m_fade.z = -500;
            this.m_fade.opacity = 0.5f;
        };

        tutorial.RegisterTutorialStep(step8);
        tutorial.Start(this, false);
    }
}
