using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class KonamiCode : Singleton<KonamiCode>
{
	public bool done;

	public delegate void OnCode();
	public OnCode onCode;

	private KeyCode[] code = { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.B, KeyCode.A };
	private List<KeyCode> keys = new List<KeyCode>();
	private float dpadX;
	private float dpadY;

	void Update()
	{
		// The d-pad (an axis) and the joypad's B and A buttons count as the keys they stand for.
		float x = Input.GetAxis("HorizontalDpad");
		float y = Input.GetAxis("VerticalDpad");
		KeyCode key = KeyCode.None;

		if (Input.GetKeyDown(KeyCode.UpArrow) || y == 1 && dpadY != 1) key = KeyCode.UpArrow;
		else if (Input.GetKeyDown(KeyCode.DownArrow) || y == -1 && dpadY != -1) key = KeyCode.DownArrow;
		else if (Input.GetKeyDown(KeyCode.LeftArrow) || x == -1 && dpadX != -1) key = KeyCode.LeftArrow;
		else if (Input.GetKeyDown(KeyCode.RightArrow) || x == 1 && dpadX != 1) key = KeyCode.RightArrow;
		else if (Input.GetKeyDown(KeyCode.B) || Input.GetKeyDown(KeyCode.JoystickButton1)) key = KeyCode.B;
		else if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.JoystickButton0)) key = KeyCode.A;
		else if (Input.anyKeyDown) keys.Clear();

		dpadX = x;
		dpadY = y;

		if (key == KeyCode.None) return;

		keys.Add(key);
		if (keys.Count > code.Length) keys.RemoveAt(0);

		if (keys.SequenceEqual(code))
		{
			keys.Clear();
			// The joypad's A that ends the code also presses the selected button: the menus swallow that press.
			done = Input.GetKeyDown(KeyCode.JoystickButton0);

			if (onCode != null)
			{
				onCode();
			}
		}
	}
}
