// Test helper: starts the game through the host's scene in a temporary data folder and plays typed commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play : IDisposable
{
    public readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public Play(RuntimePlatform platform = RuntimePlatform.WindowsPlayer, bool boot = true)
    {
        Directory.CreateDirectory(data);
        Environment.SetEnvironmentVariable("HOME", data);
        Restart(platform, boot);
    }

    // Rebuilds the scene on the same data folder, as a second run of the game.
    public void Restart(RuntimePlatform platform = RuntimePlatform.WindowsPlayer, bool boot = true)
    {
        PlayerManager.data = null;
        Scene.Build(data, platform);
        if (boot) Run("wait 12");
    }

    // Slot A (a new profile) to the main menu; then the first play's setup to the level browser, or the editor.
    public Play Slot()
    {
        Run("click SLOT A", "wait 2");
        return this;
    }

    public Play Levels(string setup = "Beginner")
    {
        Slot().Run("click ScreenMain/buttonPlay", "click PanelSetup/button" + setup, "wait 3");
        return this;
    }

    public Play Editor()
    {
        Slot().Run("click ScreenMain/buttonEditor", "wait 2");
        return this;
    }

    // A mouse press with this button over the first object, dragged over the others, released over the last.
    public void Drag(int button, params string[] paths)
    {
        var lines = paths.Select(p => "hover " + p).ToList();
        lines.Insert(1, "mouse " + button + " down");
        lines.Add("mouse " + button + " up");
        Run(lines.ToArray());
    }

    // Runs the commands, one a line; fails on a command error or an exception the engine caught.
    public string Run(params string[] lines)
    {
        Engine.exceptions.Clear();
        string output = string.Concat(lines.Select(Commands.Run));
        Assert.DoesNotContain("error:", output);
        Assert.Empty(Engine.exceptions);
        return output;
    }

    public string Show(string path = null)
    {
        return Run(path == null ? "show" : "show " + path);
    }

    public T Get<T>() where T : Component
    {
        return Scene.root.GetComponentsInChildren<T>(true).First();
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(data, true); } catch (IOException) { }
    }
}
