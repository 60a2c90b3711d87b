/*
 * Drives the grid cursor and cell edits from keyboard and gamepad each frame. Left and right move
 * the cursor once on press and then, while held, repeat after a short delay at a faster rate. The
 * colour, cross and mark keys edit the current cell. The first edit made while a key is held
 * decides whether later cells along the drag are filled or cleared, until every action key is
 * released.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridLineController : MonoBehaviour
{
    public TutoGrid grid;

    /// <summary>
    /// Seconds since the last cursor step. It is compared with keyDelay, which is firstKeyDelay
    /// after the first step and repeatKeyDelay after that.
    /// </summary>
    float timeElapsed;
    float keyDelay;
    float firstKeyDelay = 0.3f;
    float repeatKeyDelay = 0.1f;

    /// <summary>
    /// True while a horizontal direction is held; it separates the first, immediate step from the
    /// repeated ones.
    /// </summary>
    bool directionalKeyPressed;
    bool actionKeyPressed;
    /// <summary>
    /// The edit latched by the first cell changed during the current press; it is Idle when no
    /// action key is held.
    /// </summary>
    CellAction action;

    void Start()
    {
        directionalKeyPressed = false;
        actionKeyPressed = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing happens while the grid is inactive or cells are closed to input.
        if (!grid.isActiveAndEnabled)
            return;

        if (!GameCell.interactive)
            return;

        // actionKeyPressed covers only the colour and cross keys, not the mark keys, and is passed
        // to each cursor move.
        if (Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.JoystickButton0) || Input.GetKey(KeyCode.X) || Input.GetKey(KeyCode.JoystickButton2))
        {
            actionKeyPressed = true;
        }
        else
        {
            actionKeyPressed = false;
        }

        if (!directionalKeyPressed)
        {
            // Left is checked before right, so holding both moves left.
            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetAxis("HorizontalDpad") < 0 || Input.GetAxis("LeftXAxis") < 0)
            {
                directionalKeyPressed = true;
                grid.MoveCursorLeft(actionKeyPressed);
                grid.UpdateCursor();

                timeElapsed = 0;
                keyDelay = firstKeyDelay;
            }
            else if (Input.GetKey(KeyCode.RightArrow) || Input.GetAxis("HorizontalDpad") > 0 || Input.GetAxis("LeftXAxis") > 0)
            {
                directionalKeyPressed = true;
                grid.MoveCursorRight(actionKeyPressed);
                grid.UpdateCursor();

                timeElapsed = 0;
                keyDelay = firstKeyDelay;
            }
        }
        else
        {
            // With the 0.3 s first delay and 0.1 s repeat, holding a direction steps at once,
            // again after about 0.3 s, then about every 0.1 s.
            timeElapsed += Time.deltaTime;

            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetAxis("HorizontalDpad") < 0 || Input.GetAxis("LeftXAxis") < 0)
            {
                if (timeElapsed >= keyDelay)
                {
                    grid.MoveCursorLeft(actionKeyPressed);
                    grid.UpdateCursor();

                    timeElapsed = 0;
                    keyDelay = repeatKeyDelay;
                }
            }
            else if (Input.GetKey(KeyCode.RightArrow) || Input.GetAxis("HorizontalDpad") > 0 || Input.GetAxis("LeftXAxis") > 0)
            {
                if (timeElapsed >= keyDelay)
                {
                    grid.MoveCursorRight(actionKeyPressed);
                    grid.UpdateCursor();

                    timeElapsed = 0;
                    keyDelay = repeatKeyDelay;
                }
            }
            else
            {
                // Releasing both directions re-arms the immediate first step.
                directionalKeyPressed = false;
            }
        }

        // When several keys are held, colour keys take priority over cross, and cross over mark.
        if (Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.JoystickButton0))
        {
            if (grid.currentCell.colorEnabled)
            {
                // Colouring applies to cleared or marked cells. Once action is Color, cells
                // already coloured are skipped rather than cleared, so the drag only fills.
                if ((action == CellAction.Idle || action == CellAction.Color)
                    && (grid.currentCell.state == CellState.Cleared || grid.currentCell.state == CellState.Marked))
                {
                    action = CellAction.Color;
                    grid.currentCell.UpdateCell(action);
                }
                else if (action == CellAction.Idle || action == CellAction.Clear)
                {
                    // Reached only when the press started on a coloured cell or is already
                    // clearing, so the drag clears coloured cells and leaves the others alone.
                    if (grid.currentCell.state == CellState.Colored)
                    {
                        action = CellAction.Clear;
                        grid.currentCell.UpdateCell(action);
                    }
                }
            }
        }
        else if (Input.GetKey(KeyCode.X) || Input.GetKey(KeyCode.JoystickButton2))
        {
            if (grid.currentCell.crossEnabled)
            {
                if ((action == CellAction.Idle || action == CellAction.Cross)
                    && (grid.currentCell.state == CellState.Cleared || grid.currentCell.state == CellState.Marked))
                {
                    action = CellAction.Cross;
                    grid.currentCell.UpdateCell(action);
                }
                else if (action == CellAction.Idle || action == CellAction.Clear)
                {
                    if (grid.currentCell.state == CellState.Crossed)
                    {
                        action = CellAction.Clear;
                        grid.currentCell.UpdateCell(action);
                    }
                }
            }
        }
        else if (Input.GetKey(KeyCode.C) || Input.GetKey(KeyCode.JoystickButton3))
        {
            if (grid.currentCell.markEnabled)
            {
                // Unlike colour and cross, marking only applies to cleared cells, not to marked
                // ones.
                if ((action == CellAction.Idle || action == CellAction.Mark)
                    && grid.currentCell.state == CellState.Cleared)
                {
                    action = CellAction.Mark;
                    grid.currentCell.UpdateCell(action);
                }
                else if (action == CellAction.Idle || action == CellAction.Clear)
                {
                    if (grid.currentCell.state == CellState.Marked)
                    {
                        action = CellAction.Clear;
                        grid.currentCell.UpdateCell(action);
                    }
                }
            }
        }
        else
        {
            // Releasing every action key resets the latch so the next press can choose again.
            action = CellAction.Idle;
        }
    }
}
