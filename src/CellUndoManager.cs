/*
 * Records cell changes in groups, one group per undo step, and index counts the groups currently
 * applied. Groups at or after index can be redone. Add opens a new group unless the mouse is
 * dragging, so a whole stroke undoes at once. Undo and Redo move index and return copies of a
 * group for the caller to apply.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CellUndoManager
{
    [System.Serializable]
    public class Change
    {
        public int x;
        public int y;
        public CellState from;
        public CellState to;
    }

    public List<List<Change>> changes;

    public int index;

    public CellUndoManager()
    {
        changes = new List<List<Change>>();
        index = 0;
    }

    public CellUndoManager(CellUndoManager copy)
    {
        // Copies the outer and inner lists, but the Change objects are shared with the source.
        changes = copy.changes.ConvertAll(c => new List<Change>(c));
        index = copy.index;
    }

    public bool CanUndo
    {
        get
        {
            return index > 0;
        }
    }

    public bool CanRedo
    {
        get
        {
            return index < changes.Count;
        }
    }

    public void Add(int x, int y, CellState from, CellState to)
    {
        // A button held but not pressed this frame means the change continues a stroke begun
        // earlier.
        bool drag = (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2))
            && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2);

        // A change made after undos discards the redo tail, and it always starts a new group so it
        // never joins an undone one.
        if (index < changes.Count)
        {
            changes.RemoveRange(index, changes.Count - index);
            drag = false;
        }

        // index 0 covers a drag with no group to join.
        if (!drag || index == 0)
        {
            changes.Add(new List<Change>());
            index++;
        }

        changes[index - 1].Add(new Change { x = x, y = y, from = from, to = to });
    }

    public List<Change> Undo()
    {
        if (index > 0)
        {
            index--;

            // Reversed so changes are undone from last to first. For example, a cell changed twice
            // in one stroke ends at its first from state.
            List<Change> group = new List<Change>(changes[index]);
            group.Reverse();
            return group;
        }

        return null;
    }

    public List<Change> Redo()
    {
        if (index < changes.Count)
        {
            index++;
            return new List<Change>(changes[index - 1]);
        }

        return null;
    }
}
