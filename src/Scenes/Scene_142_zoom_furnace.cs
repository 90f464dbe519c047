using UnityEngine;

/// <summary>
/// 142 - COMPOSICIÓ DEL FORN DE SHORTBREAD
/// </summary>
public class Scene_142_zoom_furnace : ZoomSceneTall
{
    [SerializeField] private ActiveZone m_zoneApplyToyKitchenBoy;           // Eines -> 142_toy_kitchen_boy
    [SerializeField] private ActiveZone m_zoneTakeShortcakes;                // Find -> 142_shortcakes

    [SerializeField] private Sprite m_layerShortcakes;                       // layerShortcakes

    [SerializeField] private CompositionSequence m_animationApplyToyKitchenBoy;     // ANIMACIONS

    public override void Awake()
    {                                                                                       // INICIALITZACIÓ
        base.Awake();

        ShowTipOnClick(m_zoneApplyToyKitchenBoy, "142_no_toy_kitchen_boy");                 // TIPS PER DEFECTE

        m_zoneTakeShortcakes.Hide();                                                        // OCULTA ELS GATILLS

        m_animationApplyToyKitchenBoy.Stop();
    }

    public override void Start()
    {                                                                                       // APARTAT DE CODI EXECUTAT EN PRIMER LLOC
        base.Start();
        AddApplyToolTask("142_toy_kitchen_boy",                                             // ANOMENEM CLAU PER APLICAR
            m_zoneApplyToyKitchenBoy,                                                       // ZONA DE APLICAR
            task =>
            {
                m_zoneApplyToyKitchenBoy.Hide();
                if (!task.complete)                                                         // SI AQUESTA NO HA ESTAT COMPLETADA
                {
                    GameState.Set("142_toy_kitchen_boy_applied", true);
                    PlaySound("142/142_apply_toy_kitchen_boy");
                    m_animationApplyToyKitchenBoy.Play();
                    m_animationApplyToyKitchenBoy.onFinish = a =>
                    {
                        m_zoneTakeShortcakes.Show();
                        ShowTip("142_after_apply_toy_kitchen_boy");
                    };
                }
                else
                {
                    m_animationApplyToyKitchenBoy.Rewind(true);
                    m_zoneTakeShortcakes.Show();
                }
            });

        // 142_shortcakes                                                                   // TASCA DE TROBAR

        AddFindToolTask("142_shortcakes",
            m_layerShortcakes.gameObject,
            m_zoneTakeShortcakes,                                                           // DEFINEIX LA TASCA PER TROBAR EL 142_SHORTCAKES
            task =>
            {
                if (!task.complete)                                                         // SI AQUESTA NO HA ESTAT COMPLETADA
                {
                    GameState.Set("142_take_shortcakes",true);
                    Disable();
                }
                else
                {
                    Disable();
                }
            });
    }
}
