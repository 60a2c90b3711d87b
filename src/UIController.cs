/*
 * A singleton that tracks which device is in use and turns buttons and D-pad presses into UI
 * callbacks. Each Update first toggles cursor visibility when controlMouseDisplay is set. A hidden
 * cursor reappears on mouse movement or a left click, and a visible one hides on any non-mouse key
 * or non-zero gamepad axis. Button handling then runs only when timer is 0. It sets inputType
 * through ChangeInputType, fires the matching delegate, and sends D-pad moves to the selected UI
 * object. Presses that fire a delegate or move the selection start a 0.15 s cooldown that the end
 * of Update counts down.
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class UIController : Singleton<UIController>
{
	public enum InputType
	{
		Mouse,
		Keyboard,
		Joypad
	}
	
	/// <summary>
	/// Last device detected; it is changed only through ChangeInputType, so onChangeInputType stays
	/// in step with it.
	/// </summary>
	public InputType inputType;
	public delegate void OnChangeInputType(InputType type);
	
	public OnChangeInputType onChangeInputType;
	
	public delegate void OnHideMouse();
	public delegate void OnShowMouse();
	public OnHideMouse onHideMouse;
	public OnShowMouse onShowMouse;
	
	public delegate void OnPressButton();
	public OnPressButton onPressStart;
	public OnPressButton onPressLShoulder;
	public OnPressButton onPressRShoulder;
	public OnPressButton onPressB;
	
	public OnPressButton onPressEscape;
	
	public bool controlMouseDisplay;
	/// <summary>
	/// Snapshot taken in Start and in HideMouse; while the cursor is hidden, any difference from it
	/// counts as mouse movement.
	/// </summary>
	public Vector3 mousePosition;
	
	/// <summary>
	/// 0 means input is accepted this frame; a positive value is the remaining cooldown in seconds.
	/// </summary>
	float timer;
	/// <summary>
	/// With this value a held D-pad direction moves the selection about once per 0.15 s plus a
	/// frame, so under seven times a second.
	/// </summary>
	float timeBetweenInputs = 0.15f;
	GameObject currentButton;
	AxisEventData currentAxis;
	
	bool mouseVisibility;
	
	/// <summary>
	/// The cursor starts hidden, so the first mouse movement or left click makes it visible and
	/// switches to Mouse.
	/// </summary>
	void Start()
	{
		mousePosition = Input.mousePosition;
		Cursor.visible = false;
	}
	
	/// <summary>
	/// Notifies only when the type actually changes, so repeated presses on the same device do not
	/// fire onChangeInputType again.
	/// </summary>
	void ChangeInputType(InputType type)
	{
		InputType oldInputType = inputType;
		inputType = type;
		
		if(inputType != oldInputType)
		{
			if(onChangeInputType != null)
				onChangeInputType(inputType);
		}
	}
	
	void Update()
	{
		if(controlMouseDisplay)
		{
			if(!Cursor.visible)
			{
				// && binds tighter than ||, so this is true on movement or on a left click with no
				// right or middle click in the same frame.
				if(mousePosition != Input.mousePosition || Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2))
				{
					ChangeInputType(InputType.Mouse);
					ShowMouse();
				}
			}
			else
			{
				// anyKeyDown also counts mouse buttons, hence the check below. A gamepad button
				// also lands here as Keyboard, and the button block further down may set Joypad
				// later in the same frame.
				if(Input.anyKeyDown)
				{
					if(!Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2))
					{
						ChangeInputType(InputType.Keyboard);
						HideMouse();
					}
				}
				else
				{
					// Gamepad axes only hide the cursor here; the input type changes in the block
					// below.
					if(Input.GetAxis("TriggerLeft") != 0)
					{
						HideMouse();
					}
					else
					if(Input.GetAxis("TriggerRight") != 0)
					{
						HideMouse();
					}
					else
					if(Input.GetAxis("LeftXAxis") != 0 || Input.GetAxis("LeftYAxis") != 0)
					{
						HideMouse();
					}
					else
					if(Input.GetAxis("RightXAxis") != 0 || Input.GetAxis("RightYAxis") != 0)
					{
						HideMouse();
					}
					else
					if(Input.GetAxis("HorizontalDpad") == 1)
					{
						HideMouse();
					}
					else
					if(Input.GetAxis("HorizontalDpad") == -1)
					{
						HideMouse();
					}
					else
					if(Input.GetAxis("VerticalDpad") == 1)
					{
						HideMouse();
					}
					else
					if(Input.GetAxis("VerticalDpad") == -1)
					{
						HideMouse();
					}
				}
			}
		}
		
		// Everything in this block is skipped while a cooldown runs.
		if(timer == 0)
		{
			// A new AxisEventData bound to the current EventSystem is built each time, and the
			// selected object is read now, so a move targets whatever is selected this frame.
			currentAxis = new AxisEventData(EventSystem.current);
			currentButton = EventSystem.current.currentSelectedGameObject;
			
			// A only switches to Joypad; it fires no delegate and starts no cooldown.
			if(Input.GetKeyDown(KeyCode.JoystickButton0))
			{
				//A
				ChangeInputType(InputType.Joypad);
			}
			else
			if(Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetKeyDown(KeyCode.Backspace))
			{
				// Backspace acts as the keyboard equivalent of B, and both fire onPressB.
				if(Input.GetKeyDown(KeyCode.JoystickButton1))
				{//B
					ChangeInputType(InputType.Joypad);
				}
				if(Input.GetKeyDown(KeyCode.Backspace))
				{//B
					ChangeInputType(InputType.Keyboard);
				}
				
				if(onPressB != null)
					onPressB();
					
				timer = timeBetweenInputs;
			}
			
			// X is a separate if, so it does not stop the checks that follow.
			if(Input.GetKeyDown(KeyCode.JoystickButton2))
			{//X
				ChangeInputType(InputType.Joypad);
			}
			// This starts a new else chain, so a Y press skips every later button, axis and key
			// check in that frame.
			if(Input.GetKeyDown(KeyCode.JoystickButton3))
			{//Y
				ChangeInputType(InputType.Joypad);
			}
			else
			if(Input.GetKeyDown(KeyCode.JoystickButton6))
			{//Back
				ChangeInputType(InputType.Joypad);
			}
			else
			if(Input.GetKeyDown(KeyCode.JoystickButton7))
			{//Start
				if(Input.GetKeyDown(KeyCode.JoystickButton7))
				{
					ChangeInputType(InputType.Joypad);
				}
			
				if(onPressStart != null)
					onPressStart();
					
				timer = timeBetweenInputs;
			}
			else
			if(Input.GetKeyDown(KeyCode.JoystickButton4) || Input.GetKeyDown(KeyCode.PageUp))
			{
				if(Input.GetKeyDown(KeyCode.JoystickButton4))
				{//LeftShoulder
					ChangeInputType(InputType.Joypad);
				}
				if(Input.GetKeyDown(KeyCode.PageUp))
				{//LeftShoulder
					ChangeInputType(InputType.Keyboard);
				}
			
				if(onPressLShoulder != null)
					onPressLShoulder();
					
				timer = timeBetweenInputs;
			}
			else
			if(Input.GetKeyDown(KeyCode.JoystickButton5) || Input.GetKeyDown(KeyCode.PageDown))
			{//RightShoulder
				if(Input.GetKeyDown(KeyCode.JoystickButton5))
				{
					ChangeInputType(InputType.Joypad);
				}
				if(Input.GetKeyDown(KeyCode.PageDown))
				{
					ChangeInputType(InputType.Keyboard);
				}
			
				if(onPressRShoulder != null)
					onPressRShoulder();
					
				timer = timeBetweenInputs;
			}
			else
			if(Input.GetAxis("TriggerLeft") != 0)
			{
				//L2
				ChangeInputType(InputType.Joypad);
			}
			else
			if(Input.GetAxis("TriggerRight") != 0)
			{
				//R2
				ChangeInputType(InputType.Joypad);
			}
			else
			if(Input.GetAxis("LeftXAxis") != 0 || Input.GetAxis("LeftYAxis") != 0)
			{
				//Left Joystick
				ChangeInputType(InputType.Joypad);
			}
			else
			if(Input.GetAxis("RightXAxis") != 0 || Input.GetAxis("RightYAxis") != 0)
			{
				//Right Joystick
				ChangeInputType(InputType.Joypad);
			}
			else
			if(Input.GetAxis("HorizontalDpad") == 1)
			{
				//D-Pad Right
				ChangeInputType(InputType.Joypad);
				
				// Only an axis value of exactly 1 or -1 counts, so a partly pressed D-pad axis
				// moves nothing. The move event is sent to the selected UI object.
				currentAxis.moveDir = MoveDirection.Right;
				ExecuteEvents.Execute(currentButton, currentAxis, ExecuteEvents.moveHandler);
				
				timer = timeBetweenInputs;
			}
			else
			if(Input.GetAxis("HorizontalDpad") == -1)
			{
				//D-Pad Left
				ChangeInputType(InputType.Joypad);
				
				currentAxis.moveDir = MoveDirection.Left;
				ExecuteEvents.Execute(currentButton, currentAxis, ExecuteEvents.moveHandler);
				
				timer = timeBetweenInputs;
			}
			else
			if(Input.GetAxis("VerticalDpad") == 1)
			{
				//D-Pad Up
				ChangeInputType(InputType.Joypad);
				
				currentAxis.moveDir = MoveDirection.Up;
				ExecuteEvents.Execute(currentButton, currentAxis, ExecuteEvents.moveHandler);
				
				timer = timeBetweenInputs;
			}
			else
			if(Input.GetAxis("VerticalDpad") == -1)
			{
				//D-Pad Down
				ChangeInputType(InputType.Joypad);
				
				currentAxis.moveDir = MoveDirection.Down;
				ExecuteEvents.Execute(currentButton, currentAxis, ExecuteEvents.moveHandler);
				
				timer = timeBetweenInputs;
			}
			else
			if(Input.GetKeyDown(KeyCode.LeftArrow))
			{
				//Left
				ChangeInputType(InputType.Keyboard);
			}
			else
			if(Input.GetKeyDown(KeyCode.RightArrow))
			{
				//Right
				ChangeInputType(InputType.Keyboard);
			}
			else
			if(Input.GetKeyDown(KeyCode.UpArrow))
			{
				//Up
				ChangeInputType(InputType.Keyboard);
			}
			else
			if(Input.GetKeyDown(KeyCode.DownArrow))
			{
				//Down
				ChangeInputType(InputType.Keyboard);
			}
			else
			if(Input.GetKeyDown(KeyCode.Return))
			{
				//Enter
				ChangeInputType(InputType.Keyboard);
			}
			else
			if(Input.GetKeyDown(KeyCode.Space))
			{
				//Space
				ChangeInputType(InputType.Keyboard);
			}
			else
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				//Escape
				
				if(Input.GetKeyDown(KeyCode.Escape))
				{
					ChangeInputType(InputType.Keyboard);
				}
			
				if(onPressEscape != null)
					onPressEscape();
					
				timer = timeBetweenInputs;
			}
		}
		
		// The value is clamped back to 0 rather than left negative, because the block above only
		// runs when timer is exactly 0.
		if(timer > 0)
		{
			timer -= Time.deltaTime;
		}
		else
		{
			timer = 0;
		}
	}
	
	void ShowMouse()
	{
		Cursor.visible = true;
		
		if(onShowMouse != null)
			onShowMouse();
	}
	
	/// <summary>
	/// Taking a fresh snapshot keeps the cursor hidden until the mouse really moves away from where
	/// it is now.
	/// </summary>
	void HideMouse()
	{
		mousePosition = Input.mousePosition;
		Cursor.visible = false;
		
		if(onHideMouse != null)
			onHideMouse();
	}
}
