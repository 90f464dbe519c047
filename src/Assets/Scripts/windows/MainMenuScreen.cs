/*
 * The main menu screen. It wires the menu buttons, runs the decorative bubble, witch and random
 * animations, and routes each choice to the game, options, achievements, credits, extras or
 * profiles screen. Awake hooks the button events and starts the idle ambience. Start builds the
 * animations, logo and panels, then checks profiles: it reports corrupted profiles one by one, or
 * prompts for a new profile when none is current. It also queues the completion messages. Clicks
 * on the bubble buttons first play that button's burst animation and act only in its finish
 * callback. Hovering a bubble button builds a temporary caption that leaving destroys.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Actions;

public class MainMenuScreen : Screen
{
    #region Inspector variables

    [SerializeField] private Button m_playButton;
    [SerializeField] private Button m_optionsButton;
    [SerializeField] private Button m_exitButton;
    [SerializeField] private Button m_achievementButton;
    [SerializeField] private TextButton m_btnProfile;
    [SerializeField] private TextButton m_creditsButton;
    [SerializeField] private Button m_extrasButton;
    [SerializeField] private TextMesh m_playerName;
    [SerializeField] List<CompositionSequence> m_animationBubbleBurst = null;
    [SerializeField] List<CompositionSequence> m_animationBubbleIdle = null;
    [SerializeField] List<CompositionSequence> m_animRandom;
    [SerializeField] CompositionSequence m_animationWitch = null;
    [SerializeField] CompositionSequence m_animationWitchMain = null;
    #endregion

    #region Member variables

    /// <summary>
    /// Maps a button's GameObject name to its index in the bubble idle and burst lists. It is
    /// filled in StartAnimationLogic and used to hide, show and burst the matching bubble.
    /// </summary>
    private Dictionary<string, int> m_btnAnimation;
    /// <summary>
    /// Key of the last witch sound played, so that starting the game can stop it. It stays empty
    /// until PlayWitchAnimation runs.
    /// </summary>
    private string m_witchSound = string.Empty;
    /// <summary>
    /// Caption object for the hovered button, created on enter and destroyed on leave.
    /// </summary>
    private GameObject m_targetButtonName;
    #endregion

    /// <summary>
    /// Переопредление функции Awake - вызывается для инициализации каждый раз
    /// при загрузке сцены, в которой содержится этот скрипт.
    /// Обязательно вызываем base.Awake() для базовой инициализации
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        m_playButton.onMouseClick         += OnPlayButton;
        m_playButton.onMouseEnter         += OnButtonEnter;
        m_playButton.onMouseLeave         += OnButtonLeave;
        m_exitButton.onMouseClick         += OnExitButton;
        m_exitButton.onMouseEnter         += OnButtonEnter;
        m_exitButton.onMouseLeave         += OnButtonLeave;
        m_achievementButton.onMouseClick  += OnAchievementButton;
        m_achievementButton.onMouseEnter  += OnButtonEnter;
        m_achievementButton.onMouseLeave  += OnButtonLeave;
        m_optionsButton.onMouseClick      += OnOptionsButton;
        m_optionsButton.onMouseEnter      += OnButtonEnter;
        m_optionsButton.onMouseLeave      += OnButtonLeave;
        m_btnProfile.onMouseClick         += OnProfileButton;
        m_creditsButton.onMouseClick      += OnCreditsButton;
        // Uses assignment rather than +=, so this replaces any handler already on the extras
        // button.
        m_extrasButton.onMouseClick        = OnExtrasButtonClick;
        AudioSystem.StopMusic();
        AudioSystem.PlayInternoise("common/main_menu_idle");
    }
    
    /// <summary>
    /// Переопределяем функцию Start. 
    /// Выполняется после всех функций Awake. Обязательно вызываем base.Start()! 
    /// </summary>
    public override void Start()
    {
        base.Start();
        StartAnimationLogic();

        // The logo is parented to this screen and placed at a fixed position at half scale.
        var logo = AnimatedLogo.Create();
        logo.AttachTo(gameObject);
        logo.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
        logo.transform.position = new Vector3(1100, 888, -500);
        
        if (!App.COLLECTORS_EDITION)
        {
            m_extrasButton.Hide();
        }

        GenericPanel<InventoryPanel>.Hide();
        GenericPanel<MinigamePanel>.Hide();

        // When HideDynamically returns false, the in-game panel is faded out through MovieFadeOut
        // instead.
        if (!IngamePanel.HideDynamically())
        {
            IngamePanel.MovieFadeOut();
        }

        // Corrupted-profile reports come first. In that case the new-profile prompt is shown only
        // after the last report is dismissed, from inside ReportCorruptedProfiles.
        if (Profiles.corruptProfiles.Count > 0)
        {
            ReportCorruptedProfiles();
        }
        else
        {
            ShowNewProfileDialog();
        }

        ShowGameFinishMessage();

        // If the last profile is deleted while this screen is alive, the name label reverts to the
        // placeholder text.
        NotificationCenter.AddObserver("LastProfileDelete", delegate(Notification notify)
        {
            m_playerName.text = Localization.GetString("profile_name");
        });

        Resources.UnloadUnusedAssets();
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
    }

    public virtual void OnDestroy()
    {
        // Observers are removed by notification name. This matches the anonymous delegate added in
        // Start, which has no stored reference to remove it by.
        NotificationCenter.RemoveAllObserversByNotifiName ("LastProfileDelete");
        NotificationCenter.RemoveAllObserversByNotifiName("ProfileChoosed");
    }

    public override void OnResignTop()
    {
        base.OnResignTop();
    }

    public override void OnBecameTop()
    {
        // Each return to the top restores the bubbles and buttons hidden by an earlier click, and
        // refreshes the name from the current profile.
        SetStartAnimation();
        m_playerName.text = Profiles.current != null ? Profiles.current.name.ToUpper() : string.Empty;
        AlignPlayerName();
        ResetUnlockedMusic();
        base.OnBecameTop();
    }

    public override void FadeIn(float to)
    {
        base.FadeIn(to);
        if (m_playerName != null)
            m_playerName.FadeInOldWay(to);
    }

    public override void FadeOut()
    {
        base.FadeOut();
        if (m_playerName != null)
            m_playerName.FadeOutOldWay();
    }

    #region Callback
    private void OnPlayButton(MouseResponder button)
    {
        PlayButtonAnimation(button, delegate()
        {
            // Four cases. With no mode chosen yet, it asks for one first. If the standard game is
            // unfinished, play continues. In a collector's build with that content unfinished, it
            // starts 100_intro. Otherwise it offers a full restart.
            if (Profiles.current.options.gameType == (int)ProfileOptions.GameType.Undefined)
            {
                RequestDialog<int>.DoShow("mode_select", delegate(RequestDialog<int> d)
                {
                    // The dialog's result is copied into the profile before play starts.
                    Profiles.current.options.gameType = d.result;
                    PlayGame();
                });
            }
            else if (!GameState.Has("STANDART_GAME_HAS_COMPLETE"))
            {
                PlayGame();
            }
            else if (App.COLLECTORS_EDITION && !GameState.Has("COLLECTORS_GAME_HAS_COMPLETE"))
            {
                // Only on the first entry into the collector's content, lastLevel is cleared and
                // the profile saved. The GameState flag stops this from repeating.
                if (!GameState.Has("COLLECTORS_GAME_FIRST_IN"))
                {
                    GameState.Set("COLLECTORS_GAME_FIRST_IN", true);
                    Profiles.current.lastLevel = string.Empty;
                    Profiles.current.Save();
                }

                if (m_witchSound != string.Empty) 
                {
                    AudioSystem.StopSound(m_witchSound);
                }

                App.StartPlaying("100_intro");
            }
            else
            {
                string form = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";
                RequestDialog<bool>.DoShow(form, delegate(RequestDialog<bool> dialog)
                {
                    if (dialog.result)
                    {
                        // A confirmed restart wipes game state, resets the mode to Undefined,
                        // clears lastLevel and saves. It then asks for a mode again before
                        // playing.
                        GameState.Reset();
                        Profiles.current.options.gameType = (int)ProfileOptions.GameType.Undefined;
                        Profiles.current.lastLevel = string.Empty;

                        Profiles.current.Save();

                        RequestDialog<int>.DoShow("mode_select", delegate(RequestDialog<int> d)
                        {
                            Profiles.current.options.gameType = d.result;
                            PlayGame();
                        });
                    }
                }, Localization.GetString("want_play_again", "common"));
            }
        });
    }

    private void OnExitButton(MouseResponder button)
    {
        PlayButtonAnimation(button, delegate()
        {
            string form = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";
            RequestDialog<bool>.DoShow(form, delegate(RequestDialog<bool> dialog)
            {
                if (dialog.result)
                {
                    // Blocks further clicks on the exit button while the application quits.
                    m_exitButton.ignoreMouse = true;
                    Application.Quit();
                }
            }, Localization.GetString("want_to_exit"));
        });
    }

    private void OnAchievementButton(MouseResponder button)
    {
        PlayButtonAnimation(button, delegate()
        {
            App.LoadLevel("achievement_screen");
        });
    }

    private void OnOptionsButton(MouseResponder button)
    {
        PlayButtonAnimation(button, delegate()
        {
            App.LoadScreen("options");
        });
    }

    private void OnCreditsButton(MouseResponder m)
    {
        App.LoadLevel("credits");
    }

    private void OnExtrasButtonClick(MouseResponder m)
    {
        if (App.COLLECTORS_EDITION)
        {
            ExtrasPanel.DoLoad();
        }
        else
        {
            // Non-collector builds show a purchase message for 7 seconds instead.
            MessageDialog.DoShow("message_dialog", Localization.GetString("extra_buy_the_game", "common"), null, 7.0f);
        }
    }

    private void OnProfileButton(MouseResponder m)
    {
        App.LoadScreen("profiles");
    }
    #endregion

    /// <summary>
    /// Empty, yet it is still called after each change to the name label.
    /// </summary>
    private void AlignPlayerName()
    {
    }
    
    private void ShowGameFinishMessage()
    {
        // Without a current profile there is no game state to check.
        if (Profiles.current == null) return;

        // Each message appears once. Its SHOW_ flag is set only when the delayed dialog opens, and
        // both checks run before the 1 s timers. In a collector's build, both messages can
        // therefore be queued together.
        if (App.COLLECTORS_EDITION)
        {
            if (GameState.Has("STANDART_GAME_HAS_COMPLETE") && !GameState.Has("SHOW_SE_FINISHED_MESSAGE")) 
            {
                AddTimer(1.0f, delegate(Timer a) 
                {
                    MessageDialog.DoShow("message_dialog", Localization.GetString("standart_game_finished", "common"), null, 10.0f);
                    GameState.Set("SHOW_SE_FINISHED_MESSAGE", true);
                });
            }

            if (GameState.Has("COLLECTORS_GAME_HAS_COMPLETE") && !GameState.Has("SHOW_CE_FINISHED_MESSAGE")) 
            {
                AddTimer(1.0f, delegate(Timer a) 
                {
                    MessageDialog.DoShow("message_dialog", Localization.GetString("ce_is_complete", "common"), null, 10.0f);
                    GameState.Set("SHOW_CE_FINISHED_MESSAGE", true);
                });
            }
        }
        else if (GameState.Has("STANDART_GAME_HAS_COMPLETE") && !GameState.Has("SHOW_SE_FINISHED_MESSAGE"))
        {
            AddTimer(1.0f, delegate(Timer a) 
            {
                MessageDialog.DoShow("message_dialog", Localization.GetString("se_is_complete", "common"), null, 10.0f);
                GameState.Set("SHOW_SE_FINISHED_MESSAGE", true);
            });
        }
    }

    /// <summary>
    /// Stops any witch line still playing before starting from 00_intro.
    /// </summary>
    private void PlayGame()
    {
        if (m_witchSound != string.Empty) 
        {
            AudioSystem.StopSound(m_witchSound);
        }

        App.StartPlaying("00_intro");
    }

    private void ReportCorruptedProfiles()
    {
        // Shows one dialog per corrupted name, chained through each dialog's close callback. Every
        // callback is the same delegate, which reads idx and then advances it. The last dialog
        // instead gets a callback that unblocks input, shows the new-profile prompt and clears the
        // list. Example: with two names, dialog 0 closes into showNextCorruptProfile, then dialog
        // 1 closes into the finishing callback.
        int cnt = Profiles.corruptProfiles.Count;
        int idx = 0;

        // Declared as null first so that the delegate can refer to itself.
        System.Action<MessageDialog> showNextCorruptProfile = null;
        showNextCorruptProfile = delegate(MessageDialog a)
        {
            string profileName = Profiles.corruptProfiles[idx];

            MessageDialog.DoShow("message_dialog", "\"" + profileName + "\" " + Localization.GetString("PROFILE_CORRUPT","common"), (idx == cnt - 1) ? delegate(MessageDialog m)
                {
                    m_inputBlocker.Hide();
                    ShowNewProfileDialog();

                    Profiles.corruptProfiles.Clear();
                } : showNextCorruptProfile);

            // idx is advanced after DoShow, so the ternary above compares the current index. The
            // next call, made when this dialog closes, reads the following name.
            idx++;
        };

        // Input stays blocked from here until the last report is dismissed. The first dialog
        // appears after 0.5 s.
        m_inputBlocker.Show();
        AddTimer(0.5f, delegate (Timer timer) 
        {
            showNextCorruptProfile(null);
        });
    }

    private void ShowNewProfileDialog()
    {
        // With no current profile, it shows the placeholder, blocks input and prompts for a name
        // after 0.5 s. A non-empty result is added through AddProfile with true, and the profile
        // list is saved. An empty result only unblocks input.
        if (Profiles.current == null)
        {
            m_playerName.text = Localization.GetString("profile_name");

            m_inputBlocker.Show();
            AddTimer(0.5f, delegate (Timer timer) 
            {
                RequestDialog<string>.DoShow("newProfile", delegate(RequestDialog<string> dialog)
                {
                    m_inputBlocker.Hide();
                    if (dialog.result != string.Empty)
                    {

                        Profiles.AddProfile(dialog.result, true);
                        Profiles.Save();
                    }
                }, null, true);
            });
       }
       else
       {
            m_playerName.text = Profiles.current.name.ToUpper();
            AlignPlayerName();
            ResetUnlockedMusic();

            // Profiles.ApplyCurrent runs only on this branch, after the label and music have been
            // refreshed.
            Profiles.ApplyCurrent();
        }
    }

    private void StartAnimationLogic()
    {
        // The values are indices into m_animationBubbleIdle and m_animationBubbleBurst. No button
        // here maps to index 2, so a click never bursts that bubble.
        m_btnAnimation = new Dictionary<string, int> {
            {m_playButton.name, 0 },
            {m_optionsButton.name, 1 },
            {m_achievementButton.name, 3 },
            {m_exitButton.name, 4 },
        };

        //Спрятать колбы
        foreach (CompositionSequence bIdle in m_animationBubbleIdle)
        {
            bIdle.StopAndHide();
        }

        //Спрятать кнопки
        foreach (KeyValuePair<string, int> item in m_btnAnimation)
        {
            // Buttons are looked up by name through GetObject, and a name with no match is
            // skipped.
            Button btn = GetObject<Button>(item.Key);
            if (btn != null)
            {
                btn.Hide();
            }
        }

        // The bubbles and buttons were just hidden, so SetStartAnimation brings them all back in.
        SetStartAnimation();

        //Спрытаем ведьм
        m_animationWitch.StopAndHide();
        m_animationWitchMain.StopAndHide();

        PlayWitchAnimation();
        PlayRandomAnimations();
    }

    private void SetStartAnimation()
    {
        //Спрятать все взрывы
        foreach (CompositionSequence bBurst in m_animationBubbleBurst)
        {
            bBurst.StopAndHide();
        }

        // Hidden bubbles scale up from zero over this 1 s interval. Buttons reappear when the same
        // interval ends, so each button shows once the bubbles have grown.
        float interval = 1.0f;

        //Добавить колбы
        foreach (CompositionSequence bIdle in m_animationBubbleIdle)
        {
            // Only bubbles that are not visible, such as those hidden by a burst, are regrown,
            // each with a pop sound.
            if (!bIdle.visible)
            {
                bIdle.transform.localScale = Vector3.zero;
                bIdle.RunAction(ScaleTo.Create(interval, 1f));
                bIdle.ShowAndPlay();
                PlaySound("common/mm_bubble_show", false);
            }
        }

        //Добавить кнопки
        foreach (KeyValuePair<string, int> item in m_btnAnimation)
        {
            Button btn = GetObject<Button>(item.Key);
            if (btn != null && !btn.visible)
            {
                // btn is declared inside the loop body, so each timer captures its own button.
                AddTimer(interval, delegate (Timer t)
                {
                    btn.Show();
                    btn.opacity = 1.0f;
                });
            }
        }
    }

    /// <summary>
    /// Hides the clicked button. If its name maps to an index valid in both bubble lists (which
    /// must be equal in length and non-empty), it hides that idle bubble and plays its burst.
    /// onFinish runs only from the burst's finish callback. A button missing from m_btnAnimation,
    /// or failing these checks, never reaches onFinish.
    /// </summary>
    private void PlayButtonAnimation(MouseResponder m, System.Action onFinish)
    {
        (m as Button).FadeOutAndHide();
        //Проиграть анимацию лопания пузыря
        if (m_btnAnimation.ContainsKey(m.name))
        {
            int index = m_btnAnimation[m.name];
            if (m_animationBubbleBurst.Count > 0 && m_animationBubbleIdle.Count == m_animationBubbleBurst.Count
                && index > -1 && index < m_animationBubbleBurst.Count)
            {
                PlaySound("common/mm_bubble_button", false);
                m_animationBubbleIdle[index].StopAndHide();
                m_animationBubbleBurst[index].ShowAndPlay();
                // Uses assignment rather than +=, so a later click on the same bubble replaces the
                // previous callback instead of stacking a new one.
                m_animationBubbleBurst[index].onFinish = delegate (CompositionSequence a)
                {
                    m_animationBubbleBurst[index].Hide();
                    if (onFinish != null) 
                    {
                        onFinish();
                    }
                };
            }
        }
    }

    /// <summary>
    /// The main witch loops: after each run it hides and waits Randomizer.Int(15, 20) seconds
    /// before calling this method again.
    /// </summary>
    private void PlayWitchAnimation()
    {
        m_animationWitchMain.ShowAndPlay();
        m_animationWitchMain.onFinish = delegate (CompositionSequence a)
        {
            m_animationWitchMain.Hide();
            AddTimer(Randomizer.Int(15, 20), delegate (Timer t)
            {
                PlayWitchAnimation();
            });
        };

        // A coin toss decides whether to also play the second witch with sound 3 or 4 from
        // Randomizer.Int(3, 4), or to play only sound 1 or 2. The key is kept in m_witchSound so
        // PlayGame and the play button can stop it.
        if (Randomizer.Bool())
        {
            m_animationWitch.ShowAndPlay();
            m_animationWitch.onFinish = delegate (CompositionSequence a) { m_animationWitch.Hide(); };

            m_witchSound = "common/mm_witch_" + Randomizer.Int(3, 4);
        }
        else
        {
            m_witchSound = "common/mm_witch_" + Randomizer.Int(1, 2);
        }

        if (m_witchSound != string.Empty) 
        {
            AudioSystem.PlaySound(m_witchSound);
        }
    }

    private void PlayRandomAnimations()
    {
        foreach (CompositionSequence r in m_animRandom)
        {
            // Each random sequence reschedules itself on finish. Every run calls PlayAt with a
            // fresh Randomizer.Float(5, 20) value.
            r.onFinish += RandomAnimation;
            RandomAnimation(r);
        }
    }

    private void RandomAnimation(CompositionSequence seq)
    {
        seq.PlayAt(Randomizer.Float(5.0f, 20.0f));
    }
    #region mouse events
    private void OnButtonLeave(MouseResponder m)
    {
        // Destroys the caption built on enter, which assumes enter has already run for this
        // button.
        Destroy(m_targetButtonName.gameObject);
    }
    private void OnButtonEnter(MouseResponder m)
    {
        SetButtonName(m as Sprite);
    }

    private void SetButtonName(Sprite sp)
    {
        // The caption sits half the sprite's height plus 50 units above the button's origin and is
        // pushed forward in z.
        float offset = sp.height / 2 + 50;
		m_targetButtonName = new GameObject("name");
		m_targetButtonName.transform.parent = sp.transform;
		m_targetButtonName.transform.localPosition = new Vector3(0, offset, -100);

		GameObject textMeshHolder = new GameObject("text");
		textMeshHolder.transform.parent = m_targetButtonName.transform;
		textMeshHolder.transform.localPosition = new Vector3(0, 0, -10);
        // текст кликабельной кнопки
        TextMesh buttonName = textMeshHolder.AddComponent<TextMesh>();
        buttonName.text = Localization.GetString(sp.name, "common");
        buttonName.font = Resources.Load("gui/font/psicopatologia") as Font;
        buttonName.anchor = TextAnchor.MiddleCenter;
        buttonName.alignment = TextAlignment.Center;
        buttonName.characterSize = 11;
        buttonName.lineSpacing = 1;
        MeshRenderer m = textMeshHolder.AddComponent<MeshRenderer>();
        m.castShadows = true;
        m.receiveShadows = true;
        m.material = buttonName.font.material;
        m.material.color = new Color32(0, 0, 0, 255);

        // The background pieces stack at z -1 to -3 behind the text at -10. They all ignore the
        // mouse, so they take no mouse events from the button underneath.
        Sprite shadow = Sprite.Create("shadow", Shader.Find("evnodor/Sprites/Normal"), 
            WebPTexturesCache.GetTextureEx("gui/tip_panel/shadow"), 
            new Vector2(374, 180));
        shadow.ignoreMouse = true;
        shadow.transform.parent = m_targetButtonName.transform;
        shadow.transform.localPosition = new Vector3(0, 0, -1);
        shadow.HotSpotToCenter();

        Sprite text_panel = Sprite.Create("text_bg", Shader.Find("evnodor/Sprites/Normal"),
            WebPTexturesCache.GetTextureEx("gui/tip_panel/text_bg"),
            new Vector2(254, 80));
        text_panel.ignoreMouse = true;
        text_panel.transform.parent = m_targetButtonName.transform;
        text_panel.transform.localPosition = new Vector3(0, 0, -2);
        text_panel.HotSpotToCenter();

        Sprite decoration_left = Sprite.Create("branch_left", Shader.Find("evnodor/Sprites/Normal"),
            WebPTexturesCache.GetTextureEx("gui/tip_panel/branch_left"),
            new Vector2(110, 174));
        decoration_left.ignoreMouse = true;
        decoration_left.transform.parent = m_targetButtonName.transform;
        decoration_left.transform.localPosition = new Vector3(0, 0, -3);
        decoration_left.HotSpotToCenter();

        Sprite decoration_right = Sprite.Create("branch_right", Shader.Find("evnodor/Sprites/Normal"),
            WebPTexturesCache.GetTextureEx("gui/tip_panel/branch_right"),
            new Vector2(95, 175));
        decoration_right.ignoreMouse = true;
        decoration_right.transform.parent = m_targetButtonName.transform;
        decoration_right.transform.localPosition = new Vector3(0, 0, -3);
        decoration_left.HotSpotToCenter();

        // The shadow and panel are stretched horizontally to the text width plus 100. For example,
        // text 154 wide on a panel 254 wide gives a scale of 1.0.
        float scale = (buttonName.renderer.bounds.size.x+100)/text_panel.width;

        shadow.transform.localScale = new Vector3(scale, 1, 1);
        text_panel.transform.localScale = new Vector3(scale, 1, 1);

        // The branches are then moved to the stretched panel's left and right edges, offset by 3
        // and 6 units.
        Vector3 pos = decoration_left.transform.position;
        pos.x = text_panel.renderer.bounds.min.x + 3;
        decoration_left.transform.position = pos;

        pos = decoration_right.transform.position;
        pos.x = text_panel.renderer.bounds.max.x + 6;
        decoration_right.transform.position = pos;

    }
    #endregion
}
