/*
 * Drag handle that shifts its parent RectTransform by each pointer delta, so dragging it moves the
 * whole panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PanelDragBehavior : MonoBehaviour, IDragHandler
{
	public void OnDrag(PointerEventData eventData)
	{
		RectTransform panel = transform.parent.GetComponent<RectTransform>();
		panel.anchoredPosition = panel.anchoredPosition + eventData.delta;
	}
}
