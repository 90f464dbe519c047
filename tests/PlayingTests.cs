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
    public void DiaryShowsTheJournalsPagesAndTheAchievementPapersAndClearsTheNewEntryMark()
    {
        Isolated.Run(() =>
        {
            StartAt("01_prison_wh"); // the first visit adds page_1 to the journal
            Assert.Equal(new[] { "page_1" }, Profiles.current.journal.pages);
            Assert.True((bool)GameState.Get("diary_new_chapter"));
            Assert.False(IngamePanel.instance.btnDiary.visible);
            Player.Click("m_buttonDiaryRecord");
            Play.Until("diary_screen");
            Assert.False((bool)GameState.Get("diary_new_chapter"));
            Assert.NotNull(Player.Find("page_1(Clone)"));
            Assert.False(Player.Find("m_buttonRight").GetComponent<Button>().visible); // one page only
            Player.Click("m_buttonTabAchievement");
            Assert.Null(Player.Find("page_1(Clone)"));
            Assert.NotNull(Player.Find("paper_frog_0(Clone)"));
            Player.Click("m_buttonRight");
            Assert.NotNull(Player.Find("paper_frog_1(Clone)"));
            Assert.Equal(1f, (float)GameState.Get("diary_current_paper"));
            Player.Click("m_buttonClose");
            Play.Until("01_prison_wh");
            Player.Frames(30);
            Assert.True(IngamePanel.instance.btnDiary.visible);
            Assert.Empty(Engine.exceptions);
        });
    }


    [Fact]
    public void MinigameHelpOpensTheInfoWindowAndSkipAfterItsCooldownAsksThenCompletesItAsSkipped()
    {
        Isolated.Run(() =>
        {
            Play.EnableConsole(); // R, the testers' key, ends a cooldown at once
            Localize("<table_tips key_skip_being_cooldowned='Not yet'/><table_help key_03_mg_teeth_statue_wh='Ring the bell'/>");
            StartAt("03_mg_teeth_statue_wh", gameType: 0);
            Assert.True(GenericPanel<MinigamePanel>.visible);
            Assert.True(IngamePanel.instance.btnReturn.visible);
            Player.Click("m_helpButton");
            Play.Until("info_window");
            Assert.Equal("Ring the bell", Text("m_content"));
            Player.Key(KeyCode.Escape);
            Play.Until("03_mg_teeth_statue_wh");
            Player.Frames(30);
            Player.Click("m_skipButton");
            Player.Frames(2);
            Assert.Equal("Not yet", Text("m_tipText"));
            Assert.Equal("03_mg_teeth_statue_wh", App.screenStack.Top().name);
            Assert.InRange(MinigamePanel.skipCooldown, 58f, 59f);
            Player.Key(KeyCode.R);
            Player.Click("m_skipButton");
            Play.Until("yesno_dialog");
            Player.Click("m_btnOk");
            Play.Until("03_statue_wh");
            Assert.True(GameState.Has("03_mg_teeth_statue_wh_complete"));
            Assert.True(GameState.Has("03_mg_teeth_statue_wh_skipped"));
            Assert.False(GenericPanel<MinigamePanel>.visible);
            Assert.Empty(Engine.exceptions);
        });
    }


    [Fact]
    public void SymbolHOPanelAssemblesTheScenesItemsFromTheirPiecesAndTheLastOneCompletesTheScene()
    {
        Isolated.Run(() =>
        {
            Localize("<table_tips key_incomplete_tool='Find all its pieces' key_06_stone_not_done='Not there'/>");
            StartAt("06_book_wh");
            Assert.True(SymbolHOPanel.visible);
            Assert.Equal(8, SymbolHOPanel.instance.slots.Count(s => s.item != null)); // eight stones, two pieces each
            Player.Click("m_layerStone[0]");
            Player.Click("m_slots[0]");
            Assert.Equal("Find all its pieces", Text("m_tipText"));
            for (int i = 1; i < 16; i++)
                Player.Click("m_layerStone[" + i + "]");
            Player.Frames(20);
            Assert.Equal("1_2", GameState.Get("06_stone_7_ho_item_pieces_id"));
            Player.Click("m_slots[0]");
            Player.Click(960, 540); // dropped beside the book
            Assert.Equal("Not there", Text("m_tipText"));
            for (int i = 0; i < 8; i++)
            {
                Assert.False((bool)GameState.Get("06_book_wh_ho_complete", false));
                Player.Click("m_slots[0]");
                Player.Click("m_zoneDragStone");
            }
            Assert.True((bool)GameState.Get("06_stone_7_already_used_ho_item"));
            Assert.True((bool)GameState.Get("06_book_wh_ho_complete"));
            Assert.False(SymbolHOPanel.visible);
            Assert.Empty(Engine.exceptions);
        });
    }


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
