/*
 * Turns Unity axis and button readings into menu-style presses for player one, player two or both.
 * GetButtonGUIRaw maps each ButtonType to an axis sign, a joystick button or a keyboard key.
 * GetButtonGUI throttles those readings with one shared timestamp. Both joystick constant sets
 * name the same Input Manager axes and buttons, so Player1 and Player2 queries read the same
 * input. Only the keyboard fallbacks differ between them.
 */
using UnityEngine;

public class CustomInputManager
{
	public enum PlayerType
	{
		Both,
		Player1,
		Player2,
	}
	
	public enum ButtonType
	{
		None,
		Left,
		Right,
		Up,
		Down,
		ButtonA,
		ButtonB,
		ButtonX,
		ButtonY,
		ButtonPlus,
		ButtonMinus
		
	}
	
	
	public const string JOYSTICK_0_AXIS_X = "Horizontal";
	public const string JOYSTICK_0_AXIS_Y = "Vertical";
	
	public const string JOYSTICK_0_BUTTON_O 		= "Fire1";
	public const string JOYSTICK_0_BUTTON_A 		= "Fire2";
	public const string JOYSTICK_0_BUTTON_X 		= "Horizontal";
	public const string JOYSTICK_0_BUTTON_Y 		= "Vertical";
	public const string JOYSTICK_0_BUTTON_PLUS 		= "Fire3";
	public const string JOYSTICK_0_BUTTON_MINUS 	= "Jump";
		
	public const string JOYSTICK_1_AXIS_X = "Horizontal";
	public const string JOYSTICK_1_AXIS_Y = "Vertical";
	
	public const string JOYSTICK_1_BUTTON_O 		= "Fire1";
	public const string JOYSTICK_1_BUTTON_A 		= "Fire2";
	public const string JOYSTICK_1_BUTTON_X 		= "Horizontal";
	public const string JOYSTICK_1_BUTTON_Y 		= "Vertical";
	public const string JOYSTICK_1_BUTTON_PLUS 		= "Fire3";
	public const string JOYSTICK_1_BUTTON_MINUS 	= "Jump";
	
	public static bool joysticks_available = false;
	
	/// <summary>
	/// Sets joysticks_available once from the controllers connected at call time. It does not run
	/// again by itself, so a controller plugged in later goes unseen until init is called again.
	/// </summary>
	public static void init ()
	{
		if (Input.GetJoystickNames ().Length > 0) {
			joysticks_available = true;
		} else {
			joysticks_available = false;
		}
	}
	
	/// <summary>
	/// The axis value is added twice (Horizontal for an X axis, Vertical for a Y axis), so 0.5 gives
	/// 1.0. Callers only test the sign.
	/// </summary>
	public static float GetAxis (string axis)
	{
		float result = 0;
		
		result += Input.GetAxis (axis);
		result += axis == JOYSTICK_0_AXIS_X || axis == JOYSTICK_1_AXIS_X ? Input.GetAxis ("Horizontal") : Input.GetAxis ("Vertical");
		
		return result;
	}
	
	public static bool GetButton (string but)
	{
		bool result = false;
		
		result = Input.GetButton (but);
		
		return result;
	}
	
	/// <summary>
	/// This holds the time of the last accepted press. It is shared by every button and player, so
	/// a press of any button blocks all of them for the delay.
	/// </summary>
	static float last_time_button ;
	public static bool GetButtonGUI (ButtonType but, PlayerType player)
	{
		return GetButtonGUI (but, player, 0.2f);
	}
	
