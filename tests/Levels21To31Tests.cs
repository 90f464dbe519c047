// The levels of chapters 21 to 31 (issue 9), from the trolley cave to the crystal coffin, played on the stand-in:
// each reached the way the game reaches it, acted on once, and what the level's own code computes asserted.
using System.IO;
using UnityEngine;
using Xunit;

public class Levels21To31Tests
{

    // Loads the level again, as its portal would, with the states that other levels' tasks leave behind.
    static void Again(string id, params string[] states)
    {
        // The states are set before the load, so the level that is built next reads them as it
        // starts.
        foreach (var state in states)
            GameState.Set(state);
        App.LoadLevel(id);
        // Play.Until returns once the level is on top. The 20 frames that follow let it settle
        // before the test clicks, the same wait that Go uses after a portal.
        Play.Until(id);
        Player.Frames(20);
    }

    // Clicks a level's portal and waits until the level it links to is on top and takes clicks.
    static void Go(string portal, string level)
    {
        // The portal click starts the switch, and Play.Until blocks until the linked level is the
        // top screen.
        Player.Click(portal);
        Play.Until(level);
        Player.Frames(20);
    }

    // Clicks a zoom's portal in the level under it and waits for the zoom on top.
    static void Zoom(string zone, string zoom)
    {
        Player.Click(zone);
        Play.Until(zoom);
        // Zooms get 10 settling frames, half the wait a level gets in Go and Again.
        Player.Frames(10);
    }

    // Loads a level or opens a zoom and, once it is built and before its Start restores what was done there, gives
    // its animation of that name a length: the placeholders' last no time, where a rewind to the start and one to
    // the end meet.
    static CompositionSequence BuiltAnimation(System.Action load, string name, float duration)
    {
        // The object found under this name before the load is kept, so the loop can tell a newly
        // built animation from one still on screen from the previous level or zoom.
        var old = Player.Find(name);
        load();
        var built = Player.Find(name);
        // Polls one frame at a time for at most 600 frames, until an object with this name exists
        // and is not the one recorded before the load.
        for (int i = 0; i < 600 && (built == null || built == old); i++)
        {
            Player.Frames(1);
            built = Player.Find(name);
        }
        var animation = built.GetComponent<CompositionSequence>();
        // The length is set in the frame the new object is found. With 1f, a later currentTime of
        // 1f in a test means the animation stands at its end.
        animation.duration = duration;
        return animation;
    }

    /// <summary>
    /// Gives 0 when the tool is not held at all, so a count can be asserted before the first piece
    /// is found. After one FindTool of a fresh tool it gives 1.
    /// </summary>
    static int Pieces(string tool) { return Tools.Have(tool) ? Tools.Get(tool).piecesFound : 0; }

    // Clicks two pieces of a list one after the other, which swaps them, and waits until they are back.
    static void Swap(string list, int a, int b)
    {
        // The two clicks come with no frames between them, so the second click completes the pair
        // the first one opened. Only then do 20 frames pass for the pieces to move.
        Player.Click(list + "[" + a + "]");
        Player.Click(list + "[" + b + "]");
        Player.Frames(20);
    }

    // Swaps a wrong pair of pieces: neither place is right, so none is done.
    static void SwapWrong(string list, string done)
    {
        // Swapping places 0 and 2 leaves both places wrong. The done flags are named from the
        // prefix plus the index, for example "28_bag_fish_done_0".
        Swap(list, 0, 2);
        Assert.False(GameState.Has(done + "0"));
        Assert.False(GameState.Has(done + "2"));
    }

    // Swaps the wrong pair back, then each piece with its neighbour: the win of the bag's fish and the coffin's apples.
    static void SwapToWin(string list)
    {
        // The first swap undoes SwapWrong's pair (0, 2). That only holds if SwapWrong was called
        // before, as every caller in this class does.
        Swap(list, 2, 0);
        // i runs 0, 2, … 14, which gives 8 swaps: (0,1), (2,3) up to (14,15). The list must have
        // 16 pieces, and each neighbouring pair must start reversed for the last swap to win.
        for (int i = 0; i < 16; i += 2)
            Swap(list, i, i + 1);
    }

    [Fact]
    public void TrollyCave_ATipZoneAnswersWithItsTip()
    {
        Isolated.Run(() =>
        {
            // Tips are emptied first, so the Contains check below can only match a tip given
            // during this test.
            Play.EmptyTips();
            Play.Level("21_cave_trolly_sw");
            Player.Click("m_zoneTipCaveIce");
            // The tip is matched by its key as a part of what Play.Tip returns.
            Assert.Contains("21_tip_cave_ice", Play.Tip());
            // Every test ends by checking that the engine recorded no exception while it ran.
            Assert.Empty(Engine.exceptions);
        });
    }
    // --- chapter 21: the trolley cave ---

