/*
 * Drives one interactive puzzle cell. A button press over the hovered cell in Update picks a drag
 * mode from the button and the cell's state, stores it in the static mouseState shared by all
 * cells, and applies it; OnMouseEnter then applies that mode to each cell the pointer enters while
 * the button stays held. With smartSlide on, the static firstSlideCoord and slideCoord lock a drag
 * to the row or column it first moves along. Each change plays through Color, Cross, Mark or
 * Clear, is recorded in the shared grid's undo manager and is reported through onClickCell. Init
 * sets coordinates and resets the slide.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameCell : Cell
{
    /// <summary>
    /// mouseButton is 0 for colouring and clearing a colour and 1 for crossing, marking and
    /// clearing those; UpdateCell's Clear always passes 0.
    /// </summary>
    public delegate void OnClickCell(GameCell cell, int mouseButton);
    public delegate void OnOverCell(GameCell cell);

    public OnClickCell onClickCell;
    public OnOverCell onOverCell;

    /// <summary>
    /// Static gates shared by all cells: with interactive false no mouse input is handled, and
    /// smartSlide turns on row or column locking of drags.
    /// </summary>
    public static bool interactive;
    public static bool smartSlide;

    /// <summary>
    /// Overlays are shown or hidden by scale: a localScale of zero hides one, one shows it, and the
    /// state decides which is visible.
    /// </summary>
    public Image cellColored;
    public Image cellCrossed;
    public Image cellMarked;

    /// <summary>
    /// Sprites per cell size; SetSize picks the cross and mark pair matching the size in pixels.
    /// </summary>
    public Sprite cross20;
    public Sprite cross30;
    public Sprite cross40;
    public Sprite cross50;
    public Sprite cross60;

    public Sprite mark20;
    public Sprite mark30;
    public Sprite mark40;
    public Sprite mark50;
    public Sprite mark60;

    public AudioClip soundColor;
    public AudioClip soundCross;
    public AudioClip soundClear;
    public AudioClip soundMark;

    #region Inspector

    /// <summary>
    /// Assigned in Awake from the cell's own Image component.
    /// </summary>
    [HideInInspector]
    public Image image;

    /// <summary>
    /// Per-cell switches: a disabled action is neither started nor applied by drags on this cell.
    /// </summary>
    [HideInInspector]
    public bool colorEnabled = true;
    [HideInInspector]
    public bool crossEnabled = true;
    [HideInInspector]
    public bool markEnabled = true;

    #endregion

    /// <summary>
    /// Shared by every cell; when null, changes still apply but no undo entries are recorded.
    /// </summary>
    public static GameGrid grid = null;

    /// <summary>
    /// True between OnMouseEnter and OnMouseExit; only the hovered cell's Update reacts to a button
    /// press.
    /// </summary>
    private bool mouseOver;

    /// <summary>
    /// -Vector2.one means unset. firstSlideCoord is the cell where a drag began; slideCoord holds
    /// the locked column as (x, -1) or the locked row as (-1, y).
    /// </summary>
    private static Vector2 firstSlideCoord;
    private static Vector2 slideCoord;

    public void Awake()
    {
        image = GetComponent<Image>();
        state = CellState.Cleared;
        // mouseState is static, so each cell's Awake resets the drag mode for all cells.
        mouseState = MouseState.Idle;

        // All overlays start hidden, matching the Cleared state.
        cellColored.transform.localScale = Vector2.zero;
        cellCrossed.transform.localScale = Vector2.zero;
        cellMarked.transform.localScale = Vector2.zero;
    }

    public void Start()
    {
        
    }

    public void Init(int x, int y, int size)
    {
        this.x = x;
        this.y = y;

        SetSize(size);

        // Gives a readable object name, for example cell 3,5 becomes cell_3_5.
        name = "cell_" + x + "_" + y;

        // The slide coordinates are static, so initialising any cell clears a half-finished slide
        // for every cell.
        firstSlideCoord = -Vector2.one;
        slideCoord = -Vector2.one;
    }

    public void SetSize(int value)
    {
        // Only 20, 30, 40, 50 and 60 change the sprites; any other size keeps the current ones but
        // still resizes.
        switch (value)
        {
            case 20:
                cellCrossed.sprite = cross20;
                cellMarked.sprite = mark20;
                break;
            case 30:
                cellCrossed.sprite = cross30;
                cellMarked.sprite = mark30;
                break;
            case 40:
                cellCrossed.sprite = cross40;
                cellMarked.sprite = mark40;
                break;
            case 50:
                cellCrossed.sprite = cross50;
                cellMarked.sprite = mark50;
                break;
            case 60:
                cellCrossed.sprite = cross60;
                cellMarked.sprite = mark60;
                break;
        }

        // The cell and its three overlays get the same square size so the overlays cover it
        // exactly.
        GetComponent<RectTransform>().sizeDelta = new Vector2(value, value);

        cellColored.GetComponent<RectTransform>().sizeDelta = new Vector2(value, value);
        cellCrossed.GetComponent<RectTransform>().sizeDelta = new Vector2(value, value);
        cellMarked.GetComponent<RectTransform>().sizeDelta = new Vector2(value, value);
    }

    /// <summary>
    /// Returns the cell a drag should act on instead of this one. Example: a drag starts at (3,5);
    /// entering (3,6) shares x, so slideCoord becomes (3,-1) and (3,6) itself is returned; entering
    /// (4,7) next finds the cell at x 3, y 7, keeping the drag in column 3. A cell on neither the
    /// start row nor column, before a lock exists, is returned as is and sets no lock.
    /// </summary>
    private GameCell CheckMoves()
    {
        if (smartSlide && firstSlideCoord != -Vector2.one)
        {
            if (slideCoord == -Vector2.one)
            {
                if (x == firstSlideCoord.x)
                {
                    slideCoord = new Vector2(x, -1);
                }
                else if (y == firstSlideCoord.y)
                {
                    slideCoord = new Vector2(-1, y);
                }
            }
            else
            {
                // A column lock keeps the locked x and takes y from the entered cell; a row lock
                // does the opposite.
                if (slideCoord.x > -1)
                {
                    return grid.cells.Find(c => c.x == slideCoord.x && c.y == y);
                }
                else if(slideCoord.y > -1)
                {
                    return grid.cells.Find(c => c.x == x && c.y == slideCoord.y);
                }
            }
        }

        return this;
    }

    /// <summary>
    /// Continues a drag begun in Update: applies the current mouseState to the cell chosen by
    /// CheckMoves while the matching button is still held.
    /// </summary>
    public void OnMouseEnter()
    {
        // With a hidden cursor or a non-interactive grid hovering is ignored entirely, so
        // mouseOver stays false too.
        if (!interactive || !UnityEngine.Cursor.visible)
            return;

        mouseOver = true;

        GameCell cell = CheckMoves();

        // Listeners get the redirected cell, which during a locked slide can differ from the one
        // under the pointer.
        if (onOverCell != null)
            onOverCell(cell);

        if (mouseState == MouseState.Color)
        {
            if (Input.GetMouseButton(0) && cell.colorEnabled)
            {
                // Only Cleared or Marked cells become Colored; a Crossed or already Colored cell
                // is passed over without ending the drag.
                if (cell.state == CellState.Cleared || cell.state == CellState.Marked)
                {
                    // The undo entry is added before Color() because it reads cell.state as the
                    // previous state, which Color() overwrites.
                    if (grid != null)
                        grid.undoManager.Add(cell.x, cell.y, cell.state, CellState.Colored);

                    cell.Color();

                    if (onClickCell != null)
                        onClickCell(cell, 0);
                }
            }
            else
            {
                // The button is no longer held, so the drag ends here: back to Idle with the slide
                // lock cleared.
                mouseState = MouseState.Idle;
                firstSlideCoord = -Vector2.one;
                slideCoord = -Vector2.one;
            }
        }
        else if (mouseState == MouseState.Cross && cell.crossEnabled)
        {
            if (Input.GetMouseButton(1))
            {
                if (cell.state == CellState.Cleared || cell.state == CellState.Marked)
                {
                    if (grid != null)
                        grid.undoManager.Add(cell.x, cell.y, cell.state, CellState.Crossed);

                    cell.Cross();

                    if (onClickCell != null)
                        onClickCell(cell, 1);
                }
            }
            else
            {
                mouseState = MouseState.Idle;
                firstSlideCoord = -Vector2.one;
                slideCoord = -Vector2.one;
            }
        }
        else if (mouseState == MouseState.Mark && cell.markEnabled)
        {
            if (Input.GetMouseButton(2))
            {
                // Marking applies only to Cleared cells; the undo entry names Cleared explicitly,
                // so adding it after Mark() does not change what is recorded.
                if (cell.state == CellState.Cleared)
                {
                    cell.Mark();

                    if (grid != null)
                        grid.undoManager.Add(cell.x, cell.y, CellState.Cleared, CellState.Marked);

                    // Middle-button changes are reported as button 1, like the right button.
                    if (onClickCell != null)
                        onClickCell(cell, 1);
                }
            }
            else
            {
                mouseState = MouseState.Idle;
                firstSlideCoord = -Vector2.one;
                slideCoord = -Vector2.one;
            }
        }
        else if (mouseState == MouseState.Clear)
        {
            // Clear mode erases only what matches the held button: left clears Colored, right
            // clears Crossed, middle clears Marked; other states are left alone.
            if (Input.GetMouseButton(0) && cell.colorEnabled)
            {
                if (cell.state == CellState.Colored)
                {
                    cell.Clear();

                    if (grid != null)
                        grid.undoManager.Add(cell.x, cell.y, CellState.Colored, CellState.Cleared);

                    if (onClickCell != null)
                        onClickCell(cell, 0);
                }
            }
            else if (Input.GetMouseButton(1) && cell.crossEnabled)
            {
                if (cell.state == CellState.Crossed)
                {
                    cell.Clear();

                    if (grid != null)
                        grid.undoManager.Add(cell.x, cell.y, CellState.Crossed, CellState.Cleared);

                    if (onClickCell != null)
                        onClickCell(cell, 1);
                }
            }
            else if (Input.GetMouseButton(2) && cell.markEnabled)
            {
                if (cell.state == CellState.Marked)
                {
                    cell.Clear();

                    if (grid != null)
                        grid.undoManager.Add(cell.x, cell.y, CellState.Marked, CellState.Cleared);

                    if (onClickCell != null)
                        onClickCell(cell, 1);
                }
            }
            else
            {
                mouseState = MouseState.Idle;
                firstSlideCoord = -Vector2.one;
                slideCoord = -Vector2.one;
            }
        }
    }

    public void OnMouseExit()
    {
        if (!interactive)
            return;

        // Only clears the hover flag; the drag itself continues through OnMouseEnter on other
        // cells.
        mouseOver = false;
    }

    public void Update()
    {
        // Starts and ends drags. Every cell runs this each frame, but only the hovered one acts,
        // choosing a mode from the pressed button and its own state.
        if (!interactive || !UnityEngine.Cursor.visible)
            return;

        if (mouseOver)
        {
            if (mouseState == MouseState.Idle) 
            {
                // Left press: a Cleared or Marked cell starts a colouring drag and a Colored cell
                // starts a clearing drag; a Crossed cell starts none.
                if (Input.GetMouseButtonDown(0) && colorEnabled)
                {
                    if (state == CellState.Cleared || state == CellState.Marked)
                    {
                        // Records the drag start so CheckMoves can lock onto its row or column.
                        firstSlideCoord = new Vector2(x, y);

                        mouseState = MouseState.Color;
                        if (grid != null)
                            grid.undoManager.Add(x, y, state, CellState.Colored);

                        Color();
                    }
                    else if(state == CellState.Colored)
                    {
                        firstSlideCoord = new Vector2(x, y);

                        mouseState = MouseState.Clear;
                        Clear();

                        if (grid != null)
                            grid.undoManager.Add(x, y, CellState.Colored, CellState.Cleared);
                    }

                    // Reported on every press over an enabled cell, even when the state did not
                    // change.
                    if (onClickCell != null)
                        onClickCell(this, 0);
                }
                else if (Input.GetMouseButtonDown(1) && crossEnabled)
                {
                    if (state == CellState.Cleared || state == CellState.Marked)
                    {
                        firstSlideCoord = new Vector2(x, y);

                        mouseState = MouseState.Cross;
                        if (grid != null)
                            grid.undoManager.Add(x, y, state, CellState.Crossed);

                        Cross();
                    }
                    else if(state == CellState.Crossed)
                    {
                        firstSlideCoord = new Vector2(x, y);

                        mouseState = MouseState.Clear;
                        Clear();

                        if (grid != null)
                            grid.undoManager.Add(x, y, CellState.Crossed, CellState.Cleared);
                    }

                    if (onClickCell != null)
                        onClickCell(this, 1);
                }
                else if (Input.GetMouseButtonDown(2) && markEnabled)
                {
                    // Middle press only marks Cleared cells and unmarks Marked ones; Colored or
                    // Crossed cells start no drag.
                    if (state == CellState.Cleared)
                    {
                        firstSlideCoord = new Vector2(x, y);

                        mouseState = MouseState.Mark;
                        Mark();

                        if (grid != null)
                            grid.undoManager.Add(x, y, CellState.Cleared, CellState.Marked);
                    }
                    else if(state == CellState.Marked)
                    {
                        firstSlideCoord = new Vector2(x, y);

                        mouseState = MouseState.Clear;
                        Clear();

                        if (grid != null)
                            grid.undoManager.Add(x, y, CellState.Marked, CellState.Cleared);
                    }

                    if (onClickCell != null)
                        onClickCell(this, 1);
                }
            }
            else if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2))
            {
                // A release over the hovered cell ends the drag; releases elsewhere are caught by
                // the else branches in OnMouseEnter.
                mouseState = MouseState.Idle;

                if(firstSlideCoord != -Vector2.one)
                {
                    firstSlideCoord = -Vector2.one;
                    slideCoord = -Vector2.one;

                    // Re-reports the cell under the pointer, since during a smart slide onOverCell
                    // may have been given a redirected cell.
                    if (onOverCell != null)
                        onOverCell(this);
                }
            }
        }
    }

    public void Color()
    {
        // Sets Colored with sound and grows the colour overlay from zero to full size over 0.3
        // seconds; the mark is hidden at once because colouring can replace a mark.
        Singleton<AudioManager>.Get.PlaySound(soundColor);

        state = CellState.Colored;

        cellMarked.transform.localScale = Vector2.zero;

        cellColored.transform.localScale = Vector3.zero;
        cellColored.transform.DOScale(1, 0.3f);
    }

    public void Cross()
    {
        Singleton<AudioManager>.Get.PlaySound(soundCross);

        state = CellState.Crossed;

        cellMarked.transform.localScale = Vector2.zero;

        cellCrossed.transform.localScale = Vector3.zero;
        cellCrossed.transform.DOScale(1, 0.3f);
    }

    public void Mark()
    {
        // No other overlay is hidden here, because every caller marks only Cleared cells.
        Singleton<AudioManager>.Get.PlaySound(soundMark);

        state = CellState.Marked;

        cellMarked.transform.localScale = Vector3.zero;
        cellMarked.transform.DOScale(1, 0.3f);
    }

    public void Clear()
    {
        // Shrinks only the overlay belonging to the current state over 0.3 seconds, so state is
        // reset afterwards; on a Cleared cell only the sound plays.
        Singleton<AudioManager>.Get.PlaySound(soundClear);

        if (state == CellState.Colored)
        {
            cellColored.transform.DOScale(0, 0.3f);
        }
        else if (state == CellState.Crossed)
        {
            cellCrossed.transform.DOScale(0, 0.3f);
        }
        else if (state == CellState.Marked)
        {
            cellMarked.transform.DOScale(0, 0.3f);
        }

        state = CellState.Cleared;
    }

    public void SetState(CellState state)
    {
        // Sets a state instantly, with no sound, animation, undo entry or callback, and forces
        // every overlay to match it.
        this.state = state;

        switch (state)
        {
            case CellState.Cleared:
                cellColored.transform.localScale = Vector2.zero;
                cellCrossed.transform.localScale = Vector2.zero;
                cellMarked.transform.localScale = Vector2.zero;
                break;

            case CellState.Colored:
                cellColored.transform.localScale = Vector2.one;
                cellCrossed.transform.localScale = Vector2.zero;
                cellMarked.transform.localScale = Vector2.zero;
                break;

            case CellState.Crossed:
                cellColored.transform.localScale = Vector2.zero;
                cellCrossed.transform.localScale = Vector2.one;
                cellMarked.transform.localScale = Vector2.zero;
                break;

            case CellState.Marked:
                cellColored.transform.localScale = Vector2.zero;
                cellCrossed.transform.localScale = Vector2.zero;
                cellMarked.transform.localScale = Vector2.one;
                break;
        }
    }

    public void UpdateCell(CellAction action)
    {
        // Applies an action without the mouse under the same rules as drags: Clear from any other
        // state, Color and Cross from Cleared or Marked, Mark only from Cleared. Each change is
        // recorded for undo and reported; a disallowed action does nothing.
        if(action == CellAction.Clear)
        {
            if(state != CellState.Cleared)
            {
                // Undo is recorded before Clear() so state still holds the value being removed.
                if (grid != null)
                    grid.undoManager.Add(x, y, state, CellState.Cleared);

                Clear();

                if (onClickCell != null)
                    onClickCell(this, 0);
            }
        }
        else if(action == CellAction.Color)
        {
            if(state == CellState.Cleared || state == CellState.Marked)
            {
                if (grid != null)
                    grid.undoManager.Add(x, y, state, CellState.Colored);

                Color();

                if (onClickCell != null)
                    onClickCell(this, 0);
            }
        }
        else if(action == CellAction.Cross)
        {
            if(state == CellState.Cleared || state == CellState.Marked)
            {
                if (grid != null)
                    grid.undoManager.Add(x, y, state, CellState.Crossed);

                Cross();

                if (onClickCell != null)
                    onClickCell(this, 1);
            }
        }
        else if(action == CellAction.Mark)
        {
            if (state == CellState.Cleared)
            {
                if (grid != null)
                    grid.undoManager.Add(x, y, state, CellState.Marked);

                Mark();

                if (onClickCell != null)
                    onClickCell(this, 1);
            }
        }
    }
}
