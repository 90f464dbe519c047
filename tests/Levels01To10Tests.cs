// Levels of chapters 1 to 10 (issue 7): prison to healer's table, with 106 and 107, on the engine stand-in. Each
// test plays into a level as the player does (the main menu's Play, a portal, a zoom link, a minigame link), acts
// once and asserts what the level's own code computes. Tips show their key ("$No str KEY in #tips.") with an
// empty tips table.
using UnityEngine;
using Xunit;

public class Levels01To10Tests
{

    /// <summary>
    /// With the tips table emptied, a tip shows its key inside this text, so the tests compare keys
    /// instead of texts.
    /// </summary>
    static string TipKey(string key) { return "$No str " + key + " in #tips."; }

    /// <summary>
    /// Player.Find gives null for a name not in the scene, so this throws instead of returning
    /// false. Use it only for objects that exist, visible or hidden.
    /// </summary>
    static bool Shown(string name) { return Player.Find(name).GetComponent<GameElement>().visible; }

    static string Top { get { return App.screenStack.Top().name; } }

    // Clicks a zone and runs frames until the screen on top is the one named.
    static void Open(string zone, string screen)
    {
        // After the screen is on top, thirty frames let its opening run before the next click.
        Player.Click(zone);
        Play.Until(screen);
        Player.Frames(30);
    }

    // Into 01_prison_wh, whose tutorial asks its question over it: no.
    static void Prison()
    {
        // The tutorial's question comes over the prison, so Cancel is clicked and the test waits
        // for the level to be on top again.
        Play.Level("01_prison_wh");
        Play.Until("yesno_dialog");
        Player.Frames(20);
        Player.Click("m_btnCancel");
        Play.Until("01_prison_wh");
    }

    // Loads a level by the console's loadlevel and waits until it is built and on top.
    static void LoadLevel(string command, string id)
    {
        // The built count is taken before the command. A loadlevel for the level already on top,
        // such as "loadlevel 6 book" over 06_book_wh, would let Play.Until return at once on the
        // old build. The wait therefore runs up to 100 frames until a new build shows up, then
        // waits for the id.
        int built = SceneBuilder.built.Count;
        Play.Console(command);
        for (int i = 0; i < 100 && SceneBuilder.built.Count == built; i++)
            Player.Frames(1);
        Play.Until(id);
        Player.Frames(30);
    }

    // 01_prison_wh: the collar on the dog's gate, then a push on it, opens the gate to the statue.
    static void PrisonGateOpen()
    {
        Prison();
        Play.GiveTool("01_collar");
        // The collar goes on its zone; five frames later the push zone is shown and is clicked,
        // and thirty frames let the gate open.
        Play.ApplyTool("01_collar", "m_zoneApplyCollar");
        Player.Frames(5);
        Player.Click("m_zonePushCollar");
        Player.Frames(30);
    }

