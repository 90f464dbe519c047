// Runs a test body on a fresh copy of the game, the stand-in and the Player, as a new run of the Player would:
// the game's statics start over, and HOME (ApplicationData) and the data folder are a fresh temporary folder.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Isolated
{
    static readonly string[] s_isolated = { "Game", "UnityEngine", "Player", "Tests" };

    class GameContext : AssemblyLoadContext
    {
        readonly string m_dir;
        public GameContext(string dir) : base("game", isCollectible: true) { m_dir = dir; }
        protected override Assembly Load(AssemblyName name)
        {
            return s_isolated.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(m_dir, name.Name + ".dll")) : null;
        }
    }

    /// <summary>The folder this run's HOME points at; the data folder is Data inside it.</summary>
    public static string Home { get { return Environment.GetEnvironmentVariable("HOME"); } }
    public static string DataPath { get { return Path.Combine(Home, "Data"); } }

    /// <summary>Runs body (a lambda that captures nothing) in a fresh copy; a second run may keep the same home.</summary>
    public static void Run(Action body, string home = null)
    {
        home = home ?? Directory.CreateTempSubdirectory("game-test-").FullName;
        Environment.SetEnvironmentVariable("HOME", home);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
        var dir = Path.GetDirectoryName(typeof(Isolated).Assembly.Location);
        var context = new GameContext(dir);
        try
        {
            var m = body.Method;
            var type = context.LoadFromAssemblyPath(typeof(Isolated).Assembly.Location).GetType(m.DeclaringType.FullName, true);
            var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .First(x => x.MetadataToken == m.MetadataToken);
            object target = method.IsStatic ? null : type.GetField("<>9", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(null) ?? Activator.CreateInstance(type);
            method.Invoke(target, null);
        }
        catch (TargetInvocationException ex)
        {
            ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
    }

    /// <summary>A home for several runs in turn (a restart keeps what the game saved).</summary>
    public static string NewHome() { return Directory.CreateTempSubdirectory("game-test-").FullName; }
}
