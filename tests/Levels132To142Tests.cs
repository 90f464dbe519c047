// The bonus chapter, levels 132 to 142, and the outro (issue 10). The chapter sits behind the Collector's Edition
// gate (100_intro is not in the first commit): its first level is reached with the console's loadlevel, the rest by
// the levels' own links. Tips are read in the tip panel with an empty tips table, which names the tip asked for.
using UnityEngine;
using Xunit;

public class Levels132To142Tests
{

    static void AssertTip(string tip)
    {
        // The tip panel's whole text must equal the missing-key message built from the tip id, so
        // the check passes only when that exact tip was the last one asked for. For example,
        // AssertTip("132_tip_frog") expects "$No str 132_tip_frog in #tips.". It holds only after
        // Play.EmptyTips, which each test calling it runs first, either itself or through Zoom.
        Assert.Equal("$No str " + tip + " in #tips.", Play.Tip());
    }

    static bool Visible(string name)
    {
        // Reads the visible flag on the named object's GameElement component, so the object must
        // carry that component. The asserts on layers and zones in these tests go through this
        // flag.
        return Player.Find(name).GetComponent<GameElement>().visible;
    }

    // Closes an achievement on show (a postcard the player clicks away).
    static void CloseAchievement()
    {
        // An achievement shows only when the level grants one, so the null check lets callers
        // close one without knowing whether it is there. This is why Zoom can call it again after
        // LevelAfter already did. The 60 frames after the click let the postcard go before the
        // next input.
        if (Player.Find("achievement") != null)
        {
            Player.Click("achievement");
            Player.Frames(60);
        }
    }

    // Clicks the child of that name of the object named (names repeat under other objects).
    static void ClickIn(string parent, string child)
    {
        // Player.Find picks an object by name alone, and the chips' children share the name
        // m_disableElement. So the child is looked up under its parent's transform, and its screen
        // point is clicked.
        var p = Player.ScreenPoint(Player.Find(parent).transform.Find(child).gameObject);
        Player.Click(p.x, p.y);
    }

    // Into the location (with the states its earlier tasks saved, if any), then its zoom through the zoom link;
    // the zoom is on top.
    static void Zoom(string location, string zone, string zoom, params string[] states)
    {
        // Tips are emptied before anything loads, so AssertTip inside the zoom can read the tip
        // id. With states given, the profile route is taken; with none, the level is loaded
        // directly.
        Play.EmptyTips();
        if (states.Length > 0)
            LevelAfter(location, states);
        else
            Play.Level(location);
        // When LevelAfter ran it has already closed one achievement, and the null check makes this
        // call do nothing then.
        CloseAchievement();
        Player.Click(zone);
        // Play.Until waits for the zoom scene by its id, and the 20 frames after it let the zoom
        // settle before the test clicks inside it.
        Play.Until(zoom);
        Player.Frames(20);
    }

    // Into the location with the states its earlier tasks saved (set on the profile before it is loaded).
    static void LevelAfter(string id, params string[] states)
    {
        // The profile is started and the main menu awaited first, so the states are written before
        // App.StartPlaying builds the level. Each state is set to true, so a test that needs a
        // flag off just leaves it out. For example, LevelAfter("138_island_tower_r",
        // "138_door_lock_open", "138_door_open") starts the tower with both flags on.
        Play.StartWithProfile();
        Play.Until("main_menu");
        foreach (var state in states)
            GameState.Set(state, true);
        // App.StartPlaying takes the level id directly rather than going through the menu's play
        // button. Play.Until then waits for the scene of that same id.
        App.StartPlaying(id);
        Play.Until(id);
        Player.Frames(20);
        CloseAchievement();
    }

    // A click on the portal (or link) that loads the level, which comes on top.
    static void Go(string portal, string level)
    {
        // The second name need not be a level. Go("m_zoneFindStar", "tool_found_screen") waits for
        // the tool-found screen, and Go("close_button", "132_lake_r") waits for the zoom to close
        // back to the lake.
        Player.Click(portal);
        Play.Until(level);
    }

    // The tool found on its zone is in the inventory.
    static void Take(string zone, string tool)
    {
        // Use this only for tools found whole. Tools that come in pieces are checked through
        // Tools.Get(id).piecesFound instead, as the part of lock and the chameleon are.
        Play.FindTool(zone);
        Assert.True(Tools.HaveAlive(tool));
    }

    // Closes the tool-found screen and lets the tool fly into the inventory.
    static void CloseToolFound()
    {
        // The screen follows a tool given by a zone or by an applied tool. Callers check
        // Tools.HaveAlive only after this returns, once m_zoneClose has shut the screen and 40
        // frames have passed.
        Play.Until("tool_found_screen");
        Player.Click("m_zoneClose");
        Player.Frames(40);
    }

    /// <summary>
    /// Gives the state name ApplyToolTask keeps for a tool applied to a zone of a scene. Tests
    /// either assert it or preset it through LevelAfter, as the rope-loop test does with the bamboo
    /// stalk on the boat.
    /// </summary>
    static string Applied(string scene, string tool, string zone)
    {
        return ApplyToolTask.GameStateName(scene, tool, zone);
    }

    /// <summary>
    /// Clicks the names in order with no frames waited between or after the clicks. The door's
    /// rings are checked right after ClickAll, so they take each click at once.
    /// </summary>
    static void ClickAll(params string[] names)
    {
        foreach (var name in names)
            Player.Click(name);
    }

    // Turns each piece of the list (a disk, a circle) that starts half a turn round back to its place by a drag from
    // just above its centre to just below it; the first goes a quarter turn first, which does not set it (done says
    // whether the puzzle is won), and a second quarter sets it.
    static void TurnBack(string list, System.Func<bool> done)
    {
        // SceneBuilder.ListLength is the length scene lists are built with, so the loop covers
        // each piece from list[0] to list[n-1].
        for (int i = 0; i < SceneBuilder.ListLength; i++)
        {
            // The name is built as list[i], for example m_layerDisk[2], and ScreenPoint gives that
            // piece's centre on screen.
            var p = Player.ScreenPoint(Player.Find(list + "[" + i + "]"));
            if (i == 0)
            {
                // This drag runs from 4 above the centre to 4 to its right, which is a quarter
                // turn. With the centre at (100, 200), it drags from (100, 204) to (104, 200).
                // done() must still be false after it, because one quarter leaves the piece wrong.
                Player.Drag(p.x, p.y + 4, p.x + 4, p.y);
                Assert.False(done());
                // The same quarter drag again makes half a turn, which sets piece 0. Every other
                // piece gets its half turn in one drag, straight from 4 above the centre to 4
                // below it.
                Player.Drag(p.x, p.y + 4, p.x + 4, p.y);
            }
            else
                Player.Drag(p.x, p.y + 4, p.x, p.y - 4);
        }
    }

