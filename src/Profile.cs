/*
 * One player's saved state: per-puzzle progress, achievement progress and flags; the four display
 * and assist options start on, the three progress flags off.
 */
using System.Collections.Generic;

[System.Serializable]
public class Profile
{
    public List<PuzzleStatus> puzzles;
    public List<AchievementProgress> achievements;

    public bool themeShown = true;
    public bool hintsEnabled = true;
    public bool numbersEnabled = true;
    public bool undoEnabled = true;

    public bool tutoBeginnerFinished;
    public bool bonusLevelsUnlocked;
    public bool explanationsDone;

    public Profile()
    {
        puzzles = new List<PuzzleStatus>();
        achievements = new List<AchievementProgress>();
    }
}
