/*
 * Runs the nest zoom, holding two find-tool tasks. A live take of either item sets its take key,
 * which the swamp scene's ValidateLayers uses to hide the matching layer. Once both are found, the
 * composite task disables the zoom.
 */
using UnityEngine;

// Учебное гнездо

public class Scene_18_zoom_nest : ZoomSceneQuadrateBig
{
    [SerializeField] private ActiveZone m_zoneTakeGoldMinersSymbol;
    [SerializeField] private ActiveZone m_zoneTakeLidWithAMole;
    [SerializeField] private Sprite m_layerGoldMinersSymbol;
    [SerializeField] private Sprite m_layerLidWithAMole;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        Task items = MakeCompositeTask("18_zoom_nest_unused",
            AddFindToolTask("18_gold_miners_symbol", m_layerGoldMinersSymbol.gameObject, m_zoneTakeGoldMinersSymbol, delegate (Task task) {
                if (!task.complete) {
                    GameState.Set("18_take_gold_miners_symbol", true);
                }
            }),
            AddFindToolTask("18_lid_with_a_mole", m_layerLidWithAMole.gameObject, m_zoneTakeLidWithAMole, delegate (Task task) {
                if (!task.complete) {
                    GameState.Set("18_take_lid_with_a_mole", true);
                }
            })
        );
        items.onComplete += delegate(Task a) { Disable(); };
    }
}
