// Levels of chapters 1 to 10 (issue 7): prison to healer's table, with 106 and 107, on the engine stand-in. Each
// test plays into a level as the player does (the main menu's Play, a portal, a zoom link, a minigame link), acts
// once and asserts what the level's own code computes. Tips show their key ("$No str KEY in #tips.") with an
// empty tips table.
using UnityEngine;
using Xunit;

public class Levels01To10Tests
{
    // An empty tips table beside the data folder, so that a tip shows which one it is.
    static void Tips()
    {
        System.IO.File.WriteAllText(System.IO.Path.Combine(Isolated.Home, "localization.xml"), "<Localization><tips/></Localization>");
    }

    static string Tip { get { return Player.Find("m_tipText").GetComponent<TextMesh>().text; } }

    static string TipKey(string key) { return "$No str " + key + " in #tips."; }

    static string Top { get { return App.screenStack.Top().name; } }

    // Clicks a zone and runs frames until the screen on top is the one named.
    static void Open(string zone, string screen)
    {
        Player.Click(zone);
        Play.Until(screen);
        Player.Frames(10);
    }

    // Into 01_prison_wh, whose tutorial asks its question over it: no.
    static void Prison()
    {
        Play.Level("01_prison_wh");
        Play.Until("yesno_dialog");
        Player.Frames(20);
        Player.Click("m_btnCancel");
        Play.Until("01_prison_wh");
    }

    // 01_prison_wh: the collar on the dog's gate, then a push on it, opens the gate to the statue.
    static void PrisonGateOpen()
    {
        Prison();
        Play.GiveTool("01_collar");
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
            Assert.True(GameState.Has(ApplyToolTask.GameStateName("01_prison_wh", "01_collar", "m_zoneApplyCollar")));
            Assert.False(Tools.HaveAlive("01_collar"));
            Assert.True(Player.Find("m_zoneZoomHandbrake").GetComponent<ActiveZone>().visible);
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
            Tips();
            Prison();
            Assert.False(Player.Find("m_zonePushCollar").GetComponent<ActiveZone>().visible);
            Player.Click("m_zoneApplyCollar");
            Assert.Equal(TipKey("01_no_collar_1"), Tip);
            Play.GiveTool("01_fork");
            Play.ApplyTool("01_fork", "m_zoneApplyCollar");
            Assert.Equal(TipKey("01_wrong_fork"), Tip);
            Assert.True(Tools.HaveAlive("01_fork"));
            Assert.False(Player.Find("m_portalForwardStatue").GetComponent<ActiveZone>().visible);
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
            Play.ApplyTool("01_fork", "m_zoneApplyFork");
            Player.Frames(5);
            Assert.True(GameState.Has("01_push_dog"));
            Assert.False(Tools.HaveAlive("01_fork"));
            Play.FindTool("m_zoneTakeCollar");
            Assert.True(Tools.HaveAlive("01_collar"));
            Play.Until("01_prison_wh");
            Assert.True(GameState.Has("01_zoom_dog_disabled"));
            Assert.False(Player.Find("m_zoneZoomDog").GetComponent<ActiveZone>().visible);
            Assert.True(Player.Find("m_layerDogEnd").GetComponent<Sprite>().visible);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ZoomDog_TheSpoonIsTheWrongToolAndItsCloseButtonGoesBack()
    {
        Isolated.Run(() =>
        {
            Tips();
            Prison();
            Play.GiveTool("01_spoon");
            Open("m_zoneZoomDog", "01_zoom_dog");
            Play.ApplyTool("01_spoon", "m_zoneApplyFork");
            Assert.Equal(TipKey("01_wrong_spoon"), Tip);
            Assert.False(GameState.Has("01_push_dog"));
            Assert.True(Tools.HaveAlive("01_spoon"));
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
            Player.Frames(90);
            Play.FindTool("m_zoneTakeFork");
            Assert.True(Tools.HaveAlive("01_fork"));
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
            Player.Click("m_zonePushLeverMiddle");
            Play.Until("01_prison_wh");
            Player.Frames(30);
            Assert.True(GameState.Has("01_push_middle_handle"));
            Assert.True(Player.Find("m_portalForwardSkeleton").GetComponent<ActiveZone>().visible);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void Skeleton_ThePushedSkeletonDropsTheDiamondWhichIsFoundAndItsPortalLeadsBack()
    {
        Isolated.Run(() =>
        {
            Play.Level("02_skeleton_wh");
            Player.Click("m_zonePushSkeleton");
            Player.Frames(30);
            Assert.True(GameState.Has("02_diamond_glow"));
            Play.FindTool("m_zoneTakeDiamond");
            Assert.True(Tools.HaveAlive("02_diamond"));
            Assert.True(GameState.Has("02_take_diamond"));
            Open("m_portalBack", "01_prison_wh");
            Assert.False(Player.Find("m_layerDiamond").GetComponent<Sprite>().visible);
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
            Player.Click("m_zoneBreakPoster");
            Player.Frames(5);
            Assert.True(GameState.Has("02_break_poster"));
            Play.FindTool("m_zoneTakePuzzlePart");
            Assert.Equal(1, Tools.Get("01_triangular_puzzle").piecesFound);
            Play.Until("02_skeleton_wh");
            Assert.True(GameState.Has("02_zoom_poster_disabled"));
            Assert.False(Player.Find("m_layerPosterPart").GetComponent<Sprite>().visible);
            Assert.True(Player.Find("m_zoneTipPoster").GetComponent<ActiveZone>().visible);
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
            Player.Click("m_zoneOpenReticule");
            Assert.True(GameState.Has("02_open_reticule"));
            Assert.True(Player.Find("m_zoneTakePowderCases").GetComponent<ActiveZone>().visible);
            Player.Click("close_button");
            Play.Until("02_skeleton_wh");
            Player.Frames(5);
            Assert.True(Player.Find("m_layerReticuleOpen").GetComponent<Sprite>().visible);
            Assert.False(Player.Find("m_layerReticuleClose").GetComponent<Sprite>().visible);
            Assert.Empty(Engine.exceptions);
        });
    }
}