    [Fact]
    public void Prison_TheCollarAppliedAndPushedOpensTheGateWhosePortalLeadsToTheStatue()
    {
        Isolated.Run(() =>
        {
            PrisonGateOpen();
            // The collar is used up and the handbrake zoom's zone appears. The statue's portal
            // then builds 03_statue_wh.
            Assert.True(GameState.Has(ApplyToolTask.GameStateName("01_prison_wh", "01_collar", "m_zoneApplyCollar")));
            Assert.False(Tools.HaveAlive("01_collar"));
            Assert.True(Shown("m_zoneZoomHandbrake"));
            Open("m_portalForwardStatue", "03_statue_wh");
            Assert.Contains("03_statue_wh", SceneBuilder.built);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void Prison_ThePushBeforeTheCollarIsHiddenAndTheCollarZoneTellsWhatItLacks()
    {
        Isolated.Run(() =>
        {
            // The tips are emptied before the level loads, so every tip shows its key.
            Play.EmptyTips();
            Prison();
            // The push zone is hidden until the collar is on.
            Assert.False(Shown("m_zonePushCollar"));
            Player.Click("m_zoneApplyCollar");
            // Clicking the collar zone with no tool tells what it lacks. The fork there gives its
            // own wrong-tool tip and stays alive, and the statue's portal stays hidden.
            Assert.Equal(TipKey("01_no_collar_1"), Play.Tip());
            Play.GiveTool("01_fork");
            Play.ApplyTool("01_fork", "m_zoneApplyCollar");
            Assert.Equal(TipKey("01_wrong_fork"), Play.Tip());
            Assert.True(Tools.HaveAlive("01_fork"));
            Assert.False(Shown("m_portalForwardStatue"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomDog_TheForkPushesTheDogAndItsCollarIsFoundThenTheZoomClosesForGood()
    {
        Isolated.Run(() =>
        {
            Prison();
            Play.GiveTool("01_fork");
            Open("m_zoneZoomDog", "01_zoom_dog");
            // The fork pushes the dog and is used up; five frames let the push set 01_push_dog.
            Play.ApplyTool("01_fork", "m_zoneApplyFork");
            Player.Frames(5);
            Assert.True(GameState.Has("01_push_dog"));
            Assert.False(Tools.HaveAlive("01_fork"));
            // Once the collar is found, the zoom closes on its own. Back in the prison it is
            // disabled for good: its zone is hidden and the dog's end layer shows.
            Play.FindTool("m_zoneTakeCollar");
            Assert.True(Tools.HaveAlive("01_collar"));
            Play.Until("01_prison_wh");
            Assert.True(GameState.Has("01_zoom_dog_disabled"));
            Assert.False(Shown("m_zoneZoomDog"));
            Assert.True(Shown("m_layerDogEnd"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomDog_TheSpoonIsTheWrongToolAndItsCloseButtonGoesBack()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Prison();
            Play.GiveTool("01_spoon");
            Open("m_zoneZoomDog", "01_zoom_dog");
            // The spoon on the fork's zone gives 01_wrong_spoon, sets no push and stays alive.
            Play.ApplyTool("01_spoon", "m_zoneApplyFork");
            Assert.Equal(TipKey("01_wrong_spoon"), Play.Tip());
            Assert.False(GameState.Has("01_push_dog"));
            Assert.True(Tools.HaveAlive("01_spoon"));
            // The zoom's close button returns to the prison without any task done.
            Player.Click("close_button");
            Play.Until("01_prison_wh");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomFloor_UnderTheSpoonedFloorTheForkIsFoundAndThePaperGoesToTheDiary()
    {
        Isolated.Run(() =>
        {
            Prison();
            Play.GiveTool("01_spoon");
            Open("m_zoneZoomFloor", "01_zoom_floor");
            Play.ApplyTool("01_spoon", "m_zoneApplySpoon");
            // Ninety frames let the spooned floor open before the fork's zone is clicked.
            Player.Frames(90);
            Play.FindTool("m_zoneTakeFork");
            Assert.True(Tools.HaveAlive("01_fork"));
            // Taking the paper sets 01_take_paper. Clicking its big picture closes it, and forty
            // frames later page_2 is in the journal.
            Player.Click("m_zoneTakePaper");
            Assert.True(GameState.Has("01_take_paper"));
            Player.Click("m_layerPaperBig"); // the paper, read, closes
            Player.Frames(40);
            Assert.Contains("page_2", Profiles.current.journal.pages);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomHandbrake_TheMiddleLeverOpensTheSkeletonGateBehindTheClosingZoom()
    {
        Isolated.Run(() =>
        {
            PrisonGateOpen();
            Open("m_zoneZoomHandbrake", "01_zoom_handbrake");
            // The middle lever closes the zoom on its own; thirty frames in the prison let the
            // skeleton portal appear.
            Player.Click("m_zonePushLeverMiddle");
            Play.Until("01_prison_wh");
            Player.Frames(30);
            Assert.True(GameState.Has("01_push_middle_handle"));
            Assert.True(Shown("m_portalForwardSkeleton"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void Skeleton_ThePushedSkeletonDropsTheDiamondWhichIsFoundAndItsPortalLeadsBack()
    {
        Isolated.Run(() =>
        {
            Play.Level("02_skeleton_wh");
            // The push makes the diamond glow after thirty frames; finding it sets
            // 02_take_diamond.
            Player.Click("m_zonePushSkeleton");
            Player.Frames(30);
            Assert.True(GameState.Has("02_diamond_glow"));
            Play.FindTool("m_zoneTakeDiamond");
            Assert.True(Tools.HaveAlive("02_diamond"));
            Assert.True(GameState.Has("02_take_diamond"));
            // After the walk to the prison and back through the portal, m_layerDiamond must be
            // hidden.
            Open("m_portalBack", "01_prison_wh");
            Assert.False(Shown("m_layerDiamond"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomPoster_TheBrokenPosterGivesAPuzzlePieceAndTheZoomClosesForGood()
    {
        Isolated.Run(() =>
        {
            Play.Level("02_skeleton_wh");
            Open("m_zoneZoomPoster", "02_zoom_poster");
            // Five frames after the break, 02_break_poster is set.
            Player.Click("m_zoneBreakPoster");
            Player.Frames(5);
            Assert.True(GameState.Has("02_break_poster"));
            Play.FindTool("m_zoneTakePuzzlePart");
            // The puzzle part adds a piece to 01_triangular_puzzle instead of adding a tool of its
            // own.
            Assert.Equal(1, Tools.Get("01_triangular_puzzle").piecesFound);
            // The zoom closes on its own and stays disabled: the poster part layer is hidden and a
            // tip zone shows in its place.
            Play.Until("02_skeleton_wh");
            Assert.True(GameState.Has("02_zoom_poster_disabled"));
            Assert.False(Shown("m_layerPosterPart"));
            Assert.True(Shown("m_zoneTipPoster"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomReticule_TheReticuleOpenedThereShowsOpenInTheLocationAfterTheZoomCloses()
    {
        Isolated.Run(() =>
        {
            Play.Level("02_skeleton_wh");
            Open("m_zoneZoomReticule", "02_zoom_reticule");
            // Opening the reticule sets its state and at once shows the powder cases' zone in the
            // zoom.
            Player.Click("m_zoneOpenReticule");
            Assert.True(GameState.Has("02_open_reticule"));
            Assert.True(Shown("m_zoneTakePowderCases"));
            Player.Click("close_button");
            // After the close, five frames let the location's layers follow the state: open shown,
            // closed hidden.
            Play.Until("02_skeleton_wh");
            Player.Frames(5);
            Assert.True(Shown("m_layerReticuleOpen"));
            Assert.False(Shown("m_layerReticuleClose"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // 01_prison_wh with its gate open and the right lever down (the handle applied in the handbrake zoom): the
    // statue's gate is open.
    static void PrisonRightLeverDown()
    {
        PrisonGateOpen();
        Open("m_zoneZoomHandbrake", "01_zoom_handbrake");
        // The handle is applied in the handbrake zoom before the right lever can be pushed; the
        // zoom closes on its own after the push.
        Play.GiveTool("05_handle");
        Play.ApplyTool("05_handle", "m_zoneApplyHandle");
        Player.Frames(5);
        Player.Click("m_zonePushLeverRight");
        Play.Until("01_prison_wh");
        Player.Frames(10);
    }

    [Fact]
    public void Statue_TheRubyInTheStatueOpensTheLinkToTheTeethMinigame()
    {
        Isolated.Run(() =>
        {
            PrisonRightLeverDown();
            Open("m_portalForwardStatue", "03_statue_wh");
            Play.GiveTool("06_ruby");
            // The ruby is used up and sets 03_ruby_applied, which opens the portal to the teeth
            // minigame.
            Play.ApplyTool("06_ruby", "m_zoneApplyRuby");
            Player.Frames(5);
            Assert.True(GameState.Has("03_ruby_applied"));
            Assert.False(Tools.HaveAlive("06_ruby"));
            Open("m_portalMgTeethStatue", "03_mg_teeth_statue_wh");
            Assert.Contains("03_mg_teeth_statue_wh", SceneBuilder.built);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TeethStatue_TheTeethPutInOrderWinAndTheStatueShowsThemDone()
    {
        Isolated.Run(() =>
        {
            Play.Level("03_mg_teeth_statue_wh");
            // The win positions are read from the scene's private m_winPos by reflection, so the
            // test needs no copy of them.
            var mg = (Scene_03_mg_teeth_statue_wh)App.screenStack.Top();
            var winPos = (System.Collections.Generic.List<Vector3>)typeof(Scene_03_mg_teeth_statue_wh)
                .GetField("m_winPos", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(mg);
            var teeth = mg.GetComponentsInChildren<Sprite>();
            // For each tooth i away from its place, the tooth now standing at winPos[i] is found
            // and the two are clicked, so tooth i moves there. Positions are read again on each
            // pass, after the earlier swaps. For example, with tooth 0 at winPos[3] and tooth 3 at
            // winPos[0], one swap puts both in place and i = 3 is then skipped.
            for (int i = 0; i < winPos.Count; i++)
            {
                var tooth = Player.Find("m_teeth[" + i + "]");
                if (tooth.transform.localPosition == winPos[i])
                    continue;
                var there = System.Array.Find(teeth, t => t.name.StartsWith("m_teeth[") && t.transform.localPosition == winPos[i]);
                Player.Click("m_teeth[" + i + "]");
                Player.Click(there.name);
                // Thirty frames let the swap's move end, so the next pass reads final positions.
                Player.Frames(30);
            }
            Assert.True(GameState.Has("03_mg_teeth_statue_wh_complete"));
            // After the win the game goes back to the statue by itself; up to 200 frames are
            // allowed.
            Play.Until("03_statue_wh", 200);
            Player.Frames(5);
            Assert.True(Shown("m_layerTeethDone"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void TeethStatue_TheBellRungBeforeTheTeethAreInOrderSaysItIsNotSolved()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("03_mg_teeth_statue_wh");
            // The bell rung before the teeth are in order gives the not-solved tip and leaves the
            // minigame on top.
            Player.Click("m_zonePushBell");
            Player.Frames(5);
            Assert.Equal(TipKey("03_mg_not_resolve"), Play.Tip());
            Assert.False(GameState.Has("03_mg_teeth_statue_wh_complete"));
            Assert.Equal("03_mg_teeth_statue_wh", Top);
            Assert.Empty(Engine.exceptions);
        });
    }

    // 03_zoom_frog, opened once the teeth statue is won: the diamond in the frog's hands frees the pink frog, and
    // the zoom closes back to the statue.
    static void PinkFrogFreed()
    {
        Play.EnableConsole();
        Play.Level("03_mg_teeth_statue_wh");
        // The console sets the right lever's state and wins the minigame, skipping both the prison
        // chain and the teeth.
        Play.Console("setstate 01_push_right_handle true");
        Play.Console("win");
        Play.Until("03_statue_wh");
        Player.Frames(30);
        Open("m_zoneZoomFrog", "03_zoom_frog");
        Play.GiveTool("02_diamond");
        Play.ApplyTool("02_diamond", "m_zoneApplyDiamond");
        // The diamond is applied and the zoom closes back to the statue on its own.
        Assert.True(GameState.Has("03_diamond_applied"));
        Play.Until("03_statue_wh");
    }

    [Fact]
    public void ZoomFrog_TheDiamondInTheFrogsHandsFreesThePinkFrogWhoseAchievementThePrisonGives()
    {
        Isolated.Run(() =>
        {
            PinkFrogFreed();
            // The zoom is disabled and the pink frog is out. The game then moves to the prison by
            // itself, with up to 300 frames allowed.
            Assert.True(GameState.Has("03_zoom_frog_disabled"));
            Assert.True(GameState.Has("03_frog_pink_getout"));
            Play.Until("01_prison_wh", 300);
            Player.Frames(5);
            // Skipping the frog's movie and waiting eighteen frames sets 01_frog_getout and makes
            // achievement_frog_0 read "1".
            Player.Click("button_skip"); // the frog's movie
            Player.Frames(18);
            Assert.True(GameState.Has("01_frog_getout"));
            Assert.Equal("1", GameState.Get("achievement_frog_0", "").ToString());
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void FrogStatues_TheirKeysToggleTheFrogsAnimationsInTheStatueAndTheBook()
    {
        Isolated.Run(() =>
        {
            Play.EnableConsole();
            Play.Level("03_statue_wh");
            var frog = Player.Find("m_animatorFrog").GetComponent<UnityEngine.Animator>();
            // The statue's frog animator carries the frog_3_statue_wh component that handles its
            // key.
            Assert.NotNull(frog.GetComponent<frog_3_statue_wh>());
            // Each E press flips the jump flag: on, then off.
            Player.Key(KeyCode.E);
            Assert.True(frog.GetBool("jump"));
            Player.Key(KeyCode.E);
            Assert.False(frog.GetBool("jump"));
            Play.Console("setstate 03_frog_pink_getout true"); // the pink frog, out of the statue, sits in the book
            // With the pink frog out, the book's frog answers W by setting casket; the animator is
            // looked up again because the book is a new build.
            Play.Console("loadlevel 6 book");
            Play.Until("06_book_wh");
            Player.Frames(2);
            frog = Player.Find("m_animatorFrog").GetComponent<UnityEngine.Animator>();
            Player.Key(KeyCode.W);
            Assert.True(frog.GetBool("casket"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void FirstFloor_ItsPortalLeadsToTheAquarium()
    {
        Isolated.Run(() =>
        {
            Play.Level("04_first_floor_wh");
            // Entering the first floor sets 04_first_in, and its portal builds the aquarium.
            Assert.True(GameState.Has("04_first_in"));
            Open("m_portalForwardAquarium", "05_aquarium_wh");
            Assert.Contains("05_aquarium_wh", SceneBuilder.built);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void Spiderweb_TheWebAppliedStartsTheGameWonBySpidersCarriedToTheirPlacesWhichOpensTheDoorUpstairs()
    {
        Isolated.Run(() =>
        {
            Play.Level("04_first_floor_wh");
            Open("m_portalMgSpiderweb", "04_mg_spiderweb_wh");
            Play.GiveTool("06_spiderweb");
            // Applying the web starts the game; sixty frames let it set up its figure.
            Play.ApplyTool("06_spiderweb", "m_zoneApplySpiderweb");
            Player.Frames(5);
            Assert.True(GameState.Has("04_spiderweb_applied"));
            Player.Frames(60);
            // For each figure, item i is dragged onto place i for every place from 1 until a name
            // is missing. Item 0 dropped on place 1, already taken, stays without a cell, and is
            // then put on place 0. After that, 150 frames let the next figure come.
            foreach (var figure in new[] { "crown", "star", "butterfly" })
            {
                for (int i = 1; Player.Find(figure + "_" + i) != null; i++)
                    Player.Drag("item_" + i, figure + "_" + i);
                Player.Drag("item_0", figure + "_1"); // onto a place taken: it is not put there
                Assert.Null(Player.Find("item_0").GetComponent<SItem>().occupiedCell);
                Player.Drag("item_0", figure + "_0");
                Player.Frames(150);
            }
            // After the three figures the game returns to the first floor: the upstairs portal is
            // shown and the minigame portal hidden.
            Play.Until("04_first_floor_wh");
            Assert.True(GameState.Has("04_mg_spiderweb_wh_complete"));
            Player.Frames(40);
            Assert.True(Shown("m_portalForwardUpstair"));
            Assert.False(Shown("m_portalMgSpiderweb"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomFloor_AfterTheStormbringersChapterItOpensAndItsPaperShowsThePinkCrystal()
    {
        Isolated.Run(() =>
        {
            Play.EnableConsole();
            Play.Level("04_first_floor_wh");
            // 16_finished set and the level reloaded make the first floor set 04_after_sb_finish.
            // Skipping its movie and waiting eighteen frames leaves achievement_frog_0 reading
            // "5".
            Play.Console("setstate 16_finished true"); // chapter 16 done
            Play.Console("loadlevel 4 first_floor");
            Play.Until("04_first_floor_wh");
            Player.Frames(10);
            Assert.True(GameState.Has("04_after_sb_finish"));
            Player.Click("button_skip"); // the movie, skipped
            Player.Frames(18);
            Assert.Equal("5", GameState.Get("achievement_frog_0", "").ToString());
            Player.Click("achievement"); // its paper, read, flies to the diary

            // Only now does the floor zoom open. Its paper, read, puts page_13 in the journal, and
            // the pink crystal is found.
            Open("m_zoneZoomFloor", "04_zoom_floor");
            Player.Click("m_zoneTakePaper");
            Player.Click("m_layerPaperBig");
            Play.FindTool("m_zoneTakeCrystalPink");
            Assert.Contains("page_13", Profiles.current.journal.pages);
            Assert.True(Tools.HaveAlive("04_crystal_pink"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void Aquarium_TheHandleIsFoundAndTheMeatForTheFishLiftsTheFrogsBall()
    {
        Isolated.Run(() =>
        {
            Play.Level("05_aquarium_wh");
            // Finding the handle sets 05_take_handle. The frog's zoom stays hidden until the meat
            // is applied; the meat is used up and the second ball's layer is hidden.
            Play.FindTool("m_zoneTakeHandle");
            Assert.True(Tools.HaveAlive("05_handle"));
            Assert.True(GameState.Has("05_take_handle"));
            Assert.False(Shown("m_zoneZoomFrog"));
            Play.GiveTool("17_meat");
            Play.ApplyTool("17_meat", "m_zoneApplyMeat");
            Player.Frames(5);
            Assert.True(GameState.Has("05_meat_applied"));
            Assert.False(Tools.HaveAlive("17_meat"));
            Assert.True(Shown("m_zoneZoomFrog"));
            Assert.False(Shown("m_layerBallSecond"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomFrogBlue_TheDiamondFreesTheBlueFrogWhoseAchievementTheFirstFloorGives()
    {
        Isolated.Run(() =>
        {
            PinkFrogFreed();
            Player.Frames(60);
            // The diamond comes back from the pink frog within sixty frames, so it can free the
            // blue one.
            Assert.True(Tools.HaveAlive("02_diamond")); // the frog gave it back
            // The aquarium is loaded directly, and its meat shows the frog's zoom as in the
            // aquarium test.
            App.LoadLevel("05_aquarium_wh");
            Play.Until("05_aquarium_wh");
            Player.Frames(20);
            Play.GiveTool("17_meat");
            Play.ApplyTool("17_meat", "m_zoneApplyMeat");
            Player.Frames(5);
            Open("m_zoneZoomFrog", "05_zoom_frog");
            // The diamond closes the zoom on its own, disabling it and letting the blue frog out.
            Play.ApplyTool("02_diamond", "m_zoneApplyDiamond");
            Assert.True(GameState.Has("05_diamond_applied"));
            Play.Until("05_aquarium_wh");
            Assert.True(GameState.Has("05_zoom_frog_disabled"));
            Assert.True(GameState.Has("05_frog_blue_getout"));
            Player.Frames(5);
            // On the first floor, achievement_frog_1 reads "2" and the blue frog's calling layer
            // is shown.
            Open("portal_back", "04_first_floor_wh");
            Assert.Equal("2", GameState.Get("achievement_frog_1", "").ToString());
            Assert.True(Shown("m_layerFrogBlueCalling"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // 06_book_wh: its sixteen stones clicked, pair by pair they fill the symbol panel's slots.
    static void BookStonesFound()
    {
        Play.Level("06_book_wh");
        // Sixteen stones clicked pair by pair fill eight symbol panel slots.
        for (int i = 0; i < 16; i++)
            Player.Click("m_layerStone[" + i + "]");
        Player.Frames(20);
    }

    [Fact]
    public void Book_TheStonesSetInTheClaspOpenTheBookWhoseFirstPageHoldsTheWitchsPortrait()
    {
        Isolated.Run(() =>
        {
            BookStonesFound();
            // Each round picks whatever is now in slot 0 and drops it on the clasp, setting that
            // stone's done state. The eighth completes the hidden-object game.
            for (int i = 0; i < 8; i++)
            {
                Player.Click("m_slots[0]");
                Player.Click("m_zoneDragStone");
                Assert.True(GameState.Has("06_book_done_stone_" + i));
            }
            Assert.True((bool)GameState.Get("06_book_wh_ho_complete", false));
            // 140 frames let the book open before the portrait is found.
            Player.Frames(140);
            Assert.True(GameState.Has("06_book_opened"));
            Play.FindTool("m_zoneTakeWitchPortrait");
            Assert.True(Tools.HaveAlive("06_portrait_witch"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void Book_AStoneDroppedBesideTheClaspIsNotSetIn()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            BookStonesFound();
            Player.Click("m_slots[0]");
            // A drop at (5, 540), far from the clasp, shows the not-done tip and sets no stone's
            // state.
            Player.Click(5f, 540f);
            Assert.Equal(TipKey("06_stone_not_done"), Play.Tip());
            Assert.False(GameState.Has("06_book_done_stone_0"));
            Assert.False((bool)GameState.Get("06_book_wh_ho_complete", false));
            Assert.Empty(Engine.exceptions);
        });
    }

    // The tutorial's arrows shown over the level (the arrows' sprites of its display).
    static int ArrowsShown()
    {
        int n = 0;
        // Every root is searched, since the tutorial's arrows may lie outside the level's own
        // tree, and only visible ones named tutorial_arrow are counted.
        foreach (var root in Engine.Roots())
            foreach (var e in root.GetComponentsInChildren<GameElement>())
                if (e.name == "tutorial_arrow" && e.visible)
                    n++;
        return n;
    }

    [Fact]
    public void Book_TheTutorialsArrowToAStoneTakenBeforeARestartStaysHidden()
    {
        string home = Isolated.NewHome();
        Isolated.Run(() =>
        {
            Play.StartWithProfile();
            Play.Until("main_menu");
            // With its question marked as shown and its step set, the tutorial skips its dialog
            // and goes on in the book.
            Tutorial.choiseWindowShowed = true;
            Tutorial.currentStep = 17; // the tutorial goes on in the book: take the stones
            App.StartPlaying("06_book_wh");
            Play.Until("06_book_wh");
            Player.Frames(20);
            // The book shows two arrows, and taking stone 0 hides one of them.
            Assert.Equal(2, ArrowsShown());
            Player.Click("m_layerStone[0]");
            Player.Frames(40);
            Assert.Equal(1, ArrowsShown());
            Engine.SendToAll("OnApplicationQuit", null); // the player closes the game
        }, home);
        Isolated.Run(() =>
        {
            Player.Start(Isolated.DataPath);
            Play.Until("main_menu");
            App.StartPlaying();
            Play.Until("06_book_wh");
            Player.Frames(20);
            // After the restart the step is still 17, and the arrow to the stone taken before the
            // quit stays hidden.
            Assert.Equal(17, Tutorial.currentStep);
            Assert.Equal(1, ArrowsShown());
            Assert.Empty(Engine.exceptions);
        }, home);
    }

    [Fact]
    public void MagicPrint_TheBlueCrystalTurnedToItsPlaceWinsAndBreaksTheBooksBlueSeal()
    {
        Isolated.Run(() =>
        {
            Play.EnableConsole();
            Play.Level("06_book_wh");
            // The console states open the book at page 2 with its hidden objects done, and
            // LoadLevel rebuilds the book so they take effect.
            Play.Console("setstate 06_book_opened true"); // the book open at its second page
            Play.Console("setstate 06_book_wh_ho_complete true");
            Play.Console("setstate 06_book_current_page 2");
            LoadLevel("loadlevel 6 book", "06_book_wh");
            Open("m_portalMgMagicPrintBlue", "06_mg_magic_print_blue_wh");
            Play.GiveTool("07_crystal_blue");
            // Applying the blue crystal sets 07_crystal_blue_applied and starts the print game.
            Play.ApplyTool("07_crystal_blue", "m_zoneApplyCrystal");
            Player.Frames(5);
            Assert.True(GameState.Has("07_crystal_blue_applied"));
            // a crystal turns up, right, back left, up again at each click: each stands right turned up; the
            // first, turned on past up, stands wrong until two more clicks
            for (int i = 0; i < 4; i++)
            {
                Player.Click("m_layerCrystal[0]");
                Assert.False(GameState.Has("06_mg_magic_print_blue_wh_complete"));
            }
            // Each other crystal needs one click to stand right; once the last stands, the game is
            // won and closes to the book, where the blue seal breaks.
            for (int i = 1; i < SceneBuilder.ListLength; i++)
                Player.Click("m_layerCrystal[" + i + "]");
            Assert.True(GameState.Has("06_mg_magic_print_blue_wh_complete"));
            Play.Until("06_book_wh");
            Assert.True(GameState.Has("06_blue_seal_destruction"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void MagicPrint_ThePinkAndGreenPrintsTakeTheirOwnCrystalsOnly()
    {
        Isolated.Run(() =>
        {
            Play.EnableConsole();
            Play.Level("06_mg_magic_print_pink_wh");
            Play.GiveTool("07_crystal_blue");
            // The blue crystal is not taken by the pink print: no state is set, and fifteen frames
            // let it go back to the inventory.
            Play.ApplyTool("07_crystal_blue", "m_zoneApplyCrystal");
            Assert.False(GameState.Has("07_crystal_blue_applied"));
            Player.Frames(15); // the wrong crystal goes back
            Play.GiveTool("04_crystal_pink");
            Play.ApplyTool("04_crystal_pink", "m_zoneApplyCrystal");
            Assert.True(GameState.Has("04_crystal_pink_applied"));
            // The green print is loaded over the pink one by the console and takes only its own
            // green crystal.
            LoadLevel("loadlevel 6 green", "06_mg_magic_print_green_wh");
            Play.GiveTool("17_crystal_green");
            Play.ApplyTool("17_crystal_green", "m_zoneApplyCrystal");
            Assert.True(GameState.Has("17_crystal_green_applied"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // 07_mirror_wh with the witch's portrait put in its frame: the mirror shows the witch.
    static void MirrorWithTheWitch()
    {
        Play.Level("07_mirror_wh");
        Play.GiveTool("06_portrait_witch");
        // Forty frames let the portrait settle in the frame before the mirror's zones are used.
        Play.ApplyTool("06_portrait_witch", "m_zoneApplyPortraitWitch");
        Player.Frames(40);
    }

    [Fact]
    public void Mirror_TheWitchsPortraitInTheFrameShowsHerMirrorWhereTheNoteGivesTheBlueCrystal()
    {
        Isolated.Run(() =>
        {
            MirrorWithTheWitch();
            Assert.True(GameState.Has(ApplyToolTask.GameStateName("07_mirror_wh", "06_portrait_witch", "m_zoneApplyPortraitWitch")));
            // With the witch's portrait in, the eye's mirror zone is hidden and the witch's mirror
            // opens.
            Assert.False(Shown("m_zoneZoomMirrorEye"));
            Open("m_zoneZoomMirrorWitch", "07_zoom_mirror_witch");
            // The note is taken and its big picture clicked, which puts page_4 in the journal; the
            // blue crystal is then found.
            Player.Click("m_zoneTakeNote");
            Player.Frames(5);
            Player.Click("m_layerNoteBig");
            Player.Frames(5);
            Play.FindTool("m_zoneTakeCrystal");
            Assert.True(Tools.HaveAlive("07_crystal_blue"));
            Assert.Contains("page_4", Profiles.current.journal.pages);
            Open("portal_back", "07_mirror_wh");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void Mirror_TheEyesMirrorTellsOfTheEye()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            Play.Level("07_mirror_wh");
            Open("m_zoneZoomMirrorEye", "07_zoom_mirror_eye");
            // The eye's tip zone gives 07_tip_eye, and portal_back returns to the mirror.
            Player.Click("m_zoneTipEye");
            Assert.Equal(TipKey("07_tip_eye"), Play.Tip());
            Open("portal_back", "07_mirror_wh");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void Mirror_TheStormbringersPortraitShowsTheCastleWhosePortalLeadsToIt()
    {
        Isolated.Run(() =>
        {
            MirrorWithTheWitch();
            Play.GiveTool("06_portrait_sb");
            // The stormbringer's portrait goes in after the witch's. Entering the castle mirror's
            // zoom the first time sets 07_mirror_castle_first, and its portal leads to
            // 08_castle_intro.
            Play.ApplyTool("06_portrait_sb", "m_zoneApplyPortraitSb");
            Player.Frames(10);
            Assert.True(GameState.Has("07_portrait_sb_applied"));
            Open("m_zoneZoomMirrorCastle", "07_zoom_mirror_castle");
            Assert.True(GameState.Has("07_mirror_castle_first"));
            Open("m_portalForwardCastle", "08_castle_intro");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void Mirror_TheSwampWitchsPortraitShowsTheSwampWhosePortalLeadsToIt()
    {
        Isolated.Run(() =>
        {
            MirrorWithTheWitch();
            Play.GiveTool("06_portrait_sb");
            Play.ApplyTool("06_portrait_sb", "m_zoneApplyPortraitSb");
            Player.Frames(10);
            Play.GiveTool("06_portrait_sw");
            // The swamp witch's portrait goes in after the other two. Its zoom's first visit sets
            // 07_swamp_first_in, and its portal leads to 18_swamp_intro.
            Play.ApplyTool("06_portrait_sw", "m_zoneApplyPortraitSw");
            Player.Frames(10);
            Assert.True(GameState.Has("07_portrait_sw_applied"));
            Open("m_zoneZoomMirrorSwamp", "07_zoom_mirror_swamp");
            Assert.True(GameState.Has("07_swamp_first_in"));
            Open("m_portalForwardSwamp", "18_swamp_intro");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void Mirror_AfterTheSwampChapterTheSwampPortraitBurnsAndTheBlueFrogsAchievementComes()
    {
        Isolated.Run(() =>
        {
            Play.EnableConsole();
            Play.Level("07_mirror_wh");
            // 31_finished set and the mirror reloaded burn the swamp portrait. After the skipped
            // movie, achievement_frog_1 reads "0" and the paper's zone is shown.
            Play.Console("setstate 31_finished true"); // chapter 31 done
            LoadLevel("loadlevel 7 mirror", "07_mirror_wh");
            Assert.True(GameState.Has("07_burn_portrait_sw"));
            Player.Click("button_skip");
            Player.Frames(18);
            Assert.Equal("0", GameState.Get("achievement_frog_1", "").ToString());
            Assert.True(Shown("m_zoneTakePaper"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // Into 08_castle_sb, whose first visit gives the pink frog's second achievement: its paper, read, flies away.
    static void Castle()
    {
        Play.Level("08_castle_sb");
        // The first visit lays an achievement paper over the castle; clicking it lets the tests
        // use the castle's zones.
        Player.Click("achievement");
        Player.Frames(5);
    }

    // 08_castle_sb after the thorns' poison (chapter 8's frog saved): the catapult and the grate gates open.
    static void CastleAfterThorns()
    {
        Play.EnableConsole();
        Castle();
        // The two states, set by the console and followed by a reload, stand for the thorns
        // destroyed by the poison.
        Play.Console("setstate 08_caustic_poison_applied true");
        Play.Console("setstate 08_plants_destroy true");
        LoadLevel("loadlevel 8 castle_sb", "08_castle_sb");
    }

    [Fact]
    public void CastleIntro_ItsMovieLeadsIntoTheCastleWithThePinkFrogsSecondAchievement()
    {
        Isolated.Run(() =>
        {
            Play.Level("08_castle_intro");
            // The intro sets its state and its skipped movie leads into the castle. The first
            // visit sets 08_first_in and makes achievement_frog_0 read "2", with its paper shown.
            Assert.True(GameState.Has("08_castle_intro"));
            Player.Click("button_skip");
            Play.Until("08_castle_sb");
            Player.Frames(20);
            Assert.True(GameState.Has("08_first_in"));
            Assert.Equal("2", GameState.Get("achievement_frog_0", "").ToString());
            Assert.NotNull(Player.Find("achievement"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void Castle_AnArrowIsFoundAndTheDoorsMinigameLinkOpensIt()
    {
        Isolated.Run(() =>
        {
            Castle();
            Play.FindTool("m_zoneTakeArrow");
            // The arrow is counted as a piece of 08_arrow, and the door's portal builds its
            // minigame.
            Assert.Equal(1, Tools.Get("08_arrow").piecesFound);
            Open("m_portalMgMedicineDoor", "08_mg_medicine_door_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void MedicineDoor_TheWingedHeartStartsTheGameWhoseWinOpensTheDoorToTheHealersTent()
    {
        Isolated.Run(() =>
        {
            Play.Level("08_mg_medicine_door_sb");
            Play.GiveTool("08_winged_heart");
            Play.ApplyTool("08_winged_heart", "m_zoneApplyWingedHeart");
            Player.Frames(5);
            Assert.True(GameState.Has("08_winged_heart_applied"));
            // A down step on part 0 does not win; the up click undoes it.
            Player.Click("m_buttonDown[0]"); // a step the wrong way
            Assert.False(GameState.Has("08_mg_medicine_door_sb_complete"));
            Player.Click("m_buttonUp[0]");
            // Parts are clicked in pairs, 0 and 1, 2 and 3, up to 14 and 15, with twenty frames
            // after each pair.
            for (int i = 0; i < 16; i += 2) // each slot holds its neighbour's part, one step low
            {
                Player.Click("m_layerPart[" + i + "]");
                Player.Click("m_layerPart[" + (i + 1) + "]");
                Player.Frames(20);
            }
            // Each of the sixteen up buttons is then pressed once. The win closes to the castle
            // and saves part 0's position as "0_521".
            for (int i = 0; i < 16; i++)
            {
                Player.Click("m_buttonUp[" + i + "]");
                Player.Frames(5);
            }
            Play.Until("08_castle_sb");
            Assert.True(GameState.Has("08_mg_medicine_door_sb_complete"));
            Assert.Equal("0_521", GameState.Get("08_mg_medicine_door_part_pos_0"));
            Player.Frames(40);
            // The castle's first-visit paper is still there after the minigame, so it is clicked
            // away before the door portal opens the healer's tent.
            Player.Click("achievement"); // the castle's first visit
            Assert.False(Shown("m_portalMgMedicineDoor"));
            Open("m_portalForwardTentHealer", "09_tent_healer_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomThorns_TheWingedHeartIsFoundAndThePoisonFreesTheFrog()
    {
        Isolated.Run(() =>
        {
            Castle();
            Open("m_zoneZoomThorns", "08_zoom_thorns");
            // The winged heart is found first. The poison then sets its state, shows its layer and
            // hides the frog's tip zone.
            Play.FindTool("m_zoneTakeWingedHeart");
            Assert.True(Tools.HaveAlive("08_winged_heart"));
            Play.GiveTool("10_caustic_poison");
            Play.ApplyTool("10_caustic_poison", "m_zoneApplyCausticPoison");
            Assert.True(GameState.Has("08_caustic_poison_applied"));
            Assert.True(Shown("m_layerCausticPoison"));
            Assert.False(Shown("m_zoneTipFrog"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomNest_TheBranchPushedShowsTheSnailAndBothFindsCloseTheZoom()
    {
        Isolated.Run(() =>
        {
            Castle();
            Open("m_zoneZoomNest", "08_zoom_nest");
            Player.Click("m_zonePushBranch");
            // Sixty-two frames let the pushed branch show the snail. The snail counts as a piece
            // while the egg shell counts as a tool, and the zoom closes itself and stays disabled.
            Player.Frames(62);
            Play.FindTool("m_zoneTakeSnail");
            Play.FindTool("m_zoneTakeEggShell");
            Assert.True(Tools.HaveAlive("08_egg_shell"));
            Assert.Equal(1, Tools.Get("08_snail").piecesFound);
            Play.Until("08_castle_sb");
            Assert.True(GameState.Has("08_zoom_nest_disabled"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomMushrooms_TheSnailFeedsOnTheMushroomsAndTheBerriesAreFound()
    {
        Isolated.Run(() =>
        {
            Castle();
            Open("m_zoneZoomMushrooms", "08_zoom_mushrooms");
            Play.GiveTool("08_snail");
            Play.ApplyTool("08_snail", "m_zoneApplySnail");
            // The snail on the mushrooms sets the skull medallion's quest state, and the berries
            // found set 08_take_berries.
            Assert.True((bool)GameState.Get("08_mq_need_take_skull_medallion", false));
            Play.FindTool("m_zoneTakeBerries");
            Assert.True(Tools.HaveAlive("08_berries"));
            Assert.True(GameState.Has("08_take_berries"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomFlowers_TheCasketUnderThePushedFlowerGathersItsPollen()
    {
        Isolated.Run(() =>
        {
            Castle();
            Open("m_zoneZoomFlowers", "08_zoom_flowers");
            Play.GiveTool("10_casket");
            Play.ApplyTool("10_casket", "m_zoneApplyCasket");
            // The casket goes under the flowers first. Pushing the back flower then gives the
            // pollen after five frames.
            Assert.True(GameState.Has("08_casket_applied"));
            Player.Click("m_zonePushFlowerBack");
            Player.Frames(5);
            Play.FindTool("m_zoneTakePollen");
            Assert.True(Tools.HaveAlive("08_pollen"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomGrateGates_TheFeathersChaseTheSpiderAndTheNetIsFound()
    {
        Isolated.Run(() =>
        {
            CastleAfterThorns();
            Open("m_zoneZoomGrateGates", "08_zoom_grate_gates");
            // The first visit of the grate gates sets its state. The feathers chase the spider,
            // the net is found and the lever's tip zone shows.
            Assert.True(GameState.Has("08_grate_gates_first_in"));
            Play.GiveTool("09_feathers");
            Play.ApplyTool("09_feathers", "m_zoneApplyFeathers");
            Player.Frames(5);
            Play.FindTool("m_zoneTakeNet");
            Assert.True(Tools.HaveAlive("08_net"));
            Assert.True(Shown("m_zoneTipLever"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomCatapult_TheFrogUnderTheUmbrellaFlysOverTheGateWhichOpensForThePinkFrogsThirdAchievement()
    {
        Isolated.Run(() =>
        {
            CastleAfterThorns();
            Open("m_zoneZoomCatapult", "08_zoom_catapult");
            Play.GiveTool("08_net");
            Play.ApplyTool("08_net", "m_zoneApplyNet");
            // Net and umbrella both go on before the lever. A hundred frames let the frog jump in,
            // and the lever push closes the zoom for good.
            Assert.True(GameState.Has("08_net_applied"));
            Play.GiveTool("09_umbrella");
            Play.ApplyTool("09_umbrella", "m_zoneApplyUmbrella");
            Assert.True(GameState.Has("08_umbrella_applied"));
            Player.Frames(100); // the frog jumps into the catapult
            Player.Click("m_zonePushLever");
            Assert.True(GameState.Has("08_push_catapult_lever"));
            Play.Until("08_castle_sb");
            Assert.True(GameState.Has("08_zoom_catapult_disabled"));
            Player.Frames(5);
            // After the skipped movie, achievement_frog_0 reads "2_3" and the courtyard portal is
            // shown.
            Player.Click("button_skip");
            Player.Frames(18);
            Assert.Equal("2_3", GameState.Get("achievement_frog_0", "").ToString());
            Assert.True(Shown("m_portalForwardCastleCourtyard"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void Tent_TheFeathersAreTakenAndItsPortalLeadsToTheHealersTable()
    {
        Isolated.Run(() =>
        {
            Play.Level("09_tent_healer_sb");
            // The feathers are found through the tool-found screen by hand, and forty frames let
            // them fly in.
            Player.Click("m_zoneTakeFeathers");
            Play.Until("tool_found_screen");
            Player.Click("m_zoneClose");
            Player.Frames(40);
            Assert.True(Tools.HaveAlive("09_feathers"));
            Open("m_portalForwardHealerTable", "10_healer_table_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomLizard_TheChiliInTheCageCatchesTheFireSalamander()
    {
        Isolated.Run(() =>
        {
            Play.Level("09_tent_healer_sb");
            // The peppers must be pushed before the lizard's zoom is used.
            Player.Click("m_zonePushPeppers");
            Player.Frames(10);
            Open("m_zoneZoomLizard", "09_zoom_lizard");
            Player.Click("m_zonePushLizard");
            Player.Frames(5);
            Assert.True(GameState.Has("09_lizard_getout"));
            Play.FindTool("m_zoneTakeChiliPepper");
            Play.GiveTool("10_cage");
            // The cage goes on before the chili pepper found in the zoom. After five frames the
            // salamander is found, and the zoom closes and stays disabled.
            Play.ApplyTool("10_cage", "m_zoneApplyCage");
            Assert.True(GameState.Has("09_cage_applied"));
            Play.ApplyTool("09_chili_pepper", "m_zoneApplyChiliPepper");
            Assert.True(GameState.Has("09_chili_papper_applied"));
            Player.Frames(5);
            Play.FindTool("m_zoneTakeFireSalamander");
            Assert.True(Tools.HaveAlive("09_fire_salamander"));
            Play.Until("09_tent_healer_sb");
            Assert.True(GameState.Has("09_zoom_lizard_disabled"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomFlowerpot_ThePinkTeapotWatersTheFlowerWhichIsFoundAndThePotGoesInItsPlace()
    {
        Isolated.Run(() =>
        {
            Play.Level("09_tent_healer_sb");
            Open("m_zoneZoomFlowerpot", "09_zoom_flowerpot");
            // The pink teapot shows the flower, which is found. The flowerpot then goes in its
            // place and shows the red teapot's zone.
            Player.Click("m_zonePushTeapotPink");
            Player.Frames(5);
            Assert.True(GameState.Has("09_show_flower_pink"));
            Play.FindTool("m_zoneTakeFlower");
            Assert.True(Tools.HaveAlive("09_flower"));
            Play.GiveTool("13_flowerpot");
            Play.ApplyTool("13_flowerpot", "m_zoneApplyFlowerpot");
            Assert.True(GameState.Has("09_flowerpot_applied"));
            Assert.True(Shown("m_zonePushTeapotRed"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomUmbrella_TheArrowMendsTheUmbrellaWhichIsFound()
    {
        Isolated.Run(() =>
        {
            Play.Level("09_tent_healer_sb");
            Open("m_zoneZoomUmbrella", "09_zoom_umbrella");
            Play.GiveTool("08_arrow");
            // The arrow is used up mending the umbrella. Finding the umbrella sets
            // 09_take_umbrella and shows the puzzle's zone.
            Play.ApplyTool("08_arrow", "m_zoneApplyArrow");
            Assert.False(Tools.HaveAlive("08_arrow"));
            Play.FindTool("m_zoneTakeUmbrella");
            Assert.True(Tools.HaveAlive("09_umbrella"));
            Assert.True(GameState.Has("09_take_umbrella"));
            Assert.True(Shown("m_zoneTakePuzzle"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ChipsInCircle_TheDiskStartsTheGameWonByAChipCarriedOnWhichOpensTheDoorToTheBottles()
    {
        Isolated.Run(() =>
        {
            Play.Level("09_tent_healer_sb");
            Open("m_portalMgChipsInCircle", "09_mg_chips_in_circle_sb");
            Play.GiveTool("10_disk");
            Play.ApplyTool("10_disk", "m_zoneApplyDisk");
            Assert.True(GameState.Has("09_disk_applied"));
            Player.Frames(30);
            // Chip 2 sits at the first place and chip 14 two places back from it.
            var from = Player.ScreenPoint(Player.Find("m_layerChip[2]")); // at the first place
            var back = Player.ScreenPoint(Player.Find("m_layerChip[14]")); // two places back from it
            // Let go at 60 percent of the way, the chip does not move, so 09_mg_chip_index_0 stays
            // 2.
            Player.Drag(from.x, from.y, from.x + (back.x - from.x) * 0.6f, from.y + (back.y - from.y) * 0.6f); // let go half-way
            Player.Frames(30);
            Assert.Equal(2f, GameState.Get("09_mg_chip_index_0"));
            // Dropped onto chip 1's place, the chip moves and the index becomes 0, which wins the
            // game and returns to the tent, where the bottle's zoom opens.
            Player.Drag("m_layerChip[2]", "m_layerChip[1]"); // the chip at the first place, onto the third
            Assert.Equal(0f, GameState.Get("09_mg_chip_index_0"));
            Play.Until("09_tent_healer_sb");
            Assert.True(GameState.Has("09_mg_chips_in_circle_sb_complete"));
            Player.Frames(40);
            Open("m_zoneZoomBottle", "09_zoom_bottle");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomBottle_TheLabelsOnTheBottlesGiveTheLiqueursAndLeadBackToTheTent()
    {
        Isolated.Run(() =>
        {
            Play.Level("09_zoom_bottle");
            Play.GiveTool("02_powder_cases");
            Play.ApplyTool("02_powder_cases", "m_zoneApplyPowderCases");
            Assert.True(GameState.Has("09_powder_cases_applied"));
            Player.Frames(5);
            // Sixteen labels clicked fill eight slots. Each round drops slot 0 on the next bottle
            // and shows its label, and the eighth completes the hidden-object game.
            for (int i = 0; i < 16; i++)
                Player.Click("m_layerLabel[" + i + "]");
            Player.Frames(20);
            for (int i = 0; i < 8; i++)
            {
                Player.Click("m_slots[0]");
                Player.Click("m_zoneBottle[" + i + "]");
                Assert.True(GameState.Has("09_bottle_label_show_" + i));
            }
            Assert.True((bool)GameState.Get("09_zoom_bottle_ho_complete", false));
            Play.FindTool("m_zoneTakeBottleOfLiqueurs");
            Assert.True(Tools.HaveAlive("09_bottles_of_liqueurs"));
            Play.Until("09_tent_healer_sb");
            Assert.Empty(Engine.exceptions);
        });
    }

    // 10_healer_table_sb: the note read, the skull medallion opens the recipe book.
    static void TableBookOpen()
    {
        Play.Level("10_healer_table_sb");
        // The note is read before the medallion; forty frames let it reach the diary.
        Player.Click("m_zoneTakeNote");
        Player.Click("m_layerNoteBig");
        Player.Frames(40);
        Play.GiveTool("08_skull_medallion");
        Play.ApplyTool("08_skull_medallion", "m_zoneApplySkullMedallion");
        Player.Frames(5);
    }

    [Fact]
    public void HealerTable_TheNoteAndTheSkullMedallionOpenTheRecipeBookAndTheFirstComponentGoesIn()
    {
        Isolated.Run(() =>
        {
            TableBookOpen();
            // The note gives page_5, and the medallion opens the book zoom's zone. The first
            // component, the berries, goes in and shows its layer.
            Assert.Contains("page_5", Profiles.current.journal.pages);
            Assert.True(GameState.Has(ApplyToolTask.GameStateName("10_healer_table_sb", "08_skull_medallion", "m_zoneApplySkullMedallion")));
            Assert.True(Shown("m_zoneZoomBook"));
            Play.GiveTool("08_berries");
            Play.ApplyTool("08_berries", "m_zoneApplyComponents");
            Assert.True(GameState.Has(ApplyToolTask.GameStateName("10_healer_table_sb", "08_berries", "m_zoneApplyComponents")));
            Assert.True(Shown("m_layerBerries"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomBook_TheRecipeBooksZoomGivesTheDiskAndClosesBackToTheTable()
    {
        Isolated.Run(() =>
        {
            TableBookOpen();
            // The book's zoom gives the disk. A click beside the page closes it, and back at the
            // table the disk's layer is hidden.
            Open("m_zoneZoomBook", "10_zoom_book");
            Play.FindTool("m_zoneTakeDisk");
            Assert.True(Tools.HaveAlive("10_disk"));
            Player.Click(5f, 540f); // beside the page
            Play.Until("10_healer_table_sb");
            Player.Frames(5);
            Assert.False(Shown("m_layerDisk"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // Clicks a zone of the healer's table (with the tool picked first, when one is named) and runs frames until the
    // table's input blocker, which it shows while its flasks, taps and pot play, is hidden again.
    static void TableUse(string zone, string tool = null)
    {
        if (tool != null)
            Player.Click("tool_" + tool);
        Player.Click(zone);
        var blocker = Player.Find("10_healer_table_sb").transform.Find("zone_input_blocker").GetComponent<ActiveZone>();
        // Frames run one at a time until the blocker hides, up to 600; an animation that never
        // ends then fails here rather than in a later click.
        for (int i = 0; i < 600 && blocker.visible; i++)
            Player.Frames(1);
        Assert.False(blocker.visible);
    }

    [Fact]
    public void HealerTable_TheThreeFlasksFilledTheTapsPourIntoThePotWhoseLastComponentsGiveTheCausticPoison()
    {
        Isolated.Run(() =>
        {
            TableBookOpen();
            // These six tools are applied one after another on the same components zone.
            foreach (var tool in new[] { "09_fire_salamander", "08_egg_shell", "08_berries", "08_pollen", "09_bottles_of_liqueurs", "09_flower" })
            {
                Play.GiveTool(tool);
                Play.ApplyTool(tool, "m_zoneApplyComponents");
            }
            // The next page's first zone appears only after the page turns, so the test waits up
            // to 300 frames for it.
            for (int i = 0; i < 300 && !Shown("m_zoneUse2Bottle1"); i++) // the recipe's page turns
                Player.Frames(1);
            // The chili pepper is given once and picked again for each of its four zones, since
            // TableUse clicks the tool before the zone.
            Play.GiveTool("09_chili_pepper");
            foreach (var zone in new[] { "m_zoneUse2Bottle1", "m_zoneUse2Flower", "m_zoneUse2Bottle4" })
                TableUse(zone);
            TableUse("m_zoneUse2ChiliPepper", "09_chili_pepper");
            foreach (var zone in new[] { "m_zoneUse3Berries", "m_zoneUse3Pollen", "m_zoneUse3Bottle2", "m_zoneUse3Flower" })
                TableUse(zone);
            TableUse("m_zoneUse3ChiliPepper", "09_chili_pepper");
            TableUse("m_zoneUse4EggShell");
            TableUse("m_zoneUse4Bottle3");
            TableUse("m_zoneUse4ChiliPepper1", "09_chili_pepper");
            TableUse("m_zoneUse4Berries");
            TableUse("m_zoneUse4Bottle0");
            TableUse("m_zoneUse4ChiliPepper2", "09_chili_pepper");
            // After the step-four zones the table's current step is 4.
            Assert.Equal(4f, GameState.Get("10_healer_table_current_step", 0f));
            foreach (var zone in new[] { "m_zoneUse5TapPink", "m_zoneUse5TapGreen", "m_zoneUse5TapBlue" })
                TableUse(zone);
            // The three taps pour into the pot, which shows the last bottle's zone. That bottle
            // and the pollen then give the caustic poison.
            Assert.True(Shown("m_zoneUse5Bottle4"));
            TableUse("m_zoneUse5Bottle4");
            TableUse("m_zoneUse5Pollen");
            Play.FindTool("m_zoneTakeCausticPoison");
            Assert.True(Tools.HaveAlive("10_caustic_poison"));
            Assert.Empty(Engine.exceptions);
        });
    }

    // A Collector's Edition level, behind its gate: loaded by the console's loadlevel while playing.
    static void CollectorsLevel(string command, string id)
    {
        Play.EnableConsole();
        // A level is entered first, so the game is playing when the console's loadlevel builds the
        // Collector's level.
        Play.Level("04_first_floor_wh");
        LoadLevel(command, id);
    }

    [Fact]
    public void Book106_TheGoldenSunOpensTheCasketWhoseFrogGivesTheSorceresssPortrait()
    {
        Isolated.Run(() =>
        {
            Play.EmptyTips();
            CollectorsLevel("loadlevel 106 book", "106_book_wh");
            // The first frog's zone with no golden sun gives that tip. The sun then opens the
            // casket, and 75 frames after the yellow frog's push its portrait can be found.
            Player.Click("m_zoneClickFrogFirst");
            Assert.Equal(TipKey("106_frog_no_golden_sun"), Play.Tip());
            Play.GiveTool("107_golden_sun");
            Play.ApplyTool("107_golden_sun", "m_zoneApplyGoldenSun");
            Assert.True(GameState.Has("106_golden_sun_applied"));
            Player.Frames(5);
            Player.Click("m_zonePushFrogYellow");
            Assert.True(GameState.Has("106_push_frog_yellow"));
            Player.Frames(75);
            Play.FindTool("m_zoneTakePortraitR");
            Assert.True(Tools.HaveAlive("106_portrait_r"));
            Assert.True(GameState.Has("106_frog_yellow_getout"));
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void Mirror107_ThePortraitShowsTheLakeWhosePortalLeadsToIt()
    {
        Isolated.Run(() =>
        {
            CollectorsLevel("loadlevel 107 mirror", "107_mirror_wh");
            // The first visit sets 107_first_in. The portrait hides the witch's zoom zone and
            // shows the lake's, whose portal leads to 132_lake_intro.
            Assert.True(GameState.Has("107_first_in"));
            Play.GiveTool("106_portrait_r");
            Play.ApplyTool("106_portrait_r", "m_zoneApplyPortraitR");
            Assert.True(GameState.Has("107_portrait_r_applied"));
            Player.Frames(10);
            Assert.False(Shown("m_zoneZoomMirrorWitch"));
            Open("m_zoneZoomMirrorLake", "107_zoom_mirror_lake");
            Open("m_portalForwardLake", "132_lake_intro");
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomMirrorWitch107_TheGoldenSunIsTakenForTheWitchFrogsAchievement()
    {
        Isolated.Run(() =>
        {
            CollectorsLevel("loadlevel 107 mirror", "107_mirror_wh");
            Open("m_zoneZoomMirrorWitch", "107_zoom_mirror_witch");
            // The witch's zoom sets 107_witch_first. Finding the golden sun makes
            // achievement_frog_2 read "1", and portal_back returns to the mirror.
            Assert.True(GameState.Has("107_witch_first"));
            Play.FindTool("m_zoneTakeGoldenSun");
            Assert.True(Tools.HaveAlive("107_golden_sun"));
            Assert.Equal("1", GameState.Get("achievement_frog_2", "").ToString());
            Open("portal_back", "107_mirror_wh");
            Assert.Empty(Engine.exceptions);
        });
    }
}
