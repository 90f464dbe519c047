// Shared steps of the tests, done the way the Player does them (same root, same loop, same input).
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public static class Play
{
    /// <summary>The cheat console's setting beside the data folder (App.CheatsEnabled reads it at the start).</summary>
    public static void EnableConsole()
    {
        File.WriteAllText(Path.Combine(Isolated.Home, "settings.ini"), "CommandLineInit = 1953658213\n");
    }

    /// <summary>Starts the game, as the Player does, for a returning player whose profile was saved before.</summary>
    public static void StartWithProfile(string name = "Tester", int gameType = 0)
    {
        Player.Start(Isolated.DataPath);
        Profiles.AddProfile(name, true);
        Profiles.current.options.gameType = gameType;
        Profiles.Save();
    }

    /// <summary>Runs frames until the screen on top is the one named (at most the given number of frames).</summary>
    public static void Until(string topScreen, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames && (App.screenStack.Top() == null || App.screenStack.Top().name != topScreen); i++)
            Player.Frames(1);
        Assert.Equal(topScreen, App.screenStack.Top()?.name);
    }

    /// <summary>Plays from the main menu's Play into the level (App.StartPlaying, as the menu calls it with the
    /// profile's last level), answering no to the tutorial's question when it comes first; the level is on top.</summary>
    public static void Level(string id)
    {
        StartWithProfile();
        Until("main_menu");
        App.StartPlaying(id);
        for (int i = 0; i < 600 && App.screenStack.Top()?.name != id; i++)
        {
            if (App.screenStack.Top()?.name == "yesno_dialog")
            {
                Player.Frames(20);
                Player.Click("m_btnCancel");
            }
            Player.Frames(1);
        }
        Until(id);
        Player.Frames(20);
    }

    /// <summary>An empty tips table beside the data folder (the localization.xml the game reads), so that a tip
    /// shows as the game's own "$No str KEY in #tips.", which names it.</summary>
    public static void EmptyTips()
    {
        File.WriteAllText(Path.Combine(Isolated.Home, "localization.xml"), "<Localization><tips/></Localization>");
    }

    /// <summary>The text the in-game panel's tip bar shows.</summary>
    public static string Tip()
    {
        return Player.Find("m_tipText").GetComponent<TextMesh>().text;
    }

    /// <summary>Gives the player the tool, whole, as the console's addtool does.</summary>
    public static void GiveTool(string tool)
    {
        Tools.Add(tool).piecesFound = Tools.Get(tool).pieces;
        InventoryPanel.Reload(true);
        Player.Frames(5);
    }

    /// <summary>Clicks a find-tool zone, then the tool-found screen, and lets the tool fly into the inventory.</summary>
    public static void FindTool(string zone)
    {
        Player.Click(zone);
        Until("tool_found_screen");
        Player.Click("m_zoneClose");
        Player.Frames(40);
    }

    /// <summary>Picks the tool in its inventory slot and clicks the zone with it.</summary>
    public static void ApplyTool(string tool, string zone)
    {
        Player.Click("tool_" + tool);
        Player.Click(zone);
    }

    /// <summary>Gives the tool, whole, and applies it on the zone.</summary>
    public static void UseTool(string tool, string zone)
    {
        GiveTool(tool);
        ApplyTool(tool, zone);
    }

    /// <summary>Turns an object round its middle as the mouse turns it: pressed just above its middle, dragged round
    /// it by the angle (degrees, counterclockwise as the game's angles go; less than a half turn) and let go there.</summary>
    public static void Turn(string name, float degrees)
    {
        var p = Player.ScreenPoint(Player.Find(name));
        float a = degrees * Mathf.Deg2Rad;
        Player.Drag(p.x, p.y + 5f, p.x - 40f * Mathf.Sin(a), p.y + 40f * Mathf.Cos(a));
    }

    /// <summary>Opens the console with the backquote key, types the command, runs it with Enter, closes the console
    /// and gives back what the console printed for it.</summary>
    public static string Console(string command)
    {
        var output = new StringWriter();
        var old = System.Console.Out;
        System.Console.SetOut(output);
        try
        {
            Player.Type("`");
            Player.Type(command);
            Player.Key(KeyCode.Return);
            Player.Frames(1);
            Player.Type("`");
        }
        finally
        {
            System.Console.SetOut(old);
        }
        return output.ToString();
    }
}
