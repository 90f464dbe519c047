// The main menu's jobs, from the game's start as the Player runs it: clicks on the screens' own buttons, typed text.
using System.IO;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    /// <summary>The main menu on top, its bubble buttons shown (they come a second after it starts).</summary>
    static void ToMenu()
    {
        Play.Until("main_menu");
        Player.Frames(40);
    }

    static void OpenOptions()
    {
        Player.Click("m_optionsButton");
        Play.Until("options");
        Player.Frames(20);
    }

    static void ClickBox(string checkBox)
    {
        // Clicks the screen point of the check box's own box child rather than the named element,
        // so the click lands where the box is drawn.
        var p = Player.ScreenPoint(Player.Find(checkBox).GetComponent<CheckBox>().box.gameObject);
        Player.Click(p.x, p.y);
    }

    /// <summary>Presses the mouse on a slider's knob, moves it by dx and lets go.</summary>
    static void DragKnob(string scrollBar, float dx)
    {
        // Each input step gets its own frame: move, then press, then move by dx, then release.
        // Without those frames the slider could not see a press on the knob before the drag
        // starts.
        var p = Player.ScreenPoint(Player.Find(scrollBar).GetComponent<ScrollBar>().slider.gameObject);
        UnityEngine.Input.QueueMouseMove(p.x, p.y);
        Player.Frames(1);
        UnityEngine.Input.QueueMouseButton(0, true);
        Player.Frames(1);
        UnityEngine.Input.QueueMouseMove(p.x + dx, p.y);
        Player.Frames(1);
        UnityEngine.Input.QueueMouseButton(0, false);
        Player.Frames(1);
    }

    /// <summary>
    /// Reads the element's visible flag, which can differ from whether the object exists.
    /// </summary>
    static bool Shown(string name) { return Player.Find(name).GetComponent<GameElement>().visible; }

    /// <summary>
    /// A profile's file is its name plus ".xml" in the profiles' save folder. The tests use it to
    /// check what was written to disk.
    /// </summary>
    static string ProfileFile(string name) { return Path.Combine(Profiles.GetSavePath(), name + ".xml"); }

    [Fact]
    public void NewProfileOnTheFirstStartTakesOnlyLettersAndDigitsAndIsKeptAcrossARestart()
    {
        // Both runs are given the same home, so the second start reads the profile files the first
        // one wrote.
        string home = Isolated.NewHome();
        Isolated.Run(() =>
        {
            Player.Start(Isolated.DataPath);
            Play.Until("newProfile");
            // Typing "A" and then Backspace leaves the name empty. The screen stays on newProfile
            // and no profile becomes current.
            Player.Type("A");
            Player.Key(KeyCode.Backspace);
            Player.Click("m_btnOk"); // an empty name: OK is off
            Assert.Equal("newProfile", App.screenStack.Top().name);
            Assert.Null(Profiles.current);

            // Only letters and digits are kept: "An-na 7!" loses the dash, the space and the "!",
            // which leaves "Anna7".
            Player.Type("An-na 7!");
            Player.Click("m_btnOk");
            Player.Frames(5);
            Assert.Equal("main_menu", App.screenStack.Top().name);
            Assert.Equal("Anna7", Profiles.current.name);
            // The saved file carries a checksum element. The corrupted-file test below relies on
            // the file being checked on load.
            Assert.Contains("<checksum>", File.ReadAllText(ProfileFile("Anna7")));
            Assert.Empty(Engine.exceptions);
        }, home);
        Isolated.Run(() =>
        {
            Player.Start(Isolated.DataPath);
            ToMenu();
            Assert.Equal("Anna7", Profiles.current.name);
            // The menu shows the current profile's name in capitals.
            Assert.Equal("ANNA7", Player.Find("m_playerName").GetComponent<TextMesh>().text);
            // At the second start a profile already exists, so the new-profile screen is never
            // built.
            Assert.DoesNotContain("newProfile", SceneBuilder.built);
        }, home);
    }

    [Fact]
    public void ProfilesScreenRefusesASeventhAndATakenNameDeletesAfterYesAndMakesTheChosenCurrent()
    {
        Isolated.Run(() =>
        {
            // Anna plus the five names below makes six profiles. The New click at 92 then asks for
            // a seventh.
            Play.StartWithProfile("Anna");
            foreach (var name in new[] { "Bert", "Cleo", "Dora", "Emil", "Fay" })
                Profiles.AddProfile(name);
            Profiles.Save();
            ToMenu();
            Player.Click("m_btnProfile");
            Play.Until("profiles");

            // A seventh profile is refused with a message dialog, and OK on it returns to the
            // profiles list.
            Player.Click("m_btnNew"); // a seventh
            Play.Until("message_dialog");
            Player.Click("m_btnOk");
            Play.Until("profiles");

            // The list shows Anna first, so the second row is Bert. Cancel on the yes/no dialog
            // must leave his file in place, and only OK deletes it.
            Player.Click("textZone2"); // Bert
            Player.Click("m_btnDelete");
            Play.Until("yesno_dialog");
            Player.Click("m_btnCancel");
            Play.Until("profiles");
            Assert.True(File.Exists(ProfileFile("Bert")));
            Player.Click("m_btnDelete");
            Play.Until("yesno_dialog");
            Player.Click("m_btnOk");
            Play.Until("profiles");
            Assert.False(File.Exists(ProfileFile("Bert")));

            Player.Click("m_btnNew");
            Play.Until("newProfile");
            // "aNNA" matches the existing Anna when case is ignored, so a message is shown
            // instead. The list then still holds the five names left after deleting Bert.
            Player.Type("aNNA");
            Player.Click("m_btnOk");
            Play.Until("message_dialog"); // taken, case aside
            Player.Click("m_btnOk");
            Play.Until("profiles");
            Assert.Equal(new[] { "Anna", "Cleo", "Dora", "Emil", "Fay" }, Profiles.GetProfileNames());

            Player.Click("m_btnNew");
            Play.Until("newProfile");
            Player.Type("Gus");
            Player.Click("m_btnOk");
            Play.Until("profiles");
            // Gus fills the sixth row that Bert's deletion freed. Choosing him and pressing OK
            // makes him current.
            Player.Click("textZone6"); // Gus, the sixth again
            Player.Click("m_btnOk");
            Play.Until("main_menu");
            Assert.Equal("Gus", Profiles.current.name);
            // Every profile file stores its own Current flag. The new current one says True and
            // the one it replaced says False.
            Assert.Contains("Current=\"True\"", File.ReadAllText(ProfileFile("Gus")));
            Assert.Contains("Current=\"False\"", File.ReadAllText(ProfileFile("Anna")));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void CorruptedAndForeignProfileFilesAreReportedInTurnAndRemoved()
    {
        string home = Isolated.NewHome();
        Isolated.Run(() =>
        {
            Play.StartWithProfile("Anna");
            Profiles.AddProfile("Bert");
            Profiles.Save();
            // A saved value in Bert's file is changed after saving, while the checksum written
            // with it stays the same. This makes the file a corrupted profile on the next start.
            File.WriteAllText(ProfileFile("Bert"), File.ReadAllText(ProfileFile("Bert")).Replace("0.5", "0.9"));
            // An XML file in the profiles folder that is not a profile at all.
            File.WriteAllText(ProfileFile("Notes"), "<notes/>");
        }, home);
        Isolated.Run(() =>
        {
            Player.Start(Isolated.DataPath);
            // Each bad file gets its own message dialog, quoting its name first. The dialogs come
            // one after another, and the main menu appears only after the last OK.
            Play.Until("message_dialog");
            Assert.StartsWith("\"Bert\"", Player.Find("m_textMesh").GetComponent<TextMesh>().text);
            Player.Click("m_btnOk");
            Play.Until("message_dialog");
            Assert.StartsWith("\"Notes\"", Player.Find("m_textMesh").GetComponent<TextMesh>().text);
            Player.Click("m_btnOk");
            Play.Until("main_menu");
            // After the reports, both files are gone from disk and from the names list, and the
            // corrupt list is empty.
            Assert.False(File.Exists(ProfileFile("Bert")));
            Assert.False(File.Exists(ProfileFile("Notes")));
            Assert.Equal(new[] { "Anna" }, Profiles.GetProfileNames());
            Assert.Empty(Profiles.corruptProfiles);
            Assert.Empty(Engine.exceptions);
        }, home);
    }

    [Fact]
    public void OptionsOkKeepsAndAppliesThemCancelAndEscapeRestore()
    {
        string home = Isolated.NewHome();
        Isolated.Run(() =>
        {
            Play.StartWithProfile("Anna");
            ToMenu();
            OpenOptions();
            // The slider moves 0.005 per pixel. Dragging 80 px from 0.5 gives 0.9, and the new
            // volume is applied while the screen is still open.
            DragKnob("m_sliderSoundVolume", 80f);
            Assert.Equal(0.9f, AudioSystem.SoundVolume, 3);
            // Escape leaves options without keeping anything, so the volume drops back to 0.5.
            Player.Key(KeyCode.Escape);
            ToMenu();
            Assert.Equal(0.5f, AudioSystem.SoundVolume, 3);

            OpenOptions();
            // If each slider starts at 0.5, as the sound one does, 60 px raises music to 0.8 and
            // -40 px lowers voice to 0.3. The second run checks these values.
            DragKnob("m_sliderMusicVolume", 60f);
            DragKnob("m_sliderVoiceVolume", -40f);
            ClickBox("m_fullScreenCheckBox");
            // Clearing the custom cursor box makes the game use the system cursor, which the
            // second run checks through App.useSystemCursor.
            ClickBox("m_customCursorCheckBox");
            Player.Click("m_buttonSelectMode");
            Play.Until("mode_select");
            // The mode screen has its own OK, which returns to options. The options OK then keeps
            // every change at once.
            ClickBox("m_checkBoxExpert");
            Player.Click("m_buttonOK");
            Play.Until("options");
            Player.Click("m_buttonOK");
            ToMenu();

            OpenOptions();
            // This click on the full-screen box changes the screen mode at once. Cancel then
            // restores the value the OK above kept, which is false.
            ClickBox("m_fullScreenCheckBox");
            Assert.True(UnityEngine.Screen.fullScreen);
            Player.Click("m_buttonCancel");
            ToMenu();
            Assert.False(UnityEngine.Screen.fullScreen);
            Assert.Empty(Engine.exceptions);
        }, home);
        Isolated.Run(() =>
        {
            // A fresh start reads the kept options back from Anna's file and applies the volumes
            // to the audio system straight away.
            Player.Start(Isolated.DataPath);
            var options = Profiles.current.options;
            Assert.Equal(0.8f, options.musicVolume, 3);
            Assert.Equal(0.3f, options.voiceVolume, 3);
            Assert.Equal(0.5f, options.soundVolume, 3);
            Assert.Equal((int)ProfileOptions.GameType.Hardcore, options.gameType);
            Assert.Equal(0.8f, AudioSystem.MusicVolume, 3);
            Assert.Equal(0.3f, AudioSystem.VoiceVolume, 3);
            Assert.False(UnityEngine.Screen.fullScreen);
            Assert.True(App.useSystemCursor);
        }, home);
    }

    [Fact]
    public void PlayAsksTheGameModeThenLoadsThePanelsAndTheIntroOrTheLastLevel()
    {
        string home = Isolated.NewHome();
        Isolated.Run(() =>
        {
            // A game type of -1 means no mode has been chosen yet, so Play first opens the mode
            // screen.
            Play.StartWithProfile("Anna", -1);
            ToMenu();
            Player.Click("m_playButton");
            Play.Until("mode_select");
            ClickBox("m_checkBoxCasual");
            Player.Click("m_buttonOK");
            Play.Until("00_intro");
            // The built list is checked from its fourth entry on. Scenes built before the menu are
            // left out, and the three panels come before the intro.
            Assert.Equal(new[] { "main_menu", "mode_select", "ingame_panel", "inventory_panel", "symbol_ho_panel", "00_intro" },
                SceneBuilder.built.GetRange(3, 6));
            Assert.Equal((int)ProfileOptions.GameType.Expert, Profiles.current.options.gameType);
            Assert.Empty(Engine.exceptions);

            // Setting lastLevel and saving makes the next start's Play go straight to that level.
            // There is no mode screen and no intro.
            Profiles.current.lastLevel = "01_prison_wh"; // as the first location leaves it
            Profiles.Save();
        }, home);
        Isolated.Run(() =>
        {
            Player.Start(Isolated.DataPath);
            ToMenu();
            Player.Click("m_playButton");
            // Play.Until is not used here, so the test only waits a fixed 40 frames for the level
            // to be built.
            Player.Frames(40);
            Assert.Equal(new[] { "main_menu", "ingame_panel", "inventory_panel", "symbol_ho_panel", "01_prison_wh" },
                SceneBuilder.built.GetRange(3, 5));
            Assert.Empty(Engine.exceptions);
        }, home);
    }

    [Fact]
    public void AchievementsFirstHintLeadsToAFrogAndItsAvatarThenTheFrogsStatesHoldTheirPagesAndGoBack()
    {
        Isolated.Run(() =>
        {
            Play.StartWithProfile("Anna");
            // Each frog's state is a string kept in the game state. Frog 2 gets none and stays
            // hidden, as the check below expects.
            GameState.Set("achievement_frog_0", "1");
            GameState.Set("achievement_frog_1", "0_2");
            GameState.Set("achievement_frog_3", "4");
            ToMenu();
            Player.Click("m_achievementButton");
            Play.Until("achievement_screen");
            Player.Frames(20); // the last screen's picture fades away
            Assert.Equal(new[] { true, true, false, true }, new[] { Shown("m_zoneFrog[0]"), Shown("m_zoneFrog[1]"), Shown("m_zoneFrog[2]"), Shown("m_zoneFrog[3]") });

            // the first visit's hint: only frog 0 answers, then (3.5 s on) the second hint, until the avatar is clicked
            Assert.NotNull(Player.Find("hint_1(Clone)"));
            // While the first hint is up, clicking another frog does nothing and frog 1 stays
            // where it is.
            Player.Click("m_zoneFrog[1]");
            Assert.True(Shown("m_zoneFrog[1]"));
            Player.Click("m_zoneFrog[0]");
            // At 30 frames a second, 120 frames is 4 s, which passes the 3.5 s before the second
            // hint appears.
            Player.Frames(120);
            Assert.NotNull(Player.Find("hint_2(Clone)"));
            Assert.False(GameState.Has("achievement_hint_done"));
            // Clicking the avatar writes achievement_hint_done and removes the second hint. The
            // avatar test sets this flag itself to skip the hints.
            Player.Click("m_zoneFrogAvatar");
            Player.Frames(10);
            Assert.True(GameState.Has("achievement_hint_done"));
            Assert.Null(Player.Find("hint_2(Clone)"));

            Player.Click("m_zoneFrog[1]");
            Player.Frames(210); // the frog changes places with its paper
            Assert.Equal("2/6", Player.Find("m_labelPagesIndicator").GetComponent<TextMesh>().text);
            Assert.False(Shown("m_buttonLeft"));
            // One step to the right reaches the end: the left button shows and the right one
            // hides.
            Player.Click("m_buttonRight");
            Assert.True(Shown("m_buttonLeft"));
            Assert.False(Shown("m_buttonRight"));

            Player.Click("m_buttonBack");
            Play.Until("main_menu");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void CreditsScrollAndGoBackOnEscapeOrAtTheirEnd()
    {
        Isolated.Run(() =>
        {
            Play.StartWithProfile("Anna");
            ToMenu();
            Player.Click("m_creditsButton");
            Play.Until("credits");
            Player.Frames(20);
            Player.Key(KeyCode.Escape); // its close button lies under the scrolling text on the placeholders' grid
            ToMenu();

            Player.Click("m_creditsButton");
            Play.Until("credits");
            Player.Frames(20);
            // Over 30 frames the text rises exactly 30 units, so the scroll moves one unit a
            // frame.
            float y = Player.Find("ScrolledArea").transform.position.y;
            Player.Frames(30);
            Assert.Equal(y + 30f, Player.Find("ScrolledArea").transform.position.y, 1);
            // The start time is set back by the 50 frames already played since the credits
            // appeared (20 + 30), so it marks when the scroll began.
            float start = Time.time - 50 * Engine.FrameTime;
            Time.timeScale = 10f; // forty seconds of scrolling in fewer frames
            // With time running ten times faster, the scroll ends within 200 frames. The credits
            // then return to the main menu on their own, between 35 and 50 s of game time after
            // they began.
            Play.Until("main_menu", 200);
            Assert.InRange(Time.time - start, 35f, 50f);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ExitAsksNoStaysYesSavesEveryProfileAndQuits()
    {
        Isolated.Run(() =>
        {
            Play.StartWithProfile("Anna");
            Profiles.AddProfile("Bert");
            Profiles.Save();
            // Bert's file is given an old write time. A later time after Yes proves that every
            // profile was saved, not only the current one.
            var bertSaved = new System.DateTime(2020, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            File.SetLastWriteTimeUtc(ProfileFile("Bert"), bertSaved);
            ToMenu();
            Player.Click("m_exitButton");
            Play.Until("yesno_dialog");
            // No closes the dialog and does not ask the engine to quit.
            Player.Click("m_btnCancel");
            Play.Until("main_menu");
            Assert.False(Engine.quitRequested);

            GameState.Set("01_door_open", true); // progress made since the last save
            Player.Click("m_exitButton");
            Play.Until("yesno_dialog");
            Player.Click("m_btnOk");
            Player.Frames(60);
            Assert.True(Engine.quitRequested);
            // The flag set after the last save shows up in Anna's file, so Yes saved her before
            // quitting.
            Assert.Contains("01_door_open", File.ReadAllText(ProfileFile("Anna")));
            Assert.True(File.GetLastWriteTimeUtc(ProfileFile("Bert")) > bertSaved);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void AchievementsAvatarButtonSavesTheFrogsAvatarToThePicturesFolder()
    {
        Isolated.Run(() =>
        {
            // The avatar picture is placed under the data folder's extra_data/achievement. It
            // holds only a few readable bytes, so the copy can be compared as text.
            string avatars = Path.Combine(Isolated.DataPath, "extra_data/achievement");
            Directory.CreateDirectory(avatars);
            File.WriteAllText(Path.Combine(avatars, "pink_frog_poklon.gif"), "GIF89a");
            Play.StartWithProfile("Anna");
            GameState.Set("achievement_frog_0", "1");
            // The hint flag is set so the first-visit hints do not stop the click on frog 0.
            GameState.Set("achievement_hint_done", true);
            ToMenu();
            Player.Click("m_achievementButton");
            Play.Until("achievement_screen");
            Player.Frames(20);
            Player.Click("m_zoneFrog[0]");
            Player.Frames(210);
            Player.Click("m_buttonAvatar");
            Play.Until("message_dialog");
            string pictures = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
            // The button copies the frog's picture under the same file name into the user's
            // Pictures folder and confirms this with a message dialog.
            Assert.Equal("GIF89a", File.ReadAllText(Path.Combine(pictures, "pink_frog_poklon.gif")));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void AnimatedLogosSpiderKeepsItsHeadAndLegsOnItsBody()
    {
        Isolated.Run(() =>
        {
            Play.StartWithProfile();
            ToMenu();
            // each part hangs on its parent within a part's size (the blank art is 64 pixels square)
            foreach (var pair in new[] { "spid_head_4 spid_body_5", "leg_1_layer_1_9 spid_body_5", "leg_4_layer_1_37 spid_body_5",
                "leg_1_layer_2_8 leg_1_layer_1_9", "leg_1_layer_4_6 leg_1_layer_3_7" })
            {
                // Each pair names a part first and then the part it hangs on. A distance of 64 or
                // more means the part has left its parent.
                var names = pair.Split(' ');
                Vector2 part = Player.Find(names[0]).transform.position;
                Vector2 parent = Player.Find(names[1]).transform.position;
                Assert.True(Vector2.Distance(part, parent) < 64f, pair + ": " + part + " " + parent);
            }
            Assert.Empty(Engine.exceptions);
        });
    }
}
