/*
 * Runs a furnace location whose state partly depends on the stars zoom: ValidateLayers reads flags
 * that the zoom writes, and it runs again whenever a zoom closes. Once the stars are solved, the
 * gate opens and a lever appears. Moving the trolley, applying icicles and pulling the lever back
 * then loads another level. Further tasks chain the bucket of ice, the bucket of water, the frozen
 * frog movie and the energy crystal. Each callback writes its flag and plays sound only when
 * task.complete is unset; otherwise it jumps to the end state.
 */
using System;
using UnityEngine;

public class Scene_23_furnace_lava_sw : QuestScene {

  [SerializeField] private ActiveZone m_zoneApplyBucketOfIce;
  [SerializeField] private ActiveZone m_zoneApplyFrozenFrog;
  [SerializeField] private ActiveZone m_zoneApplyIcicles;
  [SerializeField] private ActiveZone m_zoneTakeBucketOfWater;
  [SerializeField] private ActiveZone m_zoneTakeEnergyCrystal;
  [SerializeField] private ActiveZone m_zoneTipLever;
  [SerializeField] private ActiveZone m_zoneTrolleyMove;
  [SerializeField] private ActiveZone m_zoneTrolleyMoveBack;
  [SerializeField] private ActiveZone m_zoneZoomStars;

  [SerializeField] private Sprite m_layerEnergyCrystal;
  [SerializeField] private Sprite m_layerForgedStars;
  [SerializeField] private Sprite m_layerIcicles;
  [SerializeField] private Sprite m_layerMoldForChess;

  [SerializeField] private CompositionSequence m_animationBucket;
  [SerializeField] private CompositionSequence m_animationGateLight;
  [SerializeField] private CompositionSequence m_animationGateOpen;
  [SerializeField] private CompositionSequence m_animationLeverMove;
  [SerializeField] private CompositionSequence m_animationLeverShow;
  [SerializeField] private CompositionSequence m_animationTrolleyMove;

	override public void Awake() {
    base.Awake();
    AudioSystem.PlayInternoise("23/23_idle");
    m_returnLocationID = "22_cave_lava_sw";
    CreateLevelLink("portal_back", "22_cave_lava_sw", Cursor.Type.MoveDown);
    CreateZoomLink(m_zoneZoomStars, "23_zoom_stars");
    ShowTipOnClick(m_zoneApplyBucketOfIce, "23_no_element");
    ShowTipOnClick(m_zoneApplyFrozenFrog, "23_no_element");
    ShowTipOnClick(m_zoneApplyIcicles, "23_no_icicles_1", "23_no_icicles_2");
    ShowTipOnClick(m_zoneTipLever, "23_tip_lever");
    // Of the zones, only m_zoneZoomStars stays visible, so the stars zoom is the first reachable
    // step.
    m_zoneApplyBucketOfIce.Hide();
    m_zoneApplyFrozenFrog.Hide();
    m_zoneApplyIcicles.Hide();
    m_zoneTakeBucketOfWater.Hide();
    m_zoneTakeEnergyCrystal.Hide();
    m_zoneTipLever.Hide();
    m_zoneTrolleyMove.Hide();
    m_zoneTrolleyMoveBack.Hide();
    m_layerEnergyCrystal.Hide();
    m_layerForgedStars.Hide();
    m_layerIcicles.Hide();
    m_animationBucket.StopAndHide();
    m_animationGateOpen.StopAndHide();
    m_animationLeverMove.StopAndHide();
    m_animationLeverShow.StopAndHide();
    m_animationTrolleyMove.Stop();
	}

