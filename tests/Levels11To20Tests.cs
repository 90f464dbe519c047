// The levels of chapters 11 to 20 (issue 8), castle courtyard to jewelry table, played on the stand-in: each reached
// as the game reaches it (a zoom from its location's zoom link), its own handlers answered through App's own mouse code.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the levels of chapters 11 to 20 with scripted clicks, drags, turns and frame waits, each
/// test inside Isolated.Run, and checks the resulting GameState flags, tips, held tools and visible
/// objects. Most tests reach their zoom through the Zoom helper. Zoom loads a location, can reload
/// it through Again with GameState flags already set so the scene is built as if earlier tasks were
/// done, and then clicks the zoom link and waits for the zoom scene. Drag, DragBy, TurnSphere,
/// Labyrinth and BeamOn turn larger moves into input events spaced by Player.Frames, so handlers
/// can run between events. Every test ends by asserting that Engine.exceptions is empty.
/// </summary>
public class Levels11To20Tests
{

    // Into the location (loaded again after the states given, when there are), then a click on its zoom link: the
    // zoom opens over it.
    static void Zoom(string location, string zone, string zoom, params string[] states)
    {
        // Clears tips before the load, so a later Contains check on Play.Tip reflects what happens
        // after this point.
        Play.EmptyTips();
        Play.Level(location);
        // The location is loaded a second time only when states are given, so the scene is rebuilt
        // with those flags already set; with no states, the first load is kept as it is.
        if (states.Length > 0)
            Again(location, states);
        // Click's result is asserted, so a zoom link that can't be clicked in this state fails
        // here rather than at the wait that follows.
        Assert.True(Player.Click(zone));
        // Waits until the zoom scene is current, then gives it ten frames before the caller sends
        // more input.
        Play.Until(zoom);
        Player.Frames(10);
    }

    // The close button takes the zoom away, back to its location.
    static void Close(string location)
    {
        // The close button's click must succeed; the wait then checks that control went back to
        // the location named by the caller.
        Assert.True(Player.Click("close_button"));
        Play.Until(location);
    }

    /// <summary>
    /// True once the flag that ApplyToolTask names for this scene, tool and zone is set, which is
    /// how these tests see that a zone accepted a tool.
    /// </summary>
    static bool Applied(string scene, string tool, string zone) { return GameState.Has(ApplyToolTask.GameStateName(scene, tool, zone)); }

    /// <summary>
    /// Reads the visible flag of the named object's GameElement; when Find returns null, the
    /// null-conditional and the false fallback report it as not shown instead of throwing.
    /// </summary>
    static bool Shown(string name) { return Player.Find(name)?.GetComponent<GameElement>().visible ?? false; }

    // Into the location once more, with what the player has done before it (states), as a load after those tasks.
    static void Again(string location, params string[] states)
    {
        // Every state is set as a plain flag before the load, so the reload sees all of them
        // together.
        foreach (var state in states)
            GameState.Set(state);
        // Loads through App directly rather than through a portal click, then waits for the
        // location and twenty more frames so its start-up has run before the caller goes on.
        App.LoadLevel(location);
        Play.Until(location);
        Player.Frames(20);
    }

    // Presses the mouse on one object, moves it onto another and lets go there.
    static void Drag(string from, string to)
    {
        // Both screen points are taken before any input is sent, so they are the resting positions
        // of the two objects before the drag moves anything.
        var a = Player.ScreenPoint(Player.Find(from));
        var b = Player.ScreenPoint(Player.Find(to));
        // The pointer moves onto the source with no button held and one frame passes before the
        // press, so the press lands on the object instead of arriving together with the move.
        UnityEngine.Input.QueueMouseMove(a.x, a.y);
        Player.Frames(1);
        UnityEngine.Input.QueueMouseButton(0, true);
        Player.Frames(2);
        // Two frames pass after each step, so the press, the move and the release reach the
        // handlers as separate events.
        UnityEngine.Input.QueueMouseMove(b.x, b.y);
        Player.Frames(2);
        UnityEngine.Input.QueueMouseButton(0, false);
        Player.Frames(2);
    }

