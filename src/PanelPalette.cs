/*
 * Paints button i's image with palette color i; buttons needs at least paletteColors.Length
 * entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelPalette : MonoBehaviour
{
	public Color[] paletteColors;

	public ButtonColor[] buttons;

	void Start () 
	{
	}

	public void ResetColors()
	{
		for (int i = 0 ; i < paletteColors.Length ; i++)
		{
			buttons[i].image.color = paletteColors[i];
		}
	}
}
