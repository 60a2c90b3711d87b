// The start: builds the scene, then runs the frame loop on typed commands (one a line) until quit or end of input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".picture-logic");
        RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
        bool memoryTest = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--platform") platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true);
            else if (args[i] == "--memory-test") memoryTest = true;
        }
        Directory.CreateDirectory(data);
        Scene.Build(data, platform);
        if (memoryTest) Scene.AddMemoryTests();
        Commands.Wait(0.1f);
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            Console.Write(Commands.Run(line));
        }
        return 0;
    }
}
