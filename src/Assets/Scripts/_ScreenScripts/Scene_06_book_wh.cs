/*
 * Runs the book scene. The player drops pairs of stones onto a closed book. Once the base scene
 * reports completion, the book opens and becomes a paged viewer. Each page loads a prefab from
 * Resources and shows or hides its collectibles, crystal seals and portals according to GameState
 * keys, which also persist the current page. Awake wires handlers and hides every zone and layer,
 * then Start runs StartGameInit, AddTutorial, ValidateLayers, BookLogic and both frog routines in
 * that order. Turning a page always calls OnPageExit, changes currentPage, then calls OnPageEnter
 * and ShowCurrentPage. The same page action therefore runs once hiding the old page and once
 * showing the new one. Two optional frogs loop idle animations until pushed, open caskets that
 * hold portraits, and block page turning until they leave.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_06_book_wh : SymbolHOScene
{
  [SerializeField]
  private ActiveZone m_zoneDragStone;
  /// <summary>
  /// Read in consecutive pairs by StartGameInit, so the count must be even. Elements 0 and 1 are
  /// also the clickable stones for tutorial step 17.
  /// </summary>
  [SerializeField]
  private List<Sprite> m_layerStone;
  /// <summary>
  /// Indexed by stone-pair number, the same index that OnUseFinish receives and that the
  /// "06_book_done_stone_N" keys use.
  /// </summary>
  [SerializeField]
  private List<CompositionSequence> m_animationGemInsert;
  [SerializeField]
  private ActiveZone m_portalMgMagicPrintBlue;
  [SerializeField]
  private ActiveZone m_portalMgMagicPrintGreen;
  [SerializeField]
  private ActiveZone m_portalMgMagicPrintPink;
  [SerializeField]
  private ActiveZone m_zoneAskFrogBlue;
  [SerializeField]
  private ActiveZone m_zoneAskFrogPink;
  [SerializeField]
  private ActiveZone m_zonePushFrogBlue;
  [SerializeField]
  private ActiveZone m_zonePushFrogPink;
  [SerializeField]
  private ActiveZone m_zoneTakeMail;
  [SerializeField]
  private ActiveZone m_zoneTakePreciousScorpion;
  [SerializeField]
  private ActiveZone m_zoneTakePrincessPortraitLeft;
  [SerializeField]
  private ActiveZone m_zoneTakePrincessPortraitRight;
  [SerializeField]
  private ActiveZone m_zoneTakeRuby;
  [SerializeField]
  private ActiveZone m_zoneTakeSpiderweb;
  [SerializeField]
  private ActiveZone m_zoneTakeWitchPortrait;
  [SerializeField]
  private ActiveZone m_zoneTipCasketLeft;
  [SerializeField]
  private ActiveZone m_zoneTipCasketRight;
  [SerializeField]
  private ActiveZone m_zoneTipScheme;
  [SerializeField]
  private Button m_buttonLeft;
  [SerializeField]
  private Button m_buttonRight;
  [SerializeField]
  private Sprite m_layerBookClose;
  [SerializeField]
  private Sprite m_layerBookOpen;
  [SerializeField]
  private Sprite m_layerInkwellOpen;
  [SerializeField]
  private Sprite m_layerMail;
  [SerializeField]
  private Sprite m_layerMailBig;
  [SerializeField]
  private Sprite m_layerPreciousScorpion;
  [SerializeField]
  private Sprite m_layerPrincessPortraitLeft;
  [SerializeField]
  private Sprite m_layerPrincessPortraitRight;
  [SerializeField]
  private Sprite m_layerRuby;
  [SerializeField]
  private Sprite m_layerSpiderweb;
  [SerializeField]
  private Sprite m_layerWitchPortrait;
  [SerializeField]
  private CompositionSequence m_animationBlueCrystalDone;
  [SerializeField]
  private CompositionSequence m_animationBlueCrystalGlow;
  [SerializeField]
  private CompositionSequence m_animationBlueSealDestruction;
  [SerializeField]
  private CompositionSequence m_animationBookOpen;
  [SerializeField]
  private CompositionSequence m_animationCasketOpenCenter;
  [SerializeField]
  private CompositionSequence m_animationCasketOpenLeft;
  [SerializeField]
  private CompositionSequence m_animationCasketOpenRight;
  [SerializeField]
  private CompositionSequence m_animationGreenCrystalDone;
  [SerializeField]
  private CompositionSequence m_animationGreenCrystalGlow;
  [SerializeField]
  private CompositionSequence m_animationGreenSealDestruction;
  [SerializeField]
  private CompositionSequence m_animationPinkCrystalDone;
  [SerializeField]
  private CompositionSequence m_animationPinkCrystalGlow;
  [SerializeField]
  private CompositionSequence m_animationPinkSealDestruction;
  [SerializeField]
  private UnityEngine.Animator m_animatorFrog;
  [SerializeField]
  private UnityEngine.Animator m_animatorFrogShadow;
  [SerializeField]
  private UnityEngine.Animator m_animatorFrogBlue;
  [SerializeField]
  private UnityEngine.Animator m_animatorFrogBlueShadow;
  /// <summary>
  /// Number of the last page. Pages are numbered from 1, and ValidateButtons hides the right button
  /// when currentPage equals this.
  /// </summary>
  [SerializeField]
  private int m_pageCount = 8;

  /// <summary>
  /// Cache for currentPage. Null means GameState has not been read yet during this scene's life.
  /// </summary>
  private int? m_currentPage;
  /// <summary>
  /// The page prefab instance currently parented under the open book. ShowCurrentPage destroys it
  /// and replaces it on every page change.
  /// </summary>
  private GameObject m_prefab;
  /// <summary>
  /// Maps a page number to the action that toggles that page's objects. It is built only in
  /// StartBookInit, and OnPageEnter and OnPageExit index into it.
  /// </summary>
  private Dictionary<int, Action> m_pageAction;
  /// <summary>
  /// Pending random click-animation timer. It is reassigned every cycle, so destroying it on push
  /// cancels whichever wait is current.
  /// </summary>
  private Timer frogBlueTimer;
  private Timer frogPinkTimer;
  private TutorialStep step18;
  /// <summary>
  /// True while a page is entered and false while it is left. SetObjectsVisible reads it to choose
  /// between showing and hiding, and to decide whether to touch the turn-page hint.
  /// </summary>
  private bool m_actionFlag = true;
  /// <summary>
  /// Delay before the book-open animation. OnUseFinish overwrites it with the duration of the gem
  /// animation that just started, so opening waits for the last inserted gem.
  /// </summary>
  private float m_targetAnimTime = 1f;

  /// <summary>
  /// Page number persisted under "06_book_current_page". GameState holds it as a float, so the
  /// getter casts back and defaults to page 1. Nothing here clamps the value; the hidden buttons at
  /// page 1 and m_pageCount keep it in range.
  /// </summary>
  private int currentPage
  {
    get
    {
      if (m_currentPage == null)
        m_currentPage = (int)(float)GameState.Get("06_book_current_page", 1f);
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

    AddMiniQuest();

    AudioSystem.PlayInternoise("06/06_idle");

    m_returnLocationID = "04_first_floor_wh";

    // Added with += alongside the handler that CreateMGLink installs, so both run when a print
    // portal is clicked.
    m_portalMgMagicPrintBlue.onMouseClick += OnMgMagicPrintClick;
    m_portalMgMagicPrintGreen.onMouseClick += OnMgMagicPrintClick;
    m_portalMgMagicPrintPink.onMouseClick += OnMgMagicPrintClick;

    CreateLevelLink("portal_back", "04_first_floor_wh", Cursor.Type.MoveDown);
    CreateMGLink(m_portalMgMagicPrintBlue, "06_mg_magic_print_blue_wh", Cursor.Type.Zoom);
    CreateMGLink(m_portalMgMagicPrintGreen, "06_mg_magic_print_green_wh", Cursor.Type.Zoom);
    CreateMGLink(m_portalMgMagicPrintPink, "06_mg_magic_print_pink_wh", Cursor.Type.Zoom);

    ShowTipOnClick(m_zoneDragStone, "06_book_close");
    m_zoneDragStone.cursor = Cursor.Type.Apply;

    ShowTipOnClick(m_zoneTipCasketLeft, "06_casket_close");
    ShowTipOnClick(m_zoneTipCasketRight, "06_casket_close");
    ShowTipOnClick(m_zoneTipScheme, "06_tip_scheme_1", "06_tip_scheme_2");

    // Gem-insert animations wait until OnUseFinish plays them, or until StartGameInit rewinds them
    // for stones placed earlier.
    foreach (var c in m_animationGemInsert)
      c.Stop();

    m_portalMgMagicPrintBlue.Hide();
    m_portalMgMagicPrintGreen.Hide();
    m_portalMgMagicPrintPink.Hide();

    // These zones stay hidden until the page actions, the frog routines or ValidateLayers show
    // them.
    m_zoneAskFrogBlue.Hide();
    m_zoneAskFrogPink.Hide();
    m_zonePushFrogBlue.Hide();
    m_zonePushFrogPink.Hide();
    m_zoneTakeMail.Hide();
    m_zoneTakePreciousScorpion.Hide();
    m_zoneTakePrincessPortraitLeft.Hide();
    m_zoneTakePrincessPortraitRight.Hide();
    m_zoneTakeRuby.Hide();
    m_zoneTakeSpiderweb.Hide();
    m_zoneTakeWitchPortrait.Hide();
    m_zoneTipScheme.Hide();

    // Assigned with =, which replaces any handler already on these zones.
    m_zoneAskFrogPink.cursor = Cursor.Type.HandAnimated;
    m_zoneAskFrogPink.onMouseClick = OnAskFrogPinkClick;
    m_zoneAskFrogBlue.cursor = Cursor.Type.HandAnimated;
    m_zoneAskFrogBlue.onMouseClick = OnAskFrogBlueClick;

    // The page buttons first become visible through ValidateButtons, after the book is opened or a
    // frog leaves.
    m_buttonLeft.Hide();
    m_buttonRight.Hide();
    m_buttonLeft.onMouseClick = OnLeftClick;
    m_buttonRight.onMouseClick = OnRightClick;

    m_layerBookOpen.Hide();
    m_layerInkwellOpen.Hide();
    m_layerMail.Hide();
    m_layerPreciousScorpion.Hide();
    m_layerRuby.Hide();
    m_layerSpiderweb.Hide();
    m_layerWitchPortrait.Hide();

    // Child elements of the large postcard are hidden one by one, in addition to hiding the
    // postcard layer itself.
    m_layerMailBig.Hide();
    foreach (var o in m_layerMailBig.GetObjects<GameElement>(true))
      o.Hide();

    // Crystal, seal and book-open sequences are stopped and hidden. Caskets are only stopped, so
    // they stay visible in their closed pose.
    m_animationBlueCrystalDone.StopAndHide();
    m_animationBlueCrystalGlow.StopAndHide();
    m_animationBlueSealDestruction.StopAndHide();
    m_animationBookOpen.StopAndHide();
    m_animationCasketOpenCenter.Stop();
    m_animationCasketOpenLeft.Stop();
    m_animationCasketOpenRight.Stop();
    m_animationGreenCrystalDone.StopAndHide();
    m_animationGreenCrystalGlow.StopAndHide();
    m_animationGreenSealDestruction.StopAndHide();
    m_animationPinkCrystalDone.StopAndHide();
    m_animationPinkCrystalGlow.StopAndHide();
    m_animationPinkSealDestruction.StopAndHide();
  }

  /// <summary>
  /// Order matters. ValidateLayers destroys crystal objects before any page action runs, and
  /// SetObjectsVisible then skips them as null. The frog routines run last and hide the page
  /// buttons while a frog still sits on the book.
  /// </summary>
  public override void Start()
  {
    base.Start();

    StartGameInit();
    AddTutorial();
    ValidateLayers();
    BookLogic();
    PinkFrogLogic();
    BlueFrogLogic();
  }


  /// <summary>
  /// Each callback checks task.complete. When it is false, the pickup has just happened, so the
  /// callback records the taken flag and sets "06_mq_need_turn_page" so the hint points to the next
  /// page.
  /// </summary>
  private void BookLogic()
  {
    // Портрет ведьмы
    AddFindToolTask("06_portrait_witch", m_layerWitchPortrait.gameObject, m_zoneTakeWitchPortrait, (task) =>
    {
      if (!task.complete)
      {
        GameState.Set("06_take_witch_portrait", true);
        GameState.Set("06_mq_need_turn_page", true);
      }
    });

    // Глаза ведьмы + письмо
    AddTriggerTask(m_zoneTakeMail, (task) =>
    {
      // The mail's else branch covers a task already completed earlier. It removes the layer and
      // re-adds journal page "page_3" without replaying the postcard.
      m_zoneTakeMail.Hide();

      if (!task.complete)
      {
        GameState.Set("06_take_mail", true);
        ShowPostCard(m_layerMailBig, () =>
        {
          FlyToDiary(m_layerMail, "page_3");
          ShowTip("06_after_take_mail");
        });
      }
      else
      {
        Destroy(m_layerMail.gameObject);
        m_layerMail = null;
        Profiles.current.journal.AddPage("page_3");
      }
    }, Cursor.Type.HandAnimated);

    // Рубин
    AddFindToolTask("06_ruby", m_layerRuby.gameObject, m_zoneTakeRuby, (task) =>
    {
      if (!task.complete)
      {
        GameState.Set("06_take_ruby", true);
        GameState.Set("06_mq_need_turn_page", true);

        // The ruby also unlocks the "03_mq_can_apply_ruby" hint, but only if
        // "01_push_right_handle" is already set. SetIfNot leaves any existing value alone.
        if (GameState.Has("01_push_right_handle"))
          GameState.SetIfNot("03_mq_can_apply_ruby", true);
      }
    });

    // Паутина
    AddFindToolTask("06_spiderweb", m_layerSpiderweb.gameObject, m_zoneTakeSpiderweb, (task) =>
    {
      if (!task.complete)
      {
        GameState.Set("06_take_spiderweb", true);
        GameState.Set("06_mq_need_turn_page", true);
      }
    });

    // Драгоценный скорпион
    AddFindToolTask("06_precious_scorpion", m_layerPreciousScorpion.gameObject, m_zoneTakePreciousScorpion, (task) =>
    {
      if (!task.complete)
      {
        GameState.Set("06_take_precious_scorpion", true);
        // The scorpion is the last pickup. "06_book_objects_done" stops SetObjectsVisible and
        // OnLeftClick from changing the turn-page hint afterwards.
        GameState.Set("06_book_objects_done", true);
      }
    });
  }

  /// <summary>
  /// For each finished print minigame, the first visit destroys the crystal sequences and plays the
  /// seal-destruction sequence 0.75 s later, which then destroys itself. Later visits destroy all
  /// three objects at once. The blue and pink branches also set the turn-page hint; the green
  /// branch does not.
  /// </summary>
  private void ValidateLayers()
  {
    // Синий кристалл
    if (GameState.Has("06_mg_magic_print_blue_wh_complete"))
    {
      if (!GameState.Has("06_blue_seal_destruction"))
      {
        GameState.Set("06_blue_seal_destruction", true);
        GameState.Set("06_mq_need_turn_page", true);
        Destroy(m_animationBlueCrystalDone.gameObject);
        Destroy(m_animationBlueCrystalGlow.gameObject);
        m_animationBlueSealDestruction.Show();
        AddTimer(0.75f, (t) =>
        {
          PlaySound("06/06_seal_destruction");
          m_animationBlueSealDestruction.Play();
          m_animationBlueSealDestruction.onFinish = (a) =>
          {
            Destroy(m_animationBlueSealDestruction.gameObject);
          };
        });
      }
      else
      {
        Destroy(m_animationBlueCrystalDone.gameObject);
        Destroy(m_animationBlueCrystalGlow.gameObject);
        Destroy(m_animationBlueSealDestruction.gameObject);
      }
    }

    if (GameState.Has("06_mg_magic_print_pink_wh_complete"))
    {
      if (!GameState.Has("06_pink_seal_destruction"))
      {
        GameState.Set("06_pink_seal_destruction", true);
        GameState.Set("06_mq_need_turn_page", true);
        Destroy(m_animationPinkCrystalDone.gameObject);
        Destroy(m_animationPinkCrystalGlow.gameObject);
        m_animationPinkSealDestruction.Show();
        AddTimer(0.75f, (t) =>
        {
          PlaySound("06/06_seal_destruction");
          m_animationPinkSealDestruction.Play();
          m_animationPinkSealDestruction.onFinish = (a) =>
          {
            Destroy(m_animationPinkSealDestruction.gameObject);
          };
        });
      }
      else
      {
        Destroy(m_animationPinkCrystalDone.gameObject);
        Destroy(m_animationPinkCrystalGlow.gameObject);
        Destroy(m_animationPinkSealDestruction.gameObject);
      }
    }

    if (GameState.Has("06_mg_magic_print_green_wh_complete"))
    {
      if (!GameState.Has("06_green_seal_destruction"))
      {
        GameState.Set("06_green_seal_destruction", true);
        Destroy(m_animationGreenCrystalDone.gameObject);
        Destroy(m_animationGreenCrystalGlow.gameObject);
        m_animationGreenSealDestruction.Show();
        AddTimer(0.75f, (t) =>
        {
          PlaySound("06/06_seal_destruction");
          m_animationGreenSealDestruction.Play();
          m_animationGreenSealDestruction.onFinish = (a) =>
          {
            Destroy(m_animationGreenSealDestruction.gameObject);
          };
        });
      }
      else
      {
        Destroy(m_animationGreenCrystalDone.gameObject);
        Destroy(m_animationGreenCrystalGlow.gameObject);
        Destroy(m_animationGreenSealDestruction.gameObject);
      }
    }

    // Кнопка для лягушки, если она уже выгнана
    if (GameState.Has("03_frog_pink_getout"))
      m_zonePushFrogPink.Show();

    // A frog driven out in scene 03 or 05 appears here, so its push zone becomes clickable.
    if (GameState.Has("05_frog_blue_getout"))
      m_zonePushFrogBlue.Show();
  }

  /// <summary>
  /// Registers which zone each mini-quest hint key points at. Both push-frog hint flags are reset
  /// to false on every entry if they were true.
  /// </summary>
  private void AddMiniQuest()
  {
    GlobalHint.RegisterMiniQuestInfo(name, m_zoneDragStone.name, "06_mq_need_drag_stone");
    GlobalHint.RegisterMiniQuestInfo(name, m_buttonRight.name, "06_mq_need_turn_page");
    GlobalHint.RegisterMiniQuestInfo(name, m_zonePushFrogPink.name, "06_mq_can_push_frog_pink");
    if ((bool)GameState.Get("06_mq_can_push_frog_pink", false))
      GameState.Set("06_mq_can_push_frog_pink", false);
    GlobalHint.RegisterMiniQuestInfo(name, m_zonePushFrogBlue.name, "06_mq_can_push_frog_blue");
    if ((bool)GameState.Get("06_mq_can_push_frog_blue", false))
      GameState.Set("06_mq_can_push_frog_blue", false);
  }

  /// <summary>
  /// Sets Scene.s_dontDropTool whenever a tool is active as a print portal is clicked.
  /// </summary>
  private void OnMgMagicPrintClick(MouseResponder m)
  {
    if (InventoryPanel.instance.activeTool != null)
      Scene.s_dontDropTool = true;
  }

  /// <summary>
  /// The blue frog exists only if "05_frog_blue_getout" is set, otherwise both animators are
  /// destroyed. While it remains, meaning "06_frog_blue_getout" is unset, both page buttons are
  /// hidden.
  /// </summary>
  private void BlueFrogLogic()
  {
    if (!GameState.Has("05_frog_blue_getout"))
    {
      Destroy(m_animatorFrogBlue.gameObject);
      Destroy(m_animatorFrogBlueShadow.gameObject);
    }
    else
    {
      if (!GameState.Has("06_frog_blue_getout"))
      {
        m_buttonLeft.Hide();
        m_buttonRight.Hide();
      }

      PlayClickAnimFrogBlue();
    }

    // Лягушка.
    AddTriggerTask(m_zonePushFrogBlue, (task) =>
    {
      m_zonePushFrogBlue.Hide();
      m_zoneTipCasketRight.Hide();

      // On a fresh push, the pending click timer is destroyed and the open-box animation plays for
      // 3.4 s. At 1.25 s the right casket opens, and when it finishes the portrait zone appears.
      // The else branch restores the opened casket through the two Rewind calls, as StartGameInit
      // does for gems.
      if (!task.complete)
      {
        GameState.Set("06_push_frog_blue", true);
        Destroy(frogBlueTimer);

        PlaySound("06/06_frog_blue_open_box");
        PlayFrogAnimation(m_animatorFrogBlue, m_animatorFrogBlueShadow, "fb_open_box", 3.4f, () =>
        {
          if (!GameState.Has("06_frog_blue_getout"))
            m_zoneAskFrogBlue.Show();
        });
        AddTimer(1.25f, (t) =>
        {
          PlaySound("06/06_open_casket");
          m_animationCasketOpenRight.Play();
          m_animationCasketOpenRight.onFinish = (a) =>
          {
            m_zoneTakePrincessPortraitRight.Show();
          };
        });
      }
      else
      {
        m_zoneAskFrogBlue.Show();
        m_animationCasketOpenRight.Rewind(false);
        m_animationCasketOpenRight.Rewind(true);
        m_zoneTakePrincessPortraitRight.Show();
      }
    }, Cursor.Type.HandAnimated);

    AddTriggerTask(m_zoneTakePrincessPortraitRight, (task) =>
    {
      m_zoneTakePrincessPortraitRight.Hide();
      m_zoneAskFrogBlue.Hide();
      Destroy(m_layerPrincessPortraitRight.gameObject);

      // On a fresh pickup, the portrait tool is added first. The frog exits only after the tool
      // screen closes, and ValidateButtons then re-shows the page buttons.
      if (!task.complete)
      {
        GameState.Set("06_frog_blue_getout", true);

        ToolFoundScreen.Show(Tools.Add("06_portrait_sw"), (tfs) =>
        {
          InventoryPanel.Reload(true);

          // The scene object may already be destroyed when the tool screen closes. Unity's
          // overloaded null check then skips the exit animation.
          if (this != null)
          {
            PlaySound("06/06_frog_blue_exit");
            PlayFrogAnimation(m_animatorFrogBlue, m_animatorFrogBlueShadow, "fb_exit", 0.64f, () =>
            {
              Destroy(m_animatorFrogBlue.gameObject);
              Destroy(m_animatorFrogBlueShadow.gameObject);

              ValidateButtons();
            });
          }
        });
      }
      else
      {
        Destroy(m_animatorFrogBlue.gameObject);
        Destroy(m_animatorFrogBlueShadow.gameObject);
      }
    }, Cursor.Type.HandAnimated);
  }

  /// <summary>
  /// Self-rescheduling loop. After a random 10 to 15 s wait, the click animation plays for 4.96 s
  /// and then this method runs again. The "06_push_frog_blue" check ends the loop, including when a
  /// push happens during an animation.
  /// </summary>
  private void PlayClickAnimFrogBlue()
  {
    if (!GameState.Has("06_push_frog_blue"))
    {
      frogBlueTimer = AddTimer(Randomizer.Int(10, 15), (t) =>
      {
        PlaySound("06/06_frog_blue_click");
        PlayFrogAnimation(m_animatorFrogBlue, m_animatorFrogBlueShadow, "fb_click", 4.96f, () =>
        {
          PlayClickAnimFrogBlue();
        });
      });
    }
  }

  /// <summary>
  /// Hides the zone while the casket animation plays, then shows it again only if the frog has not
  /// left meanwhile.
  /// </summary>
  private void OnAskFrogBlueClick(MouseResponder m)
  {
    m_zoneAskFrogBlue.Hide();
    PlaySound("06/06_frog_blue_casket");
    PlayFrogAnimation(m_animatorFrogBlue, m_animatorFrogBlueShadow, "fb_casket", 4.88f, () =>
    {
      if (!GameState.Has("06_frog_blue_getout"))
        m_zoneAskFrogBlue.Show();
    });
  }

  /// <summary>
  /// Mirrors BlueFrogLogic for the pink frog, which requires "03_frog_pink_getout". The pink frog
  /// also carries a looping idle sound that each animation stops and restarts.
  /// </summary>
  private void PinkFrogLogic()
  {
    if (!GameState.Has("03_frog_pink_getout"))
    {
      Destroy(m_animatorFrog.gameObject);
      Destroy(m_animatorFrogShadow.gameObject);
    }
    else
    {
      if (!GameState.Has("06_frog_pink_getout"))
      {
        m_buttonLeft.Hide();
        m_buttonRight.Hide();
      }

      PlayClickAnimFrogPink();
    }

    // Лягушка.
    AddTriggerTask(m_zonePushFrogPink, (task) =>
    {
      m_zonePushFrogPink.Hide();
      m_zoneTipCasketLeft.Hide();

      if (!task.complete)
      {
        GameState.Set("06_push_frog_pink", true);
        Destroy(frogPinkTimer);

        StopSound("06/06_frog_idle");
        StopSound("06/06_frog_click");
        PlaySound("06/06_frog_casket");
        // The casket animation lasts 8.733 s. The left casket starts opening 3.25 s into it, and
        // the idle loop resumes afterwards only if the frog is still present.
        PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "casket", 8.733f, () =>
        {
          if (!GameState.Has("06_frog_pink_getout"))
          {
            PlaySound("06/06_frog_idle", true);
            m_zoneAskFrogPink.Show();
          }
        });

        AddTimer(3.25f, (t) =>
        {
          PlaySound("06/06_open_casket");
          m_animationCasketOpenLeft.Play();
          m_animationCasketOpenLeft.onFinish = (a) =>
          {
            m_zoneTakePrincessPortraitLeft.Show();
          };
        });
      }
      else
      {
        PlaySound("06/06_frog_idle", true);
        m_zoneAskFrogPink.Show();
        m_animationCasketOpenLeft.Rewind(false);
        m_animationCasketOpenLeft.Rewind(true);
        m_zoneTakePrincessPortraitLeft.Show();
      }
    }, Cursor.Type.HandAnimated);

    AddTriggerTask(m_zoneTakePrincessPortraitLeft, (task) =>
    {
      m_zoneTakePrincessPortraitLeft.Hide();
      m_zoneAskFrogPink.Hide();
      Destroy(m_layerPrincessPortraitLeft.gameObject);

      if (!task.complete)
      {
        GameState.Set("06_frog_pink_getout", true);

        ToolFoundScreen.Show(Tools.Add("06_portrait_sb"), (tfs) =>
        {
          InventoryPanel.Reload(true);

          // Same destroyed-scene guard as for the blue frog. The idle and open-box sounds are
          // stopped before the exit sound plays.
          if (this != null)
          {
            StopSound("06/06_frog_idle");
            StopSound("06/06_frog_open_box");
            PlaySound("06/06_frog_exit");
            PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "exit", 1.533f, () =>
            {
              Destroy(m_animatorFrog.gameObject);
              Destroy(m_animatorFrogShadow.gameObject);

              ValidateButtons();
              ShowTip("06_take_portrait_sb");
            });
          }
        });
      }
      else
      {
        StopSound("06/06_frog_idle");
        Destroy(m_animatorFrog.gameObject);
        Destroy(m_animatorFrogShadow.gameObject);
      }
    }, Cursor.Type.HandAnimated);
  }

  /// <summary>
  /// Starts the looping idle sound and schedules the next click after 10 to 15 s. The click
  /// callback swaps idle for the click sound, and after 4.333 s this method restarts idle. The loop
  /// ends once "06_push_frog_pink" is set.
  /// </summary>
  private void PlayClickAnimFrogPink()
  {
    if (!GameState.Has("06_push_frog_pink"))
    {
      PlaySound("06/06_frog_idle", true);
      frogPinkTimer = AddTimer(Randomizer.Int(10, 15), (t) =>
      {
        StopSound("06/06_frog_idle");
        PlaySound("06/06_frog_click");
        PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "click", 4.333f, () =>
        {
          PlayClickAnimFrogPink();
        });
      });
    }
  }

  /// <summary>
  /// Stops idle while the open-box animation runs for 4.667 s, then restores idle and the zone
  /// unless the frog has left.
  /// </summary>
  private void OnAskFrogPinkClick(MouseResponder m)
  {
    m_zoneAskFrogPink.Hide();
    StopSound("06/06_frog_idle");
    PlaySound("06/06_frog_open_box");
    PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "open_box", 4.667f, () =>
    {
      if (!GameState.Has("06_frog_pink_getout"))
      {
        PlaySound("06/06_frog_idle", true);
        m_zoneAskFrogPink.Show();
      }
    });
  }

  /// <summary>
  /// Turning back re-raises the turn-page hint until every book object is collected. OnPageExit
  /// must run before the decrement so it hides the old page's objects.
  /// </summary>
  private void OnLeftClick(MouseResponder m)
  {
    if (!GameState.Has("06_book_objects_done"))
      GameState.Set("06_mq_need_turn_page", true);

    OnPageExit();
    currentPage--;
    OnPageEnter();
    ShowCurrentPage();
  }

  private void OnRightClick(MouseResponder m)
  {
    OnPageExit();
    currentPage++;
    OnPageEnter();
    ShowCurrentPage();
  }

  /// <summary>
  /// The prefab path is "book/page_" plus the number, for example "book/page_3". A page with no
  /// such resource simply shows no prefab, but the buttons are still validated.
  /// </summary>
  private void ShowCurrentPage()
  {
    Destroy(m_prefab);
    m_prefab = null;

    var o = Resources.Load("book/page_" + currentPage);
    if (o != null)
    {
      m_prefab = (GameObject)GameObject.Instantiate(o);
      // Parenting under the open-book layer and resetting position, rotation and scale puts the
      // page exactly on the book.
      m_prefab.transform.parent = m_layerBookOpen.transform;
      m_prefab.transform.localPosition = new Vector3(0, 0, 0);
      m_prefab.transform.localEulerAngles = Vector3.zero;
      m_prefab.transform.localScale = Vector3.one;

      // Layer 15 is applied to the prefab and its direct children only, since iterating a
      // Transform yields just one level.
      if (camera != null)
      {
        m_prefab.layer = 15;
        foreach (Transform child in m_prefab.transform)
        {
          child.gameObject.layer = 15;
        }
      }

      // Each TextMesh gets its own new material copied from its font, with the named text shader
      // and a fixed color. Font materials shared with other text are therefore not changed.
      var ms = m_prefab.GetComponentsInChildren<TextMesh>();
      foreach (var m in ms)
      {
        m.renderer.sharedMaterial = new Material(m.font.material);
        m.renderer.sharedMaterial.shader = Shader.Find("evnodor/Text Shader");
        m.renderer.sharedMaterial.color = new Color32(42, 13, 59, 255);
      }
    }

    ValidateButtons();
  }

  /// <summary>
  /// At page 1 only the right button shows. At page 8 with m_pageCount 8 only the left button
  /// shows. On every page between, both show.
  /// </summary>
  private void ValidateButtons()
  {
    if (currentPage == 1)
      m_buttonLeft.Hide();
    else
      m_buttonLeft.Show();

    if (currentPage == m_pageCount)
      m_buttonRight.Hide();
    else
      m_buttonRight.Show();
  }

  private void StartBookInit()
  {
    // Page 7 has no entry, so visiting it only loads its prefab. Within each action, the
    // visibility calls come before any one-time logic.
    m_pageAction = new Dictionary<int, Action>()
    {
      // сначала обязательные действия, далее логика
      { 1, () =>
        {
          SetObjectsVisible("06_take_witch_portrait", m_layerWitchPortrait, m_zoneTakeWitchPortrait);
        }
      },
      { 2, () =>
        {
          SetObjectsVisible("06_take_mail", m_layerMail, m_zoneTakeMail);
          SetObjectsVisible("06_mg_magic_print_blue_wh_complete", m_animationBlueCrystalGlow, m_portalMgMagicPrintBlue);

          // The finished-crystal sequence is toggled only after the crystal was applied in scene
          // 07. It still shares the minigame key, so it disappears together with the glow once the
          // minigame is complete.
          if (GameState.Has("07_crystal_blue_applied"))
            SetObjectsVisible("06_mg_magic_print_blue_wh_complete", m_animationBlueCrystalDone);
        }
      },
      { 3, () =>
        {
          SetObjectsVisible("06_take_ruby", m_layerRuby, m_zoneTakeRuby);
        }
      },
      { 4, () =>
        {
          SetObjectsVisible("06_mg_magic_print_pink_wh_complete", m_animationPinkCrystalGlow, m_portalMgMagicPrintPink);

          if (GameState.Has("04_crystal_pink_applied"))
            SetObjectsVisible("06_mg_magic_print_pink_wh_complete", m_animationPinkCrystalDone);

          // The exit call runs this action too, but by then the enter call has already set the
          // key, so the tip shows once only.
          if (!GameState.Has("06_mg_pink_page_first"))
          {
            GameState.Set("06_mg_pink_page_first", true);
            ShowTip("06_mg_pink_page_first");
          }
        }
      },
      {  5, () =>
        {
          SetObjectsVisible("06_take_spiderweb", m_layerSpiderweb, m_zoneTakeSpiderweb);
        }
      },
      {  6, () =>
        {
          SetObjectsVisible("06_mg_magic_print_green_wh_complete", m_animationGreenCrystalGlow, m_portalMgMagicPrintGreen);

          if (GameState.Has("17_crystal_green_applied"))
            SetObjectsVisible("06_mg_magic_print_green_wh_complete", m_animationGreenCrystalDone);
        }
      },
      { 8, () =>
         {
          SetObjectsVisible("06_take_precious_scorpion", m_layerPreciousScorpion, m_zoneTakePreciousScorpion);
          SetObjectsVisible("06_tip_scheme", m_zoneTipScheme);
        }
      }
    };

    // The first page is entered with no exit call, since nothing was shown before.
    OnPageEnter();
    ShowCurrentPage();
  }

  /// <summary>
  /// Objects stay visible only while the given state key is absent, because the key marks them as
  /// taken or finished. Example: entering page 3 with "06_take_ruby" unset shows and plays the ruby
  /// objects and clears the turn-page hint. With the key set, the hint is raised instead, pointing
  /// to the right button. On exit the objects are hidden and the hint is left untouched. Null
  /// entries, such as destroyed objects or the nulled mail layer, are skipped.
  /// </summary>
  private void SetObjectsVisible(string state, params GameElement[] obj)
  {
    if (!GameState.Has(state))
    {
      foreach (var o in obj)
      {
        if (o != null)
        {
          o.visible = m_actionFlag;
          if (o is CompositionSequence)
          {
            var cs = o as CompositionSequence;
            if (m_actionFlag)
              cs.Play();
            else
              cs.Stop();
          }
        }
      }

      if (m_actionFlag && !GameState.Has("06_book_objects_done"))
        GameState.Set("06_mq_need_turn_page", false);
    }
    else
    {
      if (m_actionFlag && !GameState.Has("06_book_objects_done"))
        GameState.Set("06_mq_need_turn_page", true);
    }
  }

  /// <summary>
  /// Re-runs the current page's action with the show flag set. Pages missing from the dictionary do
  /// nothing.
  /// </summary>
  private void OnPageEnter()
  {
    m_actionFlag = true;

    if (m_pageAction.ContainsKey(currentPage))
      m_pageAction[currentPage]();
  }

  /// <summary>
  /// Runs the same action with the flag cleared, so every object that action would show is hidden
  /// again.
  /// </summary>
  private void OnPageExit()
  {
    m_actionFlag = false;

    if (m_pageAction.ContainsKey(currentPage))
      m_pageAction[currentPage]();
  }

  /// <summary>
  /// Example: six stone sprites register items "06_stone_0" to "06_stone_2" from pairs (0,1), (2,3)
  /// and (4,5), all dropped on m_zoneDragStone.
  /// </summary>
  private void StartGameInit()
  {
    var index = 0;
    for (var i = 0; i < m_layerStone.Count; i += 2)
    {
      var items = new List<Sprite> { m_layerStone[i], m_layerStone[i + 1] };
      RegisterItem("06_stone_" + index, items, m_zoneDragStone, OnUseFinish);
      index++;
    }

    readyToPlay = true;

    // Gems placed on earlier visits are restored through the two Rewind calls without sound.
    for (int i = 0; i < m_animationGemInsert.Count; i++)
    {
      if (GameState.Has("06_book_done_stone_" + i))
      {
        m_animationGemInsert[i].Rewind(false);
        m_animationGemInsert[i].Rewind(true);
      }
    }
  }

  protected override void OnComplete()
  {
    base.OnComplete();
    IfWin();
  }

  /// <summary>
  /// On the first win, the drag-stone hint is cleared and opening waits m_targetAnimTime so the
  /// last gem animation finishes. StartBookInit runs 3.267 s into the open animation, which
  /// destroys itself when it ends. Later visits skip all animation and open the book at once.
  /// </summary>
  private void IfWin()
  {
    m_zoneDragStone.Hide();

    if (!GameState.Has("06_book_opened"))
    {
      GameState.Set("06_mq_need_drag_stone", false);
      AddTimer(m_targetAnimTime, (t) =>
      {
        GameState.Set("06_book_opened", true);

        DestroyBookClose();

        PlaySound("06/06_book_open");
        m_animationBookOpen.ShowAndPlay();
        m_animationBookOpen.onFinish = (a) =>
        {
          Destroy(m_animationBookOpen.gameObject);
          m_layerBookOpen.Show();
          ShowTip("06_book_open");
        };

        AddTimer(3.267f, (tt) =>
        {
          StartBookInit();
        });
      });
    }
    else
    {
      DestroyBookClose();
      Destroy(m_animationBookOpen.gameObject);
      m_layerBookOpen.Show();
      StartBookInit();
    }
  }

  /// <summary>
  /// The index matches the stone pair and the gem animation. Pair 0 plays the "_spider" placement
  /// sound and no wing sound after the glow.
  /// </summary>
  private void OnUseFinish(bool rightUse, int index)
  {
    if (rightUse) // Если подобранные каммни подходят
    {
      GameState.Set("06_book_done_stone_" + index, true);

      // Advances tutorial step 18 on the first correct placement only, since TutorialStoneDone
      // checks the step.
      TutorialStoneDone();

      ScrollTo(m_zoneDragStone.pos, () =>
      {
        m_animationGemInsert[index].Play();
        m_targetAnimTime = m_animationGemInsert[index].duration;
        PlaySound("06/06_put_stone" + (index == 0 ? "_spider" : string.Empty)).onFinish = (a) =>
        {
          PlaySound("06/06_gem_glow");

          if (index != 0)
            PlaySound("06/06_fly_wing");
        };
      });
    }
    else
      ShowTip("06_stone_not_done");
  }

  /// <summary>
  /// Removes the closed book and every gem-insert sequence. The stone sprite list is cleared, but
  /// the objects it referenced are not destroyed here.
  /// </summary>
  private void DestroyBookClose()
  {
    Destroy(m_layerBookClose.gameObject);
    foreach (var o in m_animationGemInsert)
      Destroy(o.gameObject);
    m_layerStone.Clear();
  }

  //Tutorial--------------------------------------------------------------

  private void AddTutorial()
  {
    // Runs only during an unfinished tutorial at step 17 or later, and never while hint data is
    // being collected.
    if (GlobalHint.NeedCollectGameInfo || Tutorial.isComplete || Tutorial.currentStep < 17)
      return;

    Tutorial tut = Tutorial.instance;
    //Take stones

    TutorialStep step17 = new TutorialStep()
    {
      number = 17,
      actionText = "06_take_object_click",
      text = "06_take_object",
      position = new Vector2(870, 255),
      screen = this,
      arrowsPos = new List<Vector2>() { m_layerStone[0].transform.position, m_layerStone[1].transform.position },
      availableObjects = new HashSet<TutorialStep.TutorialActionObject>()
      {
        new TutorialStep.TutorialActionObject()
        {
          alredyUsed = false,
          displayAction = TutorialStep.DisplayAction.None,
          stepAction = TutorialStep.StepAction.None,
          element = m_layerStone[0]
        },

        new TutorialStep.TutorialActionObject()
        {
          alredyUsed = false,
          displayAction = TutorialStep.DisplayAction.None,
          stepAction = TutorialStep.StepAction.None,
          element = m_layerStone[1]
        },
        new TutorialStep.TutorialActionObject()
        {
          alredyUsed = false,
          displayAction = TutorialStep.DisplayAction.None,
          stepAction = TutorialStep.StepAction.Complete,
          elementName = "take_stones"
        }
      }
    };

    // Step 17 completes once both stones are clicked. The per-stone GameState keys let a click
    // made before a reload still count toward the pair.
    m_layerStone[0].onMouseClick += (a) =>
    {
      step17.OnElementAction((MouseResponder)m_layerStone[0]);
      Tutorial.HideArrow(0);
      GameState.Set("tutorial_take_stone_0", true);
      if (GameState.Has("tutorial_take_stone_1"))
      {
        step17.OnElementAction("take_stones");
      }
    };

    m_layerStone[1].onMouseClick += (a) =>
    {
      step17.OnElementAction((MouseResponder)m_layerStone[1]);
      Tutorial.HideArrow(1);
      GameState.Set("tutorial_take_stone_1", true);
      if (GameState.Has("tutorial_take_stone_0"))
      {
        step17.OnElementAction("take_stones");
      }
    };

    //Drag stones to book
    step18 = new TutorialStep()
    {
      number = 18,
      actionText = "06_drag_object_click",
      text = "06_drag_object",
      position = new Vector2(512, 560) + App.ScreenOffset,
      screen = this,
      arrowsPos = new List<Vector2>() { m_zoneDragStone.pos + (UI.wide ? new Vector2(100, 100) : new Vector2(0, -150)) },
      availableObjects = new HashSet<TutorialStep.TutorialActionObject>()
      {
        new TutorialStep.TutorialActionObject()
        {
          alredyUsed = false,
          displayAction = TutorialStep.DisplayAction.Hide,
          stepAction = TutorialStep.StepAction.Complete,
          elementName = "drag_stone"
        }
      }
    };

    // Finishing step 18, the first correct stone drop, marks the whole tutorial complete.
    step18.onFinish += (t) => { Tutorial.isComplete = true; };

    var slots = GenericPanel<SymbolHOPanel>.instance.slots;

    // When the panel has a first slot, the tutorial points a second arrow at it and allows clicks
    // on it.
    if (slots.Count > 0 && slots[0] != null)
    {
      step18.arrowsPos.Add(slots[0].transform.localPosition);
      tut.availablesResponders.Add(slots[0]);
    }

    tut.RegisterTutorialStep(step17);
    tut.RegisterTutorialStep(step18);
    tut.Start(this, false);

    // After a reload at step 17, arrows for stones clicked earlier are hidden again.
    if (Tutorial.currentStep == 17 && GameState.Has("tutorial_take_stone_0"))
      Tutorial.HideArrow(0);

    if (Tutorial.currentStep == 17 && GameState.Has("tutorial_take_stone_1"))
      Tutorial.HideArrow(1);
  }

  private void TutorialStoneDone()
  {
    if (!Tutorial.isComplete && Tutorial.currentStep == 18)
    {
      step18.OnElementAction("drag_stone");
    }
  }
}