    // The vegetables minigame on the field as the game saved it on leaving (a row and column a chip), where the first
    // chips of the first two rows (a colour a row) stand in each other's places; the chips applied.
    static void VegetablesWithTheChips()
    {
        Play.StartWithProfile();
        Play.Until("main_menu");
        GameState.Set("139_mg_vegetables_r_first_visit", true);
        // There are twelve chips, four to a row over three rows: i / 4 is the row and i % 4 the
        // column. For example, i = 6 is row 1, column 2, named m_fieldVisualPart2[2].
        for (int i = 0; i < 12; i++)
        {
            int row = i / 4, col = i % 4;
            string chip = "m_fieldVisualPart" + (row + 1) + "[" + col + "]";
            // Each chip saves its own row, except column 0 of rows 0 and 1, which save 1 - row. So
            // chip 0 saves row 1 and chip 4 saves row 0, and the two stand in each other's places.
            // Row 2 keeps its own, so chip 8 saves 2. The values are written as floats.
            GameState.Set(chip + "_rov", (float)(col == 0 && row < 2 ? 1 - row : row));
            // Columns are saved unchanged, so the two first chips' rows are the only places that
            // differ from the chips' own.
            GameState.Set(chip + "_colum", (float)col);
        }
        App.StartPlaying("139_mg_vegetables_r");
        Play.Until("139_mg_vegetables_r");
        Player.Frames(20);
        // The chip tool goes on the items zone, after which the minigame reports itself ready to
        // play through MinigameScene.GetReadyToPlayState.
        Play.UseTool("138_vegetable_chip", "m_zoneApplyItems");
    }

    // A salamander minigame played (its pieces named piece + 0 to 5): a piece clicked with the centre not turned to
    // it goes back; the centre turned once (a sixth of a turn) takes each of the six pieces in, the first only once a
    // neighbour of it (1 or 5) is in.
    static void Salamander(string piece)
    {
        // Piece 1 is clicked before the centre turns, and it must not take its win place. Names
        // are built by joining strings: with piece "drop_", this is drop_1, whose state is
        // drop_1_is_win_pos.
        Player.Click(piece + 1);
        Player.Frames(30);
        Assert.False(GameState.Has(piece + "1_is_win_pos"));
        // Clicking m_gameElements turns the centre a sixth, and the 15 frames let the turn finish
        // before the next click.
        Player.Click("m_gameElements");
        Player.Frames(15);
        // Piece 0 is clicked right after the turn, while neither piece 1 nor piece 5 is in, so it
        // stays out.
        Player.Click(piece + 0);
        Player.Frames(30);
        Assert.False(GameState.Has(piece + "0_is_win_pos"));
        // With i from 1 to 6, i % 6 gives the pieces 1, 2, 3, 4, 5, 0. Piece 0 comes last, once
        // both its neighbours are in, and each piece's win state is asserted as soon as it is
        // clicked.
        for (int i = 1; i <= 6; i++)
        {
            Player.Click(piece + i % 6);
            Player.Frames(15);
            Assert.True(GameState.Has(piece + i % 6 + "_is_win_pos"));
        }
    }

