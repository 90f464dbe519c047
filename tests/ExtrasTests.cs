// The Collector's Edition screens and the edition ends, each loaded by its level id as the game's own callers load
// it (the edition flags stay as they are), and played with clicks and keys as the Player does.
using Exception = System.Exception;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests share no fields: each body runs inside Isolated.Run, so it starts from a fresh home
/// and data folder with the game's statics reset. Each body ends by requiring that
/// Engine.exceptions stayed empty, so an error the game catches and records still fails the test.
/// </summary>
public class ExtrasTests
{
    /// <summary>Runs frames until the screen is on top and the loading animation's picture of the screen is gone.</summary>
    static void Shown(string screen)
    {
        Play.Until(screen);
        // Play.Until returns as soon as the screen is on top of the stack, while the loading
        // animation's picture may still cover it; the twenty frames let that picture go before the
        // next click.
        Player.Frames(20);
    }

    /// <summary>
    /// Starts the game with a new profile and waits for the main menu. StartAt and the extras panel
    /// test build on this point, so the menu is always under what they open.
    /// </summary>
    static void StartAtMainMenu()
    {
        Play.StartWithProfile();
        Play.Until("main_menu");
    }

    /// <summary>Starts the game with a profile and loads the level by its id from the main menu, as its callers do.</summary>
    static void StartAt(string level)
    {
        StartAtMainMenu();
        // The level is loaded only once the main menu is up, so the screen stack holds the menu
        // beneath the level.
        App.LoadLevel(level);
        Shown(level);
    }

    [Fact]
    public void ExtrasPanelTabsOpenTheirScreensAndCloseGoesBackToTheMainMenu()
    {
        Isolated.Run(() =>
        {
            StartAtMainMenu();
            ExtrasPanel.DoLoad();
            Shown("bonus_gameplay_screen");
            // Assert.Single with an expected value passes only when that value occurs exactly once
            // in the list. A second DoLoad while the panel exists must therefore not build another
            // extras_panel, and one frame is enough for a new build to show up in
            // SceneBuilder.built.
            ExtrasPanel.DoLoad(); // a second load while the panel is there: "already exists"
            Player.Frames(1);
            Assert.Single(SceneBuilder.built, "extras_panel");
            // Panel buttons 3 and 4 open the concept art and music screens, as the two Shown waits
            // check.
            Player.Click("m_panelButton[3]");
            Shown("concept_art_screen");
            Player.Click("m_panelButton[4]");
            Shown("music_screen");
            // One frame after the click on the open tab's own button, music_screen must still have
            // been built only once.
            Player.Click("m_panelButton[4]"); // the open tab's button is disabled
            Player.Frames(1);
            Assert.Single(SceneBuilder.built, "music_screen");
            Player.Click("m_buttonClose");
            Play.Until("main_menu");
            // Close must clear the panel's static instance as well as remove its object; both are
            // checked.
            Assert.Null(ExtrasPanel.instance);
            Assert.Null(Player.Find("extras_panel"));
            Assert.Empty(Engine.exceptions);
        });
    }

    /// <summary>Small PNG pictures under the data folder's extra_data/FOLDER, named as the code asks for them.</summary>
    static void Pictures(string folder, params string[] names)
    {
        // The PNG bytes go into each file whatever its extension (.jpg, .bmp). The tests only
        // check whether a file exists and compare its bytes, so a blank 8 by 6 texture is enough.
        // CreateDirectory does nothing when the folder is already there.
        var dir = Path.Combine(Isolated.DataPath, "extra_data", folder);
        Directory.CreateDirectory(dir);
        foreach (var name in names)
            File.WriteAllBytes(Path.Combine(dir, name), new Texture2D(8, 6).EncodeToPNG());
    }

