/*
 * Builds a fixed pool of maxCols by maxRows cells once, then shows only the top-left nbVisibleCols
 * by nbVisibleRows of them, sized to fit the parent RectTransform. The colors overload of Init
 * paints each cell from the work data's color. The boolean overload paints cells whose data value
 * is true with a custom color. A window resize or a change of column or row count recomputes
 * cellSize, repositions every cell, shows or hides it, and recenters the grid. Init must run
 * before UpdateView, SetNbColumns, SetNbRows or Destroy, because they use the cell list and the
 * data it stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EditorGrid : MonoBehaviour
{
    /// <summary>
    /// Selects how UpdateView paints: from the data's colors, or from its boolean values using
    /// customColor.
    /// </summary>
    public enum Type
    {
        Colors,
        Boolean
    }

    public GameObject cellPrefab;

    /// <summary>
    /// Holds every pooled cell, including hidden ones, in row-major creation order.
    /// </summary>
    public List<EditorCell> cells { get; private set; }
    /// <summary>
    /// Pixel edge length of one cell; CalcCellSize starts it at cellMaxSize and shrinks it until
    /// the visible cells fit.
    /// </summary>
    public int cellSize { get; private set; }
    public int cellMaxSize = 64;
    public int cellGap = 1;

    /// <summary>
    /// Cells whose x is at or beyond this count are deactivated, not destroyed, so raising it again
    /// shows them.
    /// </summary>
    public int nbVisibleCols { get; private set; }

    public int nbVisibleRows { get; private set; }

    public Mode mode { get; set; }

    /// <summary>
    /// Size of the cell pool, fixed at Init; it is the upper bound for the visible counts.
    /// </summary>
    private int maxRows;
    private int maxCols;

    private RectTransform rect;

    private WorkData data;
    private Type type;
    private Color customColor;

    public void Awake()
    {
        // The parent's rect, not this transform's, is the area CalcCellSize fits the grid into.
        rect = transform.parent.GetComponent<RectTransform>();

        // Starts fully opaque so UpdateView paints at full alpha until Fade changes it.
        cellAlpha = 1f;
    }

    /// <summary>
    /// Subscribed to the window resize event in Init, so cellSize is refit to the new parent size
    /// before cells are moved and the grid recentered.
    /// </summary>
    public void OnDimensionsChange()
    {
        CalcCellSize();

        foreach (EditorCell cell in cells)
        {
            UpdateCell(cell, cellSize, cellGap);
        }

        Center();
    }

    public void Init(int maxCols, int maxRows, WorkData data, EditorCell.OnClickCell onClickCell)
    {
        // Fetched again so CalcCellSize below has the parent rect whether or not Awake has already
        // run.
        rect = transform.parent.GetComponent<RectTransform>();

        this.maxCols = maxCols;
        this.maxRows = maxRows;

        this.data = data;
        // Visible counts come from the work data's saved dimensions, while the pool is sized by
        // maxCols and maxRows.
        nbVisibleCols = data.gridWidth;
        nbVisibleRows = data.gridHeight;

        type = Type.Colors;

        // The size must be known before the loop, because each cell's Init and UpdateCell use it.
        CalcCellSize();

        cells = new List<EditorCell>();

        // Row-major creation puts cell (x, y) at list index y * maxCols + x; with maxCols 10, cell
        // (3, 2) lands at index 23.
        for (int y = 0; y < maxRows; y++)
        {
            for (int x = 0; x < maxCols; x++)
            {
                EditorCell cell = Instantiate(cellPrefab).GetComponent<EditorCell>();
                cell.transform.SetParent(transform);

                cell.Init(x, y, cellSize);
                if (cell.x < maxCols && cell.y < maxRows)
                {
                    cell.Paint(data.GetGridColor(x, y));
                }
                // Also hides cells outside the visible area, so the whole pool exists even when
                // only part is shown.
                UpdateCell(cell, cellSize, cellGap);

                // Every cell shares the caller's click handler; Destroy clears it.
                cell.onClickCell += onClickCell;

                cells.Add(cell);
            }
        }

        Center();

        // Destroy removes this subscription, so Destroy must be called before this grid goes away.
        WindowChange.instance.windowResizeEvent += OnDimensionsChange;
    }

    public void Init(int maxCols, int maxRows, WorkData data, EditorCell.OnClickCell onClickCell, Color color)
    {
        rect = transform.parent.GetComponent<RectTransform>();

        this.maxCols = maxCols;
        this.maxRows = maxRows;

        this.data = data;
        nbVisibleCols = data.gridWidth;
        nbVisibleRows = data.gridHeight;

        // In boolean mode, cells whose value is false keep the prefab's initial look until
        // UpdateView paints them clear.
        type = Type.Boolean;
        customColor = color;

        CalcCellSize();

        cells = new List<EditorCell>();

        for (int y = 0; y < maxRows; y++)
        {
            for (int x = 0; x < maxCols; x++)
            {
                EditorCell cell = Instantiate(cellPrefab).GetComponent<EditorCell>();
                cell.transform.SetParent(transform);

                cell.Init(x, y, cellSize);
                if (cell.x < maxCols && cell.y < maxRows)
                {
                    if (data.GetGridValue(x, y))
                    {
                        cell.Paint(customColor);
                    }
                }
                UpdateCell(cell, cellSize, cellGap);

                cell.onClickCell += onClickCell;

                cells.Add(cell);
            }
        }
        
        Center();

        WindowChange.instance.windowResizeEvent += OnDimensionsChange;
    }

    /// <summary>
    /// Repaints every pooled cell from the data passed in, not from the stored field. Visible
    /// colors take the current cellAlpha so a faded grid stays faded, and fully transparent colors
    /// stay transparent. After Fade(0.3, …), opaque red is painted red at alpha 0.3, and
    /// Color.clear stays clear.
    /// </summary>
    public void UpdateView(WorkData data)
    {
        for (int y = 0; y < maxRows; y++)
        {
            for (int x = 0; x < maxCols; x++)
            {
                // Cells are looked up by coordinates with a linear search, so each lookup scans
                // the list; a 32 by 32 pool means up to 1024 comparisons per cell.
                EditorCell cell = cells.Find(c => c.x == x && c.y == y);

                if (cell.x < maxCols && cell.y < maxRows)
                {
                    if (type == Type.Colors)
                    {
                        Color color = data.GetGridColor(x, y);
                        if (color.a != 0f)
                        {
                            color.a = this.cellAlpha;
                        }
                        cell.Paint(color);
                    }
                    else
                    {
                        // A false value paints Color.clear, whose alpha of 0 is left untouched by
                        // the check below.
                        Color color = data.GetGridValue(x, y) ? customColor : Color.clear;
                        if (color.a != 0f)
                        {
                            color.a = this.cellAlpha;
                        }
                        cell.Paint(color);
                    }
                }
            }
        }
    }

    public void Destroy()
    {
        // Unsubscribing first keeps a later resize from relaying out cells that are being
        // destroyed.
        WindowChange.instance.windowResizeEvent -= OnDimensionsChange;

        foreach (EditorCell cell in cells)
        {
            cell.onClickCell = null;
            // This two-argument-free call resolves to UnityEngine.Object.Destroy on the cell's
            // GameObject, not to this method.
            Destroy(cell.gameObject);
        }
        cells.Clear();
    }

    /// <summary>
    /// Cursor shown while the pointer is over a cell; OnMouseEnterCell applies it and
    /// OnMouseExitCell always restores Normal.
    /// </summary>
    private CursorType cursorType;

    public void SetCursor(CursorType type)
    {
        cursorType = type;
    }

    public CursorType GetCursor()
    {
        return cursorType;
    }

    public void OnMouseEnterCell()
    {
        MouseManager.Get.SetCursor(cursorType);
    }

    public void OnMouseExitCell()
    {
        MouseManager.Get.SetCursor(CursorType.Normal);
    }

    /// <summary>
    /// Fits the height first, then the width using the already reduced size, so the result fits
    /// both. Odd sizes are rounded down to even so size / 2 in UpdateCell is exact. Height 500 with
    /// 20 rows and gap 1: 20 × 65 = 1300 &gt; 500, so size = 500 / 20 - 1 = 24. Width 300 with 15
    /// columns: 15 × 25 = 375 &gt; 300, so size = 19, rounded to 18.
    /// </summary>
    private void CalcCellSize()
    {
        // With padding fixed to false, p is 0 in both passes, and only the visible counts drive
        // the size.
        const bool padding = false;

        int gridWidth = (int)rect.rect.width;
        int gridHeight = (int)rect.rect.height;

        cellSize = cellMaxSize;

        int p = padding ? (int)Mathf.Ceil(nbVisibleRows / 2f) : 0;
        int rowsHeight = (nbVisibleRows + p) * (cellSize + cellGap);
        if (rowsHeight > gridHeight)
        {
            cellSize = (gridHeight / (nbVisibleRows + p)) - cellGap;
            if (cellSize % 2 != 0)
            {
                cellSize--;
            }
        }

        p = padding ? (int)Mathf.Ceil(nbVisibleCols / 2f) : 0;
        int colsWidth = (nbVisibleCols + p) * (cellSize + cellGap);
        if (colsWidth > gridWidth)
        {
            cellSize = (gridWidth / (nbVisibleCols + p)) - cellGap;
            if (cellSize % 2 != 0)
            {
                cellSize--;
            }
        }
    }

    /// <summary>
    /// Positions are measured from the grid's top-left: x grows right and y grows down as negative
    /// values, offset by half a cell to reach its center. With size 24 and gap 1, cell (2, 1) sits
    /// at (12 + 50, -12 - 25) = (62, -37).
    /// </summary>
    private void UpdateCell(EditorCell cell, int size, int gap)
    {
        cell.SetSize(size);
        cell.transform.localPosition = new Vector2(size / 2 + cell.x * (size + gap), -size / 2 - cell.y * (size + gap));
        if (cell.x >= nbVisibleCols)
        {
            cell.gameObject.SetActive(false);
            return;
        }
        if (cell.y >= nbVisibleRows)
        {
            cell.gameObject.SetActive(false);
            return;
        }
        cell.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shifts the grid origin left by half its visible width and up by half its height so the
    /// visible cells center on the parent. For 10 columns of 24 + 1 the x offset is -125. Integer
    /// division drops any half pixel.
    /// </summary>
    private void Center()
    {
        int gridPixelWidth = nbVisibleCols * (cellSize + cellGap);
        int gridPixelHeight = nbVisibleRows * (cellSize + cellGap);

        transform.localPosition = new Vector2(-gridPixelWidth / 2, gridPixelHeight / 2);
    }

    /// <summary>
    /// Writes the count back into the work data so the saved width matches what is shown, then
    /// relays out as on a resize.
    /// </summary>
    public void SetNbColumns(int nbCols)
    {
        nbVisibleCols = nbCols;
        data.gridWidth = nbVisibleCols;
        CalcCellSize();

        foreach (EditorCell cell in cells)
        {
            UpdateCell(cell, cellSize, cellGap);
        }

        Center();
    }

    public void SetNbRows(int nbRows)
    {
        nbVisibleRows = nbRows;
        data.gridHeight = nbVisibleRows;
        CalcCellSize();

        foreach (EditorCell cell in cells)
        {
            UpdateCell(cell, cellSize, cellGap);
        }

        Center();
    }

    /// <summary>
    /// Paints every pooled cell, hidden ones included, with the given color as is, without applying
    /// cellAlpha.
    /// </summary>
    public void Paint(Color color)
    {
        foreach (EditorCell cell in cells)
        {
            cell.Paint(color);
        }
    }

    /// <summary>
    /// Last alpha passed to Fade, reused by UpdateView so repainted cells match the fade.
    /// </summary>
    private float cellAlpha;

    public void Fade(float value, float duration)
    {
        // Stored before the cells start fading, so any UpdateView during or after the fade uses
        // the target alpha.
        cellAlpha = value;

        foreach (EditorCell cell in cells)
        {
            cell.Fade(value, duration);
        }
    }

    /// <summary>
    /// The check over the visible columns and rows runs synchronously before the single yield, so
    /// it completes in the frame the coroutine starts.
    /// </summary>
    public IEnumerator CheckGrid()
    {
        float startTime = Time.time * 1000;
        print("startTime " + startTime);

        GridChecker checker = new GridChecker(nbVisibleCols, nbVisibleRows, cells);
        checker.Check();

        startTime = Time.time * 1000;
        print("startTime " + startTime);
        print("time : " + ((Time.time * 1000) - startTime));
        yield return null;
    }

    public void Check()
    {
    }
}
