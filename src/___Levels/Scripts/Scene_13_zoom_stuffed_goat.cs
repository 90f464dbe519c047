/*
 * Runs the stuffed goat close-up. Taking the shuttle reveals the horn zone, applying the horn
 * plays an animation that reveals the corkscrew, and the corkscrew's found screen disables the
 * close-up. Until the horn is applied, a separate zone replays a push animation with a tip on each
 * click. Awake only stops the push animation, so it stays visible, while the horn zone, corkscrew
 * zone and horn animation start hidden.
 */
using UnityEngine;



public class Scene_13_zoom_stuffed_goat : ZoomSceneTall
{
  [SerializeField]
  private ActiveZone m_zoneApplyHorn;

  [SerializeField]
  private ActiveZone m_zonePushCorkscrew;

  [SerializeField]
  private ActiveZone m_zoneTakeCorkscrew;

  [SerializeField]
  private ActiveZone m_zoneTakeShuttle;


  [SerializeField]
  private Sprite m_layerCorkscrew;

  [SerializeField]
  private Sprite m_layerShuttle;


  [SerializeField]
  private CompositionSequence m_animationApplyHorn;

  [SerializeField]
  private CompositionSequence m_animationPushCorkscrew;


  public override void Awake()
  {
    base.Awake();

    ShowTipOnClick(m_zoneApplyHorn, new string[] { "13_no_horn" });

    m_zonePushCorkscrew.cursor = Cursor.Type.HandAnimated;
    m_zonePushCorkscrew.onMouseClick = OnPushCorkscrewClick;

    m_zoneApplyHorn.Hide();
    m_zoneTakeCorkscrew.Hide();

    m_animationApplyHorn.StopAndHide();
    m_animationPushCorkscrew.Stop();
  }

  public override void Start()
  {
    base.Start();

    AddFindToolTask("13_shuttle", m_layerShuttle.gameObject, m_zoneTakeShuttle, delegate(Task task) {
      m_zoneApplyHorn.Show();

      if (!task.complete)
      {
	GameState.Set("13_take_shuttle", true);
      }
    });

    AddApplyToolTask("12_horn", m_zoneApplyHorn, delegate(Task task) {
      m_zoneApplyHorn.Hide();

      m_zonePushCorkscrew.Hide();
      m_animationPushCorkscrew.StopAndHide();

      m_animationApplyHorn.Show();

      if (!task.complete)
      {
	GameState.Set("13_horn_applied", true);

	PlaySound("13/13_apply_horn");

	m_animationApplyHorn.Play();
	// The take zone appears only after the horn animation ends. The complete branch calls
	// Rewind(true) instead of playing and shows the zone at once.
	m_animationApplyHorn.onFinish = delegate(CompositionSequence a) {
	  m_zoneTakeCorkscrew.Show();
	};
      }
      else
      {
	m_animationApplyHorn.Rewind(true);
	m_zoneTakeCorkscrew.Show();
      }
    });

    AddFindToolTask("13_corkscrew", m_layerCorkscrew.gameObject, m_zoneTakeCorkscrew, delegate(Task task) {
      if (!task.complete)
      {
	GameState.Set("13_take_corkscrew", true);
      }
      else
      {
	Disable();
      }
    });
  }

  private void OnPushCorkscrewClick(MouseResponder m)
  {
    // Hiding the zone during the animation keeps a second click from restarting it. onFinish
    // re-shows the zone only while 13_horn_applied is unset.
    m_zonePushCorkscrew.Hide();

    ShowTip("13_tip_corkscrew");

    PlaySound("13/13_push_corkscrew");

    m_animationPushCorkscrew.Play();
    m_animationPushCorkscrew.onFinish = delegate(CompositionSequence a) {
      if (!GameState.Has("13_horn_applied"))
      {
	m_zonePushCorkscrew.Show();
      }
    };
  }

  protected override void OnToolFoundFinish(Tool tool)
  {
    base.OnToolFoundFinish(tool);

    // This disables the close-up once the corkscrew's found screen ends. The this != null check
    // skips it if the component was destroyed meanwhile.
    if (tool.name == "13_corkscrew" && this != null)
    {
      Disable();
    }
  }
}
