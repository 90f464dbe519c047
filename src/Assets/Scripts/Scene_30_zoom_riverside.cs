/*
 * Groups the aquarium use and three item pickups into the composite task
 * "30_zoom_riverside_unused", and when that composite completes, the zoom is disabled. Applying
 * the aquarium hides the glowing-fish animation and, when the task is not yet complete, grants
 * "30_glowing_fish" through the found screen before reloading the inventory. The three find-tool
 * callbacks add no behaviour of their own.
 */
using UnityEngine;

#region auto generated
/* auto generated code */
public class Scene_30_zoom_riverside : ZoomSceneBig
{
#pragma warning disable 414, 168, 219
	[SerializeField] private ActiveZone m_zoneApplyAquarium = null;
	[SerializeField] private ActiveZone m_zoneTakeLog = null;
	[SerializeField] private ActiveZone m_zoneTakePuzzle = null;
	[SerializeField] private ActiveZone m_zoneTakeShovel = null;
	[SerializeField] private Sprite m_layerLog = null;
	[SerializeField] private Sprite m_layerPuzzle = null;
	[SerializeField] private Sprite m_layerShovel = null;
	[SerializeField] private CompositionSequence m_animationGlowingFish = null;
#pragma warning restore 414, 168, 219
#endregion

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyAquarium, "30_no_aquarium_1", "30_no_aquarium_2");
    }

    public override void Start()
    {
        base.Start();

        MakeCompositeTask("30_zoom_riverside_unused", 
        AddApplyToolTask("31_aquarium", m_zoneApplyAquarium, task =>
        {
            m_zoneApplyAquarium.Hide();
            m_animationGlowingFish.StopAndHide();
            // The fish is granted only when the task is not yet complete; a restored state just
            // keeps the zone and the animation hidden.
            if (!task.complete)
            {
                ToolFoundScreen.Show(Tools.Add("30_glowing_fish"), tfs =>
                    {
                        InventoryPanel.Reload(true);
                    });
            }
        }),
        AddFindToolTask("30_log", m_layerLog.gameObject, m_zoneTakeLog, task =>
        {
        }),
        AddFindToolTask("29_puzzle#4", m_layerPuzzle.gameObject, m_zoneTakePuzzle, task =>
        {
        }),
        AddFindToolTask("30_shovel", m_layerShovel.gameObject, m_zoneTakeShovel, task =>
        {
        })).onComplete += a =>
        {
            Disable();
        };
    }
}
