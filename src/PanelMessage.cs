/*
 * Modal message box with a caption, a message and one or two buttons, each tied to an optional
 * callback stored when it opens. Clicking either button hides the panel before running its
 * callback, so the callback can reopen the box with new content.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PanelMessage : TPanel  
{
	public static PanelMessage Get;

	public PanelDragBehavior dragBehaviour;

	public Image background;
	public Text labelCaption;
	public Text labelMessage;
	public PButton button1;
	public PButton button2;

	private UnityAction onDoAction1;
	private UnityAction onDoAction2;

	private NavigationGroup navGroup;

	private void Awake()
	{
		navGroup = GetComponent<NavigationGroup>();
	}

	public override void Init()
	{
		Get = this;
		base.Init();
	}

	/// <summary>
	/// Activates the GameObject directly. A null second label hides the second button's container
	/// and focuses the first button; otherwise focus goes to the second. The draggable flag turns
	/// the drag behavior on or off for this message only.
	/// </summary>
	public void Open(string message, string caption, string button1label, string button2label = null, UnityAction onClickButton1 = null, UnityAction onClickButton2 = null, bool draggable = false)
	{
		gameObject.SetActive(true);

		dragBehaviour.enabled = draggable;

		labelCaption.text = caption;
		labelMessage.text = message;
		button1.SetText(button1label);

		if (button2label != null)
		{
			button2.transform.parent.gameObject.SetActive(true);
			button2.SetText(button2label);
			navGroup.selectables[1].Select();
		}
		else
		{
			button2.transform.parent.gameObject.SetActive(false);
			navGroup.selectables[0].Select();
		}

		// Both callbacks are replaced on each Open, so a null argument clears the action left by
		// an earlier message.
		onDoAction1 = onClickButton1;
		onDoAction2 = onClickButton2;
	}

	public void OnClickButton1()
	{
		gameObject.SetActive(false);
		if (onDoAction1 != null)
		{
			onDoAction1();
		}
	}

	public void OnClickButton2()
	{
		gameObject.SetActive(false);
		if (onDoAction2 != null)
		{
			onDoAction2();
		}
	}

	private void ColorChanged(Color newColor)
	{
		// Only recolors when a background image is assigned.
		if (background != null)
		{
			background.color = newColor;
		}
	}
}
