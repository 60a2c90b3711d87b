/*
 * Palette swatch: a double click opens the colour panel for its image, a right click gives it to
 * the active UI's secondary colour, and any other click to its primary colour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonColor : MonoBehaviour, IPointerClickHandler
{
	public Image image;

	public void OnPointerClick(PointerEventData eventData)
	{
		// clickCount is tested first, so a double right click also opens the panel.
		if (eventData.clickCount > 1)
		{
			PanelColors.Get.Show(image);
		}
		else if (eventData.button == PointerEventData.InputButton.Right)
		{
			PanelEdit.Get.activeUI.secondaryColor.SetButtonColor(this);
		}
		else
		{
			PanelEdit.Get.activeUI.primaryColor.SetButtonColor(this);
		}
	}

	public void SetColor(Color color)
	{
		image.color = color;

		PanelEdit.Get.activeUI.primaryColor.Refresh();
		PanelEdit.Get.activeUI.secondaryColor.Refresh();
	}
}
