/*
 * Shows a square cursor image only while cells are interactive and the grid reports a current cell
 * index above -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellCursor : MonoBehaviour
{
    public Grid grid;
    public Image image;

    public void SetSize(int value)
    {
        GetComponent<RectTransform>().sizeDelta = new Vector2(value, value);
    }

    public void Update()
    {
        if (image != null)
            image.enabled = GameCell.interactive && grid.currentCellIndex > -1;
    }
}
