using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh player for each test: no objects, clocks at zero, a prefs file of its own.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string m_prefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".prefs");

    protected GameTest()
    {
        Engine.Reset();
        Engine.SetScreen(1024, 768);
        Engine.SetPlatform(RuntimePlatform.WindowsPlayer);
        Engine.SetPrefsFile(m_prefsFile);
    }

    public void Dispose()
    {
        Engine.Reset();
        File.Delete(m_prefsFile);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step();
    }

    /// <summary>One of the example's input commands, then more frames.</summary>
    protected static void Do(string line, int frames)
    {
        Program.Command(line);
        Frames(frames);
    }

    /// <summary>What the example's `show` prints: what the player sees.</summary>
    protected static string Shown()
    {
        StringWriter w = new StringWriter();
        Gui.Show(w);
        return w.ToString();
    }
}
