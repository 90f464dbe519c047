/*
 * Sets up the help close-up: random animations and tip lines on one zone from Awake, and a find
 * task for the feather layer whose callback records 13_take_ostrich_feather when task.complete is
 * false.
 */
using System.Collections.Generic;
using UnityEngine;



public class Scene_13_zoom_help : ZoomSceneWide
{
  [SerializeField]
  private ActiveZone m_zoneTakeOstrichFeather;

  [SerializeField]
  private ActiveZone m_zoneTipHelp;


  [SerializeField]
  private Sprite m_layerOstrichFeather;


  [SerializeField]
  private List<CompositionSequence> m_animRandom;

  public override void Awake()
  {
    base.Awake();

    ShowTipOnClick(m_zoneTipHelp, new string[] { "13_tip_help_1", "13_tip_help_2" });
    PlayRandomAnimations(m_animRandom);
  }

  public override void Start()
  {
    base.Start();

    AddFindToolTask("11_ostrich_feather#3", m_layerOstrichFeather.gameObject, m_zoneTakeOstrichFeather, delegate(Task task) {
      if (!task.complete)
      {
	GameState.Set("13_take_ostrich_feather", true);
      }
    });
  }
}