	override public void Start() {
    base.Start();
    ValidateLayers();
    // The trolley sequence starts only from the lever's onFinish, and the icicle and lever-tip
    // zones appear only after the trolley finishes.
    AddTriggerTask(m_zoneTrolleyMove, task => {
      m_zoneTrolleyMove.Hide();
      if (!task.complete) {
        GameState.Set("23_trolley_move", true);
        PlaySound("23/23_trolley_move");
        m_animationLeverMove.Play();
        m_animationLeverMove.onFinish = _ => {
          m_animationTrolleyMove.Play();
          m_animationTrolleyMove.onFinish = _1 => {
            m_zoneApplyIcicles.Show();
            m_zoneTipLever.Show();
          };
        };
      } else {
        m_animationLeverMove.Rewind();
        m_animationTrolleyMove.Rewind(false);
        m_animationTrolleyMove.Rewind(true);
        m_zoneApplyIcicles.Show();
        m_zoneTipLever.Show();
      }
    }, Cursor.Type.HandAnimated);

    AddApplyToolTask("21_icicles", m_zoneApplyIcicles, task => {
      m_zoneApplyIcicles.Hide();
      m_zoneTipLever.Hide();
      m_zoneTrolleyMoveBack.Show();
      m_layerIcicles.Show();
      if (!task.complete) {
        GameState.Set("23_icicles_applied", true);
        PlaySound("23/23_apply_icicles");
      }
    }, Cursor.Type.Apply, false);

    // The bucket zone is shown in both branches. On the first pull, the lever plays backwards
    // behind the input blocker and then another level loads. When the task is already complete,
    // the else branch hides the icicles and the lever instead.
    AddTriggerTask(m_zoneTrolleyMoveBack, task => {
      m_zoneTrolleyMoveBack.Hide();
      m_zoneApplyBucketOfIce.Show();
      if (!task.complete) {
        GameState.Set("23_trolley_move_back", true);
        m_inputBlocker.Show();
        PlaySound("23/23_lever_move");
        m_animationLeverMove.PlayBackwards();
        m_animationLeverMove.onFinish = _ => {
          App.LoadLevel("21_cave_trolly_sw");
        };
      } else {
        m_layerIcicles.Hide();
        m_animationLeverMove.Hide();
        m_animationTrolleyMove.Rewind(false);
      }
    },  Cursor.Type.HandAnimated);

    // The bucket sequence's object doubles as the layer of the bucket-of-water find task below,
    // which appears once that sequence finishes.
    AddApplyToolTask("25_bucket_of_ice", m_zoneApplyBucketOfIce, task => {
      m_zoneApplyBucketOfIce.Hide();
      m_animationBucket.Show();
      if (!task.complete) {
        GameState.Set("23_bucket_of_ice_applied", true);
        PlaySound("23/23_apply_bucket_of_ice");
        m_animationBucket.Play();
        m_animationBucket.onFinish = _ => {
          m_zoneTakeBucketOfWater.Show();
          ShowTip("23_after_apply_bucket_of_ice");
        };
      } else {
        m_animationBucket.Rewind();
        m_zoneTakeBucketOfWater.Show();
      }
    }, Cursor.Type.Apply, false);

    AddFindToolTask("23_bucket_of_water", m_animationBucket.gameObject, m_zoneTakeBucketOfWater, task => {
      m_zoneApplyFrozenFrog.Show();
      if (!task.complete) { GameState.Set("23_take_bucket_of_water", true); }
    });

    // The movie plays over a fully opaque fade. The callback given to PlayMovie starts the defrost
    // sound, and onFinish stops it, fades out, reveals the crystal and shows the tip only after
    // the achievement. The restore branch only reveals the crystal.
    AddApplyToolTask("26_frozen_frog", m_zoneApplyFrozenFrog, task => {
      m_zoneApplyFrozenFrog.Hide();
      if (!task.complete) {
        GameState.Set("23_frozen_frog_applied", true);
        m_movieFade.Show();
        m_movieFade.opacity = 1f;
        Movie movie = PlayMovie("23_frog_defrost", 11.03f, () => {
          PlaySound("23/23_frog_defrost");
        });
        movie.onFinish = () => {
          m_movieFade.FadeOutAndHide();
          StopSound("23/23_frog_defrost");
          m_layerEnergyCrystal.Show();
          m_zoneTakeEnergyCrystal.Show();
          AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.blue, 1, () => {
            ShowTip("23_after_apply_frozen_frog");
          });
        };
      } else {
        m_layerEnergyCrystal.Show();
        m_zoneTakeEnergyCrystal.Show();
      }
    }, Cursor.Type.Apply, false);

    AddFindToolTask("21_energy_crystal#3", m_layerEnergyCrystal.gameObject, m_zoneTakeEnergyCrystal, task => {
      if (!task.complete) { GameState.Set("23_take_energy_crystal", true); }
    });
	}

  /// <summary>
  /// Mirrors the stars zoom's flags here: taking the mold hides its layer, applied stars appear,
  /// and solving hides them and opens the gate. 23_gate_open is set before the animations start, so
  /// the gate sequence plays at most once; later calls show the lever and trolley zone directly.
  /// </summary>
  private void ValidateLayers() {
    if (GameState.Has("23_take_mold_for_chess")) { m_layerMoldForChess.Hide(); }
    if (GameState.Has("23_forged_stars_applied")) { m_layerForgedStars.Show(); }
    if (GameState.Has("23_stars_done")) {
      m_layerForgedStars.Hide();
      m_animationGateLight.StopAndHide();
      if (!GameState.Has("23_gate_open")) {
        GameState.Set("23_gate_open", true);
        PlaySound("23/23_gate_open");
        m_animationGateOpen.ShowAndPlay();
        m_animationLeverShow.ShowAndPlay();
        m_animationLeverShow.onFinish = _ => {
          m_animationGateOpen.StopAndHide();
          m_animationLeverShow.Hide();
          m_animationLeverMove.Show();
          m_zoneTrolleyMove.Show();
        };
      } else {
        m_animationLeverMove.Show();
        m_zoneTrolleyMove.Show();
      }
    }
  }

  /// <summary>
  /// Running this again after any zoom closes makes progress made in the stars zoom visible without
  /// reloading.
  /// </summary>
  override public void OnZoomClose(ZoomScene zoom) {
    base.OnZoomClose(zoom);
    ValidateLayers();
  }
}
