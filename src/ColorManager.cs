/*
 * Holds the main and highlight colours. SetMainColor stores a new main colour and passes it to the
 * listeners of onMainColorChangedEvent.
 */
using UnityEngine;

public class ColorManager : Singleton<ColorManager>
{
	public Color mainColor = new Color(46f / 255f, 53f / 255f, 63f / 255f);
	public Color highlightColor = new Color(1f, 174f / 255f, 0f, 0.5f);

	public ColorEvent onMainColorChangedEvent = new ColorEvent();

	public void SetMainColor(Color color)
	{
		mainColor = color;
		onMainColorChangedEvent.Invoke(color);
	}
}
