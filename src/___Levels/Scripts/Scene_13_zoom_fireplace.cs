/*
 * Runs the fireplace close-up as a chain of tasks. Taking the drawing emblem reveals the
 * fire-salamander zone, and applying the salamander reveals the chili-pepper zone. Applying the
 * pepper lights the fireplace and reveals a zone for taking the salamander back, and taking it
 * disables the close-up. Awake hides the later zones and animations so that only the task
 * callbacks reveal them. The callbacks keep GameState writes and sounds to the branch where
 * task.complete is false; when it is true, they go straight to the end state.
 */
using UnityEngine;



public class Scene_13_zoom_fireplace : ZoomSceneWide
{
  [SerializeField]
  private ActiveZone m_zoneApplyChiliPepper;

  [SerializeField]
  private ActiveZone m_zoneApplyFireSalamander;

  [SerializeField]
  private ActiveZone m_zoneTakeDrawingEmblem;

  [SerializeField]
  private ActiveZone m_zoneTakeFireSalamander;


  [SerializeField]
  private Sprite m_layerDrawingEmblem;


  [SerializeField]
  private CompositionSequence m_animationApplyChiliPepper;

  [SerializeField]
  private CompositionSequence m_animationFireplace;

  [SerializeField]
  private CompositionSequence m_animationLizard;


  public override void Awake()
  {
    base.Awake();

    ShowTipOnClick(m_zoneApplyChiliPepper,   new string[] { "13_no_chili_pepper_1", "13_no_chili_pepper_2" });
    ShowTipOnClick(m_zoneApplyFireSalamander,  new string[] { "13_no_fire_salamander_1", "13_no_fire_salamander_2" });

    m_zoneApplyChiliPepper.Hide();
    m_zoneApplyFireSalamander.Hide();
    m_zoneTakeFireSalamander.Hide();

    m_animationApplyChiliPepper.StopAndHide();
    m_animationFireplace.StopAndHide();
    m_animationLizard.StopAndHide();
  }

  public override void Start()
  {
    base.Start();

    AddFindToolTask("13_drawing_emblem", m_layerDrawingEmblem.gameObject, m_zoneTakeDrawingEmblem, delegate(Task task) {
      m_zoneApplyFireSalamander.Show();

      if (!task.complete)
      {
	ShowTip("13_tip_emblem");
      }
    });

    AddApplyToolTask("09_fire_salamander", m_zoneApplyFireSalamander, delegate(Task task) {
      m_zoneApplyFireSalamander.Hide();
      m_zoneApplyChiliPepper.Show();

      m_animationLizard.ShowAndPlay();

      if (!task.complete)
      {
	GameState.Set("13_lizard_applied", true);

	PlaySound("13/13_apply_fire_salamander");
      }
    });

    AddApplyToolTask ("09_chili_pepper", m_zoneApplyChiliPepper, delegate(Task task) {
      m_zoneApplyChiliPepper.Hide();

      if (!task.complete)
      {
	GameState.Set("13_chili_pepper_applied", true);

	GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);

	PlaySound("13/13_apply_chili_pepper");

        m_animationLizard.StopAndHide();
        m_animationApplyChiliPepper.ShowAndPlay();

	// The fireplace, the second lizard play and the take zone wait for the chili animation to
	// finish. The complete branch below sets the same state at once, without that animation.
	m_animationApplyChiliPepper.onFinish = delegate(CompositionSequence a) {
	  m_animationApplyChiliPepper.Hide();

	  m_animationLizard.ShowAndPlay();
	  m_animationFireplace.ShowAndPlay();

	  PlaySound("13/13_fireplace_fire", true);

	  m_zoneTakeFireSalamander.Show();
	};
      }
      else
      {
	m_animationFireplace.ShowAndPlay();

	PlaySound("13/13_fireplace_fire", true);

	m_zoneTakeFireSalamander.Show();
      }
    },
    Cursor.Type.Apply, true);

    AddTriggerTask(m_zoneTakeFireSalamander, delegate(Task task) {
      m_zoneTakeFireSalamander.Hide();

      if (!task.complete)
      {
	GameState.Set("13_take_fire_salamander", true);

        m_animationLizard.StopAndHide();

	// The salamander tool's state is set to 1 before ToolFoundScreen.Show receives it.
	Tool t = Tools.Get("09_fire_salamander");
	t.state = 1;

	ToolFoundScreen.Show(t, delegate(ToolFoundScreen tfs) {
	  InventoryPanel.Reload(true);
	  // Unity's overloaded null check is true once this component is destroyed. So Disable is
	  // skipped if the scene went away while the found screen was open.
	  if (this != null)
	  {
	    Disable();
	  }
	});
      }
      else
      {
	Disable();
      }
    },
    Cursor.Type.HandAnimated);
  }
}
