/*
 * Holds the scene's panels, initializes each in Awake, and offers a static lookup for an active
 * panel.
 */
using UnityEngine;

public class PanelManager : MonoBehaviour 
{
	public static PanelManager instance;

	public TPanel[] panels;

	public void Awake()
	{
		instance = this;

		for (int i = 0; i < panels.Length; i++)
		{
			panels[i].Init();
		}
	}

	/// <summary>
	/// Returns the first active and enabled panel in array order and logs it; returns null when
	/// none is active.
	/// </summary>
	public static TPanel GetActivePanel()
	{
		for (int i = 0; i < instance.panels.Length; i++)
		{
			if (instance.panels[i].isActiveAndEnabled)
			{
				print("yep -> " + instance.panels[i]);
				return instance.panels[i];
			}
		}

		return null;
	}
}
