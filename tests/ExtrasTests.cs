// The Collector's Edition screens and the edition ends, each loaded by its level id as the game's own callers load
// it (the edition flags stay as they are), and played with clicks and keys as the Player does.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ExtrasTests
{
    /// <summary>Runs frames until the screen is on top and the loading animation's picture of the screen is gone.</summary>
    static void Shown(string screen)
    {
        Play.Until(screen);
        Player.Frames(20);
    }

    [Fact]
    public void ExtrasPanelTabsOpenTheirScreensAndCloseGoesBackToTheMainMenu()
    {
        Isolated.Run(() =>
        {
            Play.StartWithProfile();
            Play.Until("main_menu");
            ExtrasPanel.DoLoad();
            Shown("bonus_gameplay_screen");
            ExtrasPanel.DoLoad(); // a second load while the panel is there: "already exists"
            Player.Frames(1);
            Assert.Single(SceneBuilder.built, "extras_panel");
            Player.Click("m_panelButton[3]");
            Shown("concept_art_screen");
            Player.Click("m_panelButton[4]");
            Shown("music_screen");
            Player.Click("m_panelButton[4]"); // the open tab's button is disabled
            Player.Frames(1);
            Assert.Single(SceneBuilder.built, "music_screen");
            Player.Click("m_buttonClose");
            Play.Until("main_menu");
            Assert.Null(ExtrasPanel.instance);
            Assert.Null(Player.Find("extras_panel"));
            Assert.Empty(Engine.exceptions);
        });
    }
}
