/*
 * Loads every SPuzzleData asset under Resources/Puzzles, holds the current puzzle in both its
 * asset and its PuzzleData form, and fills PuzzlePicker's pool, from which puzzles are drawn.
 * LoadPuzzles must run before UpdateShufflePuzzles, and a profile must be loaded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PuzzleManager
{
    public static SPuzzleData[] puzzles;

    public static SPuzzleData currentSPuzzle;

    public static PuzzleData currentPuzzle;

    public static List<SPuzzleData> shufflePuzzles
    {
        get
        {
            return PuzzlePicker.puzzles;
        }
    }

    public static List<string> lastPuzzlesPicked
    {
        get
        {
            return PuzzlePicker.lastPuzzlesPicked;
        }
        set
        {
            PuzzlePicker.lastPuzzlesPicked = value;
        }
    }

    public static void LoadPuzzles()
    {
        puzzles = Resources.LoadAll<SPuzzleData>("Puzzles");
    }

    public static void UpdateShufflePuzzles(int minSize, int maxSize, bool solvedPuzzles)
    {
        // Keeps puzzles whose width and height both lie in [minSize, maxSize], that the profile
        // hasn't solved unless solvedPuzzles is set, and that aren't in Main.Get.bonusPuzzlesId
        // unless bonus levels are unlocked; with sizes 5 to 10, a 10×15 puzzle is dropped for its
        // height.
        PuzzlePicker.puzzles = puzzles.ToList().FindAll(p => p.width >= minSize && p.width <= maxSize && p.height >= minSize && p.height <= maxSize
            && (solvedPuzzles || !PlayerManager.profile.puzzles.Exists(s => s.id == p.id && s.resolved))
            && (PlayerManager.profile.bonusLevelsUnlocked || !System.Array.Exists(Main.Get.bonusPuzzlesId, id => id == p.id)));
    }

    public static SPuzzleData PickPuzzle(bool solvedPuzzles)
    {
        return PuzzlePicker.PickPuzzle();
    }
}
