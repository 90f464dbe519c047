/*
 * Runs a drag puzzle. After the forged stars are applied, each sprite in m_layerStar is dragged
 * onto the sprite at the same index in m_layerStarRight, and the puzzle is won when every one of
 * those is visible. Star 0 stays locked until the chess mold is taken. Placed stars persist as
 * per-index GameState flags that StartGame uses to rebuild progress. Winning sets 23_stars_done,
 * which the furnace scene reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_23_zoom_stars : ZoomSceneBig {

  [SerializeField] private ActiveZone m_zoneApplyForgedStars;
  [SerializeField] private ActiveZone m_zoneTakeMoldForChess;

  [SerializeField] private Sprite m_layerMoldForChess;

  [SerializeField] private CompositionSequence m_animationApplyForgedStars;
  [SerializeField] private CompositionSequence m_animationResolve;
  [SerializeField] private List<Sprite> m_layerStar;
  [SerializeField] private List<Sprite> m_layerStarRight;

  private int m_targetIndex;

  private Vector3 m_rightPos = Vector3.zero;
  /// <summary>
  /// Tolerance checked separately on x and y between the drop position and the target sprite's
  /// position.
  /// </summary>
  private float MAX_DIF = 100f;

  override public void Awake() {
    base.Awake();
    ShowTipOnClick(m_zoneApplyForgedStars, "23_no_forged_stars");
    m_animationApplyForgedStars.Stop();
    m_animationResolve.StopAndHide();
  }

	override public void Start() {
    base.Start();
    // Set on every Start and removed in either branch of the mold callback, so star 0 is locked
    // only while the mold is untaken.
    GameState.Set("23_cannot_move_star_0", true);
    AddFindToolTask("21_mold_for_chess#1", m_layerMoldForChess.gameObject, m_zoneTakeMoldForChess, task => {
      GameState.Remove("23_cannot_move_star_0");
      if (!task.complete) { GameState.Set("23_take_mold_for_chess", true); }
    });
    AddApplyToolTask("20_forged_stars", m_zoneApplyForgedStars, task => {
      m_zoneApplyForgedStars.Hide();
      isNeededVisit = true;
      if (!task.complete) {
        GameState.Set("23_forged_stars_applied", true);
        PlaySound("23/23_apply_forged_stars");
        m_animationApplyForgedStars.Play();
        m_animationApplyForgedStars.onFinish = _ => {
          StartGame();
          ShowTip("23_after_apply_forged_stars");
        };
      } else {
        m_animationApplyForgedStars.Rewind(false);
        m_animationApplyForgedStars.Rewind(true);
        StartGame();
      }
    }, Cursor.Type.Apply, false);
	}

  /// <summary>
  /// When the base class offers no hint during the puzzle, it picks the first star that is neither
  /// locked nor placed. It circles that star's target and returns the loose star's position.
  /// </summary>
  override public Vector2? GlobalHintCandidate() {
    Vector2? globalHint = base.GlobalHintCandidate();
    if (globalHint == null) {
      if (GameState.Has("23_forged_stars_applied") && !GameState.Has("23_stars_done")) {
        for (int i = 0; i < m_layerStar.Count; ++i) {
          if (!GameState.Has("23_cannot_move_star_" + i) && !GameState.Has("23_star_done_" + i)) {
            IngamePanel.ShowHintCircleOnObject(m_layerStarRight[i].gameObject);
            return m_layerStar[i].transform.position;
          }
        }
      }
    }
    return globalHint;
  }

  private void StartGame() {
    for (int i = 0; i < m_layerStar.Count; ++i) {
      if (GameState.Has("23_star_done_" + i)) {
        m_layerStar[i].Hide();
        m_layerStarRight[i].Show();
      }
    }
    // If saved flags already show every target, the win runs at once and no drag handlers are
    // attached.
    if (!CheckWinPos()) {
      
      foreach(Sprite item in m_layerStar) {
        item.cursor = Cursor.Type.HandAnimated;
        item.onMouseDown = m => {
          // The index is found by position in the list, so both lists must stay in the same order.
          // m_targetIndex is shared by all handlers, which works because only one drag is active
          // at a time.
          m_targetIndex = m_layerStar.IndexOf(m as Sprite);
          m_rightPos = m_layerStarRight[m_targetIndex].transform.position;
          m_layerStar[m_targetIndex].Hide();
          m_layerStarRight[m_targetIndex].Show();
          App.DragItem(m_layerStarRight[m_targetIndex],  pos => {
            // The target snaps back to its stored position on every drop. With MAX_DIF 100, a drop
            // offset by (60, -90) is accepted, but one offset by (120, 10) is rejected. A rejected
            // drop or a locked star swaps the sprites back.
            m_layerStarRight[m_targetIndex].transform.position = m_rightPos;
            if (!GameState.Has("23_cannot_move_star_" + m_targetIndex) 
            && Mathf.Abs(pos.x - m_rightPos.x) < MAX_DIF 
            && Mathf.Abs(pos.y - m_rightPos.y) < MAX_DIF) {
              GameState.Set("23_star_done_" + m_targetIndex, true);
              PlaySound("23/23_put_star");
              if(CheckWinPos()) {
                IfWin();
              }
              return true;
            }
            m_layerStarRight[m_targetIndex].Hide();
            m_layerStar[m_targetIndex].Show();
            return false;
          }, null);
        };
      }
    } else {
      IfWin();
    }
  }

  /// <summary>
  /// Returns true for an empty list.
  /// </summary>
  private bool CheckWinPos() {
    bool win = true;
    foreach(Sprite item in m_layerStarRight) {
      if (!item.visible) {
        win = false;
        break;
      }
    }
    return win;
  }

  /// <summary>
  /// Only the first win plays the resolve animation and disables the zoom after its duration; later
  /// calls disable it at once.
  /// </summary>
  private void IfWin() {
    isNeededVisit = false;
    if (!GameState.Has("23_stars_done")) {
      GameState.Set("23_stars_done", true);
      PlaySound("23/23_resolve");
      m_animationApplyForgedStars.Hide();
      m_animationResolve.ShowAndPlay();
      DisableAt(m_animationResolve.duration);
    } else {
      Disable();
    }
  }
}