    [Fact]
    public void ConceptArtPagesThroughThePicturesAndSavesTheOneShownToThePicturesFolder()
    {
        Isolated.Run(() =>
        {
            // Only the first two concept art pictures get files, so the third can be shown but not
            // saved.
            Pictures("concept_art", "concept_art_1.jpg", "concept_art_2.jpg");
            StartAt("concept_art_screen");
            var viewer = Object.FindObjectOfType<ImageViewer>();
            // From index 0, two right clicks reach index 2, the last picture, and the third click
            // meets a disabled button. The texture shown is therefore still concept_art_3.
            Player.Click("m_btnRight");
            Player.Click("m_btnRight");
            Player.Click("m_btnRight"); // past the last picture: the button is disabled
            Assert.Equal("concept_art_3", viewer.CurrentImage.texture.name);
            // A failed save opens no dialog, so the concept art screen must still be on top.
            Player.Click("m_btnSave"); // its file is not under extra_data: logged, nothing saved
            Assert.Equal("concept_art_screen", App.screenStack.Top().name);
            // One left click from index 2 gives index 1, whose file concept_art_2.jpg exists, so
            // this save ends in a message dialog.
            Player.Click("m_btnLeft");
            Assert.Equal(1, viewer.CurrentIndex);
            Player.Click("m_btnSave");
            Play.Until("message_dialog");
            var pictures = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
            // Exactly one file is expected in the pictures folder, which also shows that the
            // failed save wrote nothing. The byte comparison below shows the file is a copy of the
            // source under extra_data.
            Assert.Equal(new[] { "concept_art_2.jpg" }, Directory.GetFiles(pictures).Select(Path.GetFileName));
            Assert.Equal(File.ReadAllBytes(Path.Combine(Isolated.DataPath, "extra_data/concept_art/concept_art_2.jpg")),
                File.ReadAllBytes(Path.Combine(pictures, "concept_art_2.jpg")));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void MusicPlaysStopsAndSwitchesTheTracks()
    {
        Isolated.Run(() =>
        {
            StartAt("music_screen");
            // The music screen starts the first of its tracks as it opens.
            Assert.Equal("hero", AudioSystem.Instance.currentMusic.name); // the first track plays at the start
            Assert.Null(Player.Find("m_layerTrack[2]")); // two tracks, two lines
            Player.Click("m_layerTrack[1]");
            Assert.Equal("vedma_tango", AudioSystem.Instance.currentMusic.name);
            Assert.True(AudioSystem.Instance.currentMusic.GetComponent<AudioSource>().isPlaying);
            // the track that plays (beside the "played" mark laid over its layer): it stops, and none plays
            var layer = Player.ScreenPoint(Player.Find("m_layerTrack[1]"));
            Player.Click(layer.x - 5f, layer.y - 5f);
            Assert.Null(AudioSystem.Instance.currentMusic);
            // A track line still starts music after a stop has left none playing.
            Player.Click("m_layerTrack[0]");
            Assert.Equal("hero", AudioSystem.Instance.currentMusic.name);
            Assert.Empty(Engine.exceptions);
        });
    }

    /// <summary>The values.xml of a key of the registry's stand-in (as Unity's Mono keeps the registry off Windows).</summary>
    static string RegistryKey(string path)
    {
        // Mono keeps each registry key as a values.xml file under HOME/.mono/registry/CurrentUser
        // plus the key's path. Returning null for a missing file lets a test assert that no key
        // was written at all.
        string file = Path.Combine(Isolated.Home, ".mono/registry/CurrentUser", path, "values.xml");
        return File.Exists(file) ? File.ReadAllText(file) : null;
    }

    [Fact]
    public void WallpaperSetsTheShownPictureWhenItsFileIsThere()
    {
        Isolated.Run(() =>
        {
            // Only wallpapers 1 and 2 get files, so the third can be shown but not set.
            Pictures("wallpapers", "wallpaper_1.bmp", "wallpaper_2.bmp");
            StartAt("wallpaper_screen");
            Player.Click("m_btnRight");
            Player.Click("m_btnRight");
            // Two right clicks from index 0 reach index 2, whose file was never written.
            Player.Click("m_btnSet"); // wallpaper_3.bmp is not under extra_data: "not set", nothing written
            Play.Until("message_dialog");
            // A null key means the failed set wrote nothing to the registry, not even part of its
            // values.
            Assert.Null(RegistryKey("Control Panel/Desktop"));
            // OK closes the dialog. The test waits for wallpaper_screen to be back on top before
            // it uses the screen's buttons again.
            Player.Click("m_btnOk");
            Play.Until("wallpaper_screen");
            // One left click from index 2 gives index 1, wallpaper_2.bmp, which exists, so this
            // set succeeds.
            Player.Click("m_btnLeft");
            Player.Click("m_btnSet");
            Play.Until("message_dialog");
            // Mono stores the values as strings: WallpaperStyle is 2 and TileWallpaper is 0.
            Assert.Contains("<value name=\"WallpaperStyle\" type=\"string\">2</value>", RegistryKey("Control Panel/Desktop"));
            Assert.Contains("<value name=\"TileWallpaper\" type=\"string\">0</value>", RegistryKey("Control Panel/Desktop"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ScreensaverSetsTheShownOneInTheRegistryAndTheAppConfig()
    {
        Isolated.Run(() =>
        {
            StartAt("screensaver_screen");
            var viewer = Object.FindObjectOfType<MovieViewer>();
            Player.Click("m_btnRight");
            // With two screensavers, the second right click meets a disabled button and the index
            // stays 1.
            Player.Click("m_btnRight"); // past the last one: the button is disabled
            Assert.Equal(1, viewer.CurrentIndex);
            Player.Click("m_btnSet");
            Play.Until("message_dialog");
            // The choice is saved twice. app.config in the profile's save path names the movie
            // file screensaver_2.ogv, while the registry gets the .scr file's full path under
            // Application.dataPath and ScreenSaveActive set to 1.
            Assert.Contains("current_scr = screensaver_2.ogv", File.ReadAllText(Path.Combine(Profiles.GetSavePath(), "app.config")));
            string scr = Path.Combine(Application.dataPath, "extra_data/screensaver/WitchesPranks_FrogsFortune.scr");
            Assert.Contains("<value name=\"SCRNSAVE.EXE\" type=\"string\">" + scr + "</value>", RegistryKey("Control Panel/Desktop"));
            Assert.Contains("<value name=\"ScreenSaveActive\" type=\"string\">1</value>", RegistryKey("Control Panel/Desktop"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void GameVideoPlaysTheChosenMovieForItsTimeAndReturns()
    {
        Isolated.Run(() =>
        {
            StartAt("game_video_screen");
            var viewer = Object.FindObjectOfType<MovieViewer>();
            // The left button is disabled at index 0, so only the right click counts and the index
            // becomes 1.
            Player.Click("m_btnLeft"); // before the first movie: the button is disabled
            Player.Click("m_btnRight");
            Assert.Equal(1, viewer.CurrentIndex);
            Player.Click("m_btnPlay");
            // The movie object is named after the chosen index plus one, so index 1 plays
            // game_video_2.
            var movie = Player.Find("game_video_2").GetComponent<Movie>();
            Assert.True(movie.isPlaying);
            Player.Frames(30);
            // Movie is a Unity object, so Assert.True(movie) uses Unity's bool conversion: true
            // while it lives, false once it is destroyed. It is still alive after 30 frames and
            // gone after 62, so the movie ends on its own timer and game_video_screen is on top
            // again.
            Assert.True(movie); // m_movieTime[1] is 2 s
            Player.Frames(32);
            Assert.False(movie);
            Assert.Equal("game_video_screen", App.screenStack.Top().name);
            Assert.Empty(Engine.exceptions);
        });
    }

    /// <summary>Clicks the object and runs a few frames; gives back what the game printed meanwhile.</summary>
    static string ClickAndRead(string name, int frames)
    {
        // Console.Out is swapped for a StringWriter only while the click and its frames run.
        var output = new StringWriter();
        var old = System.Console.Out;
        System.Console.SetOut(output);
        try
        {
            Player.Click(name);
            Player.Frames(frames);
        }
        finally
        {
            // The restore sits in finally, so a failing click still gives the console back its old
            // writer instead of leaving it writing into a discarded one.
            System.Console.SetOut(old);
        }
        return output.ToString();
    }

    /// <summary>From the main menu to the extras, as its button does, for a player whose profile holds these states.</summary>
    static void StartAtExtras(params string[] states)
    {
        Play.StartWithProfile();
        foreach (var state in states)
            GameState.Set(state, true);
        // A known last level lets the tests tell whether Play cleared it (an empty string) or left
        // it alone.
        Profiles.current.lastLevel = "140_dome_tower_r";
        Profiles.Save();
        Play.Until("main_menu");
        ExtrasPanel.DoLoad();
        Shown("bonus_gameplay_screen");
    }

    [Fact]
    public void BonusGameplayStartsTheCollectorsStoryAtItsIntro()
    {
        Isolated.Run(() =>
        {
            // With only the standard game complete, no question is asked and the click goes
            // straight into the Collector's story.
            StartAtExtras("STANDART_GAME_HAS_COMPLETE");
            string printed = ClickAndRead("m_buttonPlay", 2);
            Assert.True(GameState.Has("COLLECTORS_GAME_FIRST_IN"));
            // An empty lastLevel means the story starts from its own beginning rather than from
            // the saved level.
            Assert.Equal("", Profiles.current.lastLevel);
            // Only the printed id's prefix is matched.
            Assert.Contains("Level '100_intro_", printed); // the level that the first commit lacks
            // Skip(6) drops the scenes built on the way to the extras. What follows must be
            // exactly the three in-game panels, in this order. The count has to change if
            // StartAtExtras comes to build more or fewer scenes.
            Assert.Equal(new[] { "ingame_panel", "inventory_panel", "symbol_ho_panel" }, SceneBuilder.built.Skip(6));
            Assert.Null(ExtrasPanel.instance);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void BonusGameplayPlayedAgainResetsTheStoryAfterYes()
    {
        Isolated.Run(() =>
        {
            // With COLLECTORS_GAME_HAS_COMPLETE set, the Play button asks a yes/no question before
            // it restarts the story.
            StartAtExtras("STANDART_GAME_HAS_COMPLETE", "COLLECTORS_GAME_HAS_COMPLETE", "01_prison_wh_complete");
            Player.Click("m_buttonPlay");
            Shown("yesno_dialog");
            string printed = ClickAndRead("m_btnOk", 2);
            // Yes clears the Collector's completion and the level states such as
            // 01_prison_wh_complete. It keeps STANDART_GAME_HAS_COMPLETE and sets
            // COLLECTORS_GAME_FIRST_IN and SHOW_SE_FINISHED_MESSAGE.
            Assert.False(GameState.Has("01_prison_wh_complete"));
            Assert.False(GameState.Has("COLLECTORS_GAME_HAS_COMPLETE"));
            Assert.True(GameState.Has("STANDART_GAME_HAS_COMPLETE") && GameState.Has("COLLECTORS_GAME_FIRST_IN") && GameState.Has("SHOW_SE_FINISHED_MESSAGE"));
            Assert.Equal("", Profiles.current.lastLevel);
            Assert.Contains("Level '100_intro_", printed);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void BonusGameplayBeforeTheStandardGameIsCompleteOnlySaysSo()
    {
        Isolated.Run(() =>
        {
            // With no states, the standard game counts as unfinished.
            StartAtExtras();
            Player.Click("m_buttonPlay"); // disabled
            Play.Until("message_dialog");
            Assert.False(GameState.Has("COLLECTORS_GAME_FIRST_IN"));
            // Nothing else changes: the saved last level stays, no FIRST_IN state is set and no
            // in-game panel is built.
            Assert.Equal("140_dome_tower_r", Profiles.current.lastLevel);
            Assert.DoesNotContain("ingame_panel", SceneBuilder.built);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void StrategyGuideReadsItsChaptersAndPagesAndReturnsToTheLocation()
    {
        Isolated.Run(() =>
        {
            // The guide is opened over a level, so it has a location to return to.
            StartAt("02_skeleton_wh");
            StrategyGuideScreen.Load(); // as the in-game panel's guide button does
            Shown("strategy_guide");
            // The guide has three pages in all, across its chapters, and the index text shows the
            // page number.
            Assert.Equal(3, StrategyGuideScreen.PAGE_COUNT);
            var index = Player.Find("m_pageIndexText").GetComponent<TextMesh>();
            // The prison chapter opens at page 1. Right clicks go 1 to 2 to 3, a fourth wraps
            // round to 1, and a left click from 1 wraps to 3.
            Player.Click("text_prison");
            Assert.Equal("1", index.text);
            Player.Click("m_btnRight");
            Assert.Equal("2", index.text);
            Player.Click("m_btnRight");
            Assert.Equal("3", index.text); // the next chapter's page
            Player.Click("m_btnRight");
            Assert.Equal("1", index.text); // round to the first
            Player.Click("m_btnLeft");
            Assert.Equal("3", index.text);
            // m_btnHome is looked up under the guide's own transform and clicked at its screen
            // point.
            var home = Player.ScreenPoint(Player.Find("strategy_guide").transform.Find("m_btnHome").gameObject);
            Player.Click(home.x, home.y);
            // The skeleton chapter starts at page 3, the page that follows the prison's two, and
            // shows its text.
            Player.Click("text_skeleton");
            Assert.Equal("3", index.text);
            Assert.Contains("Find the diamond and the violin.", Player.Find("TextMeshObject").GetComponent<TextMesh>().text);
            Player.Click("m_btnClose");
            Shown("02_skeleton_wh");
            // Reopening over the level shows page 3 again, so the guide keeps its page across a
            // close and a new load.
            StrategyGuideScreen.Load(); // it opens at the page it was closed at
            Shown("strategy_guide");
            Assert.Equal("3", Player.Find("m_pageIndexText").GetComponent<TextMesh>().text);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void StrategyGuideOpenedWithNoLocationUnderItStaysOnClose()
    {
        Isolated.Run(() =>
        {
            StartAtMainMenu();
            StrategyGuideScreen.Load();
            Shown("strategy_guide");
            // Opened from the main menu, the guide has no level to return to: close prints a
            // message and the guide stays on top.
            Assert.Contains("no return location id", ClickAndRead("m_btnClose", 1));
            Assert.Equal("strategy_guide", App.screenStack.Top().name);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void DemoEndPlaysItsMovieAndGoesBackToTheMainMenu()
    {
        Isolated.Run(() =>
        {
            StartAt("demo_screen");
            // The demo end starts its movie and its sound as it opens, and skip returns to the
            // main menu.
            Assert.True(Player.Find("demo_movie").GetComponent<Movie>().isPlaying);
            Assert.NotNull(Player.Find("sounds/common/demo_sound"));
            Player.Click("button_skip");
            Shown("main_menu");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void PromoEndShowsThePictureClickedAndItsExitOpensTheSurvey()
    {
        Isolated.Run(() =>
        {
            // survey.txt in the home folder holds the address that the exit opens.
            File.WriteAllText(Path.Combine(Isolated.Home, "survey.txt"), "https://survey.example/witches");
            StartAt("promo_screen");
            // The big pictures are collected once, and their visibility is read again after the
            // click.
            var big = Object.FindObjectOfType<PromoScreen>().GetComponentsInChildren<Sprite>().Where(x => x.name.StartsWith("m_pictureBig")).ToArray();
            // Only big picture 0 is visible at the start; clicking small picture 2 leaves big
            // picture 2 as the only one visible.
            Assert.Equal(new[] { "m_pictureBig[0]" }, big.Where(x => x.visible).Select(x => x.name));
            Player.Click("m_pictureSmall[2]");
            Assert.Equal(new[] { "m_pictureBig[2]" }, big.Where(x => x.visible).Select(x => x.name));
            Player.Click("m_btnExit");
            Shown("main_menu");
            // Application.openedUrls records each address the game opened; the exit opens exactly
            // the file's one line.
            Assert.Equal(new[] { "https://survey.example/witches" }, Application.openedUrls);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void PromoExitWithNoSurveyFileOpensNothing()
    {
        Isolated.Run(() =>
        {
            // Without survey.txt the exit still returns to the main menu but opens no address.
            StartAt("promo_screen");
            Player.Click("m_btnExit");
            Shown("main_menu");
            Assert.Empty(Application.openedUrls);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void MainMenuHelpPagesAndCloses()
    {
        Isolated.Run(() =>
        {
            StartAtMainMenu();
            App.LoadScreen("main_menu_help");
            Shown("main_menu_help");
            var left = Player.Find("m_btnLeft").GetComponent<Button>();
            var right = Player.Find("m_btnRight").GetComponent<Button>();
            // On page 0 only left is disabled. One right click enables both buttons, and a second
            // disables right, so the help has three pages. The extra right click does nothing, and
            // two left clicks bring it back to page 0.
            Assert.False(left.enabled);
            Player.Click("m_btnRight");
            Assert.True(left.enabled && right.enabled);
            Player.Click("m_btnRight");
            Assert.False(right.enabled); // the last of m_pageCount pages
            Player.Click("m_btnRight");
            Player.Click("m_btnLeft");
            Player.Click("m_btnLeft");
            Assert.False(left.enabled);
            Assert.True(right.enabled);
            // OK closes the help and brings back the main menu.
            Player.Click("m_btnOk");
            Play.Until("main_menu");
            Assert.Empty(Engine.exceptions);
        });
    }
}
