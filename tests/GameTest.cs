// Each test starts from an empty engine, the game's statics back to their first state, and a fresh save
// in a data folder of its own; tests run one at a time, as the engine and the game's state are one per process.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A new folder per test instance, so no test reads another's save.
    /// </summary>
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Restart();
    }

    /// <summary>The engine and the game's statics back to their first state, as when the program starts again; the data folder stays.</summary>
    protected static void Restart()
    {
        Engine.Reset();
        // Fields are set by name and must match the game's spelling, "instence" included.
        // Otherwise GetField returns null and SetValue throws.
        Static(typeof(PlayerBase), "instance", null);
        Static(typeof(ReadDate), "instance", new ReadDate());
        Static(typeof(SaveDate), "instence", new SaveDate());
        Static(typeof(PlayerFuBenBase), "instance", null);
        Static(typeof(TempVariate), "instence", new TempVariate());
        // Each closed SimpleSingle<T> has its own static field, so each type is reset separately.
        foreach (var t in new[] { typeof(AudioMgr.AudioMgr), typeof(DataBase), typeof(ErrorMgr), typeof(LanguageMgr), typeof(AwardMgr) })
            Static(typeof(SimpleSingle<>).MakeGenericType(t), "instance", null);
        TipsMgr.Instance = null;
        Dialogue.DialogueMgr.Instance = null;
        // Runs last, after every static is back to its first state.
        Host.Setup();
    }

    static void Static(Type type, string field, object value)
        => type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);

    /// <summary>The text of the Text at a host path.</summary>
    protected static string TextAt(string path) => Host.Find(path).GetComponent<UnityEngine.UI.Text>().text;

    protected static bool Active(string path) => Host.Find(path).activeSelf;

    /// <summary>A fresh save loaded, as the login does.</summary>
    protected static PlayerBase NewSave()
    {
        SaveDate.Instence.fileName = "/PlayerSave";
        SaveDate.Instence.LoadDate();
        return PlayerBase.Instance;
    }

    public void Dispose()
    {
        Engine.Reset();
        // An IOException on delete is ignored, so a held file doesn't fail the test.
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }
}
