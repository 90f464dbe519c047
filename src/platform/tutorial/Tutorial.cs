/*
 * Runs a step-by-step in-game tutorial and keeps its progress in GameState. Tutorial is a lazily
 * created singleton that collects TutorialStep objects by number, remembers the current screen,
 * and uses a TutorialDisplay to draw a text window, a skip button and animated arrows over that
 * screen. Steps report user clicks through OnElementAction. When all of a step's action objects
 * are used, the step raises onFinish, and Tutorial advances currentStep and activates the next
 * step if it belongs to the current screen. While a step is shown, App's target responders are
 * limited to the step's elements plus the skip and menu buttons. StartOnScene, reached through
 * Start, creates the display that ShowStep, HideStep and the fade handlers rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class Tutorial
{
    /// <summary>
    /// GameState keys for the saved progress. The step number is stored as a float; see
    /// currentStep.
    /// </summary>
    private const string TUTORIAL_CURRENT_STEP_GAME_STATE = "tutorial_current_step";
    private const string TUTORIAL_IS_COMPLETE = "tutorial_is_complete";
    private const string TUTORIAL_CHOISE_WINDOW_SHOWED = "tutorial_choise_window_showed";

    /// <summary>
    /// Created on the first read of instance. HideArrow reads the field directly, so it does
    /// nothing before then.
    /// </summary>
    private static Tutorial s_instance;
    private TutorialDisplay m_display;
    /// <summary>
    /// Screen whose onBecameTop and onResignTop events drive FadeIn and FadeOut. Start detaches the
    /// handlers from the previous screen before replacing it.
    /// </summary>
    private Screen m_currentScreen;
    /// <summary>
    /// Responders that stay clickable in every step, on top of the step's own elements.
    /// StartOnScene appends the skip button and the menu button on each call.
    /// </summary>
    private List<MouseResponder> m_availablesResponders = new List<MouseResponder>();
    public List<MouseResponder> availablesResponders
    {
        get { return m_availablesResponders; }
        set { m_availablesResponders = value; }
    }

    /// <summary>
    /// Steps keyed by their number. RegisterTutorialStep overwrites an entry that has the same
    /// number.
    /// </summary>
    private SortedList<int, TutorialStep> m_steps = new SortedList<int, TutorialStep>();
    public static Tutorial instance
    {
        get { return (s_instance == null) ? s_instance = new Tutorial() : s_instance; }
    }

    public static bool choiseWindowShowed
    {
        get { return (bool)GameState.Get(TUTORIAL_CHOISE_WINDOW_SHOWED, false); }
        set { GameState.Set(TUTORIAL_CHOISE_WINDOW_SHOWED, value); }
    }

    public static int currentStep
    {
        // The value is stored as a boxed float, so it is unboxed to float before the cast to int;
        // unboxing straight to int would throw InvalidCastException. For example, step 3 is saved
        // as 3.0f and read back as 3, and a missing key reads as 0.
        get { return (int)(float)GameState.Get(TUTORIAL_CURRENT_STEP_GAME_STATE, 0.0f); }
        set { GameState.Set(TUTORIAL_CURRENT_STEP_GAME_STATE, (float)value); }
    }

    public static bool isComplete
    {
        get
        {
            // With no active profile the tutorial counts as not complete, whatever flag is stored.
            // The setter writes without this check.
            if (Profiles.current == null)
                return false;
            return (bool)GameState.Get(TUTORIAL_IS_COMPLETE, false);
        }
        set { GameState.Set(TUTORIAL_IS_COMPLETE, value); }
    }

    public void Start(Screen screen, bool showDialog = true)
    {
        // Any game type other than Regular or Expert marks the choice as made and the tutorial as
        // complete, so no dialog or step ever appears. It returns before the current screen is
        // touched.
        if (Profiles.current.options.gameType != (int)ProfileOptions.GameType.Regular && Profiles.current.options.gameType != (int)ProfileOptions.GameType.Expert)
        {
            choiseWindowShowed = true;
            isComplete = true;
            return;
        }
        if (m_currentScreen != null)
        {
            m_currentScreen.onBecameTop -= FadeIn;
            m_currentScreen.onResignTop -= FadeOut;
        }
        m_currentScreen = screen;
        // First run with the dialog allowed: ask yes or no while the ingame panel ignores the
        // mouse. The choice is recorded either way, so the question is asked once per saved state.
        // Yes starts on the screen captured here; no marks the tutorial complete.
        if (!choiseWindowShowed && showDialog)
        {
            SetIngamePanelIgnoreMouse(true);
            RequestDialog<bool>.DoShow("yesno_dialog", (dialog) =>
            {
                choiseWindowShowed = true;
                SetIngamePanelIgnoreMouse(false);
                if (dialog.result)
                {
                    StartOnScene(screen);
                }
                else
                {
                    isComplete = true;
                }
            }, Localization.GetString("want_tutorial", "tutorial"));
        }
        else
        {
            // Without the dialog, the tutorial only resumes if the choice was already made and the
            // tutorial is unfinished. If the choice has not been made and showDialog is false,
            // nothing starts.
            if (!isComplete && choiseWindowShowed)
            {
                StartOnScene(screen);
            }
        }
    }

    /// <summary>
    /// Replaces any existing display with a new one on this screen, wires the skip button,
    /// activates the saved step, then subscribes the fade handlers.
    /// </summary>
    private void StartOnScene(Screen screen)
    {
        if (m_display != null)
        {
            m_display.Destroy();
        }
        m_display = new TutorialDisplay(screen);
        m_display.skipButton.onMouseClick += responder => Skip();
        m_availablesResponders.Add(m_display.skipButton);
        m_availablesResponders.Add(IngamePanel.instance.btnMenu);
        // The saved step is only shown if it belongs to this screen. Otherwise the display stays
        // hidden until a matching screen calls Start again.
        ActivateStep(currentStep);
        m_currentScreen.onBecameTop += FadeIn;
        m_currentScreen.onResignTop += FadeOut;
    }

    /// <summary>
    /// Ends the tutorial for good. It tears down the display and fade handlers, hides the screen's
    /// input blocker, and on the diary screen restores its "_fade" plane to z 0 and opacity 0.75.
    /// </summary>
    private void Skip()
    {
        isComplete = true;
        m_display.Destroy();
        m_currentScreen.onBecameTop -= FadeIn;
        m_currentScreen.onResignTop -= FadeOut;
        var inputBlocker = m_currentScreen.GetObject<ActiveZone>("zone_input_blocker", true);
        inputBlocker.Hide();
        if (m_currentScreen.name == "diary_screen")
        {
            var fade = m_currentScreen.GetObject<ColorPlane>("_fade", true);
            if(fade != null)
            {
                fade.z = 0;
                fade.opacity = 0.75f;
            }
        }
        // A null target lifts the responder restriction; this is the same call used for
        // AcivateAllResponders.
        App.SetTargetResponder(null);
    }

    /// <summary>
    /// Subscribes the tutorial's handlers to the step's events and stores the step under its
    /// number. A step registered with an existing number replaces the stored one in the list, but
    /// the earlier step's events keep their subscriptions.
    /// </summary>
    public void RegisterTutorialStep(TutorialStep step)
    {
        step.onFinish += OnStepFinish;
        step.onTutorialObjectAction += OnStepElementAction;
        step.onStart += OnStepStart;
        if (m_steps.ContainsKey(step.number))
        {
            m_steps[step.number] = step;
        }
        else
        {
            m_steps.Add(step.number, step);
        }
    }

    /// <summary>
    /// Only the step that is current can advance the tutorial; a finish from any other step is
    /// ignored. For example, if step 2 finishes, it is hidden, currentStep is saved as 3, and step
    /// 3 is activated if it is registered for this screen. If it is not, nothing is shown, but
    /// currentStep stays 3.
    /// </summary>
    private void OnStepFinish(TutorialStep step)
    {
        if (m_steps.ContainsKey(currentStep) && m_steps[currentStep] == step)
        {
            step.visible = false;
            App.SetTargetResponder(null);
            currentStep++;
            HideStep(step);
            ActivateStep(currentStep);
        }
    }

    /// <summary>
    /// Applies an action object's displayAction to the display; None does nothing. ShowAllArrows
    /// goes through SetArrows, which only builds arrows when none exist.
    /// </summary>
    private void OnStepElementAction(TutorialStep step, TutorialStep.TutorialActionObject element)
    {
        switch (element.displayAction)
        {
            case TutorialStep.DisplayAction.Show:
                ShowStep(step);
                break;
            case TutorialStep.DisplayAction.Hide:
                m_display.HideWindow();
                break;
            case TutorialStep.DisplayAction.HideAllArrows:
                m_display.HideArrows();
                break;
            case TutorialStep.DisplayAction.ShowAllArrows:
                m_display.SetArrows(step.arrowsPos);
                break;
        }
    }

    /// <summary>
    /// Limits clicks to the starting step's elements plus the always-allowed responders.
    /// </summary>
    private void OnStepStart(TutorialStep step)
    {
        SetTargetRespondersFromStep(step);
    }

    /// <summary>
    /// Static so the yes/no dialog can block the panel buttons and the inventory panel. Panels that
    /// don't exist yet are skipped.
    /// </summary>
    public static void SetIngamePanelIgnoreMouse(bool flag)
    {
        if(IngamePanel.instance != null)
        {
            IngamePanel.instance.btnDiaryRecord.ignoreMouse = flag;
            IngamePanel.instance.btnHint.ignoreMouse = flag;
            IngamePanel.instance.zoneTransition.ignoreMouse = flag;
        }
        if(GenericPanel<InventoryPanel>.instance != null)
        {
            GenericPanel<InventoryPanel>.instance.btnInventoryLocked.ignoreMouse = flag;
            GenericPanel<InventoryPanel>.instance.btnInventoryUnlocked.ignoreMouse = flag;
            GenericPanel<InventoryPanel>.instance.IgnoreMouse = flag;
        }
    }

    /// <summary>
    /// The step's elements come first, then the always-allowed responders. Each action object's
    /// element is added as it is, whichever way the object was identified.
    /// </summary>
    private void SetTargetRespondersFromStep(TutorialStep step)
    {
        List<MouseResponder> responders = new List<MouseResponder>();
        foreach (var actionObject in step.availableObjects)
        {
            responders.Add(actionObject.element);
        }
        responders.AddRange(m_availablesResponders);
        App.SetTargetResponders(responders);
    }

    /// <summary>
    /// When the screen returns to the top, the display becomes opaque again. The input restriction
    /// is reapplied only if the tutorial is unfinished and the current step belongs to this screen.
    /// </summary>
    private void FadeIn()
    {
        m_display.FadeIn();
        if (!isComplete && m_steps.ContainsKey(currentStep) && m_steps[currentStep].screen != null && m_steps[currentStep].screen.name == m_currentScreen.name)
        {
            SetTargetRespondersFromStep(m_steps[currentStep]);
        }
    }

    /// <summary>
    /// While another screen is on top, the overlay is fully transparent and the input restriction
    /// is lifted.
    /// </summary>
    private void FadeOut()
    {
        m_display.FadeOut();
        App.SetTargetResponder(null);
    }
    
    /// <summary>
    /// Shows the current step again using the same screen check as FadeIn. It does not call Start
    /// on the step, so saved progress is not rechecked.
    /// </summary>
    public void ShowTutorial()
    {
        if (m_currentScreen == null)
            return;
        if (!isComplete && m_steps.ContainsKey(currentStep) && m_steps[currentStep].screen != null && m_steps[currentStep].screen.name == m_currentScreen.name)
        {
            SetTargetRespondersFromStep(m_steps[currentStep]);
            ShowStep(m_steps[currentStep]);
            m_steps[currentStep].visible = true;
        }
    }

    /// <summary>
    /// Hides the current step's window and arrows and lifts the input restriction. currentStep and
    /// the step's visible flag are left as they are.
    /// </summary>
    public void HideTutorial()
    {
        if (!isComplete && m_steps.ContainsKey(currentStep) && m_steps[currentStep].screen != null && m_steps[currentStep].screen.name == m_currentScreen.name)
        {
            HideStep(m_steps[currentStep]);
        }
        App.SetTargetResponder(null);
    }

    /// <summary>
    /// Static entry point for hiding a single arrow. It does nothing when no instance or display
    /// exists.
    /// </summary>
    public static void HideArrow(int index)
    {
        if(s_instance != null && s_instance.m_display != null)
        {
            s_instance.m_display.HideArrow(index);
        }
    }

    /// <summary>
    /// Screens are matched by name, not by reference. Start may raise onFinish at once when all of
    /// the step's objects are already marked used in GameState, which moves on through
    /// OnStepFinish. A chain of already completed steps is therefore passed through in one call.
    /// </summary>
    private void ActivateStep(int number)
    {
        if (m_steps.ContainsKey(number) && m_currentScreen != null && m_steps[number].screen != null && m_currentScreen.name == m_steps[number].screen.name)
        {
            ShowStep(m_steps[number]);
            m_steps[number].visible = true;
            m_steps[number].Start();
        }
    }

    /// <summary>
    /// Jumps back to the given step. An unknown number is ignored. Only that step's saved progress
    /// is cleared; steps between it and the old current step keep theirs.
    /// </summary>
    public void RevertStep(int number)
    {
        if (m_steps.ContainsKey(number))
        {
            if (m_steps.ContainsKey(currentStep))
            {
                HideStep(m_steps[currentStep]);
            }
            currentStep = number;
            m_steps[number].Revert();
            ActivateStep(number);
        }
    }

    /// <summary>
    /// step.position is a Vector3 passed where a Vector2 is expected, so Unity's implicit
    /// conversion drops z.
    /// </summary>
    public void ShowStep(TutorialStep step)
    {
        m_display.SetWindow(step.text, step.actionText, step.position, step.arrowsPos);
        m_display.ShowWindow();
    }

    /// <summary>
    /// Destroying the arrows here makes the next SetArrows rebuild them from the next step's
    /// positions.
    /// </summary>
    public void HideStep(TutorialStep step)
    {
        m_display.HideWindow();
        m_display.ResetArrows();
    }
}

/// <summary>
/// Owns the overlay objects, all parented under one root so that Destroy removes them together: a
/// window sprite holding two text meshes, the skip button, and the arrows.
/// </summary>
public class TutorialDisplay
{
    /// <summary>
    /// Wrap width passed to AlignWords for both text meshes.
    /// </summary>
    private const float TEXT_ALIGMENT = 530;
    private UnityEngine.GameObject m_tutorialObject;
    private Sprite m_window;
    private UnityEngine.TextMesh m_text;
    private UnityEngine.TextMesh m_actionText;
    private TextButton m_skipButton;
    private List<Sprite> m_arrows = new List<Sprite>();
    /// <summary>
    /// ARROW_SIZE.x is also the distance an arrow is set back from its target.
    /// </summary>
    private Vector2 WINDOW_SIZE = new Vector2(710f, 504f);
    private Vector2 SKIP_BTN_SIZE = new Vector2(270f, 75f);
    private Vector2 ARROW_SIZE = new Vector2(167f, 71f);
    public TextButton skipButton
    {
        get { return m_skipButton; }
    }

    /// <summary>
    /// In a new instance m_tutorialObject starts null, so the block builds the whole overlay
    /// hidden, with the text renderers disabled until ShowWindow.
    /// </summary>
    public TutorialDisplay(Screen screen)
    {
        if (m_tutorialObject == null)
        {
            m_tutorialObject = new UnityEngine.GameObject("tutorial");
            m_window = Sprite.Create("window", UnityEngine.Shader.Find("evnodor/Sprites/Normal"), WebPTexturesCache.GetTextureEx("tutorial/texture/tutorial_window"), WINDOW_SIZE);
            m_window.transform.parent = m_tutorialObject.transform;
            m_window.HotSpotToCenter();
            m_window.Hide();
            UnityEngine.GameObject textArea = new UnityEngine.GameObject("text_area");
            textArea.AddComponent<GameElement>();
            textArea.transform.parent = m_window.transform;
            // The main text sits 140 units above the window centre and is anchored upper-centre,
            // so it grows downward. The action text below is anchored lower-centre at -170, so it
            // grows upward. A z of -2 keeps both in front of the window.
            textArea.transform.localPosition = new UnityEngine.Vector3(0, 140, -2);
            m_text = textArea.AddComponent<UnityEngine.TextMesh>();
            m_text.font = (UnityEngine.Font)UnityEngine.Resources.Load("gui/font/psicopatologia");
            m_text.anchor = UnityEngine.TextAnchor.UpperCenter;
            m_text.alignment = UnityEngine.TextAlignment.Center;
            m_text.characterSize = 11;
            var textMeshRenderer = textArea.AddComponent<UnityEngine.MeshRenderer>();
            textMeshRenderer.castShadows = true;
            textMeshRenderer.receiveShadows = true;
            textMeshRenderer.material = m_text.font.material;
            textMeshRenderer.material.color = UnityEngine.Color.black;
            m_text.AlignWords(TEXT_ALIGMENT);
            textMeshRenderer.enabled = false;
            UnityEngine.GameObject clickTextArea = new UnityEngine.GameObject("click_text_area");
            clickTextArea.AddComponent<GameElement>();
            clickTextArea.transform.parent = m_window.transform;
            clickTextArea.transform.localPosition = new UnityEngine.Vector3(0, -170, -2);
            m_actionText = clickTextArea.AddComponent<UnityEngine.TextMesh>();
            m_actionText.font = (UnityEngine.Font)UnityEngine.Resources.Load("gui/font/psicopatologia");
            m_actionText.anchor = UnityEngine.TextAnchor.LowerCenter;
            m_actionText.alignment = UnityEngine.TextAlignment.Center;
            m_actionText.characterSize = 10;
            m_actionText.lineSpacing = 0.8f;
            var textMeshRenderer1 = clickTextArea.AddComponent<UnityEngine.MeshRenderer>();
            textMeshRenderer1.castShadows = true;
            textMeshRenderer1.receiveShadows = true;
            textMeshRenderer1.material = m_actionText.font.material;
            textMeshRenderer1.material.color = UnityEngine.Color.black;
            m_actionText.AlignWords(TEXT_ALIGMENT);
            textMeshRenderer1.enabled = false;
            m_skipButton = TextButton.Create("skip_button", UnityEngine.Shader.Find("evnodor/Sprites/Normal"), WebPTexturesCache.GetTextureEx("tutorial/texture/tutorial_btn_skip"), SKIP_BTN_SIZE);
            m_skipButton.transform.parent = m_tutorialObject.transform;
            // The x position is adjusted by App.ScreenOffset.x once, when the button is created.
            m_skipButton.transform.localPosition = new UnityEngine.Vector3(1665 - App.ScreenOffset.x, 845, -50);
            m_skipButton.MouseEnterSound = "common/button_enter";
            m_skipButton.MouseClickSound = "common/button_click";
            m_skipButton.m_text.font = (UnityEngine.Font)UnityEngine.Resources.Load("gui/font/psicopatologia");
            m_skipButton.m_text.renderer.material = m_skipButton.m_text.font.material;
            m_skipButton.m_text.characterSize = 10;
            // Colours for the button states. The text material starts in the default colour.
            m_skipButton.m_defaultColor = new UnityEngine.Color(1, 0.92156863f, 0.59607846f);
            m_skipButton.m_overColor = new UnityEngine.Color(0.99215686f, 1, 0.80784315f);
            m_skipButton.m_pressedColor = new UnityEngine.Color(0.91764706f, 0.95686275f, 0.7490196f);
            m_skipButton.m_disableColor = new UnityEngine.Color(0.68235296f, 0.6862745f, 0.654902f);
            m_skipButton.m_text.renderer.sharedMaterial.color = m_skipButton.m_defaultColor;
            m_skipButton.alignWidth = SKIP_BTN_SIZE.x;
            m_skipButton.alignHeight = SKIP_BTN_SIZE.y;
            m_skipButton.m_textID = "tutorial_skip_button";
            m_skipButton.m_text.text = Localization.GetString("tutorial_skip_button");
            m_skipButton.Autoalign();
            m_skipButton.Hide();
        }
        // On the diary screen the root is placed by local position; on other screens it is placed
        // by world position, at z -6000.
        m_tutorialObject.transform.parent = screen.transform;
        if (screen.name == "diary_screen")
        {
            m_tutorialObject.transform.localPosition = new UnityEngine.Vector3(0, 0, -1000);
        }
        else
        {
            m_tutorialObject.transform.position = new UnityEngine.Vector3(0, 0, -6000);
        }
    }

    /// <summary>
    /// Destroying the root also destroys the arrows under it. A second call does nothing.
    /// </summary>
    public void Destroy()
    {
        if (m_tutorialObject != null)
        {
            UnityEngine.GameObject.Destroy(m_tutorialObject);
            m_tutorialObject = null;
        }
    }

    public void FadeIn()
    {
        SetOpacity(1f);
    }

    public void FadeOut()
    {
        SetOpacity(0f);
    }

    /// <summary>
    /// Applies one opacity to the arrows, the window with its child elements, and the skip button.
    /// FadeIn uses 1 and FadeOut uses 0.
    /// </summary>
    private void SetOpacity(float opacity)
    {
        foreach (var arrow in m_arrows)
        {
            arrow.opacity = opacity;
        }
        SetLayerOpacity(m_window, opacity);
        m_skipButton.opacity = opacity;
    }

    /// <summary>
    /// Sets the layer and every GameElement that GetObjects returns for it, which includes the two
    /// text areas added as GameElements.
    /// </summary>
    private void SetLayerOpacity(GameElement layer, float opacity)
    {
        layer.opacity = opacity;
        foreach (var element in layer.GetObjects<GameElement>(true))
        {
            element.opacity = opacity;
        }
    }

    /// <summary>
    /// text and actionText are keys into the "tutorial" localization table. Each string is
    /// rewrapped after it changes. SetArrows also shows the arrows, so they appear even before
    /// ShowWindow.
    /// </summary>
    public void SetWindow(string text, string actionText, UnityEngine.Vector2 position, List<UnityEngine.Vector2> arrowsPos)
    {
        m_actionText.text = Localization.GetString(actionText, "tutorial");
        m_actionText.AlignWords(TEXT_ALIGMENT);
        m_text.text = Localization.GetString(text, "tutorial");
        m_text.AlignWords(TEXT_ALIGMENT);
        m_window.pos = position;
        SetArrows(arrowsPos);
    }

    public void ShowWindow()
    {
        m_actionText.renderer.enabled = true;
        m_text.renderer.enabled = true;
        m_window.Show();
        m_window.ignoreMouse = true;
        m_skipButton.Show();
        ShowArrows();
    }

    public void HideWindow()
    {
        m_text.renderer.enabled = false;
        m_actionText.renderer.enabled = false;
        m_window.Hide();
        m_skipButton.Hide();
        HideArrows();
    }

    /// <summary>
    /// Arrows are only built when the list is empty. Otherwise the given positions are ignored and
    /// the existing arrows are just shown, so ResetArrows must run first to change them. Each new
    /// arrow loops forever (repeat count -1): it moves for 0.5 s to a point 20 units further along
    /// the window-to-target direction, then back. Its z starts at -25 but the moves use -360.
    /// </summary>
    public void SetArrows(List<UnityEngine.Vector2> arrowsPos)
    {
        if (m_arrows.Count == 0)
        {
            foreach (var pos in arrowsPos)
            {
                float angle;
                UnityEngine.Vector2 direction;
                CalculateArrowDirectionAndPosition(out angle, out direction, pos);
                Sprite arrow = Sprite.Create("tutorial_arrow", UnityEngine.Shader.Find("evnodor/Sprites/Normal"), WebPTexturesCache.GetTextureEx("tutorial/texture/tutorial_arrow"), ARROW_SIZE);
                arrow.transform.parent = m_tutorialObject.transform;
                arrow.HotSpotToCenter();
                arrow.transform.localPosition = new UnityEngine.Vector3(direction.x, direction.y, -25);
                arrow.transform.eulerAngles = new UnityEngine.Vector3(0, 0, angle);
                arrow.Hide();
                m_arrows.Add(arrow);
                // Example: window at (0,0), target at (300,0), so a is (1,0). The arrow rests at
                // (133,0), 167 back from the target, and moves to (153,0).
                Vector2 a = (pos - m_window.pos).normalized;
                Vector2 arrowMovedTo = direction + a * 20.0f;
                var localMoveTo1 = Actions.LocalMoveTo.Create(0.5f, new UnityEngine.Vector3(arrowMovedTo.x, arrowMovedTo.y, -360));
                var localMoveTo2 = Actions.LocalMoveTo.Create(0.5f, new UnityEngine.Vector3(direction.x, direction.y, -360));
                var actions = Actions.Sequence.Create(localMoveTo1, localMoveTo2);
                Actions.Repeat repeat = Actions.Repeat.Create(actions, -1);

                arrow.RunAction(repeat);
            }
        }
        ShowArrows();
    }

    /// <summary>
    /// Indices at or past the arrow count are ignored.
    /// </summary>
    public void HideArrow(int index)
    {
        if(index < m_arrows.Count && m_arrows[index] != null)
        {
            m_arrows[index].Hide();
        }
    }

    public void ShowArrows()
    {
        foreach (var arrow in m_arrows)
        {
            arrow.Show();
            arrow.ignoreMouse = true;
        }
    }

    public void HideArrows()
    {
        foreach (var arrow in m_arrows)
        {
            arrow.Hide();
        }
    }

    /// <summary>
    /// Clears the list so the next SetArrows builds new arrows.
    /// </summary>
    public void ResetArrows()
    {
        foreach (var arrow in m_arrows)
        {
            UnityEngine.GameObject.Destroy(arrow.gameObject);
        }
        m_arrows.Clear();
    }

    /// <summary>
    /// The angle is the direction from the window to the target, in degrees counter-clockwise from
    /// +x. Since WT shares W's y, A2 is 0 and the formula reduces to atan((T.y-W.y)/(T.x-W.x)). For
    /// example, with W=(0,0): T=(100,100) gives 45, T=(-100,-100) gives 45+180=225, and
    /// T=(-100,100) gives -45-180=-225, which equals 135.
    /// </summary>
    private void CalculateArrowDirectionAndPosition(out float angle, out UnityEngine.Vector2 position, UnityEngine.Vector2 targetPosition)
    {
        UnityEngine.Vector2 W = m_window.pos;
        UnityEngine.Vector2 T = targetPosition;
        UnityEngine.Vector2 WT = new UnityEngine.Vector2(T.x, W.y);
        // coefficients for W,T line
        float A1 = W.y - T.y;
        float B1 = T.x - W.x;
        // coefficients for W,WT line
        float A2 = W.y - WT.y;
        float B2 = WT.x - W.x;
        // Horizontal and vertical cases are handled separately because the general formula divides
        // by B1*B2, which is 0 when T.x equals W.x. If W equals T, the angle is 0 and the
        // normalized zero vector leaves the position at the target.
        if (Math.Abs(W.y - T.y) < float.Epsilon)
        {
            angle = W.x > T.x ? 180 : 0;
        }
        else if (Math.Abs(W.x - T.x) < float.Epsilon)
        {
            angle = W.y > T.y ? 270 : 90;
        }
        else
        {
            angle = -(UnityEngine.Mathf.Atan((A1 * B2 - A2 * B1) / (A1 * A2 + B1 * B2)) * Mathf.Rad2Deg);
            if (W.y > T.y && W.x > T.x)
            {
                angle += 180.0f;
            }
            if (W.x > T.x && W.y < T.y)
            {
                angle -= 180.0f;
            }
        }

        // We have to move a little from target position so it won't be hided by object.
        Vector2 a = (W - T).normalized;
        // The arrow is set back from the target toward the window by ARROW_SIZE.x, which is 167
        // units.
        position = targetPosition + a * ARROW_SIZE.x;
    }
}

/// <summary>
/// One tutorial step: its screen, localization keys, window position, arrow positions and the
/// action objects the user must use. Each object's use is saved in GameState under a key built from
/// the screen name, the step text and the element name. The step finishes when every object is
/// used.
/// </summary>
public class TutorialStep
{
    /// <summary>
    /// Tells Tutorial what to do with the display when an action object is used.
    /// </summary>
    public enum DisplayAction
    {
        None,
        Show, // Show tutorial window
        Hide, // Hide tutorial window
        ShowAllArrows,
        HideAllArrows
    }

    public enum StepAction
    {
        None,
        Complete, // Complete current step
        AcivateAllResponders // Will ungray all interface (accessible on current screen)
    }

    private Screen m_screen;
    /// <summary>
    /// Delay handed to the screen's AddTimer before onFinish fires. Zero, a negative value, or a
    /// missing screen means it fires at once.
    /// </summary>
    private float m_timeToFinish;
    public event TutorialObjectHandler onTutorialObjectAction;
    public event TutorialStepEventHandler onStart;
    public event TutorialStepEventHandler onFinish;
    private List<UnityEngine.Vector2> m_arrowsPos = new List<UnityEngine.Vector2>();
    /// <summary>
    /// TutorialActionObject does not override equality, so the set compares by reference and its
    /// iteration order is not defined.
    /// </summary>
    private HashSet<TutorialActionObject> m_availableObjects = new HashSet<TutorialActionObject>();

    public Screen screen
    {
        get { return m_screen; }
        set { m_screen = value; }
    }
    public float timeToFinish
    {
        get { return m_timeToFinish; }
        set { m_timeToFinish = value; }
    }
    public List<UnityEngine.Vector2> arrowsPos
    {
        get { return m_arrowsPos; }
        set { m_arrowsPos = value; }
    }
    public HashSet<TutorialActionObject> availableObjects
    {
        get { return m_availableObjects; }
        set { m_availableObjects = value; }
    }

    public bool visible { get; set; }
    public string text { get; set; }
    public string actionText { get; set; }
    public int number { get; set; }
    /// <summary>
    /// Only x and y reach the display.
    /// </summary>
    public UnityEngine.Vector3 position { get; set; }

    public TutorialStep()
    {
        visible = false;
        number = 0;
    }

    public delegate void TutorialObjectHandler(TutorialStep step, TutorialActionObject element);
    public delegate void TutorialStepEventHandler(TutorialStep step);

    /// <summary>
    /// Reloads the used flags from GameState, then fires onFinish at once if every object is used,
    /// which includes a step with no objects. onStart fires afterwards in every case, even when
    /// onFinish has already run.
    /// </summary>
    public void Start()
    {
        // Emulating saved objects used progress
        ValidateElementsState();

        if (IsComplete() && onFinish != null)
        {
            onFinish(this);
        }
        if(onStart != null)
        {
            onStart(this);
        }
    }

    private void ValidateElementsState()
    {
        // Load from datafile
        foreach (var actionObject in m_availableObjects)
        {
            // Any stored key counts as used, whatever its value.
            actionObject.alredyUsed = GameState.Has(GetGameStateName(actionObject));
        }
    }

    /// <summary>
    /// An empty set counts as complete.
    /// </summary>
    private bool IsComplete()
    {
        bool complete = true;
        foreach (var actionObject in m_availableObjects)
        {
            if (!actionObject.alredyUsed)
            {
                complete = false;
            }
        }
        return complete;
    }

    /// <summary>
    /// Does nothing when nothing is subscribed. With a positive delay and a screen, onFinish is
    /// invoked from the timer instead of right away.
    /// </summary>
    private void Complete()
    {
        if (onFinish != null)
        {
            if (m_timeToFinish > 0.0f && m_screen != null)
            {
                m_screen.AddTimer(m_timeToFinish, (timer) => { onFinish(this); });
            }
            else
            {
                onFinish(this);
            }
        }
    }

    private void CheckCompleteness()
    {
        if (IsComplete())
        {
            Complete();
        }
    }

    /// <summary>
    /// Ignored unless the step is shown, has a screen, and the tutorial is unfinished. Matching
    /// unused objects are marked used and saved. For objects without the Complete action,
    /// completeness is checked before RunAction, so when the last object is used onFinish fires
    /// before its display action runs.
    /// </summary>
    public void OnElementAction(MouseResponder element)
    {
        if (!visible || m_screen == null || Tutorial.isComplete)
            return;
        foreach (var actionObject in m_availableObjects)
        {
            if (actionObject.element == element && !actionObject.alredyUsed)
            {
                // Save to data file
                actionObject.alredyUsed = true;
                GameState.SetIfNot(GetGameStateName(actionObject), true);

                if (actionObject.stepAction != StepAction.Complete)
                {
                    CheckCompleteness();
                }
                RunAction(actionObject);
            }
        }
    }

    /// <summary>
    /// Same flow as the responder overload, but it matches on elementName, so objects set up only
    /// with element are not found here.
    /// </summary>
    public void OnElementAction(string elementName)
    {
        if (!visible || m_screen == null || Tutorial.isComplete)
            return;
        foreach (var actionObject in m_availableObjects)
        {
            if (actionObject.elementName == elementName && !actionObject.alredyUsed)
            {
                // Save to data file
                actionObject.alredyUsed = true;
                GameState.SetIfNot(GetGameStateName(actionObject), true);

                if (actionObject.stepAction != StepAction.Complete)
                {
                    CheckCompleteness();
                }
                RunAction(actionObject);
            }
        }
    }

    /// <summary>
    /// Notifies Tutorial first. Complete marks and saves every object of the step and then finishes
    /// it. AcivateAllResponders lifts the input restriction.
    /// </summary>
    private void RunAction(TutorialActionObject element)
    {
        if (onTutorialObjectAction != null)
        {
            onTutorialObjectAction(this, element);
        }
        switch (element.stepAction)
        {
            case StepAction.Complete:
                foreach (var actionObject in m_availableObjects)
                {
                    // Save to data file
                    GameState.SetIfNot(GetGameStateName(actionObject), true);
                    actionObject.alredyUsed = true;
                }
                CheckCompleteness();
                break;
            case StepAction.AcivateAllResponders:
                App.SetTargetResponder(null);
                break;
        }
    }

    /// <summary>
    /// Clears both the in-memory flags and the saved keys, so the next Start sees the step as
    /// fresh.
    /// </summary>
    public void Revert()
    {
        foreach (var actionObject in m_availableObjects)
        {
            actionObject.alredyUsed = false;
            GameState.Remove(GetGameStateName(actionObject));
        }
    }

    /// <summary>
    /// m_screen must be set. The element's name is preferred over elementName. Example: screen
    /// "room", text "step_1", element "door" gives "tutorial_room_step_1_door_complete".
    /// </summary>
    private string GetGameStateName(TutorialActionObject actionObject)
    {
        return string.Format("tutorial_{0}_{1}_{2}_complete", m_screen.name, text, actionObject.element != null ? actionObject.element.name : actionObject.elementName);
    }

    /// <summary>
    /// Returns a match by reference, or null if none is found.
    /// </summary>
    public TutorialActionObject GetTutorialObject(MouseResponder responder)
    {
        foreach (var tutorialObject in availableObjects)
        {
            if (tutorialObject.element == responder)
            {
                return tutorialObject;
            }
        }
        return null;
    }

    public TutorialActionObject GetTutorialObject(string elementName)
    {
        foreach (var tutorialObject in availableObjects)
        {
            if (tutorialObject.elementName == elementName)
            {
                return tutorialObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Identified either by element or by elementName. alredyUsed mirrors whether its GameState key
    /// exists.
    /// </summary>
    public class TutorialActionObject
    {
        public MouseResponder element { get; set; }
        public DisplayAction displayAction { get; set; }
        public StepAction stepAction { get; set; }
        public bool alredyUsed { get; set; }
        public string elementName { get; set; }
    }
}
