/*
 * Playable grid built on Grid. Init builds cells and clues from puzzle data, then adds shaded
 * strips behind each row's and column's clue area, plus guide lines every five cells. It keeps the
 * last seen state of each cell to count errors, applies undo and redo groups from a
 * CellUndoManager, and computes awards at the end. Update drives keyboard and joypad play from the
 * cursor. The Hide methods and MoveCenter run the completion animation, and MoveCenter's delayed
 * call checks the build counter so a rebuilt grid ignores it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameGrid : Grid
{
    public GameObject gridStripPrefab;
    public Text message;
    public Button buttonContinue;
    public Button buttonBack;
    public Awards awards;
    public Congratulations congratulations;

    public CellUndoManager undoManager;
    public OnGridEvent onGridUndo;
    public OnGridEvent onGridRedo;

    public bool hintsUsed;
    public int nbErrors;
    public int nbAwards;
    public bool showButtonContinue;

    List<GridStrip> strips = new List<GridStrip>();
    List<GridStrip> lines = new List<GridStrip>();
    /// <summary>
    /// Each cell's state as last seen here, indexed y * width + x. OnClickCell compares against it
    /// to tell what a click changed.
    /// </summary>
    CellState[] states;

    /// <summary>
    /// keyTime counts down to the next cursor repeat. keyAction is the key seen last frame, and
    /// action is what the held key does, fixed when the key changes.
    /// </summary>
    float keyTime;
    bool keyHeld;
    CellAction keyAction, action;

    public void Init(SPuzzleData data, GameCell.OnClickCell onClickCell)
    {
        Build(data.width, data.height, data.values, onClickCell);
        // A static field, so cells reach this grid until Destroy sets it back to null.
        GameCell.grid = this;

        // The first height strips sit left of each row over its clue slots, and the rest sit above
        // each column. For example, with cluesX 4, a row strip is centred at x = -(4+1)/2 = -2.5
        // cell units and is 4 cells wide, covering the clue slots -4 to -1.
        for (int i = 0; i < height + width; i++)
        {
            bool row = i < height;
            GridStrip strip = Strip(row ? -(cluesX + 1) / 2f : i - height, row ? i : -(cluesY + 1) / 2f, row ? cluesX * cellSize : cellSize, row ? cellSize : cluesY * cellSize);
            // Sibling index 0 draws the strip behind the cells and numbers spawned earlier.
            strip.transform.SetSiblingIndex(0);
            // Odd rows and odd columns get the other shade.
            strip.SetColor((row ? i : i - height) % 2 == 1);
            strips.Add(strip);
        }
        for (int x = 5; x < width; x += 5)
            lines.Add(Strip(x - 0.5f, (height - 1) / 2f, 2, height * cellSize));
        for (int y = 5; y < height; y += 5)
            lines.Add(Strip((width - 1) / 2f, y - 0.5f, width * cellSize, 2));
        foreach (GridStrip line in lines)
            line.SetColor(true);

        hintsUsed = false;
        nbErrors = 0;
        nbAwards = 0;
        // Baseline for error counting.
        states = GetCellsState();
        awards.Reset();
        HideMessage();
        buttonContinue.gameObject.SetActive(false);
        buttonBack.gameObject.SetActive(false);
    }

    GridStrip Strip(float x, float y, float w, float h)
    {
        GridStrip strip = Spawn(gridStripPrefab, x, y).GetComponent<GridStrip>();
        strip.rect.sizeDelta = new Vector2(w, h);
        return strip;
    }

    public void SetCellsState(CellState[] states)
    {
        // A null array keeps the current cells. Otherwise states must hold at least cells.Count
        // entries. Either way, states is resynced afterwards.
        if (states != null)
        {
            for (int i = 0; i < cells.Count; i++)
                cells[i].SetState(states[i]);
        }
        this.states = GetCellsState();
    }

    public CellState[] GetCellsState()
    {
        return cells.ConvertAll(c => c.state).ToArray();
    }

    public void SetUndoManager(CellUndoManager undoManager)
    {
        // A null manager starts an empty history.
        this.undoManager = undoManager != null ? undoManager : new CellUndoManager();
    }

    public void Undo()
    {
        List<CellUndoManager.Change> changes = undoManager.Undo();
        // The callback runs before the group is applied, even when there was nothing to undo.
        if (onGridUndo != null)
            onGridUndo();
        Apply(changes, true);
    }

    public void Redo()
    {
        List<CellUndoManager.Change> changes = undoManager.Redo();
        if (onGridRedo != null)
            onGridRedo();
        Apply(changes, false);
    }

    void Apply(List<CellUndoManager.Change> changes, bool undo)
    {
        if (changes != null)
        {
            foreach (CellUndoManager.Change c in changes)
            {
                cells[c.y * width + c.x].SetState(undo ? c.from : c.to);
                // Flags the cell's row and its column (height + x) for CheckGrid.
                dirty[c.y] = dirty[height + c.x] = true;
            }
        }
        // Resyncs the baseline so the next click compares against the restored states.
        states = GetCellsState();
        CheckGrid();
    }

    // An error is a change that colours a cell outside the solution or crosses one inside it.
    protected override void OnClickCell(GameCell cell, int mouseButton)
    {
        // Only a change counts: a click that leaves the cell in its recorded state adds nothing.
        // For example, a solution cell whose click leaves it Crossed adds one error.
        int i = cell.y * width + cell.x;
        if (cell.state != states[i] && cell.state == (values[i] ? CellState.Crossed : CellState.Colored))
            nbErrors++;
        // Recording the new state means a cell counts again only after it changes.
        states[i] = cell.state;

        base.OnClickCell(cell, mouseButton);
    }

    public void CheckAwards()
    {
        // One award for finishing, one for using no hints, and one for making no errors. For
        // example, hints used with 0 errors gives 2.
        nbAwards = 1 + (hintsUsed ? 0 : 1) + (nbErrors == 0 ? 1 : 0);
        awards.RunAnimation(nbAwards);
    }

    public void SetNumbersLighted(bool on)
    {
        foreach (Number number in Numbers())
            number.showLighted = on;
    }

    public void SetNumbersFaded(bool on)
    {
        foreach (Number number in Numbers())
            number.showFaded = on;
    }

    public void ShowMessage(string text)
    {
        message.text = text;
        message.gameObject.SetActive(true);
    }

    public void HideMessage()
    {
        message.gameObject.SetActive(false);
    }

    public void HideNumbers()
    {
        foreach (Number number in Numbers())
            number.Hide();
    }

    public void HideStrips()
    {
        foreach (GridStrip strip in strips)
            strip.image.DOFade(0, 1f);
    }

    public void HideLines()
    {
        foreach (GridStrip line in lines)
            line.image.DOFade(0, 1f);
    }

    public void HideCrosses()
    {
        foreach (GameCell cell in cells)
        {
            cell.cellCrossed.transform.DOScale(0, 0.5f);
            cell.cellMarked.transform.DOScale(0, 0.5f);
        }
    }

    public void HideCellsFrame()
    {
        foreach (GameCell cell in cells)
            cell.image.DOFade(0, 1f);
    }

    public void MoveCenter()
    {
        congratulations.gameObject.SetActive(true);
        // After 1.5 s, the container slides to the centre over 1 s.
        container.DOLocalMoveX(0, 1f).SetDelay(1.5f);
        container.DOLocalMoveY(0, 1f).SetDelay(1.5f);

        // Captures build so the delayed call does nothing if the grid was destroyed or rebuilt
        // within the 3 s. The delayed call selects Continue when it is shown and Back otherwise,
        // so keys and pad have a focus.
        int b = build;
        DOVirtual.DelayedCall(3f, () =>
        {
            if (b != build)
                return;

            buttonBack.gameObject.SetActive(true);
            buttonContinue.gameObject.SetActive(showButtonContinue);
            (showButtonContinue ? buttonContinue : buttonBack).Select();
        });
    }

    public void Solve()
    {
        // Sets each cell to its solution, crossing none, then flags every line so CheckGrid
        // rechecks them all and fires onGridSolved.
        for (int i = 0; i < cells.Count; i++)
            cells[i].SetState(values[i] ? CellState.Colored : CellState.Cleared);

        InitCheckFlags();
        CheckGrid();
    }

    public override void UpdateCursor()
    {
        base.UpdateCursor();
        // The first height strips follow the cursor's row and the rest follow its column. For
        // example, with width 10, cursor index 23 highlights row strip 2 and column strip height +
        // 3.
        for (int i = 0; i < strips.Count; i++)
            strips[i].Highlight(i < height ? i == currentCellIndex / width : i - height == currentCellIndex % width);
    }

    public override void Destroy()
    {
        base.Destroy();
        strips.Clear();
        lines.Clear();
        GameCell.grid = null;
    }

    // Keyboard and joypad: arrows or d-pad move the cursor (repeating while held), Space/A colours, X crosses, C/Y marks;
    // a press on a cell already in that state clears instead, and holding the key applies the same action along the way.
    void Update()
    {
        // No input while the grid is not interactive, or before a cell has been selected.
        if (!GameCell.interactive || currentCellIndex < 0)
            return;

        // Each axis gives -1, 0 or 1, and opposite directions cancel. Down adds 1 because rows are
        // indexed from the top.
        int dx = Key(KeyCode.RightArrow, "HorizontalDpad", "LeftXAxis", 1) - Key(KeyCode.LeftArrow, "HorizontalDpad", "LeftXAxis", -1);
        int dy = Key(KeyCode.DownArrow, "VerticalDpad", "LeftYAxis", -1) - Key(KeyCode.UpArrow, "VerticalDpad", "LeftYAxis", 1);
        keyTime -= Time.deltaTime;
        if (dx == 0 && dy == 0)
        {
            keyHeld = false;
        }
        else if (!keyHeld || keyTime <= 0)
        {
            // The first step happens at once, the next after 0.3 s, then every 0.1 s while the key
            // is held.
            keyTime = keyHeld ? 0.1f : 0.3f;
            keyHeld = true;
            int x = currentCellIndex % width + dx, y = currentCellIndex / width + dy;
            // A move off the edge is ignored, but the timer still restarts.
            if (x >= 0 && x < width && y >= 0 && y < height)
                SelectCell(y * width + x);
        }

        CellAction key = Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.JoystickButton0) ? CellAction.Color
            : Input.GetKey(KeyCode.X) || Input.GetKey(KeyCode.JoystickButton2) ? CellAction.Cross
            : Input.GetKey(KeyCode.C) || Input.GetKey(KeyCode.JoystickButton3) ? CellAction.Mark : CellAction.Idle;
        // Idle falls to Marked here, but the check below skips Idle.
        CellState state = key == CellAction.Color ? CellState.Colored : key == CellAction.Cross ? CellState.Crossed : CellState.Marked;
        GameCell cell = cells[currentCellIndex];

        // The action is fixed when the key changes, from the cell under the cursor at that moment:
        // Clear if that cell already has the key's state, otherwise the key's own action. Holding
        // the key keeps that action while moving.
        if (key != keyAction)
        {
            keyAction = key;
            action = cell.state == state ? CellAction.Clear : key;
        }
        // Applies only where it changes something: Clear only on cells in the key's state, and
        // other actions only on cells not in it. For example, holding Space that began on an empty
        // cell calls UpdateCell(Color) on each cell reached that is not already coloured.
        if (key != CellAction.Idle && (action == CellAction.Clear) == (cell.state == state))
            cell.UpdateCell(action);
    }

    int Key(KeyCode key, string dpad, string stick, int sign)
    {
        // Returns 1 when the key is down or the d-pad or stick axis points in the sign's
        // direction.
        return Input.GetKey(key) || Input.GetAxis(dpad) * sign > 0 || Input.GetAxis(stick) * sign > 0 ? 1 : 0;
    }
}
