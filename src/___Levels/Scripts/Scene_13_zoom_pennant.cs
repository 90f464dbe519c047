/*
 * Handles the pennant close-up. The scissors can be taken, and applying the pennant tool swaps the
 * partial pennant for the full pennant animation and then disables the close-up. OnWrongTool
 * intercepts the cloth pennants applied to the pennant zone and shows its own tip.
 */
using System.Collections.Generic;
using UnityEngine;



public class Scene_13_zoom_pennant : ZoomSceneTall
{
  [SerializeField]
  private ActiveZone m_zoneApplyPennant;

  [SerializeField]
  private ActiveZone m_zoneTakeScissors;


  [SerializeField]
  private CompositionSequence m_animationPennant;

  [SerializeField]
  private CompositionSequence m_animationPennantPart;

  [SerializeField]
  private CompositionSequence m_animationScissors;


  [SerializeField]
  private List<CompositionSequence> m_animRandom;

  public override void Awake()
  {
    base.Awake();

    ShowTipOnClick(m_zoneApplyPennant, new string[] { "13_no_pennant" });

    m_animationPennant.StopAndHide();
    PlayRandomAnimations(m_animRandom);
  }

  public override void Start()
  {
    base.Start();

    AddFindToolTask("13_scissors", m_animationScissors.gameObject, m_zoneTakeScissors, delegate(Task task) {
    });

    AddApplyToolTask("12_pennant", m_zoneApplyPennant, delegate(Task task) {
      m_zoneApplyPennant.Hide();

      m_animationPennantPart.StopAndHide();

      m_animationPennant.ShowAndPlay();

      if (!task.complete)
      {
	GameState.Set("13_pennant_applied", true);

	PlaySound("12/12_apply_cloth_pennants");

	// The 1 s delay leaves the full pennant on screen briefly before disabling; the complete
	// branch disables at once.
	DisableAt(1.0f);
      }
      else
      {
	Disable();
      }
    });
  }

  public override void OnWrongTool(ApplyToolTask task)
  {
    string t_str = GenericPanel<InventoryPanel>.instance.activeTool.name;

    if (task.trigger == m_zoneApplyPennant && t_str == "12_cloth_pennants")
    {
      ShowTip("13_wrong_apply_cloth_pennants");

      // The cloth pennants are dropped, and the method returns so the base wrong-tool handling
      // does not also run.
      GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);

      return;
    }

    base.OnWrongTool(task);
  }
}
