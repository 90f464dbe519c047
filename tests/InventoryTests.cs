// Inventory and tools (issue 5): finding a tool by a click on its zone, the tool-found screen flying it into the
// inventory, picking it in an inventory slot and applying it on a scene zone, through App's own mouse code.
// The path: 01_prison_wh's m_zoneTakeSpoon finds 01_spoon; its zoom 01_zoom_floor takes it on m_zoneApplySpoon.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test plays the real mouse path: clicks on scene zones and on inventory slot objects named
/// tool_ plus the tool id.
/// </summary>
public class InventoryTests
{
    // Plays from the start into 01_prison_wh, answering no to the tutorial's question.
    static void ToPrison()
    {
        // The tutorial asks its question as the level starts; twenty frames let the dialog settle
        // before the Cancel click counts.
        Play.StartWithProfile();
        Play.Until("main_menu");
        App.StartPlaying("01_prison_wh");
        Play.Until("yesno_dialog");
        Player.Frames(20);
        Player.Click("m_btnCancel");
        Play.Until("01_prison_wh");
    }

    // Clicks the spoon's zone, then the tool-found screen, and lets the spoon fly into the inventory.
    static void FindSpoon()
    {
        Player.Click("m_zoneTakeSpoon");
        Play.Until("tool_found_screen");
        Player.Click("m_zoneClose");
        // Forty frames give the found tool time to fly into its inventory slot.
        Player.Frames(40);
    }

    /// <summary>
    /// The static is read on each use, since each Isolated run builds a new panel.
    /// </summary>
    static InventoryPanel Inventory { get { return InventoryPanel.instance; } }

    // Texts of tips and tools, in the form the game reads beside its data folder (localization.xml).
    static void Texts()
    {
        // The file goes into the home folder, the parent of the data folder. Each test that needs
        // it writes it before the game starts, so the texts are there when the game reads them.
        System.IO.File.WriteAllText(System.IO.Path.Combine(Isolated.Home, "localization.xml"), "<Localization>"
            + "<tips key_wrong_tool_1=\"It does not fit.\" key_incomplete_tool=\"Not all of its pieces.\"/>"
            + "<tools key_01_fork=\"Fork\" key_01_collar=\"Collar\"/></Localization>");
    }

