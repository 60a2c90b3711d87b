/*
 * Shows the paint color, either linked to a ButtonColor whose later image-color changes Refresh
 * picks up, or fixed through SetColor, which drops the link.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedColor : MonoBehaviour 
{
	public Image image;
	public ButtonColor buttonColor { get; private set; }

	public void SetButtonColor(ButtonColor button)
	{
		buttonColor = button;
		image.color = buttonColor.image.color;
	}

	public void SetColor(Color color)
	{
		buttonColor = null;
		image.color = color;
	}

	public void Refresh()
    {
		if (buttonColor != null)
			image.color = buttonColor.image.color;
	}
}
