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
        PlayerManager.data = null;
        Scene.Build(data, platform);
        if (boot) Run("wait 12");
    }

    // Rebuilds the scene on the same data folder, as a second run of the game.
    public void Restart(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
    {
        PlayerManager.data = null;
        Scene.Build(data, platform);
        Run("wait 12");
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