    // The Collector's Edition play (App.StartPlaying("100_intro"), behind its gate) loads the in-game panel and no
    // intro, which the first commit lacks (its error opens the console); the console's loadlevel goes on to the
    // chapter's first level.
    [Fact]
    public void TheChapterBeginsWithLoadlevelAtTheLakeIntroWhoseMovieGoesOnToTheLake()
    {
        Isolated.Run(() =>
        {
            // The console is enabled before play, because the test needs it both to see the error
            // opened and to run loadlevel.
            Play.EnableConsole();
            Play.StartWithProfile();
            Play.Until("main_menu");
            App.StartPlaying("100_intro");
            Player.Frames(20);
            Assert.NotNull(IngamePanel.instance);
            // SceneBuilder.built names the scenes built. The in-game panel is up while 100_intro
            // is absent from that list.
            Assert.DoesNotContain("100_intro", SceneBuilder.built);
            Assert.True(Console.visible); // the missing level's error opens the console, which the player shuts
            // The backquote typed shuts the console before Play.Console runs the command.
            // loadlevel is given just 132, and its output names the full id 132_lake_intro.
            Player.Type("`");
            Assert.Contains("loading level 132_lake_intro", Play.Console("loadlevel 132"));
            Play.Until("132_lake_intro");
            // The intro stores its own id as a state. The next test presets that state to show the
            // intro going straight on.
            Assert.True(GameState.Has("132_lake_intro"));
            Play.Until("132_lake_r");
            Player.Frames(20);
            Assert.True(GameState.Has("132_first_in"));
            // Go is used rather than Zoom here, since the lake is already loaded. close_button
            // brings the test back to 132_lake_r.
            Go("m_zoneZoomGate", "132_zoom_gate");
            Player.Frames(20);
            Go("close_button", "132_lake_r");
            // Every test here ends by expecting Engine.exceptions to be empty, so an exception
            // recorded during any step fails the test even when all the asserts passed.
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheLakeIntroSeenBeforeGoesStraightOnToTheLake()
    {
        Isolated.Run(() =>
        {
            Play.StartWithProfile();
            Play.Until("main_menu");
            // With the seen state preset, the intro scene is still built, as asserted below, and
            // the test simply waits for the lake.
            GameState.Set("132_lake_intro", true);
            App.StartPlaying("132_lake_intro");
            Play.Until("132_lake_r");
            Assert.Contains("132_lake_intro", SceneBuilder.built);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheLakesFrogAnswersAClickWithItsTipAndItsPortalLeadsToTheBoat()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("132_lake_r");
            Player.Click("m_zoneClickFrog");
            AssertTip("132_tip_frog");
            Go("m_portalForwardBoat", "135_boat_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheLakeLoadedAfterTheHandsawShowsTheOpenGateAndItsPortalToTheGarden()
    {
        Isolated.Run(() =>
        {
            Play.StartWithProfile();
            Play.Until("main_menu");
            // Both flags are preset: the handsaw applied and the frog out. With them, the closed
            // gate layer is hidden, the open one is shown, and the garden portal can be taken.
            GameState.Set("132_handsaw_applied", true);
            GameState.Set("132_frog_getout", true);
            App.StartPlaying("132_lake_r");
            Play.Until("132_lake_r");
            Player.Frames(20);
            Assert.False(Visible("m_layerGateClose"));
            Assert.True(Visible("m_layerGateOpen"));
            Go("m_portalForwardGarden", "134_garden_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheFishingTacklesSeineCatchesTheFish()
    {
        Isolated.Run(() =>
        {
            Zoom("132_lake_r", "m_zoneZoomFishingTackle", "132_zoom_fishing_tackle");
            // Play.UseTool is called with tools this test never took, here the boat's 135_seine,
            // and the same holds throughout the file.
            Play.UseTool("135_seine", "m_zoneApplySeine");
            Assert.True(GameState.Has("132_seine_applied"));
            // The fish comes through the tool-found screen, so it is checked only after the screen
            // is closed. The zoom then returns to the lake without any further click.
            CloseToolFound();
            Assert.True(Tools.HaveAlive("132_fish"));
            Play.Until("132_lake_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheFishingTacklesPartOfLockGoesIntoTheInventory()
    {
        Isolated.Run(() =>
        {
            Zoom("132_lake_r", "m_zoneZoomFishingTackle", "132_zoom_fishing_tackle");
            Play.FindTool("m_zoneTakePartOfLock");
            // The part of lock is found in pieces, so what is checked is one piece found, not a
            // tool held.
            Assert.Equal(1, Tools.Get("132_part_of_lock").piecesFound);
            Go("close_button", "132_lake_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheGatesLockTakesThePartOfLock_AndItsButtonsPressedInTurnOpenIt()
    {
        Isolated.Run(() =>
        {
            Zoom("132_lake_r", "m_zoneZoomGate", "132_zoom_gate");
            Play.UseTool("132_part_of_lock", "m_zoneApplyPartOfLock");
            Assert.True(GameState.Has(Applied("132_zoom_gate", "132_part_of_lock", "m_zoneApplyPartOfLock")));
            // Once applied, the part of lock is no longer in the inventory.
            Assert.False(Tools.HaveAlive("132_part_of_lock"));
            Player.Frames(30);
            // After 30 frames the first button's light shows.
            Assert.True(Visible("m_layerPartLight[0]"));
            // a button out of turn puts them all back; then each in turn opens the lock
            Player.Click("m_layerPartLight[1]");
            Player.Frames(10);
            // Button 1's light still shows 10 frames after the out-of-turn click. The reset is
            // borne out only by the full run from button 0 that opens the lock below.
            Assert.True(Visible("m_layerPartLight[1]"));
            // All 16 buttons, 0 to 15, are clicked in order with 5 frames between clicks, and the
            // open state is checked once the last one is in.
            for (int i = 0; i < 16; i++)
            {
                Player.Click("m_layerPartLight[" + i + "]");
                Player.Frames(5);
            }
            Assert.True(GameState.Has("132_lock_open"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheGateTakesNoWrongToolAndKeepsIt()
    {
        Isolated.Run(() =>
        {
            Zoom("132_lake_r", "m_zoneZoomGate", "132_zoom_gate");
            // The ladle goes on the part-of-lock zone, and the answer is the generic wrong_tool_1
            // tip. The applied state stays off, and the ladle stays in the inventory.
            Play.UseTool("134_ladle", "m_zoneApplyPartOfLock");
            AssertTip("wrong_tool_1");
            Assert.False(GameState.Has(Applied("132_zoom_gate", "132_part_of_lock", "m_zoneApplyPartOfLock")));
            Assert.True(Tools.HaveAlive("134_ladle"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheTrolleyTakesTheWoodenWheelAndIsPushedToTheDoor()
    {
        Isolated.Run(() =>
        {
            Zoom("132_lake_r", "m_zoneZoomTrolley", "132_zoom_trolley");
            Play.UseTool("134_wooden_wheel", "m_zoneApplyWoodenWheel");
            Assert.True(GameState.Has("132_wooden_wheel_applied"));
            Player.Frames(30);
            // The push sets 132_push_trolley at once. The zoom then closes to the lake and
            // disables itself, and the trolley's move state is set 30 frames later, after which
            // the ranger's house portal leads on.
            Player.Click("m_zonePushTrolley");
            Assert.True(GameState.Has("132_push_trolley"));
            Play.Until("132_lake_r");
            Assert.True(GameState.Has("132_zoom_trolley_disabled"));
            Player.Frames(30);
            Assert.True(GameState.Has("132_trolley_move"));
            Go("m_portalForwardRangerHouse", "133_ranger_house_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheWellsOrangeFruitGoesIntoTheInventory()
    {
        Isolated.Run(() =>
        {
            Zoom("132_lake_r", "m_zoneZoomWell", "132_zoom_well");
            Take("m_zoneTakeOrangeFruit", "132_orange_fruit");
            Assert.True(GameState.Has("132_take_orange_fruit"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheRangersHouseGivesTheFruitPickerAndItsBackPortalLeadsToTheLake()
    {
        Isolated.Run(() =>
        {
            Play.Level("133_ranger_house_r");
            // The fruit picker is taken by a plain click on its zone and comes through the
            // tool-found screen, not through Play.FindTool.
            Player.Click("m_zoneTakeFruitPicker");
            CloseToolFound();
            Assert.True(Tools.HaveAlive("133_fruit_picker"));
            Go("portal_back", "132_lake_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheHearthTakesTheFlammableFruitTheWaterAndTheFourFruitsOfItsCompote()
    {
        Isolated.Run(() =>
        {
            Zoom("133_ranger_house_r", "m_zoneZoomHearth", "133_zoom_hearth");
            // Clicked before any tool is applied, the cauldron zone asks for the flammable fruit.
            Player.Click("m_zonePrepareCauldron");
            AssertTip("133_no_flammable_fruit");
            Play.UseTool("134_flammable_fruit", "m_zonePrepareCauldron");
            Assert.True(GameState.Has("133_flammable_fruit_applied"));
            Assert.False(Tools.HaveAlive("134_flammable_fruit"));
            // After 40 frames the fire animation shows. The water then goes on the same zone,
            // which takes each tool in turn.
            Player.Frames(40);
            Assert.True(Visible("m_animationFire"));
            Play.UseTool("132_cauldron_water", "m_zonePrepareCauldron");
            Player.Frames(60);
            Play.UseTool("134_ladle", "m_zoneApplyFruit"); // the ladle before the fruits goes back
            AssertTip("133_no_fruit");
            // The four fruits are applied in this order, and the done state is checked off before
            // each one. So it turns on only with the fourth fruit, after which the after-fruit tip
            // is read.
            foreach (var fruit in new[] { "134_grapes", "132_orange_fruit", "134_prickly_fruit", "134_scarlet_fruit" })
            {
                Assert.False(GameState.Has("133_after_fruit_done"));
                Play.UseTool(fruit, "m_zoneApplyFruit");
                Player.Frames(30);
            }
            Assert.True(GameState.Has("133_after_fruit_done"));
            AssertTip("133_after_apply_fruit");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ThePictureOfTheBoatsPaperGoesToTheDiaryAndShowsTheKey()
    {
        Isolated.Run(() =>
        {
            Zoom("133_ranger_house_r", "m_zoneZoomPictureOfBoat", "133_zoom_picture_of_boat");
            // The paper is taken by a click, and its big view is clicked after 20 frames. 40
            // frames later page_18 is in the current profile's journal, and the key's zone can be
            // found.
            Player.Click("m_zoneTakePaper");
            Assert.True(GameState.Has("133_take_paper"));
            AssertTip("133_tip_paper");
            Player.Frames(20);
            Player.Click("m_layerPaperBig");
            Player.Frames(40);
            Assert.True(Profiles.current.journal.pages.Contains("page_18"));
            Take("m_zoneTakeKey", "133_key");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheRangersPortraitTakesTheSecateursAndGivesTheCircle()
    {
        Isolated.Run(() =>
        {
            Zoom("133_ranger_house_r", "m_zoneZoomPortraitRanger", "133_zoom_portrait_ranger");
            Play.UseTool("134_secateurs", "m_zoneApplySecateurs");
            Assert.True(GameState.Has("133_secateurs_applied"));
            Player.Frames(30);
            // The circle's zone is found only after the secateurs and 30 frames.
            Take("m_zoneTakeCircle", "133_circle");
            Assert.True(GameState.Has("133_take_circle"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheTablesWoodDiskStartsItsDisksWhichTurnedRightOpenTheFigurinesPlace()
    {
        Isolated.Run(() =>
        {
            Zoom("133_ranger_house_r", "m_zoneZoomTable", "133_zoom_table");
            // The wood disk starts the disks. TurnBack then turns each disk back, and the first
            // disk's lone quarter turn must leave 133_disk_done off.
            Play.UseTool("135_wood_disk", "m_zoneApplyWoodDisk");
            Assert.True(GameState.Has("133_wood_disk_applied"));
            Player.Frames(30);
            AssertTip("133_after_apply_wood_disk");
            TurnBack("m_layerDisk", () => GameState.Has("133_disk_done"));
            Assert.True(GameState.Has("133_disk_done"));
            AssertTip("133_disk_done");
            Player.Frames(30);
            // Once the disks are done, the figurine's zone shows.
            Assert.True(Visible("m_zoneApplyPreciousFigurine"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheGardensGrapesGoIntoTheInventoryAndItsBackPortalLeadsToTheLake()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("134_garden_r");
            // 134_first_in is the tip asked for on entering the garden.
            AssertTip("134_first_in");
            Player.Frames(900); // its frog and random animations play (every 5 to 20 s)
            Take("m_zoneTakeGrapes", "134_grapes");
            Go("portal_back", "132_lake_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheCatsTakeTheFishAndLeaveTheFigurine()
    {
        Isolated.Run(() =>
        {
            Zoom("134_garden_r", "m_zoneZoomCatFlower", "134_zoom_cat_flower");
            // The fish applied leads to the after-fish tip and, after 30 frames, the figurine's
            // zone.
            Play.UseTool("132_fish", "m_zoneApplyFish");
            Assert.True(GameState.Has("134_fish_applied"));
            Player.Frames(30);
            AssertTip("134_after_apply_fish");
            Take("m_zoneTakePreciousFigurine", "134_precious_figurine");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ThePalmTakesTheFruitPickerAndGivesTheFlammableFruit()
    {
        Isolated.Run(() =>
        {
            Zoom("134_garden_r", "m_zoneZoomPalm", "134_zoom_palm");
            // The picker applied brings the flammable fruit through the tool-found screen. When
            // the zoom closes it stays disabled.
            Play.UseTool("133_fruit_picker", "m_zoneApplyFruitPicker");
            Assert.True(GameState.Has("134_fruit_picker_applied"));
            CloseToolFound();
            Assert.True(Tools.HaveAlive("134_flammable_fruit"));
            Play.Until("134_garden_r");
            Assert.True(GameState.Has("134_zoom_palm_disabled"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // The fruit picker serves the boat and the palm: used at the boat before, it is spent at the palm.
    [Fact]
    public void ThePalmTakesTheFruitPickerTheBoatHadBeforeAndSpendsIt()
    {
        Isolated.Run(() =>
        {
            // The boat's picker state is preset through Zoom's states. With it, the picker is gone
            // from the inventory once the palm has taken it.
            Zoom("134_garden_r", "m_zoneZoomPalm", "134_zoom_palm", "135_fruit_picker_applied");
            Play.UseTool("133_fruit_picker", "m_zoneApplyFruitPicker");
            CloseToolFound();
            Assert.True(Tools.HaveAlive("134_flammable_fruit"));
            Assert.False(Tools.HaveAlive("133_fruit_picker"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheStoreroomsBambooStalkGoesIntoTheInventoryAndShowsTheLock()
    {
        Isolated.Run(() =>
        {
            Zoom("134_garden_r", "m_zoneZoomStoreroom", "134_zoom_storeroom");
            // Taking the stalk leaves the key's zone visible in the storeroom.
            Take("m_zoneTakeBambooStalk", "134_bamboo_stalk");
            Assert.True(GameState.Has("134_take_bamboo_stalk"));
            Assert.True(Visible("m_zoneApplyKey"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheTimbersThreeSawsBringDownTheWoodenWheel_WhichTakenWithThePricklyFruitClosesTheZoom()
    {
        Isolated.Run(() =>
        {
            Zoom("134_garden_r", "m_zoneZoomTimber", "134_zoom_timber");
            Player.Click("m_zonePushSaw[1]"); // before its turn: hidden, it takes no click
            // The trigger state's name is the zoom id joined to the zone name with no separator:
            // 134_zoom_timberm_zonePushSaw[1]_trg.
            Assert.False(GameState.Has("134_zoom_timberm_zonePushSaw[1]_trg"));
            // Saws 0, 1 and 2 are clicked in order. Each one's trigger is checked at once, and
            // then 90 frames pass before the next saw.
            for (int i = 0; i < 3; i++)
            {
                Player.Click("m_zonePushSaw[" + i + "]");
                Assert.True(GameState.Has("134_zoom_timberm_zonePushSaw[" + i + "]_trg"));
                Player.Frames(90);
            }
            Assert.True(GameState.Has("134_wooden_wheel_down"));
            Take("m_zoneTakeWoodenWheel", "134_wooden_wheel");
            // Secateurs on the same zoom bring the prickly fruit through the tool-found screen.
            // After that the zoom closes and disables itself.
            Play.UseTool("134_secateurs", "m_zoneApplySecateurs");
            CloseToolFound();
            Assert.True(Tools.HaveAlive("134_prickly_fruit"));
            Play.Until("134_garden_r");
            Assert.True(GameState.Has("134_zoom_timber_disabled"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheBoatsWoodDiskGoesIntoTheInventoryAndItsBackPortalLeadsToTheLake()
    {
        Isolated.Run(() =>
        {
            Play.Level("135_boat_r");
            Take("m_zoneTakeWoodDisk", "135_wood_disk");
            Go("portal_back", "132_lake_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheBoatMendedWithTheBottleOfCompoteSailsToTheVolcanicIslandWhoseIntroGoesOn()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("135_boat_r");
            // The handsaw comes first, and its take state is checked.
            Play.FindTool("m_zoneTakeHandsaw");
            Assert.True(GameState.Has("135_take_handsaw"));
            // The steps alternate between a tool and a zone. A tool id is given and picked from
            // its inventory slot tool_<id>, and a name starting with m_ is the zone then clicked.
            // So the stalk goes on its zone first, and then the rope loop on its own zone.
            foreach (var step in new[] { "134_bamboo_stalk", "m_zoneApplyBambooStalk", "135_rope_loop", "m_zoneApplyRopeLoop" })
                if (step.StartsWith("m_"))
                    Player.Click(step);
                else
                {
                    Play.GiveTool(step);
                    Player.Click("tool_" + step);
                }
            Assert.True(GameState.Has("135_rope_loop_applied"));
            // The compote starts the sail. The volcanic island intro loads, marks itself seen, and
            // hands over to the island, with a longer wait passed to Play.Until to cover it.
            Play.UseTool("133_bottle_compote", "m_zoneApplyBottleCompote");
            Play.Until("136_volcanic_island_intro");
            Assert.True(GameState.Has("136_volcanic_island_intro"));
            Play.Until("136_volcanic_island_r", 600);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheBoatsRopeLoopPlaceTellsTheBottleOfCompoteItsTurnIsNext()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            // With the handsaw taken and the bamboo stalk applied, it is the rope loop's turn. The
            // compote on that zone is refused with 135_no_rope_loop, stays in the inventory, and
            // leaves no tool active in the panel.
            LevelAfter("135_boat_r", "135_take_handsaw", Applied("135_boat_r", "134_bamboo_stalk", "m_zoneApplyBambooStalk"));
            Play.UseTool("133_bottle_compote", "m_zoneApplyRopeLoop");
            AssertTip("135_no_rope_loop");
            Assert.False(GameState.Has(Applied("135_boat_r", "135_rope_loop", "m_zoneApplyRopeLoop")));
            Assert.True(Tools.HaveAlive("133_bottle_compote"));
            Assert.Null(InventoryPanel.instance.activeTool);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheAnchorsCirclesStandRightOnceTheCircleIsInAndTheTentOpens()
    {
        Isolated.Run(() =>
        {
            Zoom("135_boat_r", "m_zoneZoomAnchor", "135_zoom_anchor");
            Play.UseTool("133_circle", "m_zoneApplyCircle");
            Assert.True(GameState.Has("135_circle_applied"));
            Player.Frames(30);
            // TurnBack takes the tent state as its done check, so the first circle's quarter turn
            // must not open the tent. After the circles are set, the zoom closes to the boat by
            // itself.
            TurnBack("m_layerCircle", () => GameState.Has("135_tent_open"));
            Play.Until("135_boat_r");
            Assert.True(GameState.Has("135_tent_open"));
            Assert.True(Visible("m_layerTentOpen"));
            Assert.True(Visible("m_zoneZoomInBoat"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheBoatsRopeLoopGoesIntoTheInventory()
    {
        Isolated.Run(() =>
        {
            // With the tent state preset, the boat's inner zoom is reachable straight away.
            Zoom("135_boat_r", "m_zoneZoomInBoat", "135_zoom_in_boat", "135_tent_open");
            Take("m_zoneTakeRopeLoop", "135_rope_loop");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheVolcanicIslandsFrogAnswersAClickAndItsPortalLeadsToTheFieryCave()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("136_volcanic_island_r");
            Player.Click("m_zoneClickFrog");
            AssertTip("136_tip_frog");
            Go("m_portalForwardFieryCave", "137_fiery_cave_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheBridgeTakesTheBasketAndLeadsOnToTheIslandTower()
    {
        Isolated.Run(() =>
        {
            // The metal paw applied and the tongue done are preset so that the bridge zone shows.
            Zoom("136_volcanic_island_r", "m_zoneZoomBridge", "136_zoom_bridge", "136_metal_paw_applied", "136_tongue_done");
            Play.UseTool("136_basket", "m_zoneApplyBasket");
            Assert.True(GameState.Has("136_basket_applied"));
            Assert.False(Tools.HaveAlive("136_basket"));
            // After 130 frames the frog idles on the bridge, and the tower portal leads on.
            Player.Frames(130);
            Assert.True(Visible("m_layerFrogIdle")); // the frog jumped up onto the bridge
            Go("m_portalForwardIslandTower", "138_island_tower_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheBoatAtTheIslandTakesTheWillowTwigsAndGivesTheBasket()
    {
        Isolated.Run(() =>
        {
            Zoom("136_volcanic_island_r", "m_zoneZoomInBoat", "136_zoom_in_boat");
            Play.UseTool("138_willow_twigs", "m_zoneApplyWillowTwigs");
            Assert.True(GameState.Has("136_willow_twigs_applied"));
            AssertTip("136_after_apply_willow_twigs");
            Take("m_zoneTakeBasket", "136_basket");
            Play.Until("136_volcanic_island_r");
            Assert.True(GameState.Has("136_zoom_in_boat_disabled"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheMuzzleTakesTheMetalPawAndTheIslandShowsTheTongueAndTheBridge()
    {
        Isolated.Run(() =>
        {
            Zoom("136_volcanic_island_r", "m_zoneZoomMuzzle", "136_zoom_muzzle");
            // The metal paw applied closes the zoom to the island, and there the tongue state is
            // set and the bridge zone shows.
            Play.UseTool("137_metal_paw", "m_zoneApplyMetalPaw");
            Assert.True(GameState.Has("136_metal_paw_applied"));
            Play.Until("136_volcanic_island_r");
            Assert.True(GameState.Has("136_tongue_done"));
            Assert.True(Visible("m_zoneZoomBridge"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheFieryCavesChameleonPieceGoesIntoTheInventoryAndItsBackPortalLeadsToTheIsland()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("137_fiery_cave_r");
            // The cave's achievement is closed before the first-in tip is read and the chameleon
            // piece is found.
            CloseAchievement();
            AssertTip("137_first_in");
            Play.FindTool("m_zoneFindChameleon");
            Assert.Equal(1, Tools.Get("136_chameleon").piecesFound);
            Go("portal_back", "136_volcanic_island_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheWaterDropKeyOpensTheRightVentWhoseMinigameItLinks()
    {
        Isolated.Run(() =>
        {
            Zoom("137_fiery_cave_r", "m_zoneZoomWaterDropKey", "137_zoom_water_drop_key");
            Play.UseTool("136_drops_key", "m_zoneApplyKey");
            Assert.True(GameState.Has("137_drops_key_applied"));
            Player.Frames(30);
            // Once the key is in, the drop zone links straight to the 137_mg_drops minigame scene.
            Go("m_zoneMgFireSalamanderDrop", "137_mg_drops");
            Assert.Empty(Engine.exceptions);
        });
    }

    // The drops won put out the right fire; the snowflake key opens the left vent, whose snowflakes, played after the
    // drops in the same game, keep their pieces' places under names of their own.
    [Fact]
    public void TheDropsWonPutOutTheRightFireAndTheSnowflakeKeyLinksTheSnowflakesWonAfterThem()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("137_mg_drops");
            // The drops are played with the Salamander helper. When they are complete the game
            // returns to the cave, where the right fire is out.
            Salamander("drop_");
            Assert.True(GameState.Has("137_mg_drops_complete"));
            Play.Until("137_fiery_cave_r");
            Player.Frames(20);
            Assert.True(GameState.Has("137_no_fire_right"));
            CloseAchievement();
            // The cave is already loaded, so the snowflake zoom is reached with Go, not Zoom.
            Go("m_zoneZoomSnowflakeKey", "137_zoom_snowflake_key");
            Play.UseTool("138_snowflake_key", "m_zoneApplyKey");
            Assert.True(GameState.Has("137_snowflake_key_applied"));
            Player.Frames(30);
            Go("m_zoneMgSnowflake", "137_mg_snowflakes");
            Player.Frames(20);
            // The snowflakes are played with the same helper under their own piece names, and the
            // complete state is set by the time the cave is back.
            Salamander("snowflake_");
            Play.Until("137_fiery_cave_r");
            Assert.True(GameState.Has("137_mg_snowflakes_complete"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // The drops left from the menu with both neighbours of the first piece in, then played again from the main menu:
    // the first piece, which they freed, goes in.
    [Fact]
    public void TheDropsPlayedAgainWithBothNeighboursOfTheFirstPieceInTakeTheFirstPiece()
    {
        Isolated.Run(() =>
        {
            Play.Level("137_mg_drops");
            // The centre is turned once, and pieces 1 and 5 go in, so piece 5's state is checked.
            Player.Click("m_gameElements");
            Player.Frames(15);
            ClickAll("drop_1", "drop_5");
            Player.Frames(15);
            Assert.True(GameState.Has("drop_5_is_win_pos"));
            // Escape opens the in-game menu, m_btnMainMenu asks for confirmation, and m_btnOk
            // leaves for the main menu.
            Player.Key(KeyCode.Escape);
            Play.Until("ingame_menu");
            Player.Click("m_btnMainMenu");
            Play.Until("yesno_dialog");
            Player.Click("m_btnOk");
            Play.Until("main_menu");
            Player.Frames(120);
            // After 120 frames on the main menu, the play button brings back 137_mg_drops. Here
            // drop_0 goes in with one click and no further centre turn.
            Player.Click("m_playButton");
            Play.Until("137_mg_drops");
            Player.Frames(20);
            Player.Click("drop_0");
            Player.Frames(15);
            Assert.True(GameState.Has("drop_0_is_win_pos"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // The witch's symbol scene: each frog of two pieces, found by clicks, is placed from the panel on its zone.
    [Fact]
    public void TheWitchsFrogsPlacedBreakTheBallAndItsStarGoesBackToTheCave()
    {
        Isolated.Run(() =>
        {
            // The snowflakes won and the left fire out are preset, and they open the witch's zoom.
            Zoom("137_fiery_cave_r", "m_zoneZoomWitch", "137_zoom_witch", "137_mg_snowflakes_complete", "137_no_fire_left");
            // Each frog part from m_layerFrogPart[0] to the last is clicked once, which finds it.
            for (int i = 0; i < SceneBuilder.ListLength; i++)
                Player.Click("m_layerFrogPart[" + i + "]");
            Player.Frames(30);
            // Two parts make one frog, so ListLength / 2 frogs are placed: with n parts, frogs 0
            // to n/2 - 1. For each one, item_137_frog_i is picked in the panel and then
            // m_zoneFrog[i] is clicked, and that frog's done state is asserted.
            for (int i = 0; i < SceneBuilder.ListLength / 2; i++)
            {
                Player.Click("item_137_frog_" + i);
                Player.Click("m_zoneFrog[" + i + "]");
                Assert.True(GameState.Has("137_frog_done_" + i));
            }
            Assert.True(GameState.Has("137_zoom_witch_ho_complete"));
            Player.Frames(60);
            // The star opens the tool-found screen, and its m_zoneClose returns to the cave, where
            // the part of puzzle is held.
            Go("m_zoneFindStar", "tool_found_screen");
            Go("m_zoneClose", "137_fiery_cave_r");
            Assert.True(Tools.HaveAlive("137_part_of_puzzle"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheWitchsFrogZoneWithoutItsFrogAsksForIt()
    {
        Isolated.Run(() =>
        {
            Zoom("137_fiery_cave_r", "m_zoneZoomWitch", "137_zoom_witch", "137_mg_snowflakes_complete", "137_no_fire_left");
            // With no frog picked, the zone gives 137_tip_no_frog and sets no done state.
            Player.Click("m_zoneFrog[0]");
            AssertTip("137_tip_no_frog");
            Assert.False(GameState.Has("137_frog_done_0"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheIslandTowersFrogAnswersAClickAndItsBackPortalLeadsToTheIsland()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            // The tower is loaded with 136_push_basket preset.
            LevelAfter("138_island_tower_r", "136_push_basket");
            Player.Click("m_zoneClickFrog");
            AssertTip("138_tip_frog");
            Go("portal_back", "136_volcanic_island_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheIslandTowerLoadedWithItsDoorOpenLeadsOnToTheTower()
    {
        Isolated.Run(() =>
        {
            // The door's two states are preset, so the open door layer shows and the tower portal
            // leads on.
            LevelAfter("138_island_tower_r", "138_door_lock_open", "138_door_open");
            Assert.True(Visible("m_layerDoorOpen"));
            Go("m_portalForwardTower", "139_tower_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheAlcoveTakesTheChameleonWhoseChameleonsDraggedEachToItsPlaceSolveIt()
    {
        Isolated.Run(() =>
        {
            Zoom("138_island_tower_r", "m_zoneZoomAlcove", "138_zoom_alcove");
            Play.UseTool("136_chameleon", "m_zoneApplyChameleon");
            Assert.True(GameState.Has("138_chameleon_applied"));
            AssertTip("138_after_apply_chameleon");
            Assert.True(Visible("m_containerChameleon"));
            // Chameleon 0 dragged onto zone 1 is a wrong place and gives the 138_wrong_use tip.
            Player.Drag("m_layerChameleon[0]", "m_zoneChameleon[1]");
            AssertTip("138_wrong_use");
            // Next, each chameleon i is dragged onto zone i, 16 in all, including chameleon 0
            // again. 138_right_count, stored as a float, reaches 16, and the alcove is resolved.
            for (int i = 0; i < 16; i++)
                Player.Drag("m_layerChameleon[" + i + "]", "m_zoneChameleon[" + i + "]");
            Assert.Equal(16f, GameState.Get("138_right_count"));
            Assert.True(GameState.Has("138_chameleon_resolve"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheFrogSentToTheAlcoveBringsTheSnowflakeKey()
    {
        Isolated.Run(() =>
        {
            // With 138_frog_help_alcove preset, the alcove holds the snowflake key. After it is
            // taken, the zoom closes back to the tower.
            Zoom("138_island_tower_r", "m_zoneZoomAlcove", "138_zoom_alcove", "138_frog_help_alcove");
            Take("m_zoneTakeSnowflakeKey", "138_snowflake_key");
            Play.Until("138_island_tower_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheDoorsWoodenHandleGoesIntoTheInventoryAndThePartOfPuzzleStartsItsRingsWhichSetRightOpenTheLock()
    {
        Isolated.Run(() =>
        {
            Zoom("138_island_tower_r", "m_zoneZoomDoor", "138_zoom_door");
            // The wooden handle is found in pieces, so one piece is counted. The part of puzzle
            // then goes on its zone.
            Play.FindTool("m_zoneTakeWoodenHandle");
            Assert.Equal(1, Tools.Get("138_wooden_handle").piecesFound);
            Play.UseTool("137_part_of_puzzle", "m_zoneApplyPartOfPuzzle");
            Assert.True(GameState.Has(Applied("138_zoom_door", "137_part_of_puzzle", "m_zoneApplyPartOfPuzzle")));
            AssertTip("138_after_apply_part_of_puzzle");
            // the first two parts of each ring start swapped; a part of the other ring clicked is chosen in its place,
            // not swapped with it: the outer ring stands right, the inner not yet
            ClickAll("m_layerPartIn[0]", "m_layerPartOut[0]", "m_layerPartOut[1]");
            // After the first three clicks, both states are still off: the inner ring's first two
            // parts stay swapped.
            Assert.False(GameState.Has("138_part_done_0"));
            Assert.False(GameState.Has("138_door_lock_open"));
            // Clicking inner parts 0 and 1 sets the inner ring, and both the part state and the
            // lock state turn on.
            ClickAll("m_layerPartIn[0]", "m_layerPartIn[1]");
            Assert.True(GameState.Has("138_part_done_0"));
            Assert.True(GameState.Has("138_door_lock_open"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheFountainTakesTheDolphinStatueAndItsWheelStartsTheWater()
    {
        Isolated.Run(() =>
        {
            Zoom("138_island_tower_r", "m_zoneZoomFountain", "138_zoom_fountain");
            Play.UseTool("139_dolphin_statue", "m_zoneApplyDolphinStatue");
            Assert.True(GameState.Has("138_dolphin_statue_applied"));
            Player.Frames(30);
            // The statue is applied, and after 30 frames the wheel zone is pushed. Another 30
            // frames later, one piece of the vegetable chip is found.
            Player.Click("m_zonePushWheel");
            Assert.True(GameState.Has("138_push_wheel"));
            Player.Frames(30);
            Play.FindTool("m_zoneTakeVegetableChip");
            Assert.Equal(1, Tools.Get("138_vegetable_chip").piecesFound);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheOsierTreeTakesTheSecateursAndGivesTheWillowTwigs()
    {
        Isolated.Run(() =>
        {
            Zoom("138_island_tower_r", "m_zoneZoomOsierTree", "138_zoom_osier_tree");
            // The secateurs applied on the osier tree bring the willow twigs through the
            // tool-found screen.
            Play.UseTool("134_secateurs", "m_zoneApplySecateurs");
            Assert.True(GameState.Has(Applied("138_zoom_osier_tree", "134_secateurs", "m_zoneApplySecateurs")));
            CloseToolFound();
            Assert.True(Tools.HaveAlive("138_willow_twigs"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheTowersWoodenHandleLiftsTheFrogAndOpensTheWayToTheDomeTower()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("139_tower_r");
            Play.UseTool("138_wooden_handle", "m_zoneApplyWoodenHandle");
            Assert.True(GameState.Has("139_wooden_handle_applied"));
            Assert.False(Tools.HaveAlive("138_wooden_handle"));
            Player.Frames(30);
            // After the handle is applied, button_skip is clicked once 30 frames have passed. 30
            // frames later the lift-up tip is read and the window zone shows.
            Player.Click("button_skip");
            Player.Frames(30);
            AssertTip("139_lift_up");
            Assert.True(Visible("m_zoneZoomWindow"));
            Go("m_portalForwardDomeTower", "140_dome_tower_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheTowersFrogGetsOutOnceTheDomeTowersFrogLeft()
    {
        Isolated.Run(() =>
        {
            LevelAfter("139_tower_r", "140_frog_getout");
            Player.Frames(60);
            Assert.True(GameState.Has("139_frog_getout"));
            // The getout state is checked after 60 frames in the tower.
            Assert.False(Visible("m_layerFrogExit")); // its way out played
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheTowersMinigamePortalAndBackPortalLeadThere()
    {
        Isolated.Run(() =>
        {
            Play.Level("139_tower_r");
            Player.Click("m_portalMgVegetables");
            Play.Until("139_mg_vegetables_r");
            Player.Frames(20);
            // A click at screen point (960, 30), not on a named object, leaves the minigame for
            // the tower.
            Player.Click(960, 30);
            Play.Until("139_tower_r");
            Player.Frames(20);
            Go("portal_back", "138_island_tower_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheWindowTakesTheMopStickAndGivesTheEggs()
    {
        Isolated.Run(() =>
        {
            // The handle's applied state on the tower is preset, which makes the window zoom
            // reachable.
            Zoom("139_tower_r", "m_zoneZoomWindow", "139_zoom_window", Applied("139_tower_r", "138_wooden_handle", "m_zoneApplyWoodenHandle"));
            Play.UseTool("142_mop_stick", "m_zoneApplyMopStick");
            Assert.True(GameState.Has(Applied("139_zoom_window", "142_mop_stick", "m_zoneApplyMopStick")));
            CloseToolFound();
            Assert.True(Tools.HaveAlive("139_eggs"));
            Play.Until("139_tower_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheVegetablesMinigameWithoutTheChipsAsksForThem()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("139_mg_vegetables_r");
            // The items zone clicked with no chip gives 139_no_vegetable_chip, and the minigame is
            // not ready to play.
            Player.Click("m_zoneApplyItems");
            AssertTip("139_no_vegetable_chip");
            Assert.False(MinigameScene.GetReadyToPlayState("139_mg_vegetables_r"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheVegetablesMinigameTakesTheChipsIsWonByItsRowsColoursAndOpensTheKitchenDoor()
    {
        Isolated.Run(() =>
        {
            VegetablesWithTheChips();
            Assert.True(MinigameScene.GetReadyToPlayState("139_mg_vegetables_r"));
            // exchanged with a neighbour in the wrong row, and back; then with the one of its row's colour
            foreach (var other in new[] { "m_fieldVisualPart2[1]", "m_fieldVisualPart2[1]", "m_fieldVisualPart2[0]" })
            {
                // The first pass exchanges m_fieldVisualPart1[0] with m_fieldVisualPart2[1], and
                // the second pass puts them back. The third pass exchanges it with
                // m_fieldVisualPart2[0], the chip saved in its row. The win state, spelled
                // 139_mg_vegetables_r_complite, stays off before each pass and is on after the
                // third.
                Assert.False(GameState.Has("139_mg_vegetables_r_complite"));
                ClickIn("m_fieldVisualPart1[0]", "m_disableElement");
                ClickIn(other, "m_disableElement");
                Player.Frames(10);
            }
            Assert.True(GameState.Has("139_mg_vegetables_r_complite"));
            Play.Until("139_tower_r");
            // Back in the tower, a separate state, 139_mg_vegetables_r_complete, is set.
            Assert.True(GameState.Has("139_mg_vegetables_r_complete"));
            Player.Frames(40);
            CloseAchievement(); // the minigame won without a skip
            Go("m_portalForwardKitchen", "142_kitchen_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    // A chip clicked while two exchanged chips still move (a fast click after the exchange) does nothing; the game
    // goes on, and the next exchange wins it.
    [Fact]
    public void TheVegetablesMinigameTakesNoClickWhileTwoChipsMoveAndPlaysOn()
    {
        Isolated.Run(() =>
        {
            VegetablesWithTheChips();
            // The first two clicks exchange two chips, and the third, in the same frame, falls
            // while they move. So 10 frames later the minigame is not won.
            ClickIn("m_fieldVisualPart1[0]", "m_disableElement");
            ClickIn("m_fieldVisualPart2[1]", "m_disableElement");
            ClickIn("m_fieldVisualPart3[0]", "m_disableElement");
            Player.Frames(10);
            Assert.False(GameState.Has("139_mg_vegetables_r_complite"));
            // Exchanging m_fieldVisualPart1[0] with m_fieldVisualPart2[0] then wins it.
            ClickIn("m_fieldVisualPart1[0]", "m_disableElement");
            ClickIn("m_fieldVisualPart2[0]", "m_disableElement");
            Player.Frames(10);
            Assert.True(GameState.Has("139_mg_vegetables_r_complite"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheDomeTowersFrogAnswersAClickAndItsBackPortalLeadsToTheTower()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("140_dome_tower_r");
            Player.Click("m_zoneClickFrog");
            // The dome tower's frog gives 140_frog_doll as its tip.
            AssertTip("140_frog_doll");
            Go("m_portalBack", "139_tower_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    // The outro: the crank pushed once the cake is in plays its movie, marks the story complete and goes to credits.
    [Fact]
    public void TheLastCrankPlaysTheOutroWhichCompletesTheStoryAndShowsTheCredits()
    {
        Isolated.Run(() =>
        {
            // With the cake and frog preset as applied, only the last crank is left.
            LevelAfter("140_dome_tower_r", "140_cake_with_frog_applied");
            Go("m_zonePushCrankLast", "177_outro");
            // The completion state is already set when the outro scene comes up.
            Assert.True(GameState.Has("COLLECTORS_GAME_HAS_COMPLETE"));
            // A longer wait covers the outro's movie until the credits, and the outro scene is
            // listed as built.
            Play.Until("credits", 1200);
            Assert.Contains("177_outro", SceneBuilder.built);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ThePuppetsPaperGoesToTheDiaryAndShowsTheVegetableChip()
    {
        Isolated.Run(() =>
        {
            Zoom("140_dome_tower_r", "m_zoneZoomPuppet", "140_zoom_puppet");
            // As with the ranger's paper, the take is a click and the big view another. Here
            // page_19 lands in the journal, and one piece of the vegetable chip is found.
            Player.Click("m_zoneTakePaper");
            Assert.True(GameState.Has("140_take_paper"));
            AssertTip("140_tip_paper");
            Player.Frames(20);
            Player.Click("m_layerPaperBig");
            Player.Frames(40);
            Assert.True(Profiles.current.journal.pages.Contains("page_19"));
            Play.FindTool("m_zoneTakeVegetableChip");
            Assert.Equal(1, Tools.Get("138_vegetable_chip").piecesFound);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheSpyglassCodeFromThePaperSetByClicksGivesTheVegetableChip()
    {
        Isolated.Run(() =>
        {
            // With 140_take_paper preset, the spyglass is reached by a click and a wait on its
            // scene.
            LevelAfter("140_dome_tower_r", "140_take_paper");
            Player.Click("m_zoneZoomSpyglass");
            Play.Until("140_zoom_spyglass");
            Player.Frames(40);
            for (int i = 0; i < 4; i++) // each digit from 0 to the paper's code, 1 2 3 4, the last one short first
                for (int n = 0; n < Mathf.Min(i + 1, 3); n++)
                    Player.Click("m_layerNumber[" + i + "]");
            // The loop's clicks per digit are min(i + 1, 3): 1, 2, 3 and 3. So digit 3 reads 3 and
            // the code is not done yet, until the single click below makes it 4.
            Assert.False(GameState.Has("140_code_done"));
            Player.Click("m_layerNumber[3]");
            Assert.True(GameState.Has("140_code_done"));
            Player.Frames(60);
            // The chip is found once the code is done. The zoom then closes to the dome tower and
            // stays disabled.
            Play.FindTool("m_zoneTakeVegetableChip");
            Assert.True(GameState.Has("140_take_vegetable_chip"));
            Play.Until("140_dome_tower_r");
            Assert.True(GameState.Has("140_zoom_spyglass_disabled"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // The frog jumps to the telescope over the input blocker, and the spyglass's zone, in front of it, is watched;
    // the crank applied and pushed throws the book onto the charms trolley, whose clockwork key taken lets the frog out.
    [Fact]
    public void TheSpyglassWatchedOverTheBlockerAndTheCrankPushedBringTheCharmsTrolleysBook_WhoseKeyTakenLetsTheFrogOut()
    {
        Isolated.Run(() =>
        {
            LevelAfter("140_dome_tower_r", "140_take_paper", "140_take_vegetable_chip");
            Player.Frames(160); // the frog's jump
            Player.Click("m_zoneWatchSpyglass");
            Assert.True(GameState.Has("140_watch_spyglass"));
            Player.Frames(400); // its movie
            // The crank goes on its zone after the spyglass movie. It is then pushed, once the
            // frog's jump into the basket has played.
            Play.UseTool("142_crank", "m_zoneApplyCrank");
            Assert.True(GameState.Has("140_crank_applied"));
            Player.Frames(100); // the frog's jump into the basket
            Player.Click("m_zonePushCrank");
            Assert.True(GameState.Has("140_push_crank"));
            Player.Frames(700); // the book thrown
            // An achievement may show once the book has been thrown, so it is closed before the
            // trolley's zone is clicked.
            CloseAchievement();
            Go("m_zoneZoomCharmsTrolley", "140_zoom_charms_trolley");
            Player.Frames(20);
            // The book is opened and then zoomed. In the book zoom the clockwork key is found, and
            // clicking m_background returns to the trolley zoom, where the book is taken.
            Player.Click("m_zoneBookOpen");
            Assert.True(GameState.Has("140_book_open"));
            Player.Frames(30);
            Player.Click("m_zoneZoomBook");
            Play.Until("140_zoom_book");
            Player.Frames(20);
            Take("m_zoneTakeClockworkKey", "140_clockwork_key");
            Go("m_background", "140_zoom_charms_trolley");
            Assert.True(GameState.Has("140_take_book"));
            Player.Frames(60);
            // page_20 is in the journal 60 frames after the book zoom is left. Closing the trolley
            // zoom returns to the dome tower with the frog out.
            Assert.True(Profiles.current.journal.pages.Contains("page_20"));
            Go("close_button", "140_dome_tower_r");
            Assert.True(GameState.Has("140_frog_getout"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheKitchensMopStickGoesIntoTheInventoryAndItsBackPortalLeadsToTheTower()
    {
        Isolated.Run(() =>
        {
            Play.Level("142_kitchen_r");
            Take("m_zoneTakeMopStick", "142_mop_stick");
            Go("portal_back", "139_tower_r");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheBoxTakesTheTailAndGivesTheButter()
    {
        Isolated.Run(() =>
        {
            Zoom("142_kitchen_r", "m_zoneZoomBox", "142_zoom_box");
            // The tail applied opens the box, and the butter is found after 30 frames.
            Play.UseTool("142_tail", "m_zoneApplyTail");
            Assert.True(GameState.Has("142_tail_applied"));
            Player.Frames(30);
            Take("m_zoneTakeButter", "142_butter");
            Assert.True(GameState.Has("142_take_butter"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheCookerStartedByTheClockworkKeyGivesTheTail()
    {
        Isolated.Run(() =>
        {
            Zoom("142_kitchen_r", "m_zoneZoomCooker", "142_zoom_cooker");
            Play.UseTool("140_clockwork_key", "m_zoneApplyClockworkKey");
            Assert.True(GameState.Has(Applied("142_zoom_cooker", "140_clockwork_key", "m_zoneApplyClockworkKey")));
            Player.Frames(30);
            Take("m_zoneTakeTail", "142_tail");
            // After the tail is taken, the cooker's eggs zone shows.
            Assert.True(Visible("m_zoneApplyEggs"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TheFurnaceTakesTheToyKitchenBoyAndGivesTheShortcakes()
    {
        Isolated.Run(() =>
        {
            Zoom("142_kitchen_r", "m_zoneZoomFurnace", "142_zoom_furnace");
            // The toy applied on the furnace gives the shortcakes. Once they are taken, the zoom
            // closes to the kitchen and stays disabled.
            Play.UseTool("142_toy_kitchen_boy", "m_zoneApplyToyKitchenBoy");
            Assert.True(GameState.Has("142_toy_kitchen_boy_applied"));
            Player.Frames(30);
            Take("m_zoneTakeShortcakes", "142_shortcakes");
            Play.Until("142_kitchen_r");
            Assert.True(GameState.Has("142_zoom_furnace_disabled"));
            Assert.Empty(Engine.exceptions);
        });
    }
}
