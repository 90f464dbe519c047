/*
 * Runs a casket close-up. A labyrinth piece is picked up, the gold miners' symbol is applied to
 * open the casket, and two items inside are taken, after which the zoom disables itself. Each
 * step's zone is hidden in Awake and revealed by the previous task's callback, both on first
 * completion and when the task is already complete.
 */
using UnityEngine;

public class Scene_20_zoom_casket : ZoomSceneWide {

    [SerializeField] private ActiveZone m_zoneApplyGoldMinersSymbol;
    [SerializeField] private ActiveZone m_zoneTakeClockHands;
    [SerializeField] private ActiveZone m_zoneTakeForgedStars;
    [SerializeField] private ActiveZone m_zoneTakePartOfLabyrinth;
    [SerializeField] private Sprite m_layerClockHands;
    [SerializeField] private Sprite m_layerForgedStars;
    [SerializeField] private Sprite m_layerPartOfLabyrinth;
    [SerializeField] private CompositionSequence m_animationApplyGoldMinersSymbol;

    #region ENGINE

    public override void Awake() {
        base.Awake();

        // Gives the symbol zone a click tip alongside the apply task added in Start.
        ShowTipOnClick(m_zoneApplyGoldMinersSymbol, "20_no_gold_miners_symbol");

        m_zoneApplyGoldMinersSymbol.Hide();
        m_zoneTakeClockHands.Hide();
        m_zoneTakeForgedStars.Hide();
        m_animationApplyGoldMinersSymbol.Stop();
    }

    public override void Start() {
        base.Start();

        AddFindToolTask("19_part_of_labyrinth#3", m_layerPartOfLabyrinth.gameObject, m_zoneTakePartOfLabyrinth, task => {
            // The symbol zone is shown whether the piece is taken now or was taken before.
            m_zoneApplyGoldMinersSymbol.Show();
            if (!task.complete) {
                GameState.Set("20_take_part_of_labyrinth", true);
            }
        });

        AddApplyToolTask("18_gold_miners_symbol", m_zoneApplyGoldMinersSymbol, task => {
            m_zoneApplyGoldMinersSymbol.Hide();
            if (!task.complete) {
                GameState.Set("20_gold_miners_symbol_applied", true);
                PlaySound("20/20_apply_gold_miners_symbol");
                m_animationApplyGoldMinersSymbol.Play();
                m_animationApplyGoldMinersSymbol.onFinish = anim => {
                    m_zoneTakeClockHands.Show();
                    m_zoneTakeForgedStars.Show();
                };
            } else {
                // When the symbol was applied earlier, the opening animation is not played. It is
                // set with Rewind then Rewind(true) before the item zones are shown.
                m_animationApplyGoldMinersSymbol.Rewind();
                m_animationApplyGoldMinersSymbol.Rewind(true);
                m_zoneTakeClockHands.Show();
                m_zoneTakeForgedStars.Show();
            }
        }, Cursor.Type.Apply, false);

        // The two item tasks are grouped so the composite's onComplete can call Disable on the
        // zoom.
        MakeCompositeTask("20_zoom_casket_unused",
            AddFindToolTask("20_forged_stars#1", m_layerForgedStars.gameObject, m_zoneTakeForgedStars, task => {
                if (!task.complete) {
                    GameState.Set("20_take_forged_stars", true);
                }
            }),
            AddFindToolTask("20_clock_hands", m_layerClockHands.gameObject, m_zoneTakeClockHands, task => {
                if (!task.complete) {
                    GameState.Set("20_clock_hands", true);
                }
            }))
            .onComplete += a => {
            Disable();
        };
    }
    #endregion
}
