/*
 * Keeps a linear undo/redo history of puzzle states (bool arrays) and picture states (SColor
 * arrays). Each Add copies the given arrays into a new Action, drops any redo tail beyond the
 * current position and advances index. Undo steps back and rebuilds a full state by searching
 * backwards separately for the latest values and the latest colors. Redo steps forward and returns
 * the stored Action as it is.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Snapshot of one edit. Either array may be null when the edit touched only the other target.
/// </summary>
public class Action
{
    public ActionTarget target;
    public bool[] values;
    public SColor[] colors;

    /// <summary>
    /// Copies the array so that later changes by the caller leave the history alone. A null
    /// argument throws here on values.Length, unlike the two-array constructor.
    /// </summary>
    public Action(bool[] values)
    {
        target = ActionTarget.Puzzle;
        this.values = new bool[values.Length];
        Array.Copy(values, this.values, values.Length);
    }

    public Action(SColor[] colors)
    {
        target = ActionTarget.Picture;
        this.colors = new SColor[colors.Length];
        Array.Copy(colors, this.colors, colors.Length);
    }

    /// <summary>
    /// Marks both targets. A null argument leaves that field null, and Undo treats a null field as
    /// "look further back".
    /// </summary>
    public Action(bool[] values, SColor[] colors)
    {
        target = ActionTarget.Picture | ActionTarget.Puzzle;
        
        if (values != null)
        {
            this.values = new bool[values.Length];
            Array.Copy(values, this.values, values.Length);
        }

        if (colors != null)
        {
            this.colors = new SColor[colors.Length];
            Array.Copy(colors, this.colors, colors.Length);
        }
    }
}

public class ActionManager
{
    public List<Action> actions;
    
    /// <summary>
    /// Position of the current state in actions. It is -1 when the list is empty, and after n adds
    /// with no undo it is n-1.
    /// </summary>
    public int index;

    public ActionManager()
    {
        actions = new List<Action>();
        index = -1;
    }

    public bool CanUndo
    {
        get
        {
            // Index 0 is the starting state, so history can never be undone past it.
            return index > 0;
        }
    }

    public bool CanRedo
    {
        get
        {
            return index < actions.Count - 1;
        }
    }

	public void Add(bool[] values)
	{
		// Discards the states that were undone. With 4 actions and index 1, RemoveRange(2, 2)
		// leaves 2 actions, and the new one is appended at index 2.
		if (index > -1 && index < actions.Count - 1)
		{
			actions.RemoveRange(index + 1, actions.Count - index - 1);
		}

		actions.Add(new Action(values));
		index++;
	}

	public void Add(SColor[] colors)
	{
		if (index > -1 && index < actions.Count - 1)
		{
			actions.RemoveRange(index + 1, actions.Count - index - 1);
		}

		actions.Add(new Action(colors));
		index++;
	}

	public void Add(bool[] values, SColor[] colors)
	{
		if (index > -1 && index < actions.Count - 1)
		{
			actions.RemoveRange(index + 1, actions.Count - index - 1);
		}

		actions.Add(new Action(values, colors));
		index++;
	}
    
    public Action Undo()
    {
        if (index > 0)
        {
            index--;

            bool[] values = null;
            // Walks back from the new position because the action there may hold only colors. The
            // nearest earlier entry with values gives the puzzle state in force; colors are found
            // the same way below.
            for (int i = index; i >= 0; i--)
            {
                if (actions[i].values != null)
                {
                    values = actions[i].values;
                    break;
                }
            }

            SColor[] colors = null;
            for (int i = index; i >= 0; i--)
            {
                if (actions[i].colors != null)
                {
                    colors = actions[i].colors;
                    break;
                }
            }

            // Returns a fresh Action built from copies, so the caller cannot change the stored
            // history through it.
            return new Action(values, colors);
        }
        
        return null;
    }
    
    public Action Redo()
    {
        if (index < actions.Count - 1)
        {
            index++;
            // Returns the stored Action itself, which may carry only one of the two arrays.
            return actions[index];
        }
        
        return null;
    }
}
