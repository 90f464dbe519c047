// The rules the later jobs rest on, through the game's own callers: actions, compositions, profiles.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The first two tests end by asserting Engine.exceptions is empty, so an exception the engine
/// caught while the frames ran fails them even when every other assertion holds.
/// </summary>
public class BuildTests
{
    [Fact]
    public void ActionSequenceRunsItsStepsInOrderAndEnds()
    {
        Isolated.Run(() =>
        {
            var actor = new GameObject("actor").AddComponent<MonoBehaviourEx>();
            var order = new List<string>();
            actor.RunAction(Actions.Sequence.Create(
                Actions.CallFunc.Create(() => order.Add("first")),
                Actions.Nop.Create(0.5f),
                Actions.CallFunc.Create(() => order.Add("second"))));
            // Five frames reach the first call but not the end of the 0.5 s pause; twenty more run
            // the second call; the last five show the sequence ran once and stopped.
            Player.Frames(5);
            Assert.Equal(new[] { "first" }, order);
            Player.Frames(20);
            Assert.Equal(new[] { "first", "second" }, order);
            Player.Frames(5);
            Assert.Equal(2, order.Count);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void CompositionPlayedToItsEndCallsOnFinishAndRewoundStartsAgain()
    {
        Isolated.Run(() =>
        {
            var sequence = CompositionSequence.Create();
            // With manualUpdate false the sequence advances with the frames Player.Frames runs: 15
            // frames fall short of the 1 s duration, 45 in all reach it and fire onFinish once.
            sequence.manualUpdate = false;
            sequence.duration = 1f;
            int finished = 0;
            sequence.onFinish = s => finished++;
            sequence.Play();
            Player.Frames(15);
            Assert.Equal(0, finished);
            Player.Frames(30);
            Assert.Equal(1, finished);
            // Rewind must bring currentTime back to zero, so the second Play runs the whole second
            // again and onFinish fires a second time.
            sequence.Rewind();
            Assert.Equal(0f, sequence.currentTime);
            sequence.Play();
            Player.Frames(45);
            Assert.Equal(2, finished);
            Assert.Empty(Engine.exceptions);
        });
    }

    [Fact]
    public void ProfileKeepsItsToolsAndStatesAndAFileChangedOutsideIsRefused()
    {
        // Both runs share this home folder, so what the first run saves is what the second run
        // loads.
        string home = Isolated.NewHome();
        Isolated.Run(() =>
        {
            Player.Start(Isolated.DataPath);
            Profiles.AddProfile("Anna", true);
            Tools.Add("04_crystal_pink");
            GameState.Set("01_door_open", true);
            Profiles.AddProfile("Bert");
            Profiles.Save();
        }, home);
        Isolated.Run(() =>
        {
            Player.Start(Isolated.DataPath);
            Assert.Equal("Anna", Profiles.current.name);
            Assert.True(Tools.Have("04_crystal_pink"));
            Assert.True(GameState.Has("01_door_open"));

            string bert = Path.Combine(Profiles.GetSavePath(), "Bert.xml");
            // Rewriting Bert as Bart inside the saved file, outside Profiles, must make the load
            // refuse it: Bert is left out of the names, listed in corruptProfiles and its file
            // deleted.
            File.WriteAllText(bert, File.ReadAllText(bert).Replace("Bert", "Bart"));
            Profiles.Load();
            Assert.Equal(new[] { "Anna" }, Profiles.GetProfileNames());
            Assert.Contains("Bert", Profiles.corruptProfiles);
            Assert.False(File.Exists(bert));
        }, home);
    }
}
