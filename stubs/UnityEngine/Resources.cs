// Stands in for Unity's engine API: Resources.LoadAll (JSON files beside the program) and ScriptableObject.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class ScriptableObject : Object { }

    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path);
            if (!Directory.Exists(dir)) return new T[0];
            // Only the .json files directly in this folder are read, each filled into a new T,
            // unlike Unity, which loads built assets from Resources folders.
            return Directory.GetFiles(dir, "*.json").OrderBy(Path.GetFileName, StringComparer.Ordinal).Select(f =>
            {
                T o = (T)Activator.CreateInstance(typeof(T), true);
                JsonConvert.PopulateObject(File.ReadAllText(f), o);
                o.name = Path.GetFileNameWithoutExtension(f);
                return o;
            }).ToArray();
        }
    }
}