    [Fact]
    public void CastleCourtyardGreetsAndLinksToTheWorkshop()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("11_castle_courtyard_sb");
            // The first-visit tip comes from the load alone, with no input sent.
            Assert.Contains("11_first_in", Play.Tip());
            // The workshop portal must be clickable on a first visit, with no flags set.
            Assert.True(Player.Click("m_portalForwardWorkshop"));
            Play.Until("12_workshop_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void BarnyardWashesThePigWithTheBucketOfWater()
    {
        Isolated.Run(() =>
        {
            // No states are passed, so the courtyard is loaded only once before the barnyard link
            // is clicked.
            Zoom("11_castle_courtyard_sb", "m_zoneZoomBarnyard", "11_zoom_barnyard");
            Play.GiveTool("11_bucket_of_water");
            // The applied flag is set and the bucket of water is no longer alive afterwards, so
            // applying it uses the tool up.
            Play.ApplyTool("11_bucket_of_water", "m_zoneApplyBucketOfWater");
            Assert.True(Applied("11_zoom_barnyard", "11_bucket_of_water", "m_zoneApplyBucketOfWater"));
            Assert.False(Tools.HaveAlive("11_bucket_of_water"));
            // Thirty frames let the washing run before the medal's take zone is expected to show.
            Player.Frames(30);
            Assert.True(Shown("m_zoneTakeMedalOfPigs"));
            // Closing returns to the courtyard, the location the zoom was opened from.
            Close("11_castle_courtyard_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void BarnyardTakesAWrongToolWithATip()
    {
        Isolated.Run(() =>
        {
            Zoom("11_castle_courtyard_sb", "m_zoneZoomBarnyard", "11_zoom_barnyard");
            // The empty bucket is given instead of the bucket of water and applied on the same
            // zone.
            Play.GiveTool("11_bucket");
            Play.ApplyTool("11_bucket", "m_zoneApplyBucketOfWater");
            // A wrong tool gives the wrong_tool tip, sets no applied flag and stays alive in the
            // inventory.
            Assert.Contains("wrong_tool", Play.Tip());
            Assert.False(Applied("11_zoom_barnyard", "11_bucket", "m_zoneApplyBucketOfWater"));
            Assert.True(Tools.HaveAlive("11_bucket"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void CowherdOpensToTheMedalOfPigsAndGivesTheOiler()
    {
        Isolated.Run(() =>
        {
            Zoom("11_castle_courtyard_sb", "m_zoneZoomCowherd", "11_zoom_cowherd");
            Play.GiveTool("11_medal_of_pigs");
            // The medal of pigs is the tool that the barnyard's take zone gives once the pig is
            // washed.
            Play.ApplyTool("11_medal_of_pigs", "m_zoneApplyMedalOfPigs");
            Assert.True(Applied("11_zoom_cowherd", "11_medal_of_pigs", "m_zoneApplyMedalOfPigs"));
            // After thirty frames the oiler's take zone can be collected, and the oiler is then
            // held alive.
            Player.Frames(30);
            Play.FindTool("m_zoneTakeOiler");
            Assert.True(Tools.HaveAlive("11_oiler"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void DoorOwlShowsThePuzzleThenSleepsWithTheToySheep()
    {
        Isolated.Run(() =>
        {
            Zoom("11_castle_courtyard_sb", "m_zoneZoomDoorOwl", "11_zoom_door_owl");
            // This click's result is not asserted; the flag check after it shows that the click
            // landed.
            Player.Click("m_zoneShowPuzzle");
            Assert.True(GameState.Has("11_show_puzzle"));
            Player.Frames(30);
            // The puzzle is counted in pieces: this take zone adds one piece to 09_puzzle, which
            // the find-pair level takes later.
            Play.FindTool("m_zoneTakePuzzle");
            Assert.Equal(1, Tools.Get("09_puzzle").piecesFound);
            // The toy sheep, made in the needlework zoom, is given directly here.
            Play.GiveTool("12_toy_sheep");
            Play.ApplyTool("12_toy_sheep", "m_zoneApplyToySheep");
            Assert.True(GameState.Has("11_toy_sheep_applied"));
            // Applying the toy sheep leaves the zoom without a close click; the test only waits
            // for the courtyard.
            Play.Until("11_castle_courtyard_sb");
            Player.Frames(30);
            Assert.True(GameState.Has("11_door_owl_open"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void WellLowersTheBucketAndLiftsItFull()
    {
        Isolated.Run(() =>
        {
            Zoom("11_castle_courtyard_sb", "m_zoneZoomWell", "11_zoom_well");
            Play.GiveTool("11_bucket");
            // The empty bucket goes down the well first; the mechanism push then lifts it, and the
            // bucket of water can be taken.
            Play.ApplyTool("11_bucket", "m_zoneApplyBucket");
            Assert.True(GameState.Has("11_bucket_applied"));
            Player.Frames(30);
            Player.Click("m_zonePushMechanism");
            Assert.True(GameState.Has("11_lift_bucket_of_water"));
            Player.Frames(30);
            Play.FindTool("m_zoneTakeBucketOfWater");
            Assert.True(Tools.HaveAlive("11_bucket_of_water"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void FindPairTakesThePuzzleAndIsWonPairByPairBackToTheWorkshop()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("12_mg_find_pair_sb");
            // Clicking the puzzle zone with no puzzle held gives a tip instead of starting the
            // game.
            Player.Click("m_zoneApplyPuzzle");
            Assert.Contains("12_no_puzzle", Play.Tip());
            Play.GiveTool("09_puzzle");
            // The puzzle is consumed when applied, as the alive check after it shows.
            Play.ApplyTool("09_puzzle", "m_zoneApplyPuzzle");
            Assert.True(GameState.Has("12_puzzle_applied"));
            Assert.False(Tools.HaveAlive("09_puzzle"));
            Player.Frames(30);
            Player.Click("m_zones[0]"); // the chips of zones 0 and 2 are no pair: they turn back
            Player.Click("m_zones[2]");
            // Sixty frames let the unmatched chips turn back, after which pair_0 reports State
            // false.
            Player.Frames(60);
            Assert.False(Player.Find("pair_0").GetComponent<ChipState>().State);
            for (int i = 0; i < 14; i += 2) // those of zones 2k and 2k + 1 are
            {
                // With integer division, zones 2k and 2k + 1 map to pair_k: for i = 4, zones 4 and
                // 5 make pair_2. Seven passes cover the fourteen zones, so seven pairs.
                Player.Click("m_zones[" + i + "]");
                Player.Click("m_zones[" + (i + 1) + "]");
                // Each pair's State is read right after its second click, before the sixty-frame
                // wait.
                Assert.True(Player.Find("pair_" + i / 2).GetComponent<ChipState>().State);
                Player.Frames(60);
            }
            // Matching the last pair returns to the workshop with no click.
            Play.Until("12_workshop_sb");
            Assert.True(GameState.Has("12_mg_find_pair_sb_complete"));
            Player.Frames(60);
            // The loom's zoom link shows in the workshop once the find-pair level is complete.
            Assert.True(Shown("m_zoneZoomLoom"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void WorkshopDoorTakesTheOilerThenTheBrushAndLinksToFindPair()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("12_workshop_sb");
            // The brush on the oiler's zone is refused first, with its own tip, before the oiler
            // is given.
            Play.GiveTool("11_brush");
            Play.ApplyTool("11_brush", "m_zoneApplyOiler");
            Player.Frames(30);
            Assert.Contains("12_wrong_apply_brush", Play.Tip());
            Play.GiveTool("11_oiler");
            // Unlike the bucket of water, the oiler stays alive after it is applied.
            Play.ApplyTool("11_oiler", "m_zoneApplyOiler");
            Assert.True(Applied("12_workshop_sb", "11_oiler", "m_zoneApplyOiler"));
            Assert.True(Tools.HaveAlive("11_oiler"));
            Player.Frames(30);
            // The brush given earlier is still held after its refusal, so it is applied without
            // another GiveTool.
            Play.ApplyTool("11_brush", "m_zoneApplyBrush");
            Assert.True(Applied("12_workshop_sb", "11_brush", "m_zoneApplyBrush"));
            Player.Frames(30);
            Assert.False(Shown("m_layerRust")); // brushed off, as a return to the workshop shows it
            // The find-pair portal is clicked after the rust is gone, and the test follows it into
            // that level.
            Assert.True(Player.Click("m_portalMgFindPair"));
            Play.Until("12_mg_find_pair_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void DyeworksOpensTheBottleWithTheCorkscrewAndGivesTheSword()
    {
        Isolated.Run(() =>
        {
            // The find-pair win and the open door are set as states, so the reloaded workshop
            // offers the dyeworks link.
            Zoom("12_workshop_sb", "m_zoneZoomDyeworks", "12_zoom_dyeworks", "12_mg_find_pair_sb_complete", "12_door_open");
            Play.GiveTool("13_corkscrew");
            Play.ApplyTool("13_corkscrew", "m_zoneApplyCorkscrew");
            Assert.True(Applied("12_zoom_dyeworks", "13_corkscrew", "m_zoneApplyCorkscrew"));
            // Seventy frames, a longer wait than most here, pass before the sword's take zone is
            // collected.
            Player.Frames(70);
            Play.FindTool("m_zoneTakeSword");
            Assert.True(Tools.HaveAlive("12_sword"));
            Close("12_workshop_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void LoomTakesTheShuttleWhichThePlayerPushes()
    {
        Isolated.Run(() =>
        {
            // Same states as the dyeworks test, so the loom's link is available in the reloaded
            // workshop.
            Zoom("12_workshop_sb", "m_zoneZoomLoom", "12_zoom_loom", "12_mg_find_pair_sb_complete", "12_door_open");
            Play.GiveTool("13_shuttle");
            Play.ApplyTool("13_shuttle", "m_zoneApplyShuttle");
            // Applying the shuttle sets no flag that is checked here; the tip shows that it was
            // accepted.
            Assert.Contains("12_after_apply_shuttle", Play.Tip());
            // The first push sets its flag and shows the second push zone, so the pushes are made
            // one after the other.
            Player.Click("m_zonePushShuttle[0]");
            Player.Frames(30);
            Assert.True(GameState.Has("12_push_shuttle_first"));
            Assert.True(Shown("m_zonePushShuttle[1]"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void NeedleworkTakesTheFleeceAndWoolDraggedOntoEachSheepGivesTheToySheep()
    {
        Isolated.Run(() =>
        {
            Zoom("12_workshop_sb", "m_zoneZoomNeedlework", "12_zoom_needlework", "12_mg_find_pair_sb_complete", "12_door_open");
            Play.GiveTool("11_fleece");
            // The fleece goes on first; the wool drags come afterwards.
            Play.ApplyTool("11_fleece", "m_zoneApplyFleece");
            Assert.True(GameState.Has("12_fleece_applied"));
            Player.Frames(30);
            // Wool dragged onto the toy sheep's take zone is not a target: the done count stays at
            // 0, read with a default of 0f in case it was never set.
            Player.Drag("m_zoneTakeWool", "m_zoneTakeToySheep");
            Player.Frames(10);
            Assert.Equal(0f, GameState.Get("12_needlework_sheep_done_count", 0f));
            // Sixteen drags onto m_zoneDragWool bring the sheep to done; the count along the way
            // is not checked.
            for (int i = 0; i < 16; i++)
                Player.Drag("m_zoneTakeWool", "m_zoneDragWool");
            Assert.True(GameState.Has("12_needlework_sheep_done"));
            // Once the sheep is done, its take zone gives the toy sheep used at the courtyard's
            // door owl.
            Play.FindTool("m_zoneTakeToySheep");
            Assert.True(Tools.HaveAlive("12_toy_sheep"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void FancyworkOpensFromTheNeedleworkAndItsNeedlesDraggedOnTheEmbroideryGiveThePennant()
    {
        Isolated.Run(() =>
        {
            // The needlework zoom is entered with the same workshop states as the other zooms
            // there.
            Zoom("12_workshop_sb", "m_zoneZoomNeedlework", "12_zoom_needlework", "12_mg_find_pair_sb_complete", "12_door_open");
            // The cloth pennants and the drawing emblem both go on the needlework before the
            // fancywork link is clicked.
            Play.GiveTool("12_cloth_pennants");
            Play.ApplyTool("12_cloth_pennants", "m_zoneApplyClothPennants");
            Play.GiveTool("13_drawing_emblem");
            Play.ApplyTool("13_drawing_emblem", "m_zoneApplyDrawingEmblem");
            // The fancywork is opened from inside the needlework zoom, so its link is clicked here
            // rather than through Zoom.
            Player.Frames(60);
            Assert.True(Player.Click("m_zoneZoomFancywork"));
            Play.Until("12_zoom_fancywork");
            Player.Frames(10);
            // A needle dragged onto another needle embroiders nothing, so the count flag for zone
            // 0 stays unset.
            Player.Drag("m_zoneTakeNeedle[0]", "m_zoneTakeNeedle[2]");
            Assert.False(GameState.Has("12_embroidery_count_0"));
            // The table gives how many zones each colour goes on: colour 0 onto zone 0, colour 1
            // onto zones 0 to 2, colour 2 onto zones 0 to 3, eight drags in all.
            for (int colour = 0; colour < 3; colour++)
                for (int zone = 0; zone < new[] { 1, 3, 4 }[colour]; zone++)
                    Player.Drag("m_zoneTakeNeedle[" + colour + "]", "m_zoneEmbroidery[" + zone + "]");
            Assert.True(GameState.Has("12_embroidery_show_0_0"));
            Assert.True(GameState.Has("12_pennant_done"));
            // After the pennant is taken, the test waits for the workshop itself with no close
            // click.
            Play.FindTool("m_zoneTakePennant");
            Assert.True(Tools.HaveAlive("12_pennant"));
            Play.Until("12_workshop_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void MirrorsHallOpensALockWithTheHelmetAndAllSixOpenTheDoorToTheTower()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("13_mirrors_hall_sb");
            // One helmet opens one lock: the count reads 1 after a single apply.
            Play.GiveTool("12_helmet");
            Play.ApplyTool("12_helmet", "m_zoneApplyHelmet");
            Assert.Equal(1f, GameState.Get("13_lock_done_count"));
            Player.Frames(30);
            // The first-lock tip appears after the thirty-frame wait.
            Assert.Contains("13_lock_done_first", Play.Tip());
            // The count is forced to six, every lock, and the reload sets 13_door_open, so the
            // tower portal can be used without opening each lock.
            GameState.Set("13_lock_done_count", 6f);
            Again("13_mirrors_hall_sb", "13_door_open");
            // The reloaded hall must offer the forward portal, which leads to the tower.
            Assert.True(Player.Click("m_portalForwardTower"));
            Play.Until("14_tower_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void FireplaceWarmsTheSalamanderWithChiliAndGivesItBack()
    {
        Isolated.Run(() =>
        {
            Zoom("13_mirrors_hall_sb", "m_zoneZoomFireplace", "13_zoom_fireplace");
            // The drawing emblem, later applied in the needlework, is taken here before any tool
            // is applied.
            Play.FindTool("m_zoneTakeDrawingEmblem");
            Assert.True(Tools.HaveAlive("13_drawing_emblem"));
            // The salamander goes on first and the chili second, each confirmed by its own flag.
            Play.GiveTool("09_fire_salamander");
            Play.ApplyTool("09_fire_salamander", "m_zoneApplyFireSalamander");
            Assert.True(GameState.Has("13_lizard_applied"));
            Play.GiveTool("09_chili_pepper");
            Play.ApplyTool("09_chili_pepper", "m_zoneApplyChiliPepper");
            Assert.True(GameState.Has("13_chili_pepper_applied"));
            Player.Frames(30);
            Play.FindTool("m_zoneTakeFireSalamander");
            // The salamander taken back is the same tool in state 1, not a new tool.
            Assert.Equal(1, Tools.Get("09_fire_salamander").state);
            // Taking the salamander leaves the zoom; back in the hall, the fireplace's lock flag
            // is set.
            Play.Until("13_mirrors_hall_sb");
            Assert.True(GameState.Has("13_lock_open_fireplace"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void HelpGivesAnOstrichFeather()
    {
        Isolated.Run(() =>
        {
            Zoom("13_mirrors_hall_sb", "m_zoneZoomHelp", "13_zoom_help");
            // The help zone gives a tip and a feather piece, counted as one piece found, and sets
            // a take flag.
            Player.Click("m_zoneTipHelp");
            Assert.Contains("13_tip_help_1", Play.Tip());
            Play.FindTool("m_zoneTakeOstrichFeather");
            Assert.Equal(1, Tools.Get("11_ostrich_feather").piecesFound);
            Assert.True(GameState.Has("13_take_ostrich_feather"));
            // Closing goes back to the mirrors hall.
            Close("13_mirrors_hall_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void PennantTakesThePennantNotTheClothAndOpensItsLock()
    {
        Isolated.Run(() =>
        {
            Zoom("13_mirrors_hall_sb", "m_zoneZoomPennant", "13_zoom_pennant");
            // The cloth pennants are refused on the pennant's zone with their own tip and stay
            // alive in the inventory.
            Play.GiveTool("12_cloth_pennants");
            Play.ApplyTool("12_cloth_pennants", "m_zoneApplyPennant");
            Assert.Contains("13_wrong_apply_cloth_pennants", Play.Tip());
            Assert.True(Tools.HaveAlive("12_cloth_pennants"));
            Play.GiveTool("12_pennant");
            // The finished pennant is accepted; the zoom then leaves for the hall with no close
            // click.
            Play.ApplyTool("12_pennant", "m_zoneApplyPennant");
            Assert.True(GameState.Has("13_pennant_applied"));
            Play.Until("13_mirrors_hall_sb");
            Player.Frames(30);
            Assert.True(GameState.Has("13_lock_open_pennant"));
            // No other lock is opened in this run, so the first-lock tip is the one expected back
            // in the hall.
            Assert.Contains("13_lock_done_first", Play.Tip());
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void StuffedGoatTakesTheHornAndGivesTheCorkscrew()
    {
        Isolated.Run(() =>
        {
            Zoom("13_mirrors_hall_sb", "m_zoneZoomStuffedGoat", "13_zoom_stuffed_goat");
            // Pushing the corkscrew before the horn is applied only gives a tip.
            Player.Click("m_zonePushCorkscrew");
            Assert.Contains("13_tip_corkscrew", Play.Tip());
            // The shuttle is collected here for the loom; its result is not checked.
            Play.FindTool("m_zoneTakeShuttle");
            Play.GiveTool("12_horn");
            Play.ApplyTool("12_horn", "m_zoneApplyHorn");
            Assert.True(GameState.Has("13_horn_applied"));
            Player.Frames(30);
            // Once the horn is on, the corkscrew can be taken, and leaving marks the goat's lock
            // open.
            Play.FindTool("m_zoneTakeCorkscrew");
            Assert.True(Tools.HaveAlive("13_corkscrew"));
            Play.Until("13_mirrors_hall_sb");
            Assert.True(GameState.Has("13_lock_open_goat"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TowerShowsItselfFirstThenItsFrogJumpsAndItLinksToTheSundial()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("14_tower_sb");
            // The first-in tip is read only after 190 frames, the time the tower is given on
            // arrival before any input.
            Player.Frames(190);
            Assert.Contains("14_first_in", Play.Tip());
            // The frog can be clicked at any time and answers with a tip.
            Assert.True(Player.Click("m_zoneClickFrog"));
            Player.Frames(10);
            Assert.Contains("14_tip_frog", Play.Tip());
            // The sundial portal is there on a first visit, with no states set.
            Assert.True(Player.Click("m_portalMgSundial"));
            Play.Until("15_mg_sundial_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    // Drags an object by so many pixels across and up.
    static void DragBy(string name, float dx, float dy)
    {
        // The drag starts at the object's screen point and ends dx and dy away from it in the same
        // screen units.
        var p = Player.ScreenPoint(Player.Find(name));
        Player.Drag(p.x, p.y, p.x + dx, p.y + dy);
    }

    /// <summary>
    /// The screen height of the named object, used to aim a frame between two others.
    /// </summary>
    static float Y(string name) { return Player.ScreenPoint(Player.Find(name)).y; }

    [Fact]
    public void BalconyOneTakesTheBoneWhoseBonesTurnIntoPlace()
    {
        Isolated.Run(() =>
        {
            // The tower's first visit, the sundial win and the first floor's move are set, so the
            // balcony's link can be clicked.
            Zoom("14_tower_sb", "m_zoneZoomBalcony1", "14_zoom_balcony_1", "14_first_in", "15_mg_sundial_sb_complete", "14_move_floor_1");
            // The lever before the bone only gives a tip.
            Player.Click("m_zoneClickLever");
            Assert.Contains("14_lever_bone", Play.Tip());
            Play.GiveTool("14_bone");
            Play.ApplyTool("14_bone", "m_zoneApplyBone");
            Assert.True(GameState.Has("14_bone_applied"));
            Player.Frames(10);
            // A bone needs two clicks to reach its place: the done flag is still off after the
            // first and set after the second.
            Player.Click("m_layerBone[0]");
            Assert.False(GameState.Has("14_bone_done_0"));
            Player.Click("m_layerBone[0]");
            Assert.True(GameState.Has("14_bone_done_0"));
            // Placing the first bone gives a tip about the next.
            Assert.Contains("14_bone_right_1", Play.Tip());
            Close("14_tower_sb");
            // After leaving, bone 0's saved angle is 90, compared to three decimals.
            Assert.Equal(90, (float)GameState.Get("14_bone_pos_0"), 3);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void BalconyOneDisksTurnedUprightFreeTheLever()
    {
        Isolated.Run(() =>
        {
            Zoom("14_tower_sb", "m_zoneZoomBalcony1", "14_zoom_balcony_1", "14_first_in", "15_mg_sundial_sb_complete", "14_move_floor_1");
            // The bone goes on through Play.UseTool; this test does not check its applied flag.
            Play.UseTool("14_bone", "m_zoneApplyBone");
            Player.Frames(10);
            // Two clicks for each of the sixteen bones, the count the previous test shows one bone
            // needs; together they open the cover.
            for (int i = 0; i < 16; i++)
            {
                Player.Click("m_layerBone[" + i + "]");
                Player.Click("m_layerBone[" + i + "]");
            }
            Assert.True(GameState.Has("14_balcony_1_cover_open"));
            Player.Frames(60);
            Play.Turn("m_layerDisk[0]", 90f); // the wrong way: from a quarter off to half a turn off
            // With the upright angle at 0, a quarter off plus 90 reads 180, half a turn, checked
            // to one decimal.
            Assert.Equal(180f, Player.Find("m_layerDisk[0]").transform.eulerAngles.z, 1);
            Assert.False(GameState.Has("14_balcony_1_disk_done"));
            // Turning -90 undoes the wrong turn, back to a quarter off.
            Play.Turn("m_layerDisk[0]", -90f);
            // Disk 0 is then turned -90 again along with the others, from 90 down to 0.
            for (int i = 0; i < 16; i++)
                Play.Turn("m_layerDisk[" + i + "]", -90f);
            Assert.True(GameState.Has("14_balcony_1_disk_done"));
            Player.Frames(30);
            // With every disk upright, the first lever's push zone shows after thirty frames.
            Assert.True(Shown("m_zonePushLeverFirst"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void BalconyOnesSecondLeverSendsTheBasketBackBeforeTheZoomCloses()
    {
        Isolated.Run(() =>
        {
            // The first lever's trigger flag is set among the states, so the second lever can be
            // pushed without playing the first.
            Zoom("14_tower_sb", "m_zoneZoomBalcony1", "14_zoom_balcony_1", "14_first_in", "15_mg_sundial_sb_complete", "14_move_floor_1",
                "14_zoom_balcony_1m_zonePushLeverFirst_trg");
            Player.Click("m_zonePushLeverSecond");
            // The basket flag is set at once by the click, and the sound object named in the check
            // is looked for twenty frames later.
            Assert.True(GameState.Has("14_balcony_1_basket_done"));
            Player.Frames(20);
            Assert.NotNull(Player.Find("sounds/14/14_basket_back")); // the lever back, half a second on
            // The zoom leaves for the tower with no close click.
            Play.Until("14_tower_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void BalconyTwoTakesTheFrameThenItsTilesAndIsLeftWithThemSaved()
    {
        Isolated.Run(() =>
        {
            // The basket's return and the second floor's move are set as well, so the second
            // balcony's link shows.
            Zoom("14_tower_sb", "m_zoneZoomBalcony2", "14_zoom_balcony_2", "14_first_in", "15_mg_sundial_sb_complete", "14_move_floor_1",
                "14_balcony_1_basket_done", "14_move_floor_2");
            Play.GiveTool("14_frame");
            // The frame is applied before the frames inside the zoom are slid.
            Play.ApplyTool("14_frame", "m_zoneApplyFrame");
            Assert.True(GameState.Has("14_frame_applied"));
            Player.Frames(10);
            // the frames, each slid up or down to its height: the first down, the second up, the third wrongly down
            Player.Drag("m_layerFrame[0]", "m_layerFrame[1]");
            Player.Drag("m_layerFrame[1]", "m_layerFrame[2]");
            Player.Drag("m_layerFrame[2]", "m_layerFrame[0]");
            // Three drags leave frame 2 too low, so the cover stays shut.
            Assert.False(GameState.Has("14_balcony_2_cover_open"));
            // The offset is the gap from frame 2's height to the midpoint of frames 0 and 1: with
            // those at 300 and 200 and frame 2 at 100, dy is 250 − 100 = 150, which puts it at
            // 250.
            DragBy("m_layerFrame[2]", 0f, (Y("m_layerFrame[0]") + Y("m_layerFrame[1]")) / 2f - Y("m_layerFrame[2]"));
            Assert.True(GameState.Has("14_balcony_2_cover_open"));
            Player.Frames(10);
            // the tile, a cell up still on the path, then a cell right off it
            DragBy("m_tiles[0]", 0f, 72.5f);
            // Both moves are one cell of 72.5 pixels: the tile is done only after the second.
            Assert.False(GameState.Has("14_balcony_2_tile_done"));
            DragBy("m_tiles[0]", 72.5f, 0f);
            Assert.True(GameState.Has("14_balcony_2_tile_done"));
            Close("14_tower_sb");
            // After leaving, tile 0's saved position is compared as the string "1_3".
            Assert.Equal("1_3", GameState.Get("14_balcony_2_tile_pos_0"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void PictureDogsGivesItsNoteToTheDiaryThenTheBone()
    {
        Isolated.Run(() =>
        {
            Zoom("14_tower_sb", "m_zoneZoomPictureDogs", "14_zoom_picture_dogs", "14_first_in");
            // Taking the note gives a tip; clicking its big view and waiting forty frames adds
            // page_8 to the current profile's journal.
            Player.Click("m_zoneTakeNote");
            Assert.Contains("14_note_dog", Play.Tip());
            Player.Click("m_layerNoteBig");
            Player.Frames(40);
            Assert.Contains("page_8", Profiles.current.journal.pages);
            // The bone is taken only after the note has been read.
            Play.FindTool("m_zoneTakeBone");
            Assert.True(GameState.Has("14_take_bone"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void PicturePrincessOpensWithTheKeyCrownAndGivesTheFrame()
    {
        Isolated.Run(() =>
        {
            Zoom("14_tower_sb", "m_zoneZoomPicturePrincess", "14_zoom_picture_princess", "14_first_in");
            // The key crown is applied, then the lock is pushed; each sets its own flag.
            Play.GiveTool("14_key_crown");
            Play.ApplyTool("14_key_crown", "m_zoneApplyKeyCrown");
            Assert.True(GameState.Has("14_key_crown_applied"));
            Player.Frames(10);
            Player.Click("m_zonePushLock");
            Assert.True(GameState.Has("14_open_picture_princess"));
            Player.Frames(10);
            // The note behind the picture is opened and read before the frame is taken.
            Player.Click("m_zoneTakeNote");
            Player.Click("m_layerNoteBig");
            Player.Frames(40);
            Play.FindTool("m_zoneTakeFrame");
            Assert.True(Tools.HaveAlive("14_frame"));
            // Taking the frame leaves for the tower with no close click.
            Play.Until("14_tower_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    // Turns the sundial's sphere by a drag from its centre, as far as its figure lies from upright (less the angle
    // given), lets it settle, then grabs it again off its centre: upright, it locks.
    static void TurnSphere(float off)
    {
        var sphere = Player.Find("m_astroSphere").transform;
        var angles = sphere.eulerAngles; // a turn about x then y, read back as one about z too when past a right angle
        // When z reads within 1 degree of 180, the angles are read back in their flipped form: x
        // becomes 180 − x and y becomes y + 180. So x 30, y 200, z 180 gives x 150 and y 380.
        bool over = Mathf.Abs(angles.z - 180f) < 1f;
        float x = over ? 180f - angles.x : angles.x, y = over ? angles.y + 180f : angles.y;
        var at = Player.ScreenPoint(sphere.gameObject);
        // Each angle, less 5 and less off, is wrapped into 0 to 360 and used as pixels, y across
        // and x up: with x 150, y 20 and off 0 the drag goes 15 across and 145 up.
        Player.Drag(at.x, at.y, at.x + Mathf.Repeat(y - 5f - off, 360f), at.y + Mathf.Repeat(x - 5f - off, 360f));
        Player.Frames(60);
        // The second drag starts and ends at one point, 3 pixels off the centre on each axis, so
        // it is a press with no movement.
        Player.Drag(at.x + 3f, at.y + 3f, at.x + 3f, at.y + 3f);
    }

    [Fact]
    public void SundialWaitsForItsLampThenIsWonByTurningItsSphereUprightBackToTheTower()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("15_mg_sundial_sb");
            // The first-in tip comes without input, and the minigame is not ready until the lizard
            // has been taken.
            Assert.Contains("15_first_in", Play.Tip());
            Assert.False(MinigameScene.GetReadyToPlayState("15_mg_sundial_sb"));
            // Reloading with 15_take_lizard set lights the lamp and makes the minigame ready.
            Again("15_mg_sundial_sb", "15_take_lizard");
            Player.Frames(30);
            Assert.True(GameState.Has("15_lamp_done"));
            Assert.True(MinigameScene.GetReadyToPlayState("15_mg_sundial_sb"));
            // An offset of 40 leaves the sphere short of upright, so the first figure's glow stays
            // off.
            TurnSphere(40f);
            Assert.False(Shown("m_areaGlow[0]"));
            // Each TurnSphere(0) brings the current figure upright and lights its glow, from 0 to
            // 2, with ninety frames before the next figure.
            for (int figure = 0; figure < 3; figure++)
            {
                TurnSphere(0f);
                Assert.True(Shown("m_areaGlow[" + figure + "]"));
                Player.Frames(90);
            }
            // After the third figure the game returns to the tower and is marked complete.
            Play.Until("14_tower_sb");
            Assert.True(GameState.Has("15_mg_sundial_sb_complete"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void SunLightsTheLampWithTheSunTheSalamanderTheOilAndChiliAndGivesTheSalamanderBack()
    {
        Isolated.Run(() =>
        {
            Zoom("15_mg_sundial_sb", "m_zoneZoomSun", "15_zoom_sun");
            // The sun opens the lamp before the salamander, the oiler and the chili go in.
            Play.GiveTool("14_sun");
            Play.ApplyTool("14_sun", "m_zoneApplySun");
            Assert.True(GameState.Has("15_lamp_open"));
            Player.Frames(10);
            // The salamander and the oiler are given together and applied one at a time.
            foreach (var tool in new[] { "09_fire_salamander", "11_oiler" })
                Play.GiveTool(tool);
            Play.ApplyTool("09_fire_salamander", "m_zoneApplyFireSalamander");
            // The salamander's tip zone is clicked after it is applied and answers with its tip.
            Player.Click("m_zoneTipFireSalamander");
            Assert.Contains("15_tip_fire_salamander", Play.Tip());
            Play.ApplyTool("11_oiler", "m_zoneApplyOiler");
            Play.GiveTool("09_chili_pepper");
            // The lamp fire flag is set once the chili, the last of the four tools, goes in.
            Play.ApplyTool("09_chili_pepper", "m_zoneApplyChiliPepper");
            Assert.True(GameState.Has("15_lamp_fire"));
            Player.Frames(10);
            Play.FindTool("m_zoneTakeFireSalamander");
            // Taking the salamander back sets 15_take_lizard, the flag the sundial test sets by
            // hand to make its minigame ready.
            Assert.True(GameState.Has("15_take_lizard"));
            Play.Until("15_mg_sundial_sb");
            Player.Frames(30);
            // Back on the sundial after thirty frames, the minigame reads as ready.
            Assert.True(MinigameScene.GetReadyToPlayState("15_mg_sundial_sb"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void BedroomTakesTheRopeWithHookNotTheRopeAndLinksBackToTheTower()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("16_bedroom_sb");
            Assert.Contains("16_first_in", Play.Tip());
            // The bed-moon's zoom link is hidden before the hook goes up.
            Assert.False(Shown("m_zoneZoomBedMoon"));
            Play.GiveTool("16_rope");
            // The plain rope is refused on the hook's zone with its own tip.
            Play.ApplyTool("16_rope", "m_zoneApplyRopeWithHook");
            Assert.Contains("16_wrong_apply_rope", Play.Tip());
            Play.GiveTool("16_rope_with_hook");
            Play.ApplyTool("16_rope_with_hook", "m_zoneApplyRopeWithHook");
            Assert.True(Applied("16_bedroom_sb", "16_rope_with_hook", "m_zoneApplyRopeWithHook"));
            // The rope with hook shows the bed-moon's link at once, with no frame wait.
            Assert.True(Shown("m_zoneZoomBedMoon"));
            // The back portal leads to the tower.
            Assert.True(Player.Click("portal_back"));
            Play.Until("14_tower_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void BedMoonWakesTheDogForItsMedal()
    {
        Isolated.Run(() =>
        {
            // The rope-with-hook's applied flag, under the name ApplyToolTask gives it, is set so
            // the bed-moon's link shows.
            Zoom("16_bedroom_sb", "m_zoneZoomBedMoon", "16_zoom_bed_moon",
                ApplyToolTask.GameStateName("16_bedroom_sb", "16_rope_with_hook", "m_zoneApplyRopeWithHook"));
            Player.Frames(10);
            // Clicking the object named achievement must succeed before the zoom's first tip is
            // read forty frames later.
            Assert.True(Player.Click("achievement"));
            Player.Frames(40);
            Assert.Contains("16_bed_first_in", Play.Tip());
            // Pushing the dog shows its medal, which can then be taken.
            Player.Click("m_zonePushDog");
            Player.Frames(10);
            Assert.Contains("16_show_dog_medal", Play.Tip());
            Play.FindTool("m_zoneTakeDogMedal");
            Assert.True(GameState.Has("16_take_dog_medal"));
            Assert.True(Tools.HaveAlive("16_dog_medal"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ClavecinOpensAndPlaysItsKeysOnceTheNotesAreOn()
    {
        Isolated.Run(() =>
        {
            Zoom("16_bedroom_sb", "m_zoneZoomClavecin", "16_zoom_clavecin");
            // The cover opens first; a key pressed before the notes are applied only gives a tip.
            Player.Click("m_zoneCoverOpen");
            Assert.True(GameState.Has("16_open_clavecin"));
            Player.Click("m_layerKey[0]");
            Assert.Contains("16_key_no_notes", Play.Tip());
            Play.GiveTool("16_notes");
            Play.ApplyTool("16_notes", "m_zoneApplyNotes");
            Assert.True(GameState.Has("16_notes_applied"));
            Player.Click("m_layerKey[1]");
            // Key 1 is a wrong key; Contains matches any tip that starts with 16_wrong_key_,
            // whatever comes after.
            Assert.Contains("16_wrong_key_", Play.Tip());
            Player.Click("m_layerKey[0]");
            // Key 0 is accepted and lights its light right away.
            Assert.True(Shown("m_layerLight[0]"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void DoorGivesTheRopeWithHookAndTakesTheFiguresAndTheStarMap()
    {
        Isolated.Run(() =>
        {
            Zoom("16_bedroom_sb", "m_zoneZoomDoor", "16_zoom_door");
            Play.GiveTool("16_rope");
            // The rope on the door leaves a rope with hook to take.
            Play.ApplyTool("16_rope", "m_zoneApplyRope");
            Assert.True(GameState.Has("16_rope_applied"));
            // Taking it opens the tool-found screen, which is closed through m_zoneClose before
            // the tool is checked as alive.
            Player.Click("m_zoneTakeRopeWithHook");
            Play.Until("tool_found_screen");
            Player.Click("m_zoneClose");
            Player.Frames(40);
            Assert.True(Tools.HaveAlive("16_rope_with_hook"));
            // The three figures each go on the figures zone, and the star map on its own zone.
            foreach (var figure in new[] { "16_precious_bird", "16_precious_cat", "16_precious_fish", "16_star_map" })
            {
                Play.GiveTool(figure);
                Play.ApplyTool(figure, figure == "16_star_map" ? "m_zoneApplyStarMap" : "m_zoneApplyFigures");
            }
            Assert.True(GameState.Has("16_precious_figures_applied"));
            Assert.True(GameState.Has("16_star_map_applied"));
            Player.Frames(10);
            // Figure 0 on zone 1 is no match, so its done flag stays off.
            Player.Drag("m_layerFigure[0]", "m_zoneFigure[1]");
            Assert.False(GameState.Has("16_figure_done_0"));
            // Figure i goes onto zone i for all three; after the loop both the first figure's flag
            // and the door's flag are set.
            for (int i = 0; i < 3; i++)
                Player.Drag("m_layerFigure[" + i + "]", "m_zoneFigure[" + i + "]");
            Assert.True(GameState.Has("16_figure_done_0"));
            Assert.True(GameState.Has("16_door_open"));
            Play.Until("16_bedroom_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void InPedestalLitWithCrystalSalamanderAndChiliEndsTheChapter()
    {
        Isolated.Run(() =>
        {
            // The door's open and opening flags are set so the pedestal's link shows.
            Zoom("16_bedroom_sb", "m_zoneZoomInPedestal", "16_zoom_in_pedestal", "16_door_open", "16_door_opening");
            foreach (var tool in new[] { "16_crystal", "09_fire_salamander", "09_chili_pepper" })
                Play.GiveTool(tool);
            // The crystal, the salamander and the chili go in one after another, lighting the fire
            // and finishing the chapter.
            Play.ApplyTool("16_crystal", "m_zoneApplyCrystal");
            Assert.True(GameState.Has("16_crystal_applied"));
            Play.ApplyTool("09_fire_salamander", "m_zoneApplyFireSalamander");
            Play.ApplyTool("09_chili_pepper", "m_zoneApplyChiliPepper");
            Assert.True(GameState.Has("16_show_fire"));
            Assert.True(GameState.Has("16_finished"));
            Player.Frames(130);
            Assert.True(Shown("m_animationLightIdle")); // the crystal's light, 4 s on, before the zoom closes
            // After the chapter ends, the game moves on to 04_first_floor_wh.
            Play.Until("04_first_floor_wh");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TelescopeTakesTheLensesAndLinksToItsMinigame()
    {
        Isolated.Run(() =>
        {
            Zoom("16_bedroom_sb", "m_zoneZoomTelescope", "16_zoom_telescope");
            Play.GiveTool("14_lenses");
            // The lenses are accepted; after ten frames the tip is read and the minigame portal is
            // clicked.
            Play.ApplyTool("14_lenses", "m_zoneApplyLenses");
            Assert.True(GameState.Has("16_lenses_applied"));
            Player.Frames(10);
            Assert.Contains("16_after_apply_lenses", Play.Tip());
            Assert.True(Player.Click("m_portalMgTelescope"));
            Play.Until("16_mg_telescope_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TelescopeMinigameIsWonByEachLensDraggedOnItsConstellationBackToTheTelescope()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("16_mg_telescope_sb");
            // Lens 0 on constellation 1 is wrong: its flag reads false. The cast to bool would
            // throw on null, so the flag exists even when wrong.
            Player.Drag("m_lensZones[0]", "m_correctZones[1]");
            Player.Frames(10);
            Assert.False((bool)GameState.Get("16_mg_lens_0"));
            // Lens i goes onto constellation i for all six, which wins the minigame.
            for (int i = 0; i < 6; i++)
                Player.Drag("m_lensZones[" + i + "]", "m_correctZones[" + i + "]");
            Assert.True((bool)GameState.Get("16_mg_lens_0"));
            // The win returns to the telescope zoom, which offers a tip and then the star map.
            Play.Until("16_zoom_telescope");
            Assert.True(GameState.Has("16_mg_telescope_sb_complete"));
            Player.Frames(20);
            Assert.Contains("16_star_map_done", Play.Tip());
            Play.FindTool("m_zoneTakeStarMap");
            Assert.True(Tools.HaveAlive("16_star_map"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TelescopeMinigameSkippedWithOneLensOnPlacesTheOthersBackToTheTelescope()
    {
        Isolated.Run(() =>
        {
            Play.EnableConsole(); // R, the testers' key, ends the skip's cooldown at once
            Play.EmptyTips();
            Play.Level("16_mg_telescope_sb");
            // A single lens is placed before the skip, and thirty frames let it register.
            Player.Drag("m_lensZones[0]", "m_correctZones[0]");
            Player.Frames(30);
            // R, then the skip button, then the yes/no dialog's OK button; the skip returns to the
            // telescope zoom.
            Player.Key(KeyCode.R);
            Player.Click("m_skipButton");
            Play.Until("yesno_dialog");
            Player.Click("m_btnOk");
            Play.Until("16_zoom_telescope");
            // A skip sets both the complete flag and the skipped flag.
            Assert.True(GameState.Has("16_mg_telescope_sb_complete"));
            Assert.True(GameState.Has("16_mg_telescope_sb_skipped"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void UpstairsGivesTheAppleTakesItResinedAndLinksToThePicture()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("17_upstairs_wh");
            Assert.Contains("17_first_in", Play.Tip());
            // The apple taken here is applied right after it is found, without GiveTool, and the
            // resin apple's zone refuses it.
            Play.FindTool("m_zoneTakeApple");
            Assert.True(GameState.Has("17_take_apple"));
            Play.ApplyTool("17_apple", "m_zoneApplyResinApple");
            Assert.Contains("17_wrong_apply_apple", Play.Tip());
            // The resined apple is accepted and shows the meat's take zone at once.
            Play.GiveTool("17_resin_apple");
            Play.ApplyTool("17_resin_apple", "m_zoneApplyResinApple");
            Assert.True(GameState.Has("17_resin_apple_applied"));
            Assert.True(Shown("m_zoneTakeMeat"));
            // The picture's zoom link leads to 17_zoom_picture.
            Assert.True(Player.Click("m_zoneZoomPicture"));
            Play.Until("17_zoom_picture");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void AspenTreesTakeTheSackOverTheBeesAndGiveACrystalPiece()
    {
        Isolated.Run(() =>
        {
            Zoom("17_upstairs_wh", "m_zoneZoomAspenTrees", "17_zoom_aspen_trees");
            // Clicking the sack's zone with no sack held gives a tip.
            Player.Click("m_zoneApplySack");
            Assert.Contains("17_no_sack", Play.Tip());
            Play.GiveTool("17_sack");
            Play.ApplyTool("17_sack", "m_zoneApplySack");
            Assert.True(GameState.Has("17_sack_applied"));
            Player.Frames(10);
            // The green crystal is counted in pieces: one piece found here.
            Play.FindTool("m_zoneTakeCrystalGreen");
            Assert.Equal(1, Tools.Get("17_crystal_green").piecesFound);
            Close("17_upstairs_wh");
            // Back upstairs, the bag layer on the tree shows.
            Assert.True(Shown("m_layerBagTree"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void AspenTreesLeftDuringTheApplesTurnGiveTheResinedAppleOnTheReturnAndCloseForGoodWithTheCrystal()
    {
        Isolated.Run(() =>
        {
            Zoom("17_upstairs_wh", "m_zoneZoomAspenTrees", "17_zoom_aspen_trees");
            // The sack and the apple go on through Play.UseTool, one after the other.
            Play.UseTool("17_sack", "m_zoneApplySack");
            Player.Frames(10);
            Play.UseTool("17_apple", "m_zoneApplyApple");
            Close("17_upstairs_wh"); // before the apple is resined
            // The resin apple is not held in any form yet, as Tools.Have shows.
            Assert.False(Tools.Have("17_resin_apple"));
            // Opening the aspen trees again goes straight to the tool-found screen, and after it
            // is closed the resin apple is held alive.
            Assert.True(Player.Click("m_zoneZoomAspenTrees"));
            Play.Until("tool_found_screen");
            Player.Click("m_zoneClose");
            Player.Frames(40);
            Assert.True(Tools.HaveAlive("17_resin_apple"));
            // Taking the crystal now leaves the zoom, disables it and hides its link upstairs.
            Play.FindTool("m_zoneTakeCrystalGreen");
            Play.Until("17_upstairs_wh");
            Assert.True(GameState.Has("17_zoom_aspen_trees_disabled"));
            Assert.False(Shown("m_zoneZoomAspenTrees"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void BroomTakesItsKeyAndLetsTheSackDown()
    {
        Isolated.Run(() =>
        {
            Zoom("17_upstairs_wh", "m_zoneZoomBroom", "17_zoom_broom");
            // The key is given before the ninety-frame wait, and applied after it.
            Play.GiveTool("04_key_from_broom");
            Player.Frames(90); // the broom's idle (2 s) has looped: its next loop lets the key turn
            Play.ApplyTool("04_key_from_broom", "m_zoneApplyKeyFromBroom");
            Assert.True(GameState.Has("17_key_from_broom_applied"));
            // Polls one frame at a time, for up to 150 frames, until the chain-down animation
            // shows; if it never does, the assert that follows fails.
            for (int i = 0; i < 150 && !Shown("m_animationChainDown"); i++)
                Player.Frames(1);
            Assert.True(Shown("m_animationChainDown")); // the key turned: the chain goes down before the zoom closes
            Play.Until("17_upstairs_wh");
            // Leaving sets the broom's getout flag and shows the sack's zoom link.
            Assert.True(GameState.Has("17_broom_getout"));
            Assert.True(Shown("m_zoneZoomSack"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void GrateOpensToTheScorpionAndLightsItsLamp()
    {
        Isolated.Run(() =>
        {
            Zoom("17_upstairs_wh", "m_zoneZoomGrate", "17_zoom_grate");
            // The scorpion opens the grate; the lamp click then lights it.
            Play.GiveTool("06_precious_scorpion");
            Play.ApplyTool("06_precious_scorpion", "m_zoneApplyPreciousScorpion");
            Assert.True(GameState.Has("17_precious_scorpion_applied"));
            Player.Frames(10);
            Player.Click("m_zoneLampOn");
            Assert.True(GameState.Has("17_grate_light_on"));
            Player.Frames(10);
            // With the lamp on, a tip shows and the treble clef can be taken.
            Assert.Contains("17_after_lamp_on", Play.Tip());
            Play.FindTool("m_zoneTakeTrebleClef");
            Assert.True(Tools.HaveAlive("17_treble_clef"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void SackMovesThenSleepsItsShellWithTheViolin()
    {
        Isolated.Run(() =>
        {
            // The key's applied flag and the broom's getout flag are set so the sack's link shows.
            Zoom("17_upstairs_wh", "m_zoneZoomSack", "17_zoom_sack", "17_key_from_broom_applied", "17_broom_getout");
            // The violin's zone before the violin only tips; Contains matches any tip starting
            // with 17_no_violin_.
            Player.Click("m_zoneApplyViolin");
            Assert.Contains("17_no_violin_", Play.Tip());
            // Moving the sack reveals the thread to take.
            Player.Click("m_zoneSackMove");
            Assert.True(GameState.Has("17_move_sack"));
            Player.Frames(10);
            Play.FindTool("m_zoneTakeThread");
            Assert.True(Tools.HaveAlive("17_thread"));
            Play.GiveTool("02_violin");
            // The violin, given directly, is accepted; ten frames later the black pearl can be
            // taken.
            Play.ApplyTool("02_violin", "m_zoneApplyViolin");
            Player.Frames(10);
            Play.FindTool("m_zoneTakeBlackPearl");
            Assert.True(GameState.Has("17_take_black_pearl"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void PictureCompletesWhenItsPartsArePlacedAndOpensItsStash()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            // The picture zoom is loaded directly as a level, not reached from upstairs.
            Play.Level("17_zoom_picture");
            Assert.Contains("17_picture_first_in", Play.Tip());
            // A part zone clicked before any parts are collected gives a tip.
            Player.Click("m_zonePart[0]");
            Assert.Contains("17_tip_no_picture_part", Play.Tip());
            // Sixteen clicks collect the part layers; twenty frames pass before the placements.
            for (int i = 0; i < 16; i++)
                Player.Click("m_layerPart[" + i + "]");
            Player.Frames(20);
            // The local Drag, with its separate press, move and release, moves eight parts from
            // m_slots[0] to part zones 0 to 7; the test relies on slot 0 holding a part for each
            // zone in turn.
            for (int i = 0; i < 8; i++)
                Drag("m_slots[0]", "m_zonePart[" + i + "]");
            // The last part placed and the stash open are checked right after the loop.
            Assert.True(GameState.Has("17_picture_part_done_7"));
            Assert.True(GameState.Has("17_stash_open"));
            Player.Frames(10);
            // The paper is taken and read before the emblem is taken.
            Player.Click("m_zoneTakePaper");
            Player.Click("m_layerPaperBig");
            Player.Frames(40);
            Play.FindTool("m_zoneTakeEmblem");
            Assert.True(Tools.HaveAlive("17_emblem"));
            // The back portal leads upstairs.
            Assert.True(Player.Click("portal_back"));
            Play.Until("17_upstairs_wh");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void FireballTurnsItsPlatformAndIsWonByItsTurnsForTheFireball()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.EnableConsole();
            Play.Level("17_upstairs_wh");
            // Reloading with 31_finished and 17_broom_picture set offers the fireball portal.
            Again("17_upstairs_wh", "31_finished", "17_broom_picture");
            Assert.True(Player.Click("m_portalMgFireball"));
            Play.Until("17_mg_fireball_wh");
            Player.Frames(20);
            Assert.Contains("17_fireball_first", Play.Tip());
            // One left turn sets the current direction to 3.
            Player.Click("m_btnLeft[0]");
            Assert.Equal(3f, GameState.Get("17_mg_current_dir"));
            Player.Frames(20);
            foreach (char turn in "RRRRLLLLRRRRRL") // the ball rolled through the grid to the exit, facing it
            {
                // The win is checked as absent before every turn, the last included, so only the
                // final turn completes it.
                Assert.False(GameState.Has("17_mg_fireball_wh_complete"));
                Player.Click(turn == 'L' ? "m_btnLeft[0]" : "m_btnRight[0]");
                Player.Frames(20);
            }
            // The win goes to the tool-found screen and leaves the fireball held alive.
            Play.Until("tool_found_screen");
            Assert.True(GameState.Has("17_mg_fireball_wh_complete"));
            Assert.True(Tools.HaveAlive("17_fireball"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void SwampIntroShowsItsMovieOnceThenGoesOnToTheSwamp()
    {
        Isolated.Run(() =>
        {
            Play.Level("18_swamp_intro");
            // Loading the intro sets its flag and moves on to the swamp on its own.
            Assert.True(GameState.Has("18_swamp_intro"));
            Play.Until("18_swamp_sw");
            // The count of built scenes is taken before the intro is loaded again.
            int built = SceneBuilder.built.Count;
            App.LoadLevel("18_swamp_intro");
            Play.Until("18_swamp_sw");
            // The two scenes built after that count are the intro and then the swamp, so the
            // second load still builds both, in that order.
            Assert.Equal(new[] { "18_swamp_intro", "18_swamp_sw" }, SceneBuilder.built.GetRange(built, 2));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void SwampBringsTheNestNearWithSlingshotAndRodAndOpensTheGateToTheCave()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("18_swamp_sw");
            Player.Frames(20);
            // The first-in tip is read after twenty frames.
            Assert.Contains("18_first_in", Play.Tip());
            Play.GiveTool("20_slingshot");
            // The slingshot and then the rod bring the nest's zoom link into view.
            Play.ApplyTool("20_slingshot", "m_zoneApplySlingshot");
            Assert.True(GameState.Has("18_slingshot_applied"));
            Player.Frames(10);
            Play.GiveTool("19_fishing_rod");
            Play.ApplyTool("19_fishing_rod", "m_zoneApplyFishingRod");
            Player.Frames(10);
            Assert.True(Shown("m_zoneZoomNest"));
            // The barrel's applied flag, under its ApplyToolTask name, and 18_barrel_applied are
            // set with a reload, so the gate is open without the barrel being applied.
            Again("18_swamp_sw", ApplyToolTask.GameStateName("18_swamp_sw", "18_barrel", "m_zoneApplyBarrel"), "18_barrel_applied");
            // The forward portal leads to the cave entrance.
            Assert.True(Player.Click("m_portalForwardEntranceCave"));
            Play.Until("19_entrance_cave_sw");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void GrilleTakesTheGlassShardAndGivesTheBarrel()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("18_swamp_sw");
            // The grille's link is clicked directly instead of through Zoom, and twenty frames
            // pass before the shard goes on.
            Assert.True(Player.Click("m_zoneZoomGrille"));
            Play.Until("18_zoom_grille");
            Player.Frames(20);
            Play.GiveTool("18_glass_shard");
            Play.ApplyTool("18_glass_shard", "m_zoneApplyGlassShard");
            Assert.True(GameState.Has("18_glass_shard_applied"));
            Player.Frames(10);
            // The barrel is handed over through the tool-found screen, closed through m_zoneClose.
            Play.Until("tool_found_screen");
            Player.Click("m_zoneClose");
            Player.Frames(40);
            Assert.True(Tools.HaveAlive("18_barrel"));
            Assert.True(Player.Click("portal_back"));
            Play.Until("18_swamp_sw");
            Player.Frames(20);
            // Back in the swamp after twenty frames, the barrel layer no longer shows.
            Assert.False(Shown("m_layerBarrel"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void NestGivesTheGoldMinersSymbolAndTheLid()
    {
        Isolated.Run(() =>
        {
            // The rod's applied flag, under its ApplyToolTask name, is set so the nest's link
            // shows.
            Zoom("18_swamp_sw", "m_zoneZoomNest", "18_zoom_nest",
                ApplyToolTask.GameStateName("18_swamp_sw", "19_fishing_rod", "m_zoneApplyFishingRod"));
            // Both tools are taken one after the other; leaving hides the symbol's layer in the
            // swamp.
            Play.FindTool("m_zoneTakeGoldMinersSymbol");
            Play.FindTool("m_zoneTakeLidWithAMole");
            Assert.True(GameState.Has("18_take_lid_with_a_mole"));
            Play.Until("18_swamp_sw");
            Assert.False(Shown("m_layerGoldMinersSymbol"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void WatersideHooksTheChestOutAndLinksToTheLabyrinth()
    {
        Isolated.Run(() =>
        {
            Zoom("18_swamp_sw", "m_zoneZoomWaterside", "18_zoom_waterside");
            // The water click gives a tip; pushing the bottle reveals the glass shard.
            Player.Click("m_zoneClickWater");
            Assert.Contains("18_tip_water", Play.Tip());
            Player.Click("m_zonePushBottle");
            Player.Frames(10);
            Play.FindTool("m_zoneTakeGlassShard");
            Assert.True(Tools.HaveAlive("18_glass_shard"));
            Play.GiveTool("19_grapling_hook");
            // The grappling hook gives a tip, after which the chest can be pulled out.
            Play.ApplyTool("19_grapling_hook", "m_zoneApplyGraplingHook");
            Assert.Contains("18_after_apply_grapling_hook", Play.Tip());
            Player.Click("m_zoneGetChest");
            Player.Frames(10);
            // The labyrinth portal can be clicked once the chest is out.
            Assert.True(Player.Click("m_portalMgLabyrinth"));
            Play.Until("18_mg_labyrinth_sw");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ChestOpensFromTheWatersideAndGivesTheFirstReflector()
    {
        Isolated.Run(() =>
        {
            // The labyrinth's win and the chest's open flag are set so the chest's link shows in
            // the waterside zoom.
            Zoom("18_swamp_sw", "m_zoneZoomWaterside", "18_zoom_waterside", "18_mg_labyrinth_sw_complete", "18_open_chest");
            // The chest zoom opens from inside the waterside zoom.
            Assert.True(Player.Click("m_zoneZoomChest"));
            Play.Until("18_zoom_chest");
            Player.Frames(10);
            Assert.Contains("18_tip_chest", Play.Tip());
            // The gloves are moved and the book opened, in that order, before the reflector can be
            // taken.
            Player.Click("m_zoneMoveGloves");
            Player.Frames(10);
            Player.Click("m_zoneOpenBook");
            Player.Frames(10);
            Play.FindTool("m_zoneTakeReflector1");
            Assert.True(Tools.HaveAlive("18_reflector_1"));
            // Closing the chest goes back to the waterside zoom, not to the swamp.
            Close("18_zoom_waterside");
            Assert.Empty(Engine.exceptions);
        });
    }

    // Plays the labyrinth, a stone's way at a time: "7" turns m_layerChip[7] a quarter, "1>7" slides m_layerStone[1]
    // onto the cell of m_layerChip[7], "1>^1" onto the top cell m_objForStaticCellPos[1].
    static void Labyrinth(params string[] ways)
    {
        // The ways are joined with spaces and split again, so one argument can carry several steps
        // and the grouping only helps reading.
        foreach (var step in string.Join(" ", ways).Split(' '))
        {
            var move = step.Split('>');
            // One part with no '>' is a chip to click. Otherwise move[0] picks the stone, and the
            // first character of move[1] picks between a top cell and a chip's cell.
            if (move.Length == 1)
                Player.Click("m_layerChip[" + step + "]");
            else
                Player.Drag("m_layerStone[" + move[0] + "]", move[1][0] == '^' ? "m_objForStaticCellPos[" + move[1].Substring(1) + "]" : "m_layerChip[" + move[1] + "]");
        }
    }

    [Fact]
    public void LabyrinthTakesItsPartAndIsWonByTurningChipsAndSlidingItsStonesBackToTheWaterside()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("18_mg_labyrinth_sw");
            // Clicking the chip's zone with no part held gives a tip.
            Player.Click("m_zoneApplyChip");
            Assert.Contains("18_no_part_of_labyrinth", Play.Tip());
            Play.GiveTool("19_part_of_labyrinth");
            // The part of the labyrinth is accepted and sets the chip-applied flag.
            Play.ApplyTool("19_part_of_labyrinth", "m_zoneApplyChip");
            Assert.True(GameState.Has("18_mg_chip_applied"));
            Player.Frames(10);
            // Chip 0's z angle reads 270 after one click.
            var chip = Player.Find("m_layerChip[0]").transform;
            Player.Click("m_layerChip[0]");
            Assert.Equal(270, chip.eulerAngles.z, 3);
            // Stone 0's ChipItem cellIndex is read after the drag, at (3, 0).
            var stone = Player.Find("m_layerStone[0]").GetComponent<ChipItem>();
            Labyrinth("0>6"); // onto the cell above, whose chip does not join its own yet
            Assert.Equal(new Vector2(3, 0), stone.cellIndex);
            // Each group ends with a stone slid onto a top cell, 0>^0, 1>^1, 3>^3 and 2>^2, and
            // the chip clicks in between turn the path for it.
            Labyrinth("6 7 7 7 0>6 0>7 0>1 0>^0", "0 1 2 2 2 1>13 1>6 1>7 6 6 6 1>6 1>0 1>1 1>2 1>^1",
                "12 5 5 3>12 3>5 3>4 3>^3", "18 18 18 2>18 2>12 2>5 4 2>4 2>11 4 2>4 2>3 2>^2");
            // After the last stone the game returns to the waterside zoom, and chip 0's saved
            // position is compared as a string.
            Play.Until("18_zoom_waterside");
            Assert.True(GameState.Has("18_mg_labyrinth_sw_complete"));
            Assert.Equal("180_0_0_1_1", GameState.Get("18_mg_labyrinth_chip_pos_0"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void EntranceCaveSendsTheFrogSwimmingForTheRodAndLinksToTheJewelryTable()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("19_entrance_cave_sw");
            // The rod push before the boat has moved only gives a tip.
            Player.Click("m_zonePushFishingRod");
            Player.Frames(10);
            Assert.Contains("19_tip_fishing_rod", Play.Tip());
            // Reloading with 19_move_boat set, the flag the boat test sets by pushing its frog,
            // makes the frog ready to push.
            Again("19_entrance_cave_sw", "19_move_boat");
            Player.Click("m_zonePushFrog");
            Assert.True(GameState.Has("19_push_frog"));
            // The swim is given 240 frames before its tip and the rod are checked.
            Player.Frames(240);
            Assert.Contains("19_after_frog_swim", Play.Tip());
            Play.FindTool("m_zoneTakeFishingRod");
            Assert.True(Tools.HaveAlive("19_fishing_rod"));
            // The forward portal leads to the jewelry table.
            Assert.True(Player.Click("m_portalForwardJewerlyTable"));
            Play.Until("20_jewelry_table_sw");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void BoatTakesThePlankAndSailsForTheGraplingHook()
    {
        Isolated.Run(() =>
        {
            Zoom("19_entrance_cave_sw", "m_zoneZoomBoat", "19_zoom_boat");
            // Clicking the frog before the plank only tips; Contains matches any tip starting with
            // 19_boat_tip_frog_.
            Player.Click("m_zoneClickFrog");
            Assert.Contains("19_boat_tip_frog_", Play.Tip());
            Play.GiveTool("18_plank");
            // The plank is accepted and a tip follows twenty frames later.
            Play.ApplyTool("18_plank", "m_zoneApplyPlank");
            Assert.True(GameState.Has("19_plank_applied"));
            Player.Frames(20);
            Assert.Contains("19_after_apply_plank", Play.Tip());
            // Pushing the frog sets 19_move_boat, and after forty frames the grappling hook can be
            // taken.
            Player.Click("m_zonePushFrog");
            Assert.True(GameState.Has("19_move_boat"));
            Player.Frames(40);
            Play.FindTool("m_zoneTakeGraplingHook");
            Assert.True(Tools.HaveAlive("19_grapling_hook"));
            Close("19_entrance_cave_sw");
            // Back in the cave, the frog's push zone shows, the one the cave entrance test clicks.
            Assert.True(Shown("m_zonePushFrog"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ClockTakesItsHandsWhoseArrowsOpenTheDoorToTheTrolley()
    {
        Isolated.Run(() =>
        {
            Zoom("19_entrance_cave_sw", "m_zoneZoomClock", "19_zoom_clock");
            Play.GiveTool("20_clock_hands");
            // The clock hands are accepted and a tip follows twenty frames later.
            Play.ApplyTool("20_clock_hands", "m_zoneApplyClockHands");
            Assert.True(GameState.Has("19_clock_hands_applied"));
            Player.Frames(20);
            Assert.Contains("19_after_apply_clock_hands", Play.Tip());
            // Arrow 0 turned by 60 brings light 2 to full opacity, but the door is not done.
            Play.Turn("m_layerArrow[0]", 60f);
            Assert.Equal(1f, Player.Find("m_layerLight[2]").GetComponent<Sprite>().opacity);
            Assert.False(GameState.Has("19_door_clock_done"));
            // Another 30 brings arrow 0 to 90 in all, and arrow 1 turned by -90 completes the
            // door.
            Play.Turn("m_layerArrow[0]", 30f);
            Play.Turn("m_layerArrow[1]", -90f);
            Assert.True(GameState.Has("19_door_clock_done"));
            // The zoom leaves for the cave, where the door opens and its portal leads to
            // 21_cave_trolly_sw.
            Play.Until("19_entrance_cave_sw");
            Player.Frames(10);
            Assert.True(GameState.Has("19_door_open"));
            Assert.True(Player.Click("m_portalForwardCaveTrolly"));
            Play.Until("21_cave_trolly_sw");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void GemOneTakesAReflectorWhoseLeverWaitsForTheBeam()
    {
        Isolated.Run(() =>
        {
            Zoom("19_entrance_cave_sw", "m_zoneZoomGem1", "19_zoom_gem_1");
            // The lever before a reflector only gives a tip, matched by its prefix.
            Player.Click("m_zoneClickLever");
            Player.Frames(10);
            Assert.Contains("19_tip_lever_", Play.Tip());
            Play.GiveTool("18_reflector_1");
            // The reflector is consumed when applied, and a tip follows.
            Play.ApplyTool("18_reflector_1", "m_zoneApplyReflector");
            Assert.True(GameState.Has("19_apply_reflector_1"));
            Assert.False(Tools.HaveAlive("18_reflector_1"));
            Player.Frames(10);
            Assert.Contains("19_tip_reflector", Play.Tip());
            Close("19_entrance_cave_sw");
            // Back in the cave, the first mirror's layer shows.
            Assert.True(Shown("m_layerMirror1"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // A gem zoom in the beam: a reflector set on it (any of the three) and its lever pushed send the beam on.
    static void BeamOn(string zone, string zoom, int beam, string reflector)
    {
        // Only this gem's beam flag is set with the reload: beam 2 sets 19_show_beam_2.
        Zoom("19_entrance_cave_sw", zone, zoom, "19_show_beam_" + beam);
        Play.GiveTool(reflector);
        // The applied flag is named by beam number, not by reflector: reflector 3 on gem 2 sets
        // 19_apply_reflector_2.
        Play.ApplyTool(reflector, "m_zoneApplyReflector");
        Assert.True(GameState.Has("19_apply_reflector_" + beam));
        Player.Frames(10);
        // The lever sends the beam on: on beam 3 it sets 19_show_beam_4.
        Player.Click("m_zonePushLever");
        Assert.True(GameState.Has("19_show_beam_" + (beam + 1)));
        // The zoom leaves for the cave with no close click.
        Play.Until("19_entrance_cave_sw");
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void GemTwoTurnsTheBeamOnToTheThirdWithAReflector()
    {
        // Reflector 3 on beam 2; the lever sets 19_show_beam_3.
        Isolated.Run(() => BeamOn("m_zoneZoomGem2", "19_zoom_gem_2", 2, "18_reflector_3"));
    }

    [Fact]
    public void GemThreeTakesTheLastReflectorAndSendsTheBeamToTheEnd()
    {
        // Reflector 2 on beam 3; the lever sets 19_show_beam_4, the flag the bag test sets by
        // hand.
        Isolated.Run(() => BeamOn("m_zoneZoomGem3", "19_zoom_gem_3", 3, "18_reflector_2"));
    }

    [Fact]
    public void LensOpensWithTheKeyOwlAndLightsTheFirstBeam()
    {
        Isolated.Run(() =>
        {
            Zoom("19_entrance_cave_sw", "m_zoneZoomLens", "19_zoom_lens");
            Play.GiveTool("20_key_owl");
            // The owl key opens the lens; taking the part of the labyrinth then sets beam 1 and
            // opens the tool-found screen.
            Play.ApplyTool("20_key_owl", "m_zoneApplyKeyOwl");
            Assert.True(GameState.Has("19_key_owl_applied"));
            Player.Frames(10);
            Player.Click("m_zoneTakePartOfLabyrinth");
            Assert.True(GameState.Has("19_show_beam_1"));
            Play.Until("tool_found_screen");
            Player.Click("m_zoneClose");
            Player.Frames(40);
            // One piece of the part of the labyrinth is counted here; the casket gives another.
            Assert.Equal(1, Tools.Get("19_part_of_labyrinth").piecesFound);
            Play.Until("19_entrance_cave_sw");
            Player.Frames(10);
            // Back in the cave, the first beam's tip shows after ten frames.
            Assert.Contains("19_after_show_beam_first", Play.Tip());
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void LilyPadPushesItsPlantsAsideOneAfterTheOther()
    {
        Isolated.Run(() =>
        {
            // The boat's move, the frog's push and the frog zone's trigger flag are set so the
            // lily pad's link shows.
            Zoom("19_entrance_cave_sw", "m_zoneZoomLilyPad", "19_zoom_lily_pad", "19_move_boat", "19_push_frog", "19_entrance_cave_swm_zonePushFrog_trg");
            // Plant 1's zone is hidden until plant 0 has been pushed.
            Assert.False(Shown("m_zonePushPlant[1]"));
            Player.Click("m_zonePushPlant[0]");
            Player.Frames(10);
            Assert.True(Shown("m_zonePushPlant[1]"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void JewelryTableUncorksTheSealedBottleAndLinksBackToTheCave()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("20_jewelry_table_sw");
            Assert.Contains("20_first_in", Play.Tip());
            // Clicking the bottle's zone with no bottle held gives a tip.
            Player.Click("m_zoneApplySealedBottle");
            Assert.Contains("20_no_sealed_bottle", Play.Tip());
            Play.GiveTool("19_sealed_bottle");
            Play.ApplyTool("19_sealed_bottle", "m_zoneApplySealedBottle");
            // The sealed bottle is accepted and shows the bottle's zoom link ten frames later.
            Assert.True(Applied("20_jewelry_table_sw", "19_sealed_bottle", "m_zoneApplySealedBottle"));
            Player.Frames(10);
            Assert.True(Shown("m_zoneZoomBottle"));
            // The back portal leads to the cave entrance.
            Assert.True(Player.Click("portal_back"));
            Play.Until("19_entrance_cave_sw");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void BagMovesOnlyInTheBeamAndGivesTheAppleAndTheSlingshot()
    {
        Isolated.Run(() =>
        {
            Zoom("20_jewelry_table_sw", "m_zoneZoomBag", "20_zoom_bag");
            // Without the beam, moving the bag gives a tip and does not open it.
            Player.Click("m_zoneMoveBagWrong");
            Assert.Contains("20_bag_move_wrong", Play.Tip());
            Assert.False(GameState.Has("20_open_bag"));
            Close("20_jewelry_table_sw");
            // 19_show_beam_4 is set directly, with no reload, and the zoom is opened again through
            // its own link.
            GameState.Set("19_show_beam_4");
            Player.Click("m_zoneZoomBag");
            Play.Until("20_zoom_bag");
            Player.Frames(10);
            // In the beam, the right move opens the bag and leaves the apple and the slingshot to
            // take.
            Player.Click("m_zoneMoveBagRight");
            Assert.True(GameState.Has("20_open_bag"));
            Player.Frames(10);
            Play.FindTool("m_zoneTakeGemstoneApple");
            Play.FindTool("m_zoneTakeSlingshot");
            Assert.True(Tools.HaveAlive("20_slingshot"));
            Play.Until("20_jewelry_table_sw");
            // Back at the table, the open bag's layer shows.
            Assert.True(Shown("m_layerBagOpen"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void BottleGivesItsPaperThenTheKeyOwlToTheTweezers()
    {
        Isolated.Run(() =>
        {
            // The sealed bottle's applied flag, under its ApplyToolTask name, is set so the
            // bottle's link shows.
            Zoom("20_jewelry_table_sw", "m_zoneZoomBottle", "20_zoom_bottle",
                ApplyToolTask.GameStateName("20_jewelry_table_sw", "19_sealed_bottle", "m_zoneApplySealedBottle"));
            // Taking the paper gives a tip; reading it adds page_12 to the current profile's
            // journal.
            Player.Click("m_zoneTakePaper");
            Assert.Contains("20_tip_paper", Play.Tip());
            Player.Click("m_layerPaperBig");
            Player.Frames(40);
            Assert.Contains("page_12", Profiles.current.journal.pages);
            Play.GiveTool("20_tweezers");
            // The tweezers are accepted and the owl key comes through the tool-found screen.
            Play.ApplyTool("20_tweezers", "m_zoneApplyTweezers");
            Assert.True(GameState.Has("20_tweezers_applied"));
            Player.Frames(10);
            Play.Until("tool_found_screen");
            Player.Click("m_zoneClose");
            Player.Frames(40);
            Assert.True(Tools.HaveAlive("20_key_owl"));
            Play.Until("20_jewelry_table_sw");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void CalendarTurnsItsSheetsToTheMapAndTheTweezers()
    {
        Isolated.Run(() =>
        {
            Zoom("20_jewelry_table_sw", "m_zoneZoomCalendar", "20_zoom_calendar");
            // The first-in tip is read right after Zoom, with no further wait.
            Assert.Contains("20_calendar_first_in", Play.Tip());
            // The two sheets are turned in order, with ten frames between, before the map can be
            // taken.
            Player.Click("m_zoneSheet1Up");
            Player.Frames(10);
            Player.Click("m_zoneSheet2Up");
            Player.Frames(10);
            Player.Click("m_zoneTakeMap");
            Assert.True(GameState.Has("20_take_map"));
            // The map is read before the tweezers are taken.
            Player.Click("m_layerMapBig");
            Player.Frames(40);
            Play.FindTool("m_zoneTakeTweezers");
            Assert.True(GameState.Has("20_take_tweezers"));
            Close("20_jewelry_table_sw");
            // Back at the table, the tweezers' layer no longer shows.
            Assert.False(Shown("m_layerTweezers"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void CasketOpensWithTheGoldMinersSymbolForTheClockHandsAndStars()
    {
        Isolated.Run(() =>
        {
            Zoom("20_jewelry_table_sw", "m_zoneZoomCasket", "20_zoom_casket");
            // The part of the labyrinth is taken before any tool is applied.
            Play.FindTool("m_zoneTakePartOfLabyrinth");
            Assert.True(GameState.Has("20_take_part_of_labyrinth"));
            Play.GiveTool("18_gold_miners_symbol");
            // The gold miner's symbol opens the casket, leaving the clock hands and the forged
            // stars to take.
            Play.ApplyTool("18_gold_miners_symbol", "m_zoneApplyGoldMinersSymbol");
            Assert.True(GameState.Has("20_gold_miners_symbol_applied"));
            Player.Frames(10);
            Play.FindTool("m_zoneTakeClockHands");
            Play.FindTool("m_zoneTakeForgedStars");
            Assert.True(Tools.HaveAlive("20_clock_hands"));
            Play.Until("20_jewelry_table_sw");
            // Back at the table, the open lock's layer shows.
            Assert.True(Shown("m_layerLockOpen"));
            Assert.Empty(Engine.exceptions);
        });
    }
}
