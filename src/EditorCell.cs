/*
 * Makes a grid cell a paint target. A left or right press over the cell reports it and sets the
 * shared static Paint state. While that state holds, entering further cells with a button down
 * reports them too. Reports go through onClickCell with button 0 or 1, and a release ends the
 * drag. Init sets coordinates, square size and name, while Paint and Fade only change the overlay
 * image.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EditorCell : Cell
{	
	public OnClickCell onClickCell;
	public delegate void OnClickCell(EditorCell cell, int mouseButton);

	public Image cellPainted;

	[HideInInspector]
	public Color defaultColor;
	[HideInInspector]
	public Color paintColor;

	bool mouseOver;

	public void Awake ()
	{		
		this.state = CellState.Painted;
		// Because the mouse state is static, every cell's Awake resets it to Idle for all cells.
		Cell.mouseState = Cell.MouseState.Idle;
		cellPainted.color = defaultColor;
	}

	public void Start () {
	}

	public void Init (int x, int y, int size)
	{
		this.x = x;
		this.y = y;

		SetSize (size);

		name = "cell_" + x.ToString () + "_" + y.ToString();
	}

	public void SetSize (int value)
	{
		GetComponent <RectTransform>().sizeDelta = new Vector2 (value, value);
		this.cellPainted.GetComponent <RectTransform>().sizeDelta = new Vector2 (value, value);
	}

	public void OnMouseEnter ()
	{
		mouseOver = true;

		SendMessageUpwards ("OnMouseEnterCell");

		if (Cell.mouseState == Cell.MouseState.Paint) {
		
			if (Input.GetMouseButton (0)) {

				if (onClickCell != null)
					onClickCell (this, 0);			

			} else if (Input.GetMouseButton (1)) {

				if (onClickCell != null)
					onClickCell (this, 1);
			
			} else {
				// Update only sees releases while the pointer is over a cell, so a release
				// elsewhere ends the drag here on re-entry.
				Cell.mouseState = Cell.MouseState.Idle;
			}
		}
	}

	public void OnMouseExit ()
	{
		mouseOver = false;
		SendMessageUpwards ("OnMouseExitCell");
	}

	public void Update ()
	{
		if (mouseOver) {

			if (Cell.mouseState == Cell.MouseState.Idle) {
				
				if (Input.GetMouseButtonDown (0)) {

					Cell.mouseState = Cell.MouseState.Paint;

					if (onClickCell != null)
						onClickCell (this, 0);

				} else if (Input.GetMouseButtonDown (1)) {
					
					Cell.mouseState = Cell.MouseState.Paint;

					if (onClickCell != null)
						onClickCell (this, 1);

				}
			
			} else {
				
				if (Input.GetMouseButtonUp (0) || Input.GetMouseButtonUp (1)) {
					Cell.mouseState = Cell.MouseState.Idle;
				}
			}
		}
	}

	public void Paint (Color color)
	{
		cellPainted.color = paintColor = color;
	}

	public void Fade(float value, float duration)
	{
		// Cells still at defaultColor are skipped, so only painted cells fade.
		if (cellPainted.color != defaultColor)
			cellPainted.DOFade (value, duration);
	}

}