    [Fact]
    public void TrollyCave_ATipZoneAnswers_AndItsPortalLeadsToTheLavaCave()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("21_cave_trolly_sw");
            Player.Click("m_zoneTipCaveIce");
            Assert.Contains("21_tip_cave_ice", Play.Tip());
            // Go checks the portal's target by waiting until 22_cave_lava_sw is the top screen.
            Go("m_portalForwardCaveLava", "22_cave_lava_sw");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void DwarfShunterZoom_TheCandleAppliedLightsTheDwarf_AndTheZoomClosesBack()
    {
        Isolated.Run(() =>
        {
            Play.Level("21_cave_trolly_sw");
            Zoom("m_zoneZoomDwarfShunter", "21_zoom_dwarf_shunter");
            Play.UseTool("21_candle", "m_zoneApplyCandle");
            // Two states are checked. The first is the one ApplyToolTask.GameStateName builds from
            // the zoom, tool and zone names. The second is the level's own flag for the candle.
            Assert.True(GameState.Has(ApplyToolTask.GameStateName("21_zoom_dwarf_shunter", "21_candle", "m_zoneApplyCandle")));
            Assert.True(GameState.Has("21_candle_applied"));
            // The candle is used up by the apply, so the player no longer has it alive.
            Assert.False(Tools.HaveAlive("21_candle"));
            Player.Frames(10);
            // After 10 frames the zone into the dwarf must exist, because only the lit dwarf
            // offers it.
            Assert.NotNull(Player.Find("m_zoneZoomInDwarf"));
            // The close button takes the player out of the zoom, back to the level it was opened
            // from.
            Player.Click("close_button");
            Play.Until("21_cave_trolly_sw");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void InDwarfZoom_TheWrongLeverOnlyTellsSo_AndTheAppleIsTaken()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("21_cave_trolly_sw");
            Zoom("m_zoneZoomDwarfShunter", "21_zoom_dwarf_shunter");
            // The candle must light the dwarf first, or m_zoneZoomInDwarf does not exist for the
            // Zoom below.
            Play.UseTool("21_candle", "m_zoneApplyCandle");
            Player.Frames(10);
            Zoom("m_zoneZoomInDwarf", "21_zoom_in_dwarf");
            Player.Click("m_zoneClickLever");
            Player.Frames(5);
            // The wrong lever answers with a tip only. The push state stays unset.
            Assert.Contains("21_lever_wrong", Play.Tip());
            Assert.False(GameState.Has("21_dwarf_push_lever"));
            Play.FindTool("m_zoneTakeGemstoneApple");
            // A fresh run holds no apple pieces, so this find makes exactly one.
            Assert.Equal(1, Pieces("20_gemstone_apple"));
            Assert.True(GameState.Has("21_take_gemstone_apple"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void FurnaceTrolleyZoom_TheLidOpensTheDoorToTheMoleMinigame()
    {
        Isolated.Run(() =>
        {
            Play.Level("21_cave_trolly_sw");
            Zoom("m_zoneZoomFurnaceTrolley", "21_zoom_furnace_trolley");
            Play.FindTool("m_zoneTakeForgedStar");
            // The forged star counts as a piece of 20_forged_stars, not as a tool of its own.
            Assert.Equal(1, Pieces("20_forged_stars"));
            // The lid comes from chapter 18 and is applied in this zoom.
            Play.UseTool("18_lid_with_a_mole", "m_zoneApplyLidWithAMole");
            Assert.True(GameState.Has("21_lid_with_a_mole_applied"));
            Player.Frames(5);
            // The door zone is clicked 5 frames after the lid is applied. Its click must set
            // 21_trolley_door_open at once.
            Player.Click("m_zoneDoorOpen");
            Assert.True(GameState.Has("21_trolley_door_open"));
            Player.Frames(5);
            // Go uses the portal revealed by the open door and waits for the minigame to be on
            // top.
            Go("m_portalMgMole", "21_mg_mole_sw");
            Assert.Empty(Engine.exceptions);
        });
    }

    // Walks the mole (from where it stands) to each slot pair given and clicks its middle button there: a take
    // where it holds no crystals, a put where it holds a pair; gives back where it stands.
    static int Mole(int at, params int[] pairs)
    {
        foreach (int pair in pairs)
        {
            // Steps one slot at a time toward the target. For example, from 4 to 7 there are three
            // right clicks, which put the mole at 5, 6 and 7.
            for (; at != pair; at += pair > at ? 1 : -1)
            {
                Player.Click(pair > at ? "m_rightZone" : "m_leftZone");
                // 8 frames per step let the mole finish moving before the next click.
                Player.Frames(8);
            }
            Player.Click("m_centralZone");
            // 40 frames for the take or put at the target before the next pair is walked to.
            Player.Frames(40);
        }
        // The position is returned, so a following call can carry on from where the mole stopped.
        return at;
    }

    [Fact]
    public void MoleMinigame_WantsTheCrystalsFirst_AndItsWinReturnsToTheCaveWithTheTrolleyReady()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("21_mg_mole_sw");
            // Clicking the zone with no crystal only gives a tip. The game is not started.
            Player.Click("m_applyCrystalsZone");
            Assert.Contains("21_no_energy_crystal", Play.Tip());
            Play.UseTool("21_energy_crystal", "m_applyCrystalsZone");
            Player.Frames(5);
            Assert.True(GameState.Has("21_mg_crystal_applied"));
            // the red crystals to the left four slots, the blue to the right four, a pair at a time
            int at = Mole(4, 7, 0, 4, 7);
            // After two pairs are moved the game is not yet won.
            Assert.False(GameState.Has("21_mg_mole_sw_complete"));
            // From 7: take at 8, put at 4, take at 1, put at 8, take at 4, put at 1. This last put
            // is what ends the game.
            Mole(at, 8, 4, 1, 8, 4, 1);
            // The win returns to the furnace trolley zoom that the minigame's portal was in, not
            // directly to the cave.
            Play.Until("21_zoom_furnace_trolley");
            Assert.True(GameState.Has("21_mg_mole_sw_complete"));
            Assert.True(GameState.Has("21_trolley_ready"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void MoleMinigame_LeftWithAPairHeld_KeepsAllEightCrystalsInItsSlots()
    {
        Isolated.Run(() =>
        {
            Play.Level("21_mg_mole_sw");
            Play.UseTool("21_energy_crystal", "m_applyCrystalsZone");
            Player.Frames(5);
            Mole(4, 4); // takes the pair at 4 and 5
            Player.Click("m_rightZone"); // and holds it over 5 and 6, where 6 is full
            Player.Frames(8);
            // The return button is pressed while the mole still holds the pair.
            Player.Click("m_returnButton");
            Play.Until("21_cave_trolly_sw");
            var crystals = new System.Collections.Generic.List<int>();
            // Ten slots are read, 0 to 9. Eight crystals fill them, so two slots hold a negative
            // value meaning empty.
            for (int i = 0; i < 10; i++)
            {
                // Each slot is read as a float and truncated to an int, so a stored 3.0 counts as
                // crystal 3.
                int crystal = (int)(float)GameState.Get("21_mg_crystal_pos_" + i);
                if (crystal >= 0)
                    crystals.Add(crystal);
            }
            // Sorting removes the dependence on which slot holds which crystal. The check then
            // proves that each id from 0 to 7 appears exactly once, so the held pair was put down
            // and none was lost or doubled.
            crystals.Sort();
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, crystals);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void MechanismZoom_TheHoopAppliedOpensTheGateToTheTunnel()
    {
        Isolated.Run(() =>
        {
            // Play.Level comes first, then Again reloads the cave with the trolley moved back and
            // the ice turned to lava, the states under which the mechanism is tested.
            Play.Level("21_cave_trolly_sw");
            Again("21_cave_trolly_sw", "23_trolley_move_back", "21_ice_lava");
            Zoom("m_zoneZoomMechanism", "21_zoom_mechanism");
            Play.UseTool("26_hoop", "m_zoneApplyHoop");
            Assert.True(GameState.Has("21_hoop_applied"));
            // No close is clicked: applying the hoop itself takes the player back to the cave.
            Play.Until("21_cave_trolly_sw");
            Player.Frames(5);
            Assert.True(GameState.Has("21_open_gate"));
            // The tunnel zoom's zone exists only once the gate is open.
            Assert.NotNull(Player.Find("m_zoneZoomTunnel"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TunnelZoom_TheCandleIsTaken()
    {
        Isolated.Run(() =>
        {
            Play.Level("21_cave_trolly_sw");
            // The hoop applied and the gate open are the states that the mechanism test above
            // shows these steps produce.
            Again("21_cave_trolly_sw", "21_hoop_applied", "21_open_gate");
            Zoom("m_zoneZoomTunnel", "21_zoom_tunnel");
            Play.FindTool("m_zoneTakeCandle");
            Assert.True(Tools.HaveAlive("21_candle"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void WaterWheelZoom_ThePickBreaksTheIcicles_WhichStayBrokenWhenOpenedAgain()
    {
        Isolated.Run(() =>
        {
            Play.Level("21_cave_trolly_sw");
            Zoom("m_zoneZoomWaterWheel", "21_zoom_water_wheel");
            // The pick breaks the icicles, but they are taken only on a second opening of the
            // zoom. That checks the zoom's Start restores the broken state.
            Play.UseTool("22_pick", "m_zoneApplyPick");
            Assert.True(GameState.Has("21_pick_applied"));
            Player.Click("close_button");
            Play.Until("21_cave_trolly_sw");
            Zoom("m_zoneZoomWaterWheel", "21_zoom_water_wheel");
            Play.FindTool("m_zoneTakeIcicles");
            // The icicles are picked up as a whole tool, not as a counted piece.
            Assert.True(Tools.HaveAlive("21_icicles"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // --- chapters 22 to 24: the lava cave, the furnace and the table ---

    [Fact]
    public void LavaCave_ATipZoneAnswers_AndItsPortalsLeadToTheFurnaceAndTheTable()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("22_cave_lava_sw");
            Player.Click("m_zoneTipCanal");
            Assert.Contains("22_tip_canal", Play.Tip());
            // Each Go waits for its target, so this chain checks both the forward portals and
            // portal_back.
            Go("m_portalForwardFurnaceLava", "23_furnace_lava_sw");
            Go("portal_back", "22_cave_lava_sw");
            Go("m_portalForwardTableLavaCave", "24_table_lava_cave_sw");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void DwarfSmithZoom_TheAppleTakenLowersTheLever_WhichBreaksThePicksChain()
    {
        Isolated.Run(() =>
        {
            Play.Level("22_cave_lava_sw");
            Zoom("m_zoneZoomDwarfSmith", "22_zoom_dwarf_smith");
            // The apple must be taken first; the lever click below is checked against the state it
            // sets.
            Play.FindTool("m_zoneTakeGemstoneApple");
            Assert.True(GameState.Has("22_take_gemstone_apple"));
            Player.Click("m_zoneLeverChain");
            // The lever sets the chain's state at once. 30 frames then pass for the chain to break
            // before the pick can be taken.
            Assert.True(GameState.Has("22_destroy_pick_chain"));
            Player.Frames(30);
            Play.FindTool("m_zoneTakePick");
            Assert.True(Tools.HaveAlive("22_pick"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void FurnaceLava_TheTrolleyTakesTheIciclesBackToTheTrolleyCave()
    {
        Isolated.Run(() =>
        {
            Play.Level("23_furnace_lava_sw");
            // The stars done and the gate open are the states that bring up the trolley's move
            // zone.
            Again("23_furnace_lava_sw", "23_stars_done", "23_gate_open");
            Player.Click("m_zoneTrolleyMove");
            Assert.True(GameState.Has("23_trolley_move"));
            Player.Frames(5);
            // The icicles are applied after the trolley has moved, 5 frames after the click.
            Play.UseTool("21_icicles", "m_zoneApplyIcicles");
            Assert.True(GameState.Has("23_icicles_applied"));
            Player.Click("m_zoneTrolleyMoveBack");
            Assert.True(GameState.Has("23_trolley_move_back"));
            // Moving the trolley back leads to the trolley cave by itself.
            Play.Until("21_cave_trolly_sw");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void FurnaceLava_TheTrolleyMovedIsStillAtTheFurnace_WhenTheFurnaceIsEnteredAgain()
    {
        Isolated.Run(() =>
        {
            Play.Level("23_furnace_lava_sw");
            // The states are set by hand, not through Again, because the reload must go through
            // BuiltAnimation so that it can give the animation its length.
            GameState.Set("23_stars_done");
            GameState.Set("23_gate_open");
            var trolley = BuiltAnimation(() => App.LoadLevel("23_furnace_lava_sw"), "m_animationTrolleyMove", 1f);
            Player.Frames(20);
            Player.Click("m_zoneTrolleyMove");
            // 60 frames are given for the one-second move to end before its time is read.
            Player.Frames(60);
            // A currentTime of 1f means the move ran to its end.
            Assert.Equal(1f, trolley.currentTime);
            // The level is built again, and its Start has to put the trolley back at the furnace
            // without a new click.
            trolley = BuiltAnimation(() => App.LoadLevel("23_furnace_lava_sw"), "m_animationTrolleyMove", 1f);
            Player.Frames(20);
            // The icicles' zone shows only with the trolley at the furnace, so it confirms the
            // restored time below.
            Assert.True(Player.Find("m_zoneApplyIcicles").GetComponent<ActiveZone>().visible);
            Assert.Equal(1f, trolley.currentTime);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void StarsZoom_TheMoldIsTaken_AndTheForgedStarsApplied()
    {
        Isolated.Run(() =>
        {
            Play.Level("23_furnace_lava_sw");
            Zoom("m_zoneZoomStars", "23_zoom_stars");
            Play.FindTool("m_zoneTakeMoldForChess");
            Assert.Equal(1, Pieces("21_mold_for_chess"));
            // Nothing has tried to move a star, so the refusal flag for star 0 is unset.
            Assert.False(GameState.Has("23_cannot_move_star_0"));
            Play.UseTool("20_forged_stars", "m_zoneApplyForgedStars");
            Assert.True(GameState.Has("23_forged_stars_applied"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void StarsZoom_TheForgedStarsAppliedStayApplied_WhenTheZoomIsOpenedAgain()
    {
        Isolated.Run(() =>
        {
            Play.Level("23_furnace_lava_sw");
            // Visit 0 applies the stars. Visit 1 only checks that the zoom's Start restores them.
            for (int visit = 0; visit < 2; visit++)
            {
                // The zoom is rebuilt on every opening, so the animation is found and given its
                // length each time.
                var applyStars = BuiltAnimation(() => Player.Click("m_zoneZoomStars"), "m_animationApplyForgedStars", 1f);
                // the stars' places stay empty until a star is put there, as the scene holds them
                for (int i = 0; i < 16; i++)
                    Player.Find("m_layerStarRight[" + i + "]").GetComponent<Sprite>().Hide();
                Play.Until("23_zoom_stars");
                Player.Frames(10);
                if (visit == 0)
                {
                    Play.UseTool("20_forged_stars", "m_zoneApplyForgedStars");
                    Player.Frames(60);
                }
                Assert.True(GameState.Has("23_forged_stars_applied"));
                // Applying the stars does not solve the puzzle; 23_stars_done stays unset on both
                // visits.
                Assert.False(GameState.Has("23_stars_done"));
                // On visit 1 no apply runs, so the end time comes only from what the zoom
                // restores.
                Assert.Equal(1f, applyStars.currentTime);
                Player.Click("close_button");
                Play.Until("23_furnace_lava_sw");
                Player.Frames(10);
            }
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TableLavaCave_TheMoldFilledGivesTheLiquidChess()
    {
        Isolated.Run(() =>
        {
            Play.Level("24_table_lava_cave_sw");
            Play.UseTool("21_mold_for_chess", "m_zoneApplyMoldForChess");
            // The apply state's name is built from the level, tool and zone, as for the other
            // applies checked through ApplyToolTask.GameStateName.
            Assert.True(GameState.Has(ApplyToolTask.GameStateName("24_table_lava_cave_sw", "21_mold_for_chess", "m_zoneApplyMoldForChess")));
            // Closing the form and pushing the tap, 5 frames apart, are the steps after which the
            // liquid chess can be taken.
            Player.Click("m_zoneFormClose");
            Player.Frames(5);
            Player.Click("m_zonePushTap");
            Player.Frames(5);
            Play.FindTool("m_zoneTakeLiquidChess");
            Assert.True(Tools.HaveAlive("24_liquid_chess"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void BirdZoom_TheScrewdriverFreesTheMegaphone_AndTheZoomClosesForGood()
    {
        Isolated.Run(() =>
        {
            Play.Level("24_table_lava_cave_sw");
            Zoom("m_zoneZoomBird", "24_zoom_bird");
            // The screwdriver frees the megaphone, which becomes takeable 5 frames later.
            Play.UseTool("21_screwdriver", "m_zoneApplyScrewdriver");
            Player.Frames(5);
            Play.FindTool("m_zoneTakeMegaphone");
            Assert.True(Tools.HaveAlive("24_megaphone"));
            Assert.True(GameState.Has("24_take_megaphone"));
            // Taking the megaphone closes the zoom back to the table by itself and disables the
            // zoom's zone.
            Play.Until("24_table_lava_cave_sw");
            Assert.True(GameState.Has("24_zoom_bird_disabled"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // --- chapter 25: the ice cave ---

    [Fact]
    public void IceCaveIntro_OpensFromTheTrolleyCaveOnceTheIceIsGone_AndGoesOnIntoTheIceCave()
    {
        Isolated.Run(() =>
        {
            Play.Level("21_cave_trolly_sw");
            // The trolley moved back and the ice turned to lava are the states that make the ice
            // cave portal work.
            Again("21_cave_trolly_sw", "23_trolley_move_back", "21_ice_lava");
            Player.Click("m_portalForwardCaveIce");
            Play.Until("25_cave_ice_sw");
            // SceneBuilder.built holds the intro's id, so the portal went through the intro before
            // the cave was on top.
            Assert.Contains("25_cave_ice_intro", SceneBuilder.built);
            Assert.True(GameState.Has("25_cave_ice_intro"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void IceCave_AWrongToolOnlyTellsSo_TheWaterBuildsTheBridge_WhoseChapter26IsNotWritten()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("25_cave_ice_sw");
            Play.UseTool("22_pick", "m_zoneApplyBucketOfWater");
            // A wrong tool answers with a tip whose key starts with "wrong_tool_". The pick stays
            // alive and the bucket's state stays unset.
            Assert.Contains("wrong_tool_", Play.Tip());
            Assert.True(Tools.HaveAlive("22_pick"));
            Assert.False(GameState.Has("25_bucket_of_water_applied"));
            Player.Click("tool_22_pick");
            // The bucket is used up by the apply, unlike the pick before it.
            Play.UseTool("23_bucket_of_water", "m_zoneApplyBucketOfWater");
            Assert.True(GameState.Has("25_bucket_of_water_applied"));
            Assert.False(Tools.HaveAlive("23_bucket_of_water"));
            Player.Frames(220); // the bridge's movie, 6.93 s
            Player.Click("m_portalForwardIceHead");
            Player.Frames(5);
            // After the ice head portal is clicked, the screen stack has no top and the chapter 26
            // intro is not among the built scenes.
            Assert.Null(App.screenStack.Top());
            Assert.DoesNotContain("26_ice_head_intro", SceneBuilder.built);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void IceCave_TheSlittingSawsAppliedFirstStayForTheArbalest_WhichTakesThemForGood()
    {
        Isolated.Run(() =>
        {
            Play.Level("25_cave_ice_sw");
            Play.UseTool("27_slitting_saws", "m_zoneApplySlittingSaws");
            Assert.True(GameState.Has("25_slitting_saws_applied"));
            // Applied in the ice cave, the saws stay alive; the assertions further down show the
            // arbalest is what uses them up.
            Assert.True(Tools.HaveAlive("27_slitting_saws"));
            // Again with no states just loads the toxic cave, so the pier is reached without its
            // own portal.
            Again("27_cave_toxic_sw");
            Zoom("m_zoneZoomPier", "27_zoom_pier");
            Play.ApplyTool("27_slitting_saws", "m_zoneApplyArbalestPart");
            Assert.True(GameState.Has("27_slitting_saws_applied"));
            // Applied to the arbalest's part zone, the saws are used up.
            Assert.False(Tools.HaveAlive("27_slitting_saws"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ChessTableZoom_TheIceChessGivesTheSquirrel_AndTheTubeSoundsInTheCave()
    {
        Isolated.Run(() =>
        {
            Play.Level("25_cave_ice_sw");
            Zoom("m_zoneZoomChessTable", "25_zoom_chess_table");
            Play.FindTool("m_zoneTakeEnergyCrystal");
            // The crystal is counted as a piece of 21_energy_crystal.
            Assert.Equal(1, Pieces("21_energy_crystal"));
            // The ice chess is applied, and the squirrel becomes takeable 5 frames later.
            Play.UseTool("26_ice_chess", "m_zoneApplyIceChess");
            Player.Frames(5);
            Play.FindTool("m_zoneTakeIceSquirrel");
            Assert.True(Tools.HaveAlive("25_ice_squirrel"));
            // Taking the squirrel closes the zoom back to the cave, where the tube's sound state
            // is set.
            Play.Until("25_cave_ice_sw");
            Player.Frames(5);
            Assert.True(GameState.Has("25_tube_sound"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // --- chapter 27: the toxic cave ---

    [Fact]
    public void TunnelZoom_TheMegaphoneAndTheFrogDriveTheTrolleyToTheToxicCave()
    {
        Isolated.Run(() =>
        {
            Play.Level("21_cave_trolly_sw");
            // The five states put the trolley at the tunnel with the gate open, so the megaphone
            // and frog steps can run.
            Again("21_cave_trolly_sw", "21_hoop_applied", "21_open_gate", "21_trolley_ready", "21_trolley_tunnel");
            Zoom("m_zoneZoomTunnel", "21_zoom_tunnel");
            Play.UseTool("24_megaphone", "m_zoneApplyMegaphone");
            Assert.True(GameState.Has("21_megaphone_applied"));
            Player.Frames(5);
            // The klaxon zone is clicked 5 frames after the megaphone is applied.
            Player.Click("m_zonePushKlaxonFirst");
            Assert.True(GameState.Has("21_first_push_klaxon"));
            Player.Frames(130); // the frog's lever animation, 4.04 s
            // Clicking the frog moves the trolley and ends with the toxic cave on top.
            Player.Click("m_zonePushFrog");
            Play.Until("27_cave_toxic_sw");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ToxicCave_ATipZoneAnswers_AndTheTrolleyBackOpensTheTunnelInTheTrolleyCave()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("27_cave_toxic_sw");
            Player.Click("m_zoneTipGate");
            Assert.Contains("27_gate_close", Play.Tip());
            // The back portal leads into the tunnel zoom, not the cave itself, and marks the
            // tunnel's first visit after the toxic cave.
            Player.Click("m_portalBack");
            Play.Until("21_zoom_tunnel");
            Assert.True(GameState.Has("21_tunnel_first_after_cave_toxic"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void PierZoom_TheRopeBringsTheChest_WhichHoldsTheSlittingSaws()
    {
        Isolated.Run(() =>
        {
            Play.Level("27_cave_toxic_sw");
            Zoom("m_zoneZoomPier", "27_zoom_pier");
            Play.UseTool("27_rope", "m_zoneApplyRope");
            Assert.True(GameState.Has("27_rope_applied"));
            // 20 frames for the chest to arrive before its open zone is clicked.
            Player.Frames(20);
            Player.Click("m_zoneChestOpen");
            Assert.True(GameState.Has("27_open_chest"));
            Player.Frames(5);
            Play.FindTool("m_zoneTakeSlittingSaws");
            Assert.True(Tools.HaveAlive("27_slitting_saws"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ArbalestZoom_OpensWhenItsPartsAreOn_AMissShootsNothing_AndAShotDropsAWeight()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("27_cave_toxic_sw");
            Zoom("m_zoneZoomPier", "27_zoom_pier");
            // All three parts go to the same zone. Only once each of them is on is the arbalest
            // ready.
            foreach (var part in new[] { "27_slitting_saws", "25_spyglass", "28_string_cello" })
            {
                Play.UseTool(part, "m_zoneApplyArbalestPart");
            }
            Player.Frames(5);
            Assert.True(GameState.Has("27_arbalest_ready"));
            Zoom("m_zoneZoomArbalest", "27_zoom_arbalest");
            // A shot at the default zone hits nothing and only gives the wrong-shot tip.
            Player.Click("m_zoneShotDefault");
            Player.Frames(15);
            Assert.Contains("27_wrong_shot", Play.Tip());
            Player.Click("m_zoneShot[0]");
            Player.Frames(15);
            // A shot at target 0 counts one weight down, stored as the float 1.
            Assert.Equal(1f, GameState.Get("27_arbalest_current_weight_down"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void PipelineZoom_TheDentedHandwheelDoesNotFit_TheWholeOneTurnsTheMechanism()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("27_cave_toxic_sw");
            Zoom("m_zoneZoomPipeline", "27_zoom_pipeline");
            Play.FindTool("m_zoneTakeDentedHandwheel");
            // The dented handwheel is refused with its own tip and leaves the handwheel state
            // unset. The whole one from chapter 22 is accepted.
            Play.ApplyTool("27_dented_handwheel", "m_zoneApplyHandwheel");
            Assert.Contains("27_wrong_apply_dented_handwheel", Play.Tip());
            Assert.False(GameState.Has("27_handwheel_applied"));
            Play.UseTool("22_handwheel", "m_zoneApplyHandwheel");
            Assert.True(GameState.Has("27_handwheel_applied"));
            Player.Frames(5);
            // The handwheel zone is pushed 5 frames after the apply and sets its state at once.
            Player.Click("m_zonePushHandwheel");
            Assert.True(GameState.Has("27_push_handwheel"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // --- chapter 28: the boat ---

    [Fact]
    public void Boat_ReachedFromTheToxicCave_TakesTheSteeringWheel()
    {
        Isolated.Run(() =>
        {
            Play.Level("27_cave_toxic_sw");
            Go("m_portalForwardBoat", "28_boat_sw");
            Play.UseTool("25_steering_wheel", "m_zoneApplySteeringWheel");
            Assert.True(GameState.Has("28_steering_wheel_applied"));
            // The steering wheel is used up by the apply.
            Assert.False(Tools.HaveAlive("25_steering_wheel"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void DrivesMinigame_EachDriveTurnedOnceOpensItsLock_AndTheWinGoesOnToTheHammersTrap()
    {
        Isolated.Run(() =>
        {
            Play.Level("28_boat_sw");
            // 28_code_open_door is the state the code zoom's win sets, and it makes the drives
            // portal usable.
            Again("28_boat_sw", "28_code_open_door");
            Go("m_portalMgDrives", "28_mg_drives_sw");
            for (int i = 15; i >= 0; i--) // the last drive first: it holds no lock, and opens none
            {
                Player.Click("m_circles[" + i + "]");
                Player.Frames(30);
                // Each drive turned once stores the position 1 under its own name.
                Assert.Equal(1f, GameState.Get("28_pos_m_circles[" + i + "]"));
                // Drive 15 opens no lock. Every other drive i opens lock i.
                Assert.Equal(i < 15, GameState.Has("28_lock_open_" + i));
                // Traced from 15 down: the game counts as complete only after drive 0, the last
                // click.
                Assert.Equal(i == 0, GameState.Has("28_mg_drives_sw_complete"));
            }
            // The win goes on into the hammers trap's intro.
            Play.Until("29_trap_hammers_intro");
            Assert.True(GameState.Has("28_mg_drives_sw_complete"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void BagDwarfZoom_ThePartOfTheIronFishStartsItsPuzzle_WhoseFishPartsSwappedOpenTheBag()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("28_boat_sw");
            Zoom("m_zoneZoomBagDwarf", "28_zoom_bag_dwarf");
            Play.UseTool("27_part_of_iron_fish", "m_zoneApplyPartOfIronFish");
            Assert.True(GameState.Has("28_part_of_iron_fish_applied"));
            Player.Frames(5);
            Player.Click("m_layerFishPart[0]");
            // The first click on a fish piece sets a flag and gives a tip of the same name.
            Assert.True(GameState.Has("28_fish_first_click"));
            Assert.Contains("28_fish_first_click", Play.Tip());
            Player.Click("m_layerFishPart[0]");
            SwapWrong("m_layerFishPart", "28_bag_fish_done_");
            SwapToWin("m_layerFishPart");
            // After SwapToWin the bag is open. 60 frames then pass before the apple can be taken.
            Assert.True(GameState.Has("28_bag_open"));
            Player.Frames(60);
            Play.FindTool("m_zoneTakeGemstoneApple");
            // The apple found here is a piece of 20_gemstone_apple, like the one in the dwarf
            // zoom.
            Assert.Equal(1, Pieces("20_gemstone_apple"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void CodeZoom_FourFiguresNotOfTheCodeAreAWrongCode_AndTheCodesFourOpenTheDoorToTheDrives()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("28_boat_sw");
            // The arbalest's shot state is set so that the code zoom can be opened.
            Again("28_boat_sw", "27_arbalest_shot_done");
            Zoom("m_zoneZoomCode", "28_zoom_code");
            Play.UseTool("28_metal_stingray", "m_zoneApplyMetalStingray");
            Assert.True(GameState.Has("28_metal_stingray_applied"));
            // 40 frames after the stingray is applied, the figure buttons take clicks.
            Player.Frames(40);
            for (int i = 0; i < 4; i++)
                Player.Click("m_btnFigure[" + i + "]");
            // Figures 0 to 3 form a wrong code. After 20 frames the press of figure 0 is no longer
            // stored.
            Assert.Contains("28_wrong_code", Play.Tip());
            Player.Frames(20);
            Assert.False(GameState.Has("28_push_figure_0"));
            Assert.False(GameState.Has("28_code_open_door"));
            // Figures 4 to 7 in order open the door at once.
            for (int i = 4; i < 8; i++)
                Player.Click("m_btnFigure[" + i + "]");
            Assert.True(GameState.Has("28_code_open_door"));
            Player.Frames(60);
            // 60 frames pass before the drives portal is used.
            Go("m_portalMgDrives", "28_mg_drives_sw");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void InBoatZoom_TheClockworkKeyOpensTheDwarfsHead_AndTheBambooIsTaken()
    {
        Isolated.Run(() =>
        {
            Play.Level("28_boat_sw");
            Zoom("m_zoneZoomInBoat", "28_zoom_in_boat");
            Play.UseTool("28_clockwork_key", "m_zoneApplyClockworkKey");
            Assert.True(GameState.Has("28_clockwork_key_applied"));
            Play.FindTool("m_zoneTakeBamboo");
            // The bamboo is counted as a piece of 28_bamboo.
            Assert.Equal(1, Pieces("28_bamboo"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void VioloncelloZoom_ThePliersTakeTheStringOfTheCello()
    {
        Isolated.Run(() =>
        {
            Play.Level("28_boat_sw");
            // The boat must have moved for the violoncello zoom to be reachable.
            Again("28_boat_sw", "28_boat_move");
            Zoom("m_zoneZoomVioloncello", "28_zoom_violoncello");
            // Destroying the string comes before the pliers. The pliers' apply leads to the
            // tool-found screen.
            Player.Click("m_zoneStringDestroy");
            Assert.True(GameState.Has("28_string_destroy"));
            Player.Frames(5);
            Play.UseTool("25_pliers", "m_zoneApplyPliers");
            Assert.True(GameState.Has("28_pliers_applied"));
            Play.Until("tool_found_screen");
            // That screen's close zone dismisses it, and 40 frames later the string is held alive.
            Player.Click("m_zoneClose");
            Player.Frames(40);
            Assert.True(Tools.HaveAlive("28_string_cello"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // --- chapter 29: the hammers trap ---

    // Into the trap, whose first visit shows an achievement (a click puts it away) and plays the frog (its input
    // blocked) before it answers.
    static void Trap()
    {
        Play.Level("29_trap_hammers_sw");
        // 20 frames for the achievement to show before it is clicked away. 200 frames then pass
        // for the frog.
        Player.Frames(20);
        Player.Click("achievement");
        Player.Frames(200);
    }

    [Fact]
    public void HammersTrapIntro_PlaysItsMovie_AndGoesOnIntoTheTrap()
    {
        Isolated.Run(() =>
        {
            Play.Level("29_trap_hammers_intro");
            // The second argument lets Play.Until wait up to 700 frames, long enough for the
            // movie.
            Play.Until("29_trap_hammers_sw", 700); // the intro's movie, 20.56 s
            Assert.True(GameState.Has("29_trap_hammers_intro"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void HammersTrap_ATipZoneAnswers_AndTheWaterOnTheHammersOpensTheWayToTheCableway()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Trap();
            Player.Click("m_zoneTipPass");
            Assert.Contains("29_tip_pass", Play.Tip());
            // The bamboo applied and the state after the hammers open the way forward, as the
            // bamboo test below produces them.
            Again("29_trap_hammers_sw", "29_bamboo_applied", "29_after_hammers");
            Go("m_portalForwardCableway", "30_cableway_sw");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void BambooSinkZoom_TheStalkDoesNotFit_TheBambooStopsTheHammers()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Trap();
            Zoom("m_zoneZoomBambooSink", "29_zoom_bamboo_sink");
            // The stalk is refused with its own tip. The bamboo is accepted.
            Play.UseTool("29_bamboo_stalk", "m_zoneApplyBamboo");
            Assert.Contains("29_wrong_apply_bamboo_stalk", Play.Tip());
            Play.UseTool("28_bamboo", "m_zoneApplyBamboo");
            Assert.True(GameState.Has("29_bamboo_applied"));
            // The apply returns to the trap by itself, and 5 frames later the hammers are stopped.
            Play.Until("29_trap_hammers_sw");
            Player.Frames(5);
            Assert.True(GameState.Has("29_after_hammers"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void CircularSawZoom_TheBeltIsApplied_AndThePuzzlePieceTaken()
    {
        Isolated.Run(() =>
        {
            Trap();
            Zoom("m_zoneZoomCircularSaw", "29_zoom_circular_saw");
            Play.UseTool("29_belt_transmission", "m_zoneApplyBelt");
            Assert.True(GameState.Has("29_belt_transmission_applied"));
            Play.FindTool("m_zoneTakePuzzle");
            // A single take gives one piece of 29_puzzle.
            Assert.Equal(1, Pieces("29_puzzle"));
            Assert.True(GameState.Has("29_take_puzzle"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void DwarfZoom_TheWrenchFreesTheFlatSpring()
    {
        Isolated.Run(() =>
        {
            Trap();
            Again("29_trap_hammers_sw", "29_bamboo_applied", "29_after_hammers");
            Zoom("m_zoneZoomDwarf", "29_zoom_dwarf");
            // The wrench's apply state is named from zoom, tool and zone.
            Play.UseTool("30_wrench", "m_zoneApplyWrench");
            Assert.True(GameState.Has(ApplyToolTask.GameStateName("29_zoom_dwarf", "30_wrench", "m_zoneApplyWrench")));
            Player.Frames(5);
            Play.FindTool("m_zoneTakeFlatSpring");
            Assert.True(Tools.HaveAlive("29_flat_spring"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void WoodBlockZoom_ThePuzzlePieceTakenLetsTheCoverTurn_UprightItOpens()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Trap();
            Zoom("m_zoneZoomWoodBlock", "29_zoom_wood_block");
            Play.FindTool("m_zoneTakePuzzle");
            Assert.Equal(1, Pieces("29_puzzle"));
            // The cover starts at 150, so turning it by 90 gives 240, which is the wrong way and
            // gets the cover tip.
            Play.Turn("m_layerCover", 90f); // from 150, the wrong way
            Assert.Contains("29_tip_cover", Play.Tip());
            // The rotation is compared to one decimal place.
            Assert.Equal(240f, (float)GameState.Get("29_cover_rotation"), 1);
            Assert.False(GameState.Has("29_cover_open"));
            // Traced: 240 − 120 gives 120, then − 120 gives 0. At upright the cover opens and the
            // rotation is stored as exactly 0.
            Play.Turn("m_layerCover", -120f);
            Play.Turn("m_layerCover", -120f);
            Assert.True(GameState.Has("29_cover_open"));
            Assert.Equal(0f, GameState.Get("29_cover_rotation"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // --- chapter 30: the cableway ---

    [Fact]
    public void Cableway_ALeverClickOnlyTellsSo_AndTheCrystalAtWorkTakesTheCabinToTheCoffin()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("30_cableway_sw");
            Player.Click("m_zonePushLever");
            // The lever on its own only gives a tip after 5 frames.
            Player.Frames(5);
            Assert.Contains("30_tip_lever", Play.Tip());
            // The crystal at work and the coffin loaded are the states the technical room's test
            // below produces.
            Again("30_cableway_sw", "30_energy_crystal_work", "30_load_crystal_coffin");
            Player.Click("m_portalForwardCrystalCoffin");
            // The 700-frame limit covers the cabin ride and the intro movie before the coffin is
            // on top.
            Play.Until("31_crystal_coffin_sw", 700); // the cabin, then the coffin's intro movie, 11.96 s
            Assert.True(GameState.Has("31_crystal_coffin_intro"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ChestSymbolHO_AnEmptyBatTellsSo_ItsPiecesAreFound_AndWhenDoneTheDiskIsTaken()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            // The console is enabled before the Return-key cheat used below.
            Play.EnableConsole();
            Play.Level("30_cableway_sw");
            // Go is used for a zoom here, so it waits 20 frames after the zoom is on top.
            Go("m_zoneZoomChest", "30_zoom_chest");
            // A bat with no pieces yet only gives its tip.
            Player.Click("m_zoneBat[0]");
            Assert.Contains("30_tip_empty_bat", Play.Tip());
            Play.UseTool("30_shovel", "m_zoneApplyShovel");
            Assert.True(GameState.Has("30_shovel_applied"));
            Player.Frames(5);
            // The shovel, 5 frames after it is applied, makes the hidden-object game ready.
            Assert.True(GameState.Has("30_zoom_chest_ho_ready_to_play"));
            Player.Click("m_layerBatPart[0]");
            Player.Frames(20);
            // A found piece is removed from the scene within 20 frames.
            Assert.Null(Player.Find("m_layerBatPart[0]"));
            Player.Key(KeyCode.Return); // the cheat that places every item
            Player.Frames(60);
            // After the cheat and 60 frames, the chest is open and the disk can be taken, going
            // through the tool-found screen.
            Assert.True(GameState.Has("30_chest_open"));
            Player.Click("m_zoneTakeDiskWithPicks");
            Play.Until("tool_found_screen");
            Player.Click("m_zoneClose");
            Play.Until("30_cableway_sw");
            Assert.True(Tools.HaveAlive("30_disk_with_picks"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void DoorLockZoom_TheDiskWithPicksStartsTheLock_WhoseButtonsSetTheLineOnItsCodeAndOpenIt()
    {
        Isolated.Run(() =>
        {
            Play.Level("30_cableway_sw");
            Zoom("m_zoneZoomDoorLock", "30_zoom_door_lock");
            Play.UseTool("30_disk_with_picks", "m_zoneApplyDiskWithPicks");
            Assert.True(GameState.Has("30_disk_with_picks_applied"));
            Player.Frames(5);
            Player.Click("m_buttonDown");
            // Up raises the line's position by one and Down lowers it by one; after one Down it
            // stands at 2.
            Assert.Equal(2f, GameState.Get("30_door_lock_current_pos"));
            // the code is 5 1 4 on the line's seven positions: a play at 2 is wrong and the lock stays at its first step
            foreach (var step in new[] { "Play", "Up Up Up Play", "Down Down Down Down Play", "Up Up Up Play" })
            {
                Assert.False(GameState.Has("30_door_lock_open"));
                foreach (var button in step.Split(' '))
                    Player.Click("m_button" + button);
                // 60 frames after each step's clicks, before the next step or the check.
                Player.Frames(60);
                if (step == "Play")
                    Assert.Equal(0f, GameState.Get("30_door_lock_current_step", 0f));
            }
            // The third right play opens the lock and closes the zoom back to the cableway.
            Assert.True(GameState.Has("30_door_lock_open"));
            Play.Until("30_cableway_sw");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void RiversideZoom_TheAquariumCatchesTheGlowingFish()
    {
        Isolated.Run(() =>
        {
            Play.Level("30_cableway_sw");
            Zoom("m_zoneZoomRiverside", "30_zoom_riverside");
            Play.UseTool("31_aquarium", "m_zoneApplyAquarium");
            // The aquarium catches the fish through the tool-found screen, whose close zone must
            // be clicked. 40 frames later the fish is held alive.
            Play.Until("tool_found_screen");
            Player.Click("m_zoneClose");
            Player.Frames(40);
            Assert.True(Tools.HaveAlive("30_glowing_fish"));
            Play.FindTool("m_zoneTakeShovel");
            Assert.True(Tools.HaveAlive("30_shovel"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TechnicalRoomZoom_TheCrystalAppliedAndTheLeverPushedTakeTheCabinToTheCoffin()
    {
        Isolated.Run(() =>
        {
            Play.Level("30_cableway_sw");
            // The lock open and the door open are the states under which the technical room can be
            // zoomed into.
            Again("30_cableway_sw", "30_door_lock_open", "30_door_open");
            Zoom("m_zoneZoomTechnicalRoom", "30_zoom_technical_room");
            Play.UseTool("28_energy_crystal", "m_zoneApplyEnergyCrystal");
            Player.Frames(5);
            Player.Click("m_zonePushLever");
            // The lever, pushed 5 frames after the crystal, sets the crystal's work state at once
            // and leads into the coffin intro.
            Assert.True(GameState.Has("30_energy_crystal_work"));
            Play.Until("31_crystal_coffin_intro");
            Assert.True(GameState.Has("30_load_crystal_coffin"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // --- chapter 31: the crystal coffin ---

    [Fact]
    public void CrystalCoffin_TheLogDoesNotFit_TheBoardOpensTheDwarfCave()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("31_crystal_coffin_sw");
            // The log is refused at the board's zone with its own tip. The board is accepted.
            Play.UseTool("30_log", "m_zoneApplyBoard");
            Assert.Contains("31_wrong_apply_log", Play.Tip());
            Play.UseTool("29_board", "m_zoneApplyBoard");
            Assert.True(GameState.Has(ApplyToolTask.GameStateName("31_crystal_coffin_sw", "29_board", "m_zoneApplyBoard")));
            Player.Frames(5);
            // The dwarf cave zoom can be opened 5 frames after the board.
            Zoom("m_zoneZoomDwarfCave", "31_zoom_dwarf_cave");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void CoffinZoom_GivesItsAchievement_AndThePuzzlePieceIsTaken()
    {
        Isolated.Run(() =>
        {
            Play.Level("31_crystal_coffin_sw");
            Zoom("m_zoneZoomCoffin", "31_zoom_coffin");
            // The coffin zoom shows an achievement that is clicked away before the piece can be
            // taken.
            Player.Frames(20);
            Player.Click("achievement");
            Player.Frames(60);
            Play.FindTool("m_zoneTakePuzzle");
            Assert.Equal(1, Pieces("29_puzzle"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void DwarfCaveZoom_TheGlowingFishLightsTheCave_WhosePuzzleMinigameIsNotWritten()
    {
        Isolated.Run(() =>
        {
            Play.Level("31_crystal_coffin_sw");
            // The board's apply state, named as ApplyToolTask.GameStateName builds it, is what
            // opens the dwarf cave.
            Again("31_crystal_coffin_sw", ApplyToolTask.GameStateName("31_crystal_coffin_sw", "29_board", "m_zoneApplyBoard"));
            Zoom("m_zoneZoomDwarfCave", "31_zoom_dwarf_cave");
            Play.FindTool("m_zoneTakeAquarium");
            Assert.True(GameState.Has("31_take_aquarium"));
            Play.UseTool("30_glowing_fish", "m_zoneApplyGlowingFish");
            Assert.True(GameState.Has("31_glowing_fish_applied"));
            Player.Frames(5);
            // Clicking the minigame's portal leaves the screen stack with no top, and the
            // minigame's scene is not among the built ones.
            Player.Click("m_portalMgDwarfPuzzle");
            Player.Frames(5);
            Assert.Null(App.screenStack.Top());
            Assert.DoesNotContain("31_mg_dwarf_puzzle_sw", SceneBuilder.built);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void LockCoffinZoom_TheGemstoneAppleStartsTheApples_WhoseSwapIsKeptWhenItCloses_AndWhoseWinOpensTheLock()
    {
        Isolated.Run(() =>
        {
            Play.Level("31_crystal_coffin_sw");
            Zoom("m_zoneZoomCoffin", "31_zoom_coffin");
            Player.Frames(20);
            Player.Click("achievement");
            Player.Frames(60);
            Zoom("m_zoneZoomLockCoffin", "31_zoom_lock_coffin");
            // The gemstone apple starts the apple puzzle, whose pieces take clicks 5 frames later.
            Play.UseTool("20_gemstone_apple", "m_zoneApplyGemstoneApple");
            Player.Frames(5);
            SwapWrong("m_layerApple", "31_apple_done_");
            Player.Click("close_button");
            Play.Until("31_zoom_coffin");
            // The wrong swap of places 0 and 2 is stored, so the value at place 0 reads 2 after
            // the zoom is closed.
            Assert.Equal(2f, GameState.Get("31_apple_pos_0"));
            Assert.False(GameState.Has("31_lock_open"));
            Zoom("m_zoneZoomLockCoffin", "31_zoom_lock_coffin");
            // SwapToWin begins by undoing the swap of 0 and 2, so the win depends on the reopened
            // zoom restoring that swap.
            SwapToWin("m_layerApple");
            Assert.True(GameState.Has("31_lock_open"));
            // The open lock closes the zoom back to the coffin.
            Play.Until("31_zoom_coffin");
            Assert.Empty(Engine.exceptions);
        });
    }
}
