using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NavigationGroup : MonoBehaviour
{
	public Selectable[] selectables;

	public Selectable selected { get; set; }

	void Awake()
	{
		if (selectables == null || selectables.Length == 0)
		{
			selectables = GetComponentsInChildren<Selectable>();
		}

		if (selectables.Length > 0)
		{
			selected = selectables[0];
		}
	}

	void Update()
	{
		GameObject current = EventSystem.current.currentSelectedGameObject;
		Selectable selectable = System.Array.Find(selectables, s => s != null && s.gameObject == current);

		if (current == null || selectable == null) return;

		// A selection that has just come into the group is only recorded, so one key press moves it once.
		if (selectable != selected)
		{
			selected = selectable;
			return;
		}

		// Arrow keys move the selection as the d-pad does in UIController.
		AxisEventData axis = new AxisEventData(EventSystem.current);
		axis.moveDir = MoveDirection.None;

		if (Input.GetKeyDown(KeyCode.UpArrow)) axis.moveDir = MoveDirection.Up;
		else if (Input.GetKeyDown(KeyCode.DownArrow)) axis.moveDir = MoveDirection.Down;
		else if (Input.GetKeyDown(KeyCode.LeftArrow)) axis.moveDir = MoveDirection.Left;
		else if (Input.GetKeyDown(KeyCode.RightArrow)) axis.moveDir = MoveDirection.Right;

		// The move comes at the end of the frame, once UIController has taken the key's input type.
		if (axis.moveDir != MoveDirection.None)
		{
			StartCoroutine(Move(current, axis));
		}
	}

	IEnumerator Move(GameObject current, AxisEventData axis)
	{
		yield return new WaitForEndOfFrame();
		ExecuteEvents.Execute(current, axis, ExecuteEvents.moveHandler);
	}

	public void SelectFirst()
	{
		if (selectables.Length == 0)
		{
			selectables = GetComponentsInChildren<Selectable>();
		}

		selected = selectables[0];
		selected.Select();
	}

	public void Clear()
	{
		selectables = new Selectable[0];
		selected = null;
	}

	public void SetNavigation(bool enabled)
	{
		Navigation navigation = new Navigation();
		navigation.mode = enabled ? Navigation.Mode.Automatic : Navigation.Mode.None;

		for (int i = 0; i < selectables.Length; i++)
		{
			selectables[i].navigation = navigation;
		}
	}
}
