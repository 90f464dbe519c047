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
        // The tables are wrapped in a Localization root and written to the home folder, where the
        // game reads them at start. Each test writes only the keys it checks.
        File.WriteAllText(Path.Combine(Isolated.Home, "localization.xml"), "<Localization>" + tables + "</Localization>");
    }

    /// <summary>Starts playing at a level as the main menu's Play does for a profile whose last level it is not yet.</summary>
    static void StartAt(string level, int gameType = 2)
    {
        // The default game type 2 is the one the hint test counts as expert, where the hint
        // cooldown runs at a third of the speed.
        Play.StartWithProfile(gameType: gameType);
        Player.Frames(10);
        // StartPlaying is given the level directly, so the profile's last level and the intro are
        // bypassed.
        App.StartPlaying(level);
        Player.Frames(10);
    }

    static bool Shown(string name) { return Player.Find(name).GetComponent<GameElement>().visible; }

    static string Text(string name) { return Player.Find(name).GetComponent<TextMesh>().text; }

    [Fact]
    public void IntroPlaysItsMovieWithSubtitlesForItsLengthAndSkipLeadsToThePrisonWithThePanels()
    {
        Isolated.Run(() =>
        {
            Localize("<table_00_intro.srt><Subtitle id='1' timeStart='1' timeEnd='3' text='Long ago'/>"
                + "<Subtitle id='2' timeStart='4' timeEnd='6' text='The frogs'/></table_00_intro.srt>");
            Play.StartWithProfile();
            Player.Frames(10);
            App.StartPlaying();
            // The subtitle timings imply 1/30 s a frame. 60 frames is 2 s, inside the first
            // subtitle's 1 to 3 s.
            Player.Frames(60);
            Assert.Equal("00_intro", App.screenStack.Top().name);
            Assert.False(IngamePanel.visible);
            var subtitle = Player.Find("Subtitle text").GetComponent<TextMesh>();
            Assert.Equal("Long ago", subtitle.text);
            Assert.True(subtitle.renderer.enabled);
            // 105 frames is 3.5 s, between the two subtitles, so the text is hidden but not
            // replaced. At 135 frames, 4.5 s, the second one shows.
            Player.Frames(45);
            Assert.False(subtitle.renderer.enabled);
            Player.Frames(30);
            Assert.Equal("The frogs", subtitle.text);
            // the movie file is not there: it plays for the length the scene gives (78.96 s), 4.5 s of it gone
            Assert.Equal(78.96f - 4.5f, Player.Find("intro_w1280").GetComponent<Timer>().timeToFire, 1);
            // A click anywhere on the movie does not leave it. Only the skip button does.
            Player.Click(960, 540);
            Assert.Equal("00_intro", App.screenStack.Top().name);
            Player.Click("button_skip");
            Player.Frames(2);
            // The entries after the first two are checked. The prison is built after the intro,
            // and the tutorial's yes/no dialog opens on top of it.
            Assert.Equal(new[] { "ingame_panel", "inventory_panel", "symbol_ho_panel", "00_intro", "01_prison_wh", "yesno_dialog" }, SceneBuilder.built.Skip(2));
            Assert.True(IngamePanel.visible);
            Assert.True(GenericPanel<InventoryPanel>.visible);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void HintShowsAnOpenTaskThenCoolsDownAsTheGameStatesHintCooldown()
    {
        Isolated.Run(() =>
        {
            Localize("<table_tips key_hint_being_cooldowned='Wait for the hint'/>");
            StartAt("01_prison_wh");
            Player.Click("m_hintButton");
            var circle = IngamePanel.instance.hintCircle;
            Assert.True(circle.visible);
            // The hint circle is moved onto the zone of the open task, here the spoon, and the
            // cooldown starts at 30.
            Assert.Equal((Vector2)Player.Find("m_zoneTakeSpoon").transform.position, (Vector2)circle.transform.position);
            Assert.Equal(30f, (float)GameState.Get("hint_cooldown"), 1);
            Player.Frames(100);
            Assert.False(circle.visible);
            Player.Click("m_hintButton");
            Assert.Equal("Wait for the hint", Text("m_tipText"));
            // 30 - 3.4 / 3 is about 28.87, which falls inside the range.
            Assert.InRange((float)GameState.Get("hint_cooldown"), 28.7f, 29f); // 3.4 s gone, counted at a third of the speed in an expert game
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void MenuButtonAndEscOpenTheIngameMenuWhoseMainMenuAsksFirstAndSavesTheProfile()
    {
        Isolated.Run(() =>
        {
            StartAt("01_prison_wh");
            // The menu button and Escape both open the in-game menu. Help, Options and Continue
            // each return to it, or to the level, as the Play.Until steps check.
            Player.Click("m_menuButton");
            Play.Until("ingame_menu");
            Player.Click("m_btnHelp");
            Play.Until("main_menu_help");
            Player.Key(KeyCode.Escape);
            Play.Until("ingame_menu");
            Player.Click("m_btnContinue");
            Play.Until("01_prison_wh");
            Player.Key(KeyCode.Escape);
            Play.Until("ingame_menu");
            Player.Click("m_btnOptions");
            Play.Until("options");
            Player.Key(KeyCode.Escape);
            Play.Until("ingame_menu");
            Player.Click("m_btnMainMenu");
            // The in-game menu's Main Menu asks first. Cancel stays in the menu, and only OK
            // leaves the level and hides the panel.
            Play.Until("yesno_dialog");
            Player.Click("m_btnCancel");
            Play.Until("ingame_menu");
            Player.Click("m_btnMainMenu");
            Play.Until("yesno_dialog");
            Player.Click("m_btnOk");
            Play.Until("main_menu");
            Assert.False(IngamePanel.visible);
            // The profile file is searched for anywhere under the home and must be the only match.
            // It has to record the level that was left.
            var profile = File.ReadAllText(Directory.GetFiles(Isolated.Home, "Tester.xml", SearchOption.AllDirectories).Single());
            Assert.Contains("LastLevel=\"01_prison_wh\"", profile);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void DiaryShowsTheJournalsPagesAndTheAchievementPapersAndClearsTheNewEntryMark()
    {
        Isolated.Run(() =>
        {
            StartAt("01_prison_wh"); // the first visit adds page_1 to the journal
            Assert.Equal(new[] { "page_1" }, Profiles.current.journal.pages);
            // The new-page flag is set on the first visit. Opening the diary clears it, and the
            // diary button shows again about 30 frames after the diary closes.
            Assert.True((bool)GameState.Get("diary_new_chapter"));
            Assert.False(IngamePanel.instance.btnDiary.visible);
            Player.Click("m_buttonDiaryRecord");
            Play.Until("diary_screen");
            Assert.False((bool)GameState.Get("diary_new_chapter"));
            Assert.NotNull(Player.Find("page_1(Clone)"));
            // With only page_1 in the journal, there is no page to move right to.
            Assert.False(Player.Find("m_buttonRight").GetComponent<Button>().visible); // one page only
            Player.Click("m_buttonTabAchievement");
            // The achievement tab takes the journal page away and shows the first frog's paper.
            // Moving right shows the next paper and stores its index, 1, in diary_current_paper.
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
    public void TransitionArrowsShowTheWaysTheTipBarShowsTipsAndTheReturnButtonLeavesAZoom()
    {
        Isolated.Run(() =>
        {
            Localize("<table_tips key_01_no_collar_1='No collar' key_01_no_collar_2='Still no collar'/>");
            StartAt("01_prison_wh", gameType: 0);
            Player.Click("m_btnCancel"); // no tutorial
            // A click on the transition zone puts a cursor hint on each way that is open. The
            // handbrake zoom is not open yet, so it gets none.
            Player.Click("m_zoneTransition");
            Assert.NotNull(Player.Find("m_zoneZoomFloor").transform.Find("cursorHint"));
            Assert.Null(Player.Find("m_zoneZoomHandbrake").transform.Find("cursorHint")); // not open yet
            Player.Click("m_zoneApplyCollar");
            Player.Frames(10);
            Assert.Equal("No collar", Text("m_tipText"));
            float shownY = Player.Find("m_tipBg").transform.position.y;
            // A second click on the same zone shows the next tip for that key, not the first one
            // again.
            Player.Click("m_zoneApplyCollar");
            Assert.Equal("Still no collar", Text("m_tipText"));
            Player.Frames(200); // a tip stays 6 s
            // 200 frames is about 6.7 s, past the 6 s a tip stays, so the bar has slid 100 units
            // down from where it showed.
            Assert.Equal(shownY - 100f, Player.Find("m_tipBg").transform.position.y, 1);
            // The return button shows only inside a zoom, and clicking it goes back to the
            // location.
            Assert.False(IngamePanel.instance.btnReturn.visible);
            Player.Click("m_zoneZoomFloor");
            Play.Until("01_zoom_floor");
            Assert.True(IngamePanel.instance.btnReturn.visible);
            Player.Click("m_returnButton");
            Play.Until("01_prison_wh");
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
            // Opening a minigame also shows the minigame panel and the return button.
            Assert.True(GenericPanel<MinigamePanel>.visible);
            Assert.True(IngamePanel.instance.btnReturn.visible);
            Player.Click("m_helpButton");
            Play.Until("info_window");
            // The help window's text comes from the help table under the minigame's own name.
            Assert.Equal("Ring the bell", Text("m_content"));
            Player.Key(KeyCode.Escape);
            Play.Until("03_mg_teeth_statue_wh");
            Player.Frames(30);
            // Skip inside its cooldown only shows the tip and keeps the minigame on top. The
            // cooldown is still between 58 and 59.
            Player.Click("m_skipButton");
            Player.Frames(2);
            Assert.Equal("Not yet", Text("m_tipText"));
            Assert.Equal("03_mg_teeth_statue_wh", App.screenStack.Top().name);
            Assert.InRange(MinigamePanel.skipCooldown, 58f, 59f);
            // After R, Skip asks first. OK completes the minigame, marks it as skipped, returns to
            // its location and hides the minigame panel.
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
            // Only one of stone 0's two pieces has been clicked, so using its slot shows the
            // incomplete-tool tip.
            Player.Click("m_layerStone[0]");
            Player.Click("m_slots[0]");
            Assert.Equal("Find all its pieces", Text("m_tipText"));
            // The remaining 15 pieces complete all eight stones. The pieces-id state then records
            // the found pieces of the last stone.
            for (int i = 1; i < 16; i++)
                Player.Click("m_layerStone[" + i + "]");
            Player.Frames(20);
            Assert.Equal("1_2", GameState.Get("06_stone_7_ho_item_pieces_id"));
            Player.Click("m_slots[0]");
            // Dropping the stone anywhere other than its zone shows the not-done tip and keeps the
            // stone.
            Player.Click(960, 540); // dropped beside the book
            Assert.Equal("Not there", Text("m_tipText"));
            // The first slot is used every time, so the loop relies on the next stone being there
            // after each drop. The scene must not be complete before the last of the eight.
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
            // Losing focus opens the pause screen and sets the listener volume to 0.
            Player.Focus(false);
            Play.Until("pause_screen");
            Assert.Equal(0f, AudioListener.volume);
            float cooldown = (float)GameState.Get("hint_cooldown");
            Player.Frames(30);
            // While paused, the hint cooldown does not run down.
            Assert.Equal(cooldown, (float)GameState.Get("hint_cooldown")); // the game stands still
            // One click anywhere closes the pause, restores the volume to 1 and unfreezes the
            // in-game panel.
            Player.Click(960, 540);
            Assert.Equal("01_prison_wh", App.screenStack.Top().name);
            Assert.Equal(1f, AudioListener.volume);
            Assert.False(IngamePanel.instance.frozen);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TutorialIsAskedFirstThenLeadsTheInputToTheCurrentStep()
    {
        Isolated.Run(() =>
        {
            Localize("<table_tutorial key_01_take_spoon='Take the spoon' key_01_can_zoom='Look closer' key_01_apply_spoon='Use the spoon'/>");
            StartAt("01_prison_wh", gameType: 0);
            Assert.Equal("yesno_dialog", App.screenStack.Top().name);
            // Yes to the tutorial question starts at step 0, with its text and arrow.
            Player.Click("m_btnOk");
            Assert.Equal("Take the spoon", Text("text_area"));
            Assert.True(Shown("tutorial_arrow"));
            // A zone that does not belong to the current step ignores the click. The screen and
            // the step stay the same.
            Player.Click("m_zoneZoomFloor"); // not this step's
            Assert.Equal("01_prison_wh", App.screenStack.Top().name);
            Assert.Equal(0, Tutorial.currentStep);
            Player.Click("m_zoneTakeSpoon");
            Play.Until("tool_found_screen");
            Player.Click("m_zoneClose");
            Play.Until("01_prison_wh");
            // The step moves from 0 to 2 once the spoon is taken and its found screen is closed.
            Assert.Equal(2, Tutorial.currentStep);
            Assert.Equal("Look closer", Text("text_area"));
            Player.Frames(30); // the spoon flies into the inventory
            Player.Click("m_zoneZoomFloor");
            Play.Until("01_zoom_floor");
            Assert.Equal(3, Tutorial.currentStep);
            Assert.Equal("Use the spoon", Text("text_area"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TutorialQuestionHoldsThePanelUntilAnsweredAndNoEndsTheTutorial()
    {
        Isolated.Run(() =>
        {
            Localize("<table_tutorial key_want_tutorial='Do you want the tutorial?'/>");
            StartAt("01_prison_wh", gameType: 0);
            Assert.Equal("Do you want the tutorial?", Text("m_textMesh"));
            // While the question is open, the hint button does not show the circle.
            Player.Click("m_hintButton"); // held while asked
            Assert.False(IngamePanel.instance.hintCircle.visible);
            // No completes the tutorial and removes its object, so the hint button works again.
            Player.Click("m_btnCancel");
            Assert.True(Tutorial.isComplete);
            Assert.Null(Player.Find("tutorial"));
            Player.Click("m_hintButton");
            Assert.True(IngamePanel.instance.hintCircle.visible);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void PlayAgainFromTheMainMenuLoadsTheProfilesLastLevelWithItsHintCooldown()
    {
        Isolated.Run(() =>
        {
            StartAt("01_prison_wh");
            Player.Click("m_hintButton");
            // Escape opens the in-game menu, and Main Menu with OK leaves the level with the hint
            // cooldown still running.
            Player.Key(KeyCode.Escape);
            Player.Click("m_btnMainMenu");
            Player.Click("m_btnOk");
            Play.Until("main_menu");
            float cooldown = (float)GameState.Get("hint_cooldown");
            // The 120 frames spent on the main menu do not count against the cooldown. The level
            // comes back with the value it had when it was left.
            Player.Frames(120);
            Player.Click("m_playButton");
            Play.Until("01_prison_wh");
            // Play rebuilds the profile's last level, so the prison is built twice, and the intro
            // is never built.
            Assert.Equal(2, SceneBuilder.built.Count(l => l == "01_prison_wh"));
            Assert.DoesNotContain("00_intro", SceneBuilder.built);
            Assert.True(IngamePanel.visible);
            Assert.Equal(cooldown, IngamePanel.instance.hintCooldown, 0);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void HintInAZoomLeavesOutTheZoneOfAToolWhosePiecesAreNotAllFound()
    {
        Isolated.Run(() =>
        {
            Localize("<table_tips key_global_hint_empty='Nothing to hint'/>");
            StartAt("09_tent_healer_sb");
            Player.Click("m_zoneZoomUmbrella");
            Play.Until("09_zoom_umbrella");
            Player.Frames(30);
            // The arrow has only one piece found, so its zone is left out of the hint. With
            // nothing else open, the hint shows the empty-hint tip instead of the circle.
            Tools.Add("08_arrow").piecesFound = 1;
            InventoryPanel.Reload(true);
            Player.Frames(5);
            Player.Click("m_hintButton");
            Assert.False(IngamePanel.instance.hintCircle.visible);
            Assert.Equal("Nothing to hint", Text("m_tipText"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void AMinigamesReturnPortalTakesItsBottomBandBackWhenTheInventoryClosesAgain()
    {
        Isolated.Run(() =>
        {
            StartAt("08_mg_medicine_door_sb");
            Assert.True(GenericPanel<InventoryPanel>.visible);
            // Moving the mouse near the screen edge opens the inventory, and moving it back to the
            // middle closes it again.
            UnityEngine.Input.QueueMouseMove(960f, App.ScreenHeight - 20f);
            Player.Frames(2);
            UnityEngine.Input.QueueMouseMove(960f, 540f);
            Player.Frames(2);
            Assert.False(GenericPanel<InventoryPanel>.instance.open);
            // With the inventory closed, a click low on the screen reaches the return portal's
            // band again and leads back to the castle.
            Player.Click(960f, 140f);
            Play.Until("08_castle_sb");
            Assert.Empty(Engine.exceptions);
        });
    }
}
