/*
 * Chooses a random puzzle from the static list and avoids recently chosen ids, whose history is
 * capped at five or at the list size if smaller.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuzzlePicker
{
    public const int MAX_MEM = 5;

    public static List<SPuzzleData> puzzles;
    public static List<string> lastPuzzlesPicked;

    public static SPuzzleData PickPuzzle()
    {
        if (puzzles.Count > 0)
        {
            // History is trimmed from the oldest until it is shorter than memMax, so at most
            // memMax - 1 ids are excluded and one candidate always remains; with 3 puzzles the
            // history keeps 2.
            int memMax = puzzles.Count < MAX_MEM ? puzzles.Count : MAX_MEM;
            List<string> ids = puzzles.ConvertAll(p => p.id);

            while (lastPuzzlesPicked.Count >= memMax)
            {
                lastPuzzlesPicked.RemoveAt(0);
            }

            ids.RemoveAll(t => lastPuzzlesPicked.Exists(l => l == t));

            // The integer overload excludes the upper bound, so pick is a valid index.
            int pick = Random.Range(0, ids.Count);
            string id = ids[pick];

            lastPuzzlesPicked.Add(id);
            
            return puzzles.Find(f => f.id == id);
        }
        return null;
    }
}
