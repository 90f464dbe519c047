// The cheat console (Console, on with settings.ini's CommandLineInit code), its commands and the cheat keys, typed
// as a user types them.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ConsoleTests
{
    /// <summary>What the game printed while the steps ran (the console's new output among it).</summary>
    static string Printed(Action steps)
    {
        // Console.Out is swapped for the StringWriter only while the steps run; the finally puts
        // the old writer back even when an assertion inside the steps throws.
        var output = new StringWriter();
        var old = System.Console.Out;
        System.Console.SetOut(output);
        try { steps(); }
        finally { System.Console.SetOut(old); }
        return output.ToString();
    }

    /// <summary>Types each command (pairs: command, answer) in the console and checks the answer it prints last.</summary>
    static void Answers(params string[] commandsAndAnswers)
    {
        // Arguments come in pairs: index i is the command and i + 1 its answer. The output must
        // end with the echoed command, a newline, the answer and a newline, so an empty answer
        // checks that nothing was printed after the echo, and an answer carrying its own trailing
        // newline must be followed by a blank line.
        for (int i = 0; i < commandsAndAnswers.Length; i += 2)
            Assert.EndsWith(commandsAndAnswers[i] + "\n" + commandsAndAnswers[i + 1] + "\n", Play.Console(commandsAndAnswers[i]));
    }

    static void StartAtMainMenu()
    {
        // The console is enabled before the game starts with a profile, and the main menu is
        // awaited, so commands typed afterwards run on the main_menu screen.
        Play.EnableConsole();
        Play.StartWithProfile();
        Play.Until("main_menu");
    }

    [Fact]
    public void WithoutSettingsIniTheConsoleStaysShutButF11StillSavesAScreenshot()
    {
        Isolated.Run(() =>
        {
            // Play.EnableConsole is not called here, so the backtick and the typed loadlevel must
            // do nothing: the console stays hidden, nothing prints, no scene is built, and F10
            // does not show the mouse coordinates.
            Play.StartWithProfile();
            Play.Until("main_menu");
            string printed = Printed(() =>
            {
                Player.Type("`");
                Player.Type("loadlevel 3");
                Player.Key(KeyCode.Return);
            });
            Assert.False(Console.visible);
            Assert.DoesNotContain("loading level", printed);
            Assert.DoesNotContain("03_statue_wh", SceneBuilder.built);
            Player.Key(KeyCode.F10);
            Assert.False(Player.Find("dbg_mouse_coords").GetComponent<Renderer>().enabled);

            // Two presses give files numbered 1 and 2; comparing the sorted full listing also
            // proves nothing else was written to the Pictures folder.
            Player.Key(KeyCode.F11);
            Player.Key(KeyCode.F11);
            string pictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            Assert.Equal(new[] { "frogo_screenshot1.png", "frogo_screenshot2.png" },
                Directory.GetFiles(pictures).Select(Path.GetFileName).OrderBy(f => f));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheConsoleTogglesTakesTypedCommandsWalksItsHistoryAndCompletesNames()
    {
        Isolated.Run(() =>
        {
            StartAtMainMenu();
            string printed = Printed(() =>
            {
                // The backtick opens the console; after it is closed with the tilde, the typed
                // help must print nothing.
                Player.Type("`");
                Assert.True(Console.visible);
                Player.Type("sceneid");
                Player.Key(KeyCode.Return);
                // Tab completes topsc to topscreenname with a trailing space, which is echoed as
                // typed.
                Player.Type("topsc");
                Player.Key(KeyCode.Tab);
                Player.Key(KeyCode.Return);
                // The history holds sceneid then topscreenname: two UpArrows go back to sceneid,
                // which runs again.
                Player.Key(KeyCode.UpArrow);
                Player.Key(KeyCode.UpArrow);
                Player.Key(KeyCode.Return);
                // UpArrow then DownArrow comes back past the newest entry to an empty line, and
                // Return on it prints nothing, as the expected text shows.
                Player.Key(KeyCode.UpArrow);
                Player.Key(KeyCode.DownArrow);
                Player.Key(KeyCode.Return);
                Player.Type("bogus");
                Player.Key(KeyCode.Return);
                Player.Type("~");
                Assert.False(Console.visible);
                Player.Type("help");
                Player.Key(KeyCode.Return);
            });
            Assert.Equal("sceneid\nmain_menu\ntopscreenname \nmain_menu\nsceneid\nmain_menu\nbogus\ncommand not found\n", printed);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void HelpClrNosoundAndExit()
    {
        Isolated.Run(() =>
        {
            StartAtMainMenu();
            string help = Play.Console("help");
            // Each command must sit on a line of its own in the help text, hence the newlines on
            // both sides.
            foreach (string command in new[] { "loadlevel", "addtool", "reloadscene", "clr", "exit", "nosound", "setfps", "sceneid", "hierarchy" })
                Assert.Contains("\n" + command + "\n", help);
            Assert.DoesNotContain("command not found", Play.Console("clr"));
            // nosound prints nothing after its echo; exit answers exiting and sets
            // Engine.quitRequested.
            Answers("nosound", "", "exit", "exiting");
            Assert.True(Engine.quitRequested);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void LoadlevelFindsLevelsByNumberKindAndIndexWithItsErrorAnswers()
    {
        Isolated.Run(() =>
        {
            StartAtMainMenu();
            // loadlevel takes a level number, optionally a kind and, for a zoom, a sub-level
            // index; the top of the screen stack shows which level opened.
            Assert.Contains("loading level 11_zoom_door_owl", Play.Console("loadlevel 11 zoom 4"));
            Assert.Equal("11_zoom_door_owl", App.screenStack.Top().name);
            Assert.Contains("loading level 16_mg_telescope_sb", Play.Console("loadlevel 16 mg"));
            Assert.Contains("loading level 31_zoom_dwarf_cave", Play.Console("loadlevel 31 zoom 3"));
            Assert.Contains("loading level 03_statue_wh", Play.Console("loadlevel 3"));
            Assert.Contains("reload scene 03_statue_wh", Play.Console("reloadscene"));
            // The first four built scenes come before these commands; the five after them show
            // reloadscene building 03_statue_wh again.
            Assert.Equal(new[] { "11_zoom_door_owl", "16_mg_telescope_sb", "31_zoom_dwarf_cave", "03_statue_wh", "03_statue_wh" }, SceneBuilder.built.Skip(4));

            Answers("loadlevel", "not enough arguments",
                "loadlevel x", "first argument should be integer",
                "loadlevel -1", "level num should be positive.",
                "loadlevel 99", "level not found",
                "loadlevel 31 zoom 4", "level not found",
                "loadlevel 31 zoom x", "sub level index should be integer");
            // Still 9 built scenes (4 + 5): none of the six error answers loaded anything.
            Assert.Equal(9, SceneBuilder.built.Count);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ToolCommandsPutToolsInTheInventory()
    {
        Isolated.Run(() =>
        {
            StartAtMainMenu();
            // addtool takes several names: 01_spoon is added and nope reported missing; a second
            // addtool of 01_spoon only says it is already found. At the main menu gettools has no
            // active tools to add.
            Answers("addtool 01_spoon nope", "adding 01_spoon to inventory\ntool nope does not exist\n",
                "addtool 01_spoon", "tool 01_spoon already found\n",
                "addtool", "not enough arguments",
                "gettools", "no active tools");
            Assert.Equal(new[] { "01_spoon" }, Tools.GetAll());

            Play.Console("loadlevel 11 zoom 4");
            // On level 11 zoom 4, gettools adds that level's tool, 12_toy_sheep, with all its
            // pieces found.
            Assert.Contains("adding 12_toy_sheep to inventory", Play.Console("gettools"));
            Assert.Equal(Tools.Get("12_toy_sheep").pieces, Tools.Get("12_toy_sheep").piecesFound);

            Assert.Contains("all tools added", Play.Console("getalltools"));
            // getalltools must leave exactly the registered tools in the inventory, each complete.
            Assert.Equal(Tools.Registered().Keys.OrderBy(t => t), Tools.GetAll().OrderBy(t => t));
            Assert.All(Tools.Registered().Keys, t => Assert.Equal(Tools.Get(t).pieces, Tools.Get(t).piecesFound));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void StateCommandsSetLogAndResetGameAndSystemStates()
    {
        Isolated.Run(() =>
        {
            StartAtMainMenu();
            // setstate chooses the type from the text: true becomes a bool, 1.5 a float, anything
            // else a string; the Equal below checks the stored values carry those types.
            Answers("setstate a true", "setting state a to True as bool",
                "setstate b 1.5", "setting state b to 1.5 as float",
                "setstate c word", "setting state c to word as string",
                "setstate a", "not enough arguments");
            Assert.Equal(new object[] { true, 1.5f, "word" }, new[] { GameState.Get("a"), GameState.Get("b"), GameState.Get("c") });
            // loggamestates prints each state as "name is value" in the order they were set, then
            // a blank line.
            Assert.EndsWith("a is True\nb is 1.5\nc is word\n\n", Play.Console("loggamestates"));
            Answers("resetstates", "resetting game states",
                "enablediarypages", "all diary pages enabled",
                "takeachievements", "all achievements enabled");
            // resetstates drops a; enablediarypages leaves the journal at 24 pages;
            // takeachievements sets achievement_frog_2 to "0_1_2".
            Assert.False(GameState.Has("a"));
            Assert.Equal(24, Profiles.current.journal.pagesCount);
            Assert.Equal("0_1_2", GameState.Get("achievement_frog_2"));

            Answers("setsystemstate s 3", "setting system state s to 3 as float",
                "setsystemstate s", "not enough arguments",
                "sethdstate true", "hd textures is enabled",
                "sethdstate", "not enough arguments",
                "sethdstate maybe", "parse argument error");
            // sethdstate true is stored as the bool system state HD_TEXTURE_STATE_IS_, beside the
            // float s; maybe fails to parse.
            Assert.Equal(new object[] { 3f, true }, new[] { AppState.Get("s"), AppState.Get("HD_TEXTURE_STATE_IS_") });
            Answers("resetsystemstates", "resetting system states");
            Assert.False(AppState.Has("s"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ScreenCommandsWinTheMinigameOnTopAndTellTheScreenAndDisplay()
    {
        Isolated.Run(() =>
        {
            StartAtMainMenu();
            // At the main menu, win refuses, and app_root and main_menu are the only root objects,
            // listed alike by dumprootobjects and by hierarchy 1.
            Answers("win", "Win command error: screen is neither minigame or hidden object scene",
                "topscreenname", "main_menu",
                "dumprootobjects", "app_root\nmain_menu\n",
                "hierarchy 1", "app_root\nmain_menu\n",
                "hierarchy x", "Incorrect parameter, it must be positive integer",
                "openinventory", "opening inventory manually",
                "texturesmemoryusage", "textures usage: 16384??",
                "unloadunusedmemory", "");

            Play.Console("loadlevel 3 mg");
            // On the minigame, win marks 03_mg_teeth_statue_wh_complete true, and play then
            // returns to 03_statue_wh.
            Assert.Contains("trying to win mg 03_mg_teeth_statue_wh\n", Play.Console("win"));
            Assert.True((bool)GameState.Get("03_mg_teeth_statue_wh_complete"));
            Play.Until("03_statue_wh", 60);

            // widescreen is read first because the widescreen command flips it; the Equal at the
            // end expects the opposite value.
            bool wide = AppState.widescreen;
            // After setresolution 1280 720, getscreensize reports 1280 by 720, and the ratio
            // 1.7777778 is 1280 / 720.
            Answers("currentresolution", "Resolution: W: 1920; H: 1080",
                "allresolutions", "W: 1280; H: 720 \nW: 1366; H: 768 \nW: 1600; H: 900 \nW: 1920; H: 1080 \n",
                "getresolutions", "W: 1280; H: 720 \nW: 1366; H: 768 \nW: 1600; H: 900 \nW: 1920; H: 1080 \n",
                "setresolution 1280 720", "set resolution 1280x720",
                "setresolution 1280", "invalid arguments",
                "getscreensize", "Size: W: 1280; H: 720",
                "getaspectration", "aspect ratio: 1.7777778",
                "setaspectratio 1.5", "aspect ration set: 1.5",
                "setaspectratio x", "invelid argument",
                "iswidescreen", "App is widescreen True",
                "widescreen", "please, restart application",
                "adjustscreen", "Adjusting screen...",
                "getlanguage", "EN",
                "setfps 30", "Target FPS changed",
                "setfps x", "Argument error");
            Assert.Equal(!wide, AppState.widescreen);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void CheatKeysToggleTheDebugOverlaysAndMarkTheSymbolPieces()
    {
        Isolated.Run(() =>
        {
            StartAtMainMenu();
            Func<string, bool> shown = name => Player.Find(name).GetComponent<Renderer>().enabled;
            // F7 shows the playing-time overlay together with its timer background.
            Player.Key(KeyCode.F7);
            Assert.True(shown("dbg_playing_time"));
            Assert.True(Player.Find("timer_bg").GetComponent<ColorPlane>().visible);
            // F10 prints the frame rate with two decimals on a line of its own and shows the mouse
            // coordinates; F9 adds the hit-test list; a second F10 hides both.
            string fps = Printed(() => Player.Key(KeyCode.F10));
            Assert.True(shown("dbg_mouse_coords"));
            Assert.Matches(@"^\d+\.\d\d\n$", fps);
            Assert.False(shown("dbg_hit_test_list"));
            Player.Key(KeyCode.F9);
            Assert.True(shown("dbg_hit_test_list"));
            Player.Key(KeyCode.F10);
            Assert.False(shown("dbg_mouse_coords") || shown("dbg_hit_test_list"));

            Play.Console("loadlevel 17 zoom 1");
            var piece = Player.Find("m_layerPart[0]").GetComponent<Renderer>().sharedMaterial;
            // Holding Space on level 17 zoom 1 tints the first symbol piece magenta in the next
            // frame; releasing it turns the piece back to white.
            UnityEngine.Input.QueueKey(KeyCode.Space, true);
            Player.Frames(1);
            Assert.Equal((1f, 0f, 1f), (piece.color.r, piece.color.g, piece.color.b)); // magenta (the sprite keeps its opacity)
            UnityEngine.Input.QueueKey(KeyCode.Space, false);
            Player.Frames(1);
            Assert.Equal((1f, 1f, 1f), (piece.color.r, piece.color.g, piece.color.b));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void F6ShowsTheInGamePanel()
    {
        Isolated.Run(() =>
        {
            StartAtMainMenu();
            Player.Frames(60);
            Player.Click("m_playButton");
            Play.Until("00_intro", 120);
            // The panel stays hidden on 00_intro until F6; exceptions are checked before the key
            // is pressed.
            Assert.False(IngamePanel.visible);
            Assert.Empty(Engine.exceptions);
            Player.Key(KeyCode.F6);
            Assert.True(IngamePanel.visible);
        });
    }

    [Fact]
    public void SetfpsAndHierarchyTypedWithoutAnArgumentAnswerTheirArgumentErrors()
    {
        Isolated.Run(() =>
        {
            StartAtMainMenu();
            Answers("setfps", "Argument error",
                "hierarchy", "Incorrect parameter, it must be positive integer");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void HierarchyListsEachObjectUnderItsParentAndBothOfTwoNamedAlike()
    {
        Isolated.Run(() =>
        {
            StartAtMainMenu();
            StrategyGuideScreen.Load(); // as the in-game panel's guide button does
            Play.Until("strategy_guide");
            Player.Frames(20);
            Player.Click("text_prison"); // the chapter's first pages, each an object named page
            string printed = Play.Console("hierarchy 3");
            // Skips past the echoed "hierarchy 3\n", which is 12 characters, leaving one object
            // per line with one tab per level of depth.
            var lines = printed.Substring(printed.IndexOf("hierarchy 3\n") + 12).TrimEnd('\n').Split('\n');
            Func<string, int> depth = line => line.Length - line.TrimStart('\t').Length;
            // Two lines of exactly one tab and page: both objects with the same name must be
            // listed, not one of them.
            Assert.Equal(2, lines.Count(line => line == "\tpage"));
            Assert.Equal(0, depth(lines[0]));
            // A line may be at most one level deeper than the one above it, so no object appears
            // without its parent's line somewhere before it.
            for (int i = 1; i < lines.Length; i++)
                Assert.True(depth(lines[i]) <= depth(lines[i - 1]) + 1, lines[i - 1] + " / " + lines[i]);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void AnErrorTheGameLogsShowsInTheConsoleWithItsMessageOnce()
    {
        Isolated.Run(() =>
        {
            StartAtMainMenu();
            // a level missing from the build: the error printed by the log, then as the console shows it
            string printed = Play.Console("loadlevel 26");
            // The same error appears twice, once as logged and once as the console shows it, and
            // its Error: prefix is never doubled.
            Assert.Equal(2, printed.Split('\n').Count(line => line.StartsWith("Error: Level '26_ice_head_intro")));
            Assert.DoesNotContain("Error: Error:", printed);
        });
    }

    [Fact]
    public void F11NumbersTheScreenshotPastACopyOfAnEarlierOneInThePicturesFolder()
    {
        Isolated.Run(() =>
        {
            Play.StartWithProfile();
            Play.Until("main_menu");
            string pictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            Directory.CreateDirectory(pictures);
            // With number 1 and a copy of it already present, F11 must write
            // frogo_screenshot2.png: the copy's name does not count as a number of its own.
            File.WriteAllText(Path.Combine(pictures, "frogo_screenshot1.png"), "");
            File.WriteAllText(Path.Combine(pictures, "frogo_screenshot1 - Copy.png"), "");
            Player.Key(KeyCode.F11);
            Assert.True(File.Exists(Path.Combine(pictures, "frogo_screenshot2.png")));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void GetalltoolsCompletesAToolWhosePiecesAreFoundInPart()
    {
        Isolated.Run(() =>
        {
            StartAtMainMenu();
            // 08_arrow starts with 1 piece found; getalltools must bring it to all 4, not skip it
            // because it is already in the inventory.
            Tools.Add("08_arrow").piecesFound = 1;
            Assert.Contains("all tools added", Play.Console("getalltools"));
            Assert.Equal(4, Tools.Get("08_arrow").piecesFound);
            Assert.Empty(Engine.exceptions);
        });
    }
}
