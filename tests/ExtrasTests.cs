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

    /// <summary>Small PNG pictures under the data folder's extra_data/FOLDER, named as the code asks for them.</summary>
    static void Pictures(string folder, params string[] names)
    {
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
            Pictures("concept_art", "concept_art_1.jpg", "concept_art_2.jpg");
            Play.StartWithProfile();
            Play.Until("main_menu");
            App.LoadLevel("concept_art_screen");
            Shown("concept_art_screen");
            var viewer = Object.FindObjectOfType<ImageViewer>();
            Player.Click("m_btnRight");
            Player.Click("m_btnRight");
            Player.Click("m_btnRight"); // past the last picture: the button is disabled
            Assert.Equal("concept_art_3", viewer.CurrentImage.texture.name);
            Player.Click("m_btnSave"); // its file is not under extra_data: logged, nothing saved
            Assert.Equal("concept_art_screen", App.screenStack.Top().name);
            Player.Click("m_btnLeft");
            Assert.Equal(1, viewer.CurrentIndex);
            Player.Click("m_btnSave");
            Play.Until("message_dialog");
            var pictures = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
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
            Play.StartWithProfile();
            Play.Until("main_menu");
            App.LoadLevel("music_screen");
            Shown("music_screen");
            Assert.Equal("hero", AudioSystem.Instance.currentMusic.name); // the first track plays at the start
            Player.Click("m_layerTrack[1]");
            Assert.Equal("vedma_tango", AudioSystem.Instance.currentMusic.name);
            Assert.True(AudioSystem.Instance.currentMusic.GetComponent<AudioSource>().isPlaying);
            // the track that plays (beside the "played" mark laid over its layer): it stops, and none plays
            var layer = Player.ScreenPoint(Player.Find("m_layerTrack[1]"));
            Player.Click(layer.x - 5f, layer.y - 5f);
            Assert.Null(AudioSystem.Instance.currentMusic);
            Player.Click("m_layerTrack[0]");
            Assert.Equal("hero", AudioSystem.Instance.currentMusic.name);
            Assert.Empty(Engine.exceptions);
        });
    }
}