    [Fact]
    public void AToolFoundByAClickFliesIntoTheInventory()
    {
        Isolated.Run(() =>
        {
            ToPrison();
            Player.Click("m_zoneTakeSpoon");
            Play.Until("tool_found_screen");
            // The tool counts as alive as soon as its screen appears, but slot 0 stays empty until
            // the screen is closed and the flight is over.
            Assert.True(Tools.HaveAlive("01_spoon"));
            Assert.Null(Inventory.slots[0].tool);
            Player.Click("m_zoneClose");
            Player.Frames(40);
            Assert.Equal("01_prison_wh", App.screenStack.Top().name);
            Assert.Equal("01_spoon", Inventory.slots[0].tool.name);
            // Once the spoon is taken, its layer in the scene is gone.
            Assert.Null(Player.Find("m_layerSpoon"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void AToolPickedInItsSlotAndAppliedOnItsZoneCompletesTheTaskAndLeaves()
    {
        Isolated.Run(() =>
        {
            ToPrison();
            FindSpoon();
            Player.Click("m_zoneZoomFloor");
            Play.Until("01_zoom_floor");
            // Clicking the tool's slot object makes it the active tool; the next click on a zone
            // applies it.
            Player.Click("tool_01_spoon");
            Assert.Equal("01_spoon", Inventory.activeTool.name);
            Player.Click("m_zoneApplySpoon");
            // The apply sets the state that GameStateName builds from the level, tool and zone
            // ids, and also sets 01_open_floor. It uses the spoon up: there is no active tool, the
            // spoon is dead and slot 0 is empty.
            Assert.True(GameState.Has(ApplyToolTask.GameStateName("01_zoom_floor", "01_spoon", "m_zoneApplySpoon")));
            Assert.True(GameState.Has("01_open_floor"));
            Assert.Null(Inventory.activeTool);
            Assert.False(Tools.HaveAlive("01_spoon"));
            Assert.Null(Inventory.slots[0].tool);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void AWrongToolShowsTheWrongToolTipAndCompletesNothing()
    {
        Isolated.Run(() =>
        {
            Texts();
            ToPrison();
            FindSpoon();
            Player.Click("tool_01_spoon");
            // The spoon on the collar's zone is a wrong tool.
            Player.Click("m_zoneApplyCollar");
            Assert.NotNull(Player.Find("sounds/common/wrong_tool_apply"));
            // The tip text comes from key_wrong_tool_1 in the localization file written by Texts.
            Assert.Equal("It does not fit.", Player.Find("m_tipText").GetComponent<TextMesh>().text);
            Assert.False(GameState.Has(ApplyToolTask.GameStateName("01_prison_wh", "01_collar", "m_zoneApplyCollar")));
            Assert.Null(Inventory.activeTool);
            // A wrong tool is not used up: it stays alive, and after fifteen frames it is back in
            // slot 0.
            Assert.True(Tools.HaveAlive("01_spoon"));
            Player.Frames(15);
            Assert.Equal("01_spoon", Inventory.slots[0].tool.name);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ToolsAndPiecesAreKeptInTheProfileAcrossARestart()
    {
        // Both runs share one home, so the second run reads the profile the first one saved.
        string home = Isolated.NewHome();
        Isolated.Run(() =>
        {
            Play.StartWithProfile();
            Play.Until("main_menu");
            App.StartPlaying("02_skeleton_wh");
            Play.Until("02_skeleton_wh");
            Player.Frames(20);
            Player.Click("m_zoneZoomReticule");
            Play.Until("02_zoom_reticule");
            Player.Click("m_zoneOpenReticule");
            foreach (var zone in new[] { "m_zoneTakePowderCases", "m_zoneTakePuzzlePart" })
            {
                Player.Click(zone);
                Play.Until("tool_found_screen");
                Player.Click("m_zoneClose");
                Player.Frames(40);
            }
            // Sending OnApplicationQuit to every object makes the game save, as it does when the
            // player closes the window.
            Engine.SendToAll("OnApplicationQuit", null); // the player closes the game
        }, home);
        Isolated.Run(() =>
        {
            Texts();
            // The second run starts the Player on the same data folder without making a new
            // profile, and StartPlaying with no id resumes the saved level.
            Player.Start(Isolated.DataPath);
            Play.Until("main_menu");
            App.StartPlaying();
            Play.Until("02_skeleton_wh");
            Player.Frames(1);
            // pctitle shows the puzzle's pieces as found over total: one of three after the single
            // piece taken.
            Assert.Equal("1/3", Player.Find("pctitle").GetComponent<TextMesh>().text);
            Assert.NotNull(Player.Find("tool_02_powder_cases"));
            // An incomplete tool cannot be picked: clicking it gives no active tool and shows the
            // key_incomplete_tool text.
            Player.Click("tool_01_triangular_puzzle");
            Assert.Null(Inventory.activeTool);
            Assert.Equal("Not all of its pieces.", Player.Find("m_tipText").GetComponent<TextMesh>().text);
            // The zoom's zone stays hidden after the restart, so the saved states carry it over.
            Assert.False(Player.Find("m_zoneZoomReticule").GetComponent<ActiveZone>().visible);
            Assert.Empty(Engine.exceptions);
        }, home);
    }

    [Fact]
    public void TheInventoryOpensWhenTheMouseNearsItsEdgeAndItsLockKeepsItOpen()
    {
        Isolated.Run(() =>
        {
            ToPrison();
            // A y of ScreenHeight minus 20 is near the inventory's edge and (960, 540) is away
            // from it. Two frames after each move let the panel respond.
            UnityEngine.Input.QueueMouseMove(960f, App.ScreenHeight - 20f);
            Player.Frames(2);
            Assert.True(Inventory.opened);
            UnityEngine.Input.QueueMouseMove(960f, 540f);
            Player.Frames(2);
            Assert.False(Inventory.opened);
            // The unlocked button sets inventory_locked, and while it is locked the panel stays
            // open with the mouse away. The locked button clears the lock, after which nearing and
            // then leaving the edge closes the panel again.
            Player.Click("m_btnInventoryUnlocked");
            Assert.True(GameState.Has("inventory_locked"));
            UnityEngine.Input.QueueMouseMove(960f, 540f);
            Player.Frames(2);
            Assert.True(Inventory.opened);
            Player.Click("m_btnInventoryLocked");
            Assert.False(GameState.Has("inventory_locked"));
            UnityEngine.Input.QueueMouseMove(960f, App.ScreenHeight - 20f);
            Player.Frames(2);
            UnityEngine.Input.QueueMouseMove(960f, 540f);
            Player.Frames(2);
            Assert.False(Inventory.opened);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ToolsFoundAtOnceQueueTheirScreensAndAllFlyIn()
    {
        Isolated.Run(() =>
        {
            Texts();
            ToPrison();
            // Both screens are asked for before any frame runs. The later one, the collar, shows
            // first, and closing it leaves the fork's screen on top.
            ToolFoundScreen.Show(Tools.Add("01_fork"), tfs => InventoryPanel.Reload(true)); // as scenes give a tool
            ToolFoundScreen.Show(Tools.Add("01_collar"), tfs => InventoryPanel.Reload(true));
            Play.Until("tool_found_screen");
            Player.Frames(1);
            Assert.Equal("Collar", Player.Find("m_toolNameTitle").GetComponent<TextMesh>().text);
            Player.Click("m_zoneClose");
            Assert.Equal("tool_found_screen", App.screenStack.Top().name);
            Assert.Equal("Fork", Player.Find("m_toolNameTitle").GetComponent<TextMesh>().text);
            Player.Click("m_zoneClose");
            Assert.Equal("01_prison_wh", App.screenStack.Top().name);
            // Only after both are closed do both tools fly into the inventory.
            Player.Frames(40);
            Assert.NotNull(Player.Find("tool_01_fork"));
            Assert.NotNull(Player.Find("tool_01_collar"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void MoreToolsThanSlotsShowTheScrollButtonsThatMoveTheRowByOne()
    {
        Isolated.Run(() =>
        {
            Play.EnableConsole();
            ToPrison();
            // The console's getalltools gives more tools than the row has slots.
            Play.Console("getalltools");
            var left = Player.Find("m_buttonScrollLeft").GetComponent<Button>();
            var right = Player.Find("m_buttonScrollRight").GetComponent<Button>();
            // A button counts as hidden when it or its parent is hidden, so both are checked.
            Assert.False(left.visible || left.parentElement.visible);
            Assert.True(right.visible && right.parentElement.visible);
            // The first two slots' tools are kept. After a right scroll, slot 0 holds the former
            // second tool, so the row moves by one; a left scroll brings the first tool back and
            // hides the left button.
            Tool first = Inventory.slots[0].tool, second = Inventory.slots[1].tool;
            Player.Click("m_buttonScrollRight");
            Player.Frames(20);
            Assert.Same(second, Inventory.slots[0].tool);
            Assert.True(left.visible);
            Player.Click("m_buttonScrollLeft");
            Player.Frames(20);
            Assert.Same(first, Inventory.slots[0].tool);
            Assert.False(left.visible);
            Assert.Empty(Engine.exceptions);
        });
    }
}
