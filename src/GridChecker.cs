/*
 * Checks an editor picture on a worker thread: line logic as a player solves it, then a bounded search
 * for a second solution when the logic stops early.
 */
using System.Collections.Generic;
using UnityEngine;
using Lines = System.Collections.Generic.List<System.Collections.Generic.List<GridHelper.Combination>>;

public class GridChecker
{
    /// <summary>
    /// Caps the total number of line placements and the branch nodes of the second-solution search.
    /// </summary>
    const int maxCombinations = 500000;
    const int maxSearchNodes = 2000;

    /// <summary>
    /// Flags shared with the thread that runs Check. cancel is only read here, between steps.
    /// </summary>
    public volatile bool done;
    public volatile bool running;
    public volatile bool cancel;
    public CheckerResult result = new CheckerResult();
    /// <summary>
    /// Working state of each cell, indexed y * cols + x. filled holds the picture itself.
    /// </summary>
    public List<VCell> vcells = new List<VCell>();

    int cols, rows, nodes;
    bool[] filled;

    public GridChecker(int cols, int rows, List<EditorCell> cells)
    {
        this.cols = cols;
        this.rows = rows;
        filled = new bool[cols * rows];

        foreach (EditorCell cell in cells)
        {
            // Cells outside cols × rows are ignored. A cell is filled when its paint colour is not
            // clear.
            if (cell.x < cols && cell.y < rows)
                filled[cell.y * cols + cell.x] = cell.paintColor != Color.clear;
        }
    }

    public void Check()
    {
        running = true;
        Run();
        running = false;
        // done becomes true only after the result text is set.
        done = true;
    }

    void Run()
    {
        List<List<int>> rowsNumbers = Numbers(rows, cols, 1, cols);
        List<List<int>> colsNumbers = Numbers(cols, rows, cols, 1);

        int nb = 0;
        // Counts placements before building any, so a large puzzle stops with only
        // tooManyCombinations and its text set.
        foreach (int n in GridHelper.GetNbCombinationsEx(rowsNumbers, cols)) nb += n;
        foreach (int n in GridHelper.GetNbCombinationsEx(colsNumbers, rows)) nb += n;

        result.tooManyCombinations = nb > maxCombinations;
        if (!result.tooManyCombinations)
        {
            for (int i = 0; i < cols * rows; i++)
                vcells.Add(new VCell(i % cols, i / cols));

            Lines rowCombs = GridHelper.CreateCombinationsEx(rowsNumbers, cols);
            Lines colCombs = GridHelper.CreateCombinationsEx(colsNumbers, rows);
            bool[] dirty = new bool[rows + cols];
            for (int i = 0; i < dirty.Length; i++) dirty[i] = true;

            // Line logic from a blank grid. The puzzle is logically resolvable when propagation
            // leaves no cell Cleared and was not cancelled.
            Propagate(vcells, rowCombs, colCombs, dirty);
            result.logicallyResolvable = !cancel && vcells.TrueForAll(c => c.state != CellState.Cleared);
            // Otherwise the search starts from the state the logic reached. The fresh dirty array
            // is all false because that state is already settled.
            result.uniqueSolution = result.logicallyResolvable || (Count(vcells, rowCombs, colCombs, new bool[rows + cols]) == 1 && !cancel);
        }

        result.text = result.tooManyCombinations ? "The check is stopped because there are too many combinations."
            : !result.logicallyResolvable ? "The puzzle is not logically solvable."
            : !result.uniqueSolution ? "The puzzle is logically solvable but it has more than one solution."
            : "The puzzle is logically solvable and it has unique solution.";
    }

    List<List<int>> Numbers(int count, int size, int step, int lineStep)
    {
        List<List<int>> numbers = new List<List<int>>();
        for (int i = 0; i < count; i++)
        {
            List<int> line = new List<int>();
            for (int p = 0, run = 0; p <= size; p++)
            {
                // Reads line i with a stride: rows step 1 from i * cols, and columns step cols
                // from i. An empty line gives no numbers.
                if (p < size && filled[i * lineStep + p * step]) run++;
                else if (run > 0) { line.Add(run); run = 0; }
            }
            numbers.Add(line);
        }
        return numbers;
    }

