// Stands in for Unity's engine API: Application, RuntimePlatform, Debug.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform { get { return Engine.platform; } }
        public static string persistentDataPath { get { return Engine.dataPath; } }
        /// <summary>
        /// Only prints the URL to the console, where Unity would open it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static void ExternalEval(string script) { Console.WriteLine("ExternalEval: " + script); }
        public static void Quit() { Engine.quitRequested = true; }
    }

    public enum RuntimePlatform { WindowsPlayer = 2, WindowsEditor = 7, WebGLPlayer = 17 }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }
}
