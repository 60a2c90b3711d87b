/*
 * Remembers the chosen cursor type; on UIController's show-mouse event it sets visibility from
 * enableDisplay and re-applies that cursor, and on hide-mouse it restores the system cursor while
 * keeping the choice.
 */
using UnityEngine;

public class MouseManager : MonoBehaviour
{
	public static MouseManager Get;

	public Texture2D[] cursors;
	public bool enableDisplay;

	private CursorType cursorType;

	void Awake()
	{
		Get = this;
	}

	void Start()
	{
		Singleton<UIController>.Get.onShowMouse += OnShowMouse;
		Singleton<UIController>.Get.onHideMouse += OnHideMouse;
	}

	public void SetCursor(CursorType type)
	{
		cursorType = type;
		// An index past the end of cursors falls back to the system cursor.
		Cursor.SetCursor((int)type < cursors.Length ? cursors[(int)type] : null, Vector2.zero, CursorMode.Auto);
	}

	void OnShowMouse()
	{
		Cursor.visible = enableDisplay;
		SetCursor(cursorType);
	}

	void OnHideMouse()
	{
		Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
	}
}
