/*
 * Asset for one tutorial step: grid size, solution, starting cell states, message and which cell
 * actions are allowed.
 */
using UnityEngine;

public class STutoStepData : ScriptableObject
{
    public int width;
    public int height;

    public bool[] values;

    public CellState[] states;

    public string message;
    public bool centerMessage;

    public bool colorEnabled;
    public bool crossEnabled;
    public bool markEnabled;
}
