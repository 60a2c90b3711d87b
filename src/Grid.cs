/*
 * Builds a grid of cells with row and column clue numbers inside a container, and checks it as
 * cells change. Build derives the clues from the solution bits, precomputes the placements of each
 * line's numbers through GridHelper, and enables input after the grow animation. Cell clicks flag
 * their row and column. CheckGrid rechecks only flagged lines to light or fade their numbers, then
 * fires onGridSolved when the coloured cells match the solution. build counts rebuilds so delayed
 * calls from an older grid do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class Grid : MonoBehaviour
{
    public GameObject gameCellPrefab;
    public GameObject numberPrefab;
    public RectTransform container;
    public CellCursor cursor;

    public List<GameCell> cells = new List<GameCell>();
    public int currentCellIndex = -1;

    public OnGridEvent onGridReady;
    public OnGridEvent onGridSolved;

    /// <summary>
    /// cluesX is the most numbers in any row and cluesY the most in any column. build grows on each
    /// Destroy.
    /// </summary>
    protected int width, height, cellSize, cluesX, cluesY, build;
    /// <summary>
    /// Solution per cell, indexed y * width + x, true for coloured.
    /// </summary>
    protected bool[] values;
    /// <summary>
    /// One flag per row (0 to height-1), then one per column (height + x).
    /// </summary>
    protected bool[] dirty;
    List<GameObject> objects = new List<GameObject>();

    List<List<Number>> rowsNumbers, colsNumbers;
    /// <summary>
    /// Placements of each line's numbers, built once per Build and filtered on each check.
    /// </summary>
    List<List<GridHelper.Combination>> rowsCombs, colsCombs;

    protected void Build(int width, int height, bool[] values, GameCell.OnClickCell onClickCell)
    {
        // Clears the previous grid first, which also bumps build and cancels its pending ready
        // call.
        Destroy();

        this.width = width;
        this.height = height;
        this.values = values;
        int n = System.Math.Max(width, height);
        // Cell size in pixels from the larger side. For example, 12×8 gives n = 12 and size 40.
        // Above 20, the size is 20.
        cellSize = n <= 5 ? 60 : n <= 10 ? 50 : n <= 15 ? 40 : n <= 20 ? 30 : 20;
        GameCell.interactive = false;

        rowsNumbers = new List<List<Number>>();
        colsNumbers = new List<List<Number>>();
        for (int y = 0; y < height; y++)
            rowsNumbers.Add(CreateNumbers(y, true));
        for (int x = 0; x < width; x++)
            colsNumbers.Add(CreateNumbers(x, false));
        // Requires at least one row and one column, since Max throws on an empty sequence.
        cluesX = rowsNumbers.Max(l => l.Count);
        cluesY = colsNumbers.Max(l => l.Count);

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                GameCell cell = Spawn(gameCellPrefab, x, y).GetComponent<GameCell>();
                cell.Init(x, y, cellSize);
                cell.onClickCell += onClickCell;
                // The outside handler is subscribed first, so it runs before this grid's own
                // check.
                cell.onClickCell += OnClickCell;
                cell.onOverCell += OnOverCell;
                cells.Add(cell);
            }
        }

        cursor.grid = this;
        cursor.SetSize(cellSize);
        cursor.transform.SetParent(container);

        rowsCombs = GridHelper.CreateCombinationsEx2(rowsNumbers, width);
        colsCombs = GridHelper.CreateCombinationsEx2(colsNumbers, height);
        InitCheckFlags();

        // Shifts the container by half the clue area so cells and clues together are centred, then
        // grows it from zero over 0.5 s.
        container.localPosition = new Vector2(cluesX * cellSize / 2f, -cluesY * cellSize / 2f);
        container.localScale = Vector2.zero;
        container.DOScale(1, 0.5f);

        // The ready call fires at 0.6 s, just after the 0.5 s scale. The captured build drops it
        // if the grid was rebuilt meanwhile.
        int b = build;
        DOVirtual.DelayedCall(0.6f, () =>
        {
            if (b != build)
                return;

            GameCell.interactive = true;
            if (onGridReady != null)
                onGridReady();
        });
    }

    List<Number> CreateNumbers(int line, bool row)
    {
        int size = row ? width : height;
        List<int> runs = new List<int>();
        // Scans to p == size inclusive so the last run is flushed. An empty line yields one 0 run.
        // For example, 11011 gives [2, 2] and 00000 gives [0].
        for (int p = 0, run = 0; p <= size; p++)
        {
            if (p < size && values[row ? line * width + p : p * width + line])
                run++;
            else if (run > 0 || (p == size && runs.Count == 0))
            {
                runs.Add(run);
                run = 0;
            }
        }

        List<Number> numbers = new List<Number>();
        for (int j = 0; j < runs.Count; j++)
        {
            // Numbers sit in negative positions before the line, the last one nearest the grid:
            // for 3 runs, k = -3, -2, -1.
            int k = j - runs.Count;
            Number number = Spawn(numberPrefab, row ? k : line, row ? line : k).GetComponent<Number>();
            number.Value = runs[j];
            number.SetSize(cellSize);
            numbers.Add(number);
        }
        return numbers;
    }

    protected GameObject Spawn(GameObject prefab, float x, float y)
    {
        GameObject o = Instantiate(prefab);
        o.transform.SetParent(container);
        // Maps cell coordinates to local pixels, with the grid centre at 0 and y growing downward.
        // For example, with width 5 and cellSize 60, x = 0 maps to -120 and x = 4 to 120.
        o.transform.localPosition = new Vector2((x - (width - 1) / 2f) * cellSize, ((height - 1) / 2f - y) * cellSize);
        objects.Add(o);
        return o;
    }

    protected IEnumerable<Number> Numbers()
    {
        return rowsNumbers.Concat(colsNumbers).SelectMany(l => l);
    }

    public void InitCheckFlags()
    {
        // Flags every line so the next CheckGrid rechecks them all.
        dirty = Enumerable.Repeat(true, height + width).ToArray();
    }

    public void CheckGrid()
    {
        // Only flagged lines are rechecked, and each flag is cleared as its line is checked.
        for (int i = 0; i < dirty.Length; i++)
        {
            if (dirty[i])
            {
                dirty[i] = false;
                CheckLine(i < height, i < height ? i : i - height);
            }
        }

        // Solved when the coloured cells equal the solution exactly. Other cells may be cleared or
        // crossed.
        for (int i = 0; i < cells.Count; i++)
        {
            if ((cells[i].state == CellState.Colored) != values[i])
                return;
        }

        // The press that solves ends here: its release reaches no cell.
        GameCell.interactive = false;
        Cell.mouseState = Cell.MouseState.Idle;
        if (onGridSolved != null)
            onGridSolved();
    }

    // Keeps the placements that fit the line's cells: a number lights when they agree on an open cell,
    // and fades when they all put its group on the same coloured cells with a cross or the edge at each end.
    void CheckLine(bool row, int i)
    {
        int size = row ? width : height;
        long full = GridHelper.NumberToBits(size);
        // Bit p of each mask stands for cell p of the line.
        long colored = row ? GridHelper.GetRow(cells, width, height, CellState.Colored, i) : GridHelper.GetCol(cells, width, height, CellState.Colored, i);
        long crossed = row ? GridHelper.GetRow(cells, width, height, CellState.Crossed, i) : GridHelper.GetCol(cells, width, height, CellState.Crossed, i);

        List<GridHelper.Combination> combs = row ? rowsCombs[i] : colsCombs[i];
        // Each coloured cell narrows the placements through SortCombinations, then placements
        // covering a crossed cell are dropped.
        for (int p = 0; p < size; p++)
        {
            if ((colored >> p & 1) != 0)
                combs = GridHelper.SortCombinations(1L << p, combs);
        }
        combs = combs.FindAll(c => (c.bits & crossed) == 0);

        // and keeps the cells coloured in every remaining placement, and or keeps those coloured
        // in any. A cell in and, or outside or, has the same value in all of them.
        long and = full, or = 0;
        foreach (GridHelper.Combination c in combs)
        {
            and &= c.bits;
            or |= c.bits;
        }
        // For example, with size 5, clue [4] and nothing set, the placements start at 0 and 1, so
        // and holds cells 1 to 3 and the line lights.
        bool lighted = combs.Count > 0 && (full & ~(colored | crossed) & (and | ~or)) != 0;

        List<Number> numbers = row ? rowsNumbers[i] : colsNumbers[i];
        for (int j = 0; j < numbers.Count; j++)
        {
            int v = numbers[j].Value;
            // Position of number j in the first remaining placement, or 0 when none fit.
            int p = combs.Count > 0 ? combs[0].numbers[j].position : 0;
            long group = GridHelper.NumberToBits(v) << p;
            numbers[j].lighted = lighted;
            // A 0 clue fades when the whole line is crossed. Otherwise the group must sit at p in
            // every placement, be fully coloured, and be closed by a cross or the edge on both
            // sides. For example, with size 5, clue [2], cells 1-2 coloured and cells 0 and 3
            // crossed gives p = 1 and the number fades.
            numbers[j].faded = v == 0 ? crossed == full
                : combs.Count > 0 && combs.TrueForAll(c => c.numbers[j].position == p) && (colored & group) == group
                && (p == 0 || (crossed >> (p - 1) & 1) != 0) && (p + v == size || (crossed >> (p + v) & 1) != 0);
        }
    }

    protected virtual void OnClickCell(GameCell cell, int mouseButton)
    {
        // Only the clicked cell's row and column are rechecked.
        dirty[cell.y] = dirty[height + cell.x] = true;
        CheckGrid();
    }

    void OnOverCell(GameCell cell)
    {
        // Hovering moves the cursor to that cell.
        SelectCell(cells.IndexOf(cell));
    }

    public void SelectCell(int index)
    {
        currentCellIndex = index;
        UpdateCursor();
    }

    public virtual void UpdateCursor()
    {
        // Requires currentCellIndex to be a valid cell index.
        cursor.transform.localPosition = cells[currentCellIndex].transform.localPosition;
    }

    public virtual void Destroy()
    {
        // Bumping build voids the pending delayed calls of the old grid. Cells go with the other
        // spawned objects.
        build++;
        foreach (GameObject o in objects)
            Destroy(o);
        objects.Clear();
        cells.Clear();
        currentCellIndex = -1;
    }
}
