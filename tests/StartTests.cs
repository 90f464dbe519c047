// The start: from app_root through the logos to the main menu, as the Player runs it.
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartGoesThroughTheLogosToTheMainMenuAndItsNewProfileDialog()
    {
        Isolated.Run(() =>
        {
            Player.Start(Isolated.DataPath);
            Player.Frames(300);
            Assert.Equal(new[] { "publisher_logo", "shaman_logo", "loading_screen", "main_menu", "newProfile" }, SceneBuilder.built);
            Assert.Equal("newProfile", App.screenStack.Top().name);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ClickOnTheShamanLogoSkipsIt()
    {
        Isolated.Run(() =>
        {
            Player.Start(Isolated.DataPath);
            Player.Frames(30);
            Assert.Equal("shaman_logo", App.screenStack.Top().name);
            Assert.DoesNotContain("loading_screen", SceneBuilder.built);
            Player.Click("m_logo");
            Assert.Contains("loading_screen", SceneBuilder.built);
            Assert.True(Time.time < 1.5f);
        });
    }

    [Fact]
    public void AMistypedScriptLineIsAnsweredAndTheScriptGoesOn()
    {
        Isolated.Run(() =>
        {
            Player.Start(Isolated.DataPath);
            var output = new System.IO.StringWriter();
            var old = System.Console.Out;
            System.Console.SetOut(output);
            try
            {
                Player.Run("frames thirty");
                Player.Run("key Enter");
                Player.Run("frames 30");
                Player.Run("drag m_logo 100 y");
                Player.Run("frames 300");
            }
            finally
            {
                System.Console.SetOut(old);
            }
            Assert.Contains("not a number of frames: thirty", output.ToString());
            Assert.Contains("no key named Enter", output.ToString());
            Assert.Contains("no active object named 100 y", output.ToString());
            Assert.Equal("newProfile", App.screenStack.Top().name);
        });
    }

    [Fact]
    public void ACommentInTheLocalizationFileBesideTheDataFolderIsNoTableAndTheStartGoesOn()
    {
        Isolated.Run(() =>
        {
            File.WriteAllText(Path.Combine(Isolated.Home, "localization.xml"),
                "<Localization>\n  <!-- texts of the menus -->\n  <common key_profile_name=\"Your name\"/>\n</Localization>");
            Player.Start(Isolated.DataPath);
            Player.Frames(300);
            Assert.Equal("newProfile", App.screenStack.Top().name);
            Assert.Equal("Your name", Player.Find("m_playerName").GetComponent<TextMesh>().text);
            Assert.Empty(Engine.exceptions);
        });
    }
}
