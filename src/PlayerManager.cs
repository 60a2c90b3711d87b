/*
 * Keeps the save data in static state and serves the active profile from it. InitData must run
 * before profile is read, and it loads only once: from WebData on WebGL, otherwise from player.sav
 * under persistentDataPath through BinaryFormatter, otherwise a fresh PlayerData. Save writes
 * everything back by the same route.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class PlayerManager
{
    public static PlayerData data;

    public static List<PuzzleStatus> puzzlesSolved;

    public static Profile profile
    {
        get
        {
            // Null while the current slot is unfilled, since PlayerData leaves slots null.
            return data.profiles[data.currentProfile];
        }
    }

    private static string filepath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "player.sav");
        }
    }

    public static void InitData()
    {
        if (data != null)
            return;

        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            data = WebData.Load();
        }
        else if (File.Exists(filepath))
        {
            FileStream fs = File.Open(filepath, FileMode.Open);
            data = (PlayerData)new BinaryFormatter().Deserialize(fs);
            fs.Close();
        }
        else
        {
            data = new PlayerData();
        }
    }

    public static void Save()
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            WebData.Save(data);
            return;
        }

        // FileMode.Create truncates any existing save before writing.
        FileStream fs = File.Open(filepath, FileMode.Create);
        new BinaryFormatter().Serialize(fs, data);
        fs.Close();
    }

    public static void UpdatePuzzlesSolved()
    {
        // Keeps only solved entries whose id is exactly four characters long.
        puzzlesSolved = profile.puzzles.FindAll(s => s.resolved && s.id.Length == 4);
    }
}
