/*
 * Runs a zoomed smithy puzzle as a chain of tasks. Taking the gemstone apple lowers and raises a
 * lever, a lever pull breaks a chain, and later pulls forge an applied preform star and an applied
 * dented handwheel. Awake hides the follow-up zones, and each callback registered in Start reveals
 * the zones for the next step. When a callback sees task.complete already set, it skips sound,
 * tips and GameState writes and goes straight to the end state with Rewind. Every lever pull goes
 * through PlayHandsAnim, and taking the forged star, pick and handwheel disables the zoom.
 */
using System;
using UnityEngine;

public class Scene_22_zoom_dwarf_smith : ZoomSceneTall {

  [SerializeField] private ActiveZone m_zoneApplyDentedHandwheel;
  [SerializeField] private ActiveZone m_zoneApplyPreformStar;
  [SerializeField] private ActiveZone m_zoneClickLever;
  [SerializeField] private ActiveZone m_zoneLeverChain;
  [SerializeField] private ActiveZone m_zoneLeverForgedStar;
  [SerializeField] private ActiveZone m_zoneLeverHandwheel;
  [SerializeField] private ActiveZone m_zoneTakeForgedStar;
  [SerializeField] private ActiveZone m_zoneTakeGemstoneApple;
  [SerializeField] private ActiveZone m_zoneTakeHandwheel;
  [SerializeField] private ActiveZone m_zoneTakePick;
  [SerializeField] private ActiveZone m_zoneTipDentedHandwheel;
  [SerializeField] private ActiveZone m_zoneTipPickChain;
  [SerializeField] private ActiveZone m_zoneTipPreformStar;

  [SerializeField] private Sprite m_layerForgedStar;
  [SerializeField] private Sprite m_layerGemstoneApple;
  [SerializeField] private Sprite m_layerHandwheel;

  [SerializeField] private CompositionSequence m_animationChain;
  [SerializeField] private CompositionSequence m_animationForgedStar;
  [SerializeField] private CompositionSequence m_animationHands;
  [SerializeField] private CompositionSequence m_animationHandwheel;
  [SerializeField] private CompositionSequence m_animationLever;
  [SerializeField] private CompositionSequence m_animationLeverDown;
  [SerializeField] private CompositionSequence m_animationPick;

	override public void Awake() {
    base.Awake();
    ShowTipOnClick(m_zoneApplyDentedHandwheel, "22_no_element");
    ShowTipOnClick(m_zoneApplyPreformStar, "22_no_element");
    ShowTipOnClick(m_zoneTipDentedHandwheel, "22_tip_dented_handwheel");
    ShowTipOnClick(m_zoneTipPickChain, "22_tip_pick_chain");
    ShowTipOnClick(m_zoneTipPreformStar, "22_tip_preform_star");
    m_zoneClickLever.cursor = Cursor.Type.HandAnimated;
    m_zoneClickLever.onMouseClick = OnLeverClick;
    // The apple zone and the pick-chain tip zone are not hidden here, so they are the entry
    // points. Every other zone reappears only from a task callback or OnToolFoundFinish.
    m_zoneApplyDentedHandwheel.Hide();
    m_zoneApplyPreformStar.Hide();
    m_zoneClickLever.Hide();
    m_zoneLeverChain.Hide();
    m_zoneLeverForgedStar.Hide();
    m_zoneLeverHandwheel.Hide();
    m_zoneTakeForgedStar.Hide();
    m_zoneTakeHandwheel.Hide();
    m_zoneTakePick.Hide();
    m_zoneTipDentedHandwheel.Hide();
    m_zoneTipPreformStar.Hide();
    m_animationChain.Stop();
    m_animationForgedStar.StopAndHide();
    m_animationHands.Stop();
    m_animationHandwheel.StopAndHide();
    m_animationLever.StopAndHide();
    m_animationLeverDown.Stop();
	}

