/*
 * Wraps a Toggle so OnToggleOn fires only on turning on; Toggle() switches it on, which fires
 * nothing if it was already on.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PToggleTab : MonoBehaviour
{
	public Toggle toggle;

	public UnityEvent OnToggleOn = new UnityEvent();

	void Awake()
	{
		toggle.onValueChanged.AddListener(OnValueChanged);
	}

	void OnValueChanged(bool isOn)
	{
		if (isOn)
		{
			OnToggleOn.Invoke();
		}
	}

	public void Toggle()
	{
		toggle.isOn = true;
	}
}
