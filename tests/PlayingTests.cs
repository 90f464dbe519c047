// Playing: from Play to the first location, the in-game panel, the minigame and symbol HO panels, dialogs, pause,
// tutorial and the last level, as the Player plays them.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayingTests
{
    /// <summary>The texts a player's install holds beside the data folder (localization.xml, read by App at the start).</summary>
    static void Localize(string tables)
    {
        File.WriteAllText(Path.Combine(Isolated.Home, "localization.xml"), "<Localization>" + tables + "</Localization>");
    }

    /// <summary>Starts playing at a level as the main menu's Play does for a profile whose last level it is not yet.</summary>
    static void StartAt(string level, int gameType = 2)
    {
        Play.StartWithProfile(gameType: gameType);
        Player.Frames(10);
        App.StartPlaying(level);
        Player.Frames(10);
    }

    static bool Shown(string name) { return Player.Find(name).GetComponent<GameElement>().visible; }

    static string Text(string name) { return Player.Find(name).GetComponent<TextMesh>().text; }

    [Fact]
    public void LosingTheFocusMutesAndShowsThePauseScreenAndAClickGoesBack()
    {
        Isolated.Run(() =>
        {
            StartAt("01_prison_wh");
            Player.Click("m_hintButton");
            Player.Focus(false);
            Play.Until("pause_screen");
            Assert.Equal(0f, AudioListener.volume);
            float cooldown = (float)GameState.Get("hint_cooldown");
            Player.Frames(30);
            Assert.Equal(cooldown, (float)GameState.Get("hint_cooldown")); // the game stands still
            Player.Click(960, 540);
            Assert.Equal("01_prison_wh", App.screenStack.Top().name);
            Assert.Equal(1f, AudioListener.volume);
            Assert.False(IngamePanel.instance.frozen);
            Assert.Empty(Engine.exceptions);
        });
    }

}