	override public void Start() {
    base.Start();
    // A first take only writes the flag, and OnToolFoundFinish plays the lever animation. On a
    // restored task, the else branch sets the same end state that animation's onFinish reaches,
    // without the tip.
    AddFindToolTask("20_gemstone_apple#2", m_layerGemstoneApple.gameObject, m_zoneTakeGemstoneApple, task => {
      if (!task.complete) { GameState.Set("22_take_gemstone_apple", true); }
      else {
        m_animationLeverDown.Hide();
        m_animationLever.Show();
        m_zoneLeverChain.Show();
      }
    });

    // Breaking the chain hides its tip zone. After the hands finish, it opens three options at
    // once: taking the pick, an idle lever click, and applying the preform star.
    AddTriggerTask(m_zoneLeverChain, task => {
      m_zoneLeverChain.Hide();
      m_zoneTipPickChain.Hide();
      if (!task.complete) {
        GameState.Set("22_destroy_pick_chain", true);
        PlaySound("22/22_lever_chain");
        PlayHandsAnim(m_animationChain, () => {
          m_zoneTakePick.Show();
          m_zoneClickLever.Show();
          m_zoneApplyPreformStar.Show();
          ShowTip("22_after_break_chain");
        });
      } else {
        m_animationChain.Rewind();
        m_zoneTakePick.Show();
        m_zoneClickLever.Show();
        m_zoneApplyPreformStar.Show();
      }
    }, Cursor.Type.HandAnimated);

    // The idle lever click is withdrawn, so the only lever action left is the forging trigger. The
    // forged star sequence is shown here but plays only when that trigger fires.
    AddApplyToolTask("24_preform_star", m_zoneApplyPreformStar, task => {
      m_zoneApplyPreformStar.Hide();
      m_zoneClickLever.Hide();
      m_zoneLeverForgedStar.Show();
      m_zoneTipPreformStar.Show();
      m_animationForgedStar.Show();
      if (!task.complete) { GameState.Set("22_preform_star_applied", true); }
    });

    AddTriggerTask(m_zoneLeverForgedStar, task => {
      m_zoneLeverForgedStar.Hide();
      m_zoneTipPreformStar.Hide();
      if (!task.complete) {
        GameState.Set("22_forged_star_done", true);
        PlaySound("22/22_lever_use");
        PlayHandsAnim(m_animationForgedStar, () => {
          m_zoneTakeForgedStar.Show();
          m_zoneClickLever.Show();
          ShowTip("22_tip_forged_star");
        });
      } else {
        m_animationForgedStar.Rewind();
        m_zoneTakeForgedStar.Show();
        m_zoneClickLever.Show();
      }
    }, Cursor.Type.HandAnimated);

    // Kept in a local because this task is also one of the three parts of the composite task
    // below.
    FindToolTask takeForgedStar = AddFindToolTask("20_forged_stars#6", m_layerForgedStar.gameObject, m_zoneTakeForgedStar, task => {
      m_zoneApplyDentedHandwheel.Show();
      if (!task.complete) { GameState.Set("22_take_forged_star", true); }
    });

    // Follows the same pattern as the preform star: the idle lever click stays hidden until the
    // handwheel has been forged.
    AddApplyToolTask("27_dented_handwheel", m_zoneApplyDentedHandwheel, task => {
      m_zoneApplyDentedHandwheel.Hide();
      m_zoneClickLever.Hide();
      m_zoneLeverHandwheel.Show();
      m_zoneTipDentedHandwheel.Show();
      m_animationHandwheel.Show();
      if (!task.complete) { GameState.Set("22_dented_handwheel_applied", true); }
    }, Cursor.Type.Apply, false);

    AddTriggerTask(m_zoneLeverHandwheel, task => {
      m_zoneLeverHandwheel.Hide();
      m_zoneTipDentedHandwheel.Hide();
      if (!task.complete) {
        GameState.Set("22_handwheel_done", true);
        PlaySound("22/22_lever_use");
        PlayHandsAnim(m_animationHandwheel, () => {
          m_zoneTakeHandwheel.Show();
          m_zoneClickLever.Show();
        });
      } else {
        m_animationHandwheel.Rewind();
        m_zoneTakeHandwheel.Show();
        m_zoneClickLever.Show();
      }
    },  Cursor.Type.HandAnimated);

    // Completes once the forged star, pick and handwheel have all been taken, and the zoom then
    // disables itself.
    MakeCompositeTask("22_zoom_dwarf_smith_unused",
      takeForgedStar,
      AddFindToolTask("22_pick", m_animationPick.gameObject, m_zoneTakePick, task => {
        if (!task.complete) { GameState.Set("22_take_pick", true); }
      }),
      AddFindToolTask("22_handwheel", m_layerHandwheel.gameObject, m_zoneTakeHandwheel, task => {
        if (!task.complete) { GameState.Set("22_take_handwheel", true); }
      })

    ).onComplete += _ => {
      Disable();
    };
	}

  /// <summary>
  /// Only the gemstone apple starts the lever-down animation. The this != null test uses Unity's
  /// destroyed-object equality, so a scene already destroyed is skipped. The onFinish handler
  /// reproduces the apple task's restore state and adds a tip.
  /// </summary>
  protected override void OnToolFoundFinish(Tool tool) {
    base.OnToolFoundFinish(tool);
    if (tool.name == "20_gemstone_apple" && this != null) {
      PlaySound("22/22_lever_down");
      m_animationLeverDown.Play();
      m_animationLeverDown.onFinish = _ => {
        m_animationLeverDown.Hide();
        m_animationLever.Show();
        m_zoneLeverChain.Show();
        ShowTip("22_tip_lever_done");
      };
    }
  }

  /// <summary>
  /// An idle pull with no puzzle effect. Input stays blocked until the hands finish, so it cannot
  /// overlap another sequence. Afterwards, a reminder tip appears if the star is forged but not yet
  /// taken.
  /// </summary>
  private void OnLeverClick(MouseResponder m) {
    m_inputBlocker.Show();
    PlaySound("22/22_lever_use");
    PlayHandsAnim(null, () => {
      m_inputBlocker.Hide();
      if (GameState.Has("22_forged_star_done") && !GameState.Has("22_take_forged_star")) { ShowTip("22_tip_forged_star"); }
    });
  }

  /// <summary>
  /// The lever sequence starts at once, and 0.5 seconds later the optional step animation and the
  /// hands start together. onFinish waits on the hands, not on startAnim. Each call replaces the
  /// hands' onFinish handler, so only the latest caller's follow-up runs.
  /// </summary>
  private void PlayHandsAnim(CompositionSequence startAnim = null, Action onFinish = null) {
    m_animationLever.Play();
    AddTimer(0.5f, t => {
      if (startAnim != null) { startAnim.Play(); }
      m_animationHands.Play();
      m_animationHands.onFinish = _ => {
        if (onFinish != null) { onFinish(); }
      };
    });
  }
}
