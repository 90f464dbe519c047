/*
 * Unlocks the bonus game once the standard game is complete, then starts it from its intro level.
 * Until then the play button is disabled and the enabled art layer is hidden, and clicking the
 * button shows a message for 10 seconds. Once unlocked, the disabled layer is hidden instead. A
 * click starts an unfinished bonus game directly, but a finished one first asks through a yes/no
 * dialog whether to reset it.
 */
using UnityEngine;

public class BonusGameplayScreen : Screen
{
    [SerializeField]
    private Button m_buttonPlay;
    [SerializeField]
    private Sprite m_layerDisable;
    [SerializeField]
    private Sprite m_layerEnable;

    public override void Start( )
    {
        base.Start();
        if(!GameState.Has("STANDART_GAME_HAS_COMPLETE"))
        {
            m_buttonPlay.Disable();
            m_layerEnable.Hide();
        }
        else
        {
            m_layerDisable.Hide();
        }
        m_buttonPlay.onDisabledClick = a=>
        {
            MessageDialog.DoShow("message_dialog", Localization.GetString("extra_se_complete", "common"),null, 10f);
        };
        m_buttonPlay.onMouseClick = a=>
        {
            if(!GameState.Has("COLLECTORS_GAME_HAS_COMPLETE"))
            {
                if(!GameState.Has("COLLECTORS_GAME_FIRST_IN"))
                {
                    GameState.Set("COLLECTORS_GAME_FIRST_IN", true);

                    // The saved last level is cleared only on the very first entry, so play starts
                    // at the intro instead of resuming.
                    Profiles.current.lastLevel = string.Empty;
                    Profiles.current.Save();
                }
                App.StartPlaying("100_intro");
                ExtrasPanel.DoDestroy();
            }
            else
            {
                var prefabName = App.isPhone?"yesno_dialog_mobile":"yesno_dialog";

                RequestDialog<bool>.DoShow(prefabName, dialog =>
                {
                    if( dialog.result )
                    {
                        // The reset wipes every flag, so the unlock and first-entry flags are set
                        // again straight after it.
                        GameState.Reset();
                        GameState.Set("STANDART_GAME_HAS_COMPLETE", true);
                        GameState.Set("COLLECTORS_GAME_FIRST_IN", true);
                        GameState.Set("SHOW_SE_FINISHED_MESSAGE", true);
                        Profiles.current.lastLevel = string.Empty;
                        Profiles.current.Save();
                        App.StartPlaying("100_intro");
                        ExtrasPanel.DoDestroy();
                    }
                }, Localization.GetString("extra_reset_ce", "common"));
            }
        };
    }
}