    bool Propagate(List<VCell> cells, Lines rowCombs, Lines colCombs, bool[] dirty)
    {
        // Repeats full passes over the lines until a pass decides no cell.
        for (bool again = true; again; )
        {
            again = false;
            for (int i = 0; i < rows + cols; i++)
            {
                if (cancel) return false;
                if (!dirty[i]) continue;
                dirty[i] = false;

                bool isRow = i < rows;
                int line = isRow ? i : i - rows, size = isRow ? cols : rows;
                // An open cell in and, or outside or, has one value in every placement, so it is
                // decided.
                long and = GridHelper.NumberToBits(size), or = 0;
                foreach (GridHelper.Combination c in isRow ? rowCombs[line] : colCombs[line]) { and &= c.bits; or |= c.bits; }
                long open = isRow ? GridHelper.GetRow(cells, cols, rows, CellState.Cleared, line) : GridHelper.GetCol(cells, cols, rows, CellState.Cleared, line);

                for (int p = 0; p < size; p++)
                {
                    if (((open & (and | ~or)) >> p & 1) == 0) continue;
                    // Decide returns false when a line has no placement left, and that
                    // contradiction ends propagation.
                    if (!Decide(cells, rowCombs, colCombs, dirty, isRow ? p : line, isRow ? line : p, (and >> p & 1) != 0)) return false;
                    again = true;
                }
            }
        }
        return true;
    }

    bool Decide(List<VCell> cells, Lines rowCombs, Lines colCombs, bool[] dirty, int x, int y, bool colored)
    {
        // Setting a cell narrows both its row and column placements and flags both lines for
        // another pass.
        cells[y * cols + x].state = colored ? CellState.Colored : CellState.Crossed;
        // A coloured cell filters through SortCombinations on its bit. A crossed cell keeps the
        // placements that leave its bit clear.
        rowCombs[y] = colored ? GridHelper.SortCombinations(1L << x, rowCombs[y]) : rowCombs[y].FindAll(c => (c.bits >> x & 1) == 0);
        colCombs[x] = colored ? GridHelper.SortCombinations(1L << y, colCombs[x]) : colCombs[x].FindAll(c => (c.bits >> y & 1) == 0);
        dirty[y] = dirty[rows + x] = true;
        return rowCombs[y].Count > 0 && colCombs[x].Count > 0;
    }

    // Counts the solutions left, stopping at 2; past maxSearchNodes it answers 2 (not proved unique).
    int Count(List<VCell> cells, Lines rowCombs, Lines colCombs, bool[] dirty)
    {
        if (!Propagate(cells, rowCombs, colCombs, dirty)) return 0;
        // Branches on the line with the fewest placements above one. If no line has more than one
        // placement, the state is a single solution.
        int best = -1;
        for (int i = 0; i < rows + cols; i++)
        {
            int n = (i < rows ? rowCombs[i] : colCombs[i - rows]).Count;
            if (n > 1 && (best < 0 || n < (best < rows ? rowCombs[best] : colCombs[best - rows]).Count)) best = i;
        }
        if (best < 0) return 1;
        // nodes is never reset, so the cap covers the whole search.
        if (++nodes > maxSearchNodes) return 2;

        long open = best < rows ? GridHelper.GetRow(cells, cols, rows, CellState.Cleared, best) : GridHelper.GetCol(cells, cols, rows, CellState.Cleared, best - rows);
        int p = 0;
        while ((open >> p & 1) == 0) p++;

        int found = 0;
        // k = 0 tries the cell's value in the picture, and k = 1 tries the other value. The loop
        // stops once two solutions are found.
        for (int k = 0; k < 2 && found < 2 && !cancel; k++)
        {
            // Each branch works on a copy of the cells and of the outer placement lists.
            List<VCell> copy = cells.ConvertAll(c => new VCell(c.x, c.y, c.state));
            Lines r = new Lines(rowCombs), c2 = new Lines(colCombs);
            bool[] d = new bool[rows + cols];
            int x = best < rows ? p : best - rows, y = best < rows ? best : p;
            if (Decide(copy, r, c2, d, x, y, filled[y * cols + x] == (k == 0))) found += Count(copy, r, c2, d);
        }
        return found;
    }

    public void Clear()
    {
        // Drops the working cells and the picture after use.
        vcells.Clear();
        filled = null;
    }
}