	/// <summary>
	/// A press counts only when more than delay seconds have passed since the last accepted one.
	/// For example, with an accepted press at 1.00s and the default 0.2s, calls at 1.15s return
	/// false and calls after 1.20s read the input again. The timestamp moves only on a press, and
	/// realtimeSinceStartup is unaffected by Time.timeScale, so a paused game still throttles.
	/// </summary>
	public static bool GetButtonGUI (ButtonType but, PlayerType player, float delay)
	{
		if (Time.realtimeSinceStartup - last_time_button > delay) {
			bool button = GetButtonGUIRaw (but, player);
			if ( button ){
				last_time_button = Time.realtimeSinceStartup;
			}
			return button;
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Joystick buttons are checked with GetButton and are true while held. Keys are checked with
	/// GetKeyUp and are true only on the frame the key is released.
	/// </summary>
	public static bool GetButtonGUIRaw (ButtonType but, PlayerType player)
	{
		switch (but) {	
		case ButtonType.Left:
			if (player == PlayerType.Both) {
				return GetAxis (JOYSTICK_0_AXIS_X) < 0 || GetAxis (JOYSTICK_1_AXIS_X) < 0;
			} else if (player == PlayerType.Player1) {
				return GetAxis (JOYSTICK_0_AXIS_X) < 0;
			} else if (player == PlayerType.Player2) {
				return GetAxis (JOYSTICK_1_AXIS_X) < 0;
			}
			break;
			
		case ButtonType.Right:
			if (player == PlayerType.Both) {
				return GetAxis (JOYSTICK_0_AXIS_X) > 0 || GetAxis (JOYSTICK_1_AXIS_X) > 0;
			} else if (player == PlayerType.Player1) {
				return GetAxis (JOYSTICK_0_AXIS_X) > 0;
			} else if (player == PlayerType.Player2) {
				return GetAxis (JOYSTICK_1_AXIS_X) > 0;
			}
			break;
			
		case ButtonType.Up:
			if (player == PlayerType.Both) {
				return GetAxis (JOYSTICK_0_AXIS_Y) > 0 || GetAxis (JOYSTICK_1_AXIS_Y) > 0;
			} else if (player == PlayerType.Player1) {
				return GetAxis (JOYSTICK_0_AXIS_Y) > 0;
			} else if (player == PlayerType.Player2) {
				return GetAxis (JOYSTICK_1_AXIS_Y) > 0;
			}
			break;
			
		case ButtonType.Down:
			if (player == PlayerType.Both) {
				return GetAxis (JOYSTICK_0_AXIS_Y) < 0 || GetAxis (JOYSTICK_1_AXIS_Y) < 0;
			} else if (player == PlayerType.Player1) {
				return GetAxis (JOYSTICK_0_AXIS_Y) < 0;
			} else if (player == PlayerType.Player2) {
				return GetAxis (JOYSTICK_1_AXIS_Y) < 0;
			}
			break;
		
		// Return is the keyboard fallback for player one and for Both. Player2 uses Keypad0
		// instead, and has no key for ButtonB.
		case ButtonType.ButtonA:
			if (player == PlayerType.Both) {
				return (GetButton (JOYSTICK_0_BUTTON_O) || GetButton (JOYSTICK_1_BUTTON_O)
				        || Input.GetKeyUp (KeyCode.Return));
			} else if (player == PlayerType.Player1) {
				return GetButton (JOYSTICK_0_BUTTON_O) || Input.GetKeyUp (KeyCode.Return);
			} else if (player == PlayerType.Player2) {
				return GetButton (JOYSTICK_1_BUTTON_O) || Input.GetKeyUp (KeyCode.Keypad0);
			}
			break;
		
		case ButtonType.ButtonB:
			if (player == PlayerType.Both) {
				return (GetButton (JOYSTICK_0_BUTTON_A) || GetButton (JOYSTICK_1_BUTTON_A)
				        || Input.GetKeyUp (KeyCode.Backspace));
			} else if (player == PlayerType.Player1) {
				return GetButton (JOYSTICK_0_BUTTON_A) || Input.GetKeyUp (KeyCode.Backspace);
			} else if (player == PlayerType.Player2) {
				return GetButton (JOYSTICK_1_BUTTON_A);
			}
			break;
		
		// X, Y, Plus and Minus ignore the player argument and check only the joystick-0 names plus
		// one key each.
		case ButtonType.ButtonX:
			return Input.GetKeyUp (KeyCode.X) || GetButton (JOYSTICK_0_BUTTON_X);
		
		case ButtonType.ButtonY:
			return Input.GetKeyUp (KeyCode.Y) || GetButton (JOYSTICK_0_BUTTON_Y);
		
		case ButtonType.ButtonPlus:			
			return Input.GetKeyUp (KeyCode.KeypadPlus) || GetButton (JOYSTICK_0_BUTTON_PLUS);
		
		case ButtonType.ButtonMinus:
			return Input.GetKeyUp (KeyCode.KeypadMinus) || GetButton (JOYSTICK_0_BUTTON_MINUS);

		case ButtonType.None:
			return false;
		}
		
		return false;
	}
	
}
