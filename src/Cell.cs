/*
 * Holds a grid cell's coordinates and state, plus one drag mode shared statically by every cell.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cell : MonoBehaviour
{
    public static MouseState mouseState;

    public enum MouseState
    {
        Idle,
        Clear,
        Color,
        Cross,
        Paint,
        Mark
    }

    public CellState state;

    public int x;
    public int y;
}
