/*
 * Forwards colouring, grid fading and end-of-animation calls to each active LogoCell under this
 * object, found again on every call.
 */
using UnityEngine;

public class Logo : MonoBehaviour
{
	public void Show(bool animate)
	{
		foreach (LogoCell cell in GetComponentsInChildren<LogoCell>())
		{
			cell.Color(animate);
		}
	}

	public void HideGrid()
	{
		foreach (LogoCell cell in GetComponentsInChildren<LogoCell>())
		{
			cell.FadeFrame();
		}
	}

	public void EndAnimation()
	{
		foreach (LogoCell cell in GetComponentsInChildren<LogoCell>())
		{
			cell.EndAnimation();
		}
	}
}
