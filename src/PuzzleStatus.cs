/// <summary>
/// Saved progress for one puzzle: lasting results (resolved, best time, awards) and the current
/// attempt (time, hints, errors, grid, undo history).
/// </summary>
[System.Serializable]
public class PuzzleStatus
{
    public string id;

    public bool resolved;
    public float bestTime;
    public int nbAwards;

    public float time;
    public bool hintsUsed;
    public int nbErrors;
    public CellState[] grid;
    public CellUndoManager undoManager;

    public PuzzleStatus(string id)
    {
        this.id = id;
    }

    /// <summary>
    /// The grid array is cloned and the undo manager rebuilt through its copy constructor rather
    /// than shared with the source; null ones stay null.
    /// </summary>
    public PuzzleStatus(PuzzleStatus status)
    {
        id = status.id;
        resolved = status.resolved;
        bestTime = status.bestTime;
        nbAwards = status.nbAwards;
        time = status.time;
        hintsUsed = status.hintsUsed;
        nbErrors = status.nbErrors;
        grid = status.grid == null ? null : (CellState[])status.grid.Clone();
        undoManager = status.undoManager == null ? null : new CellUndoManager(status.undoManager);
    }

    /// <summary>
    /// Clears only the current attempt: resolved, bestTime and nbAwards survive.
    /// </summary>
    public void Reset()
    {
        time = 0;
        hintsUsed = false;
        nbErrors = 0;
        grid = null;
        undoManager = null;
    }
}
