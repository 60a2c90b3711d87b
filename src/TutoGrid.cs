using UnityEngine;
using UnityEngine.UI;

public class TutoGrid : Grid
{
    public Image checkmark;

    bool smartSlide;

    public GameCell currentCell
    {
        get { return cells[currentCellIndex]; }
    }

    // GameCell.grid is a GameGrid, which CheckMoves reads when smart slide is on: the tutorial plays without it.
    public void Init(STutoStepData step)
    {
        Build(step.width, step.height, step.values, null);
        GameCell.grid = null;
        smartSlide = GameCell.smartSlide;
        GameCell.smartSlide = false;

        for (int i = 0; i < cells.Count; i++)
        {
            cells[i].colorEnabled = step.colorEnabled;
            cells[i].crossEnabled = step.crossEnabled;
            cells[i].markEnabled = step.markEnabled;
            if (step.states != null && i < step.states.Length)
                cells[i].SetState(step.states[i]);
        }

        checkmark.fillAmount = 0;
        CheckGrid();
    }

    public void MoveCursorLeft(bool actionHeld)
    {
        MoveCursor(-1, actionHeld);
    }

    public void MoveCursorRight(bool actionHeld)
    {
        MoveCursor(1, actionHeld);
    }

    // Moves along the row; without the action key held it wraps to the next or previous row.
    void MoveCursor(int d, bool actionHeld)
    {
        int x = currentCellIndex % width + d;
        if (x >= 0 && x < width)
            currentCellIndex += d;
        else if (!actionHeld)
            currentCellIndex = (currentCellIndex + d + cells.Count) % cells.Count;
    }

    public override void Destroy()
    {
        if (cells.Count > 0)
            GameCell.smartSlide = smartSlide;

        base.Destroy();
    }
}
