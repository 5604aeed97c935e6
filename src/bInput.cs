/*
 * Maps logical button names to key code lists and answers held, down and up queries by checking
 * each code until one matches. Every match records the producing device in the static
 * lastInputDevice. Update rebuilds the table when that device changes, and Start picks an initial
 * device from connected joysticks. Table and device are static and shared by all instances; a
 * query before the first Setup finds no names and logs a warning.
 */
using UnityEngine;
using System.Collections.Generic;

public class bInput : MonoBehaviour
{
	/// <summary>
	/// Scans stop at the first pressed code in array order, so when several are held the earlier
	/// entry decides the recorded device, such as a numbered pad button before JoystickButton0.
	/// </summary>
	private static Dictionary<string, KeyCode[]> buttonTable = new Dictionary<string, KeyCode[]>();
	
	public enum InputDevice
	{
		None,
		Keyboard,
		Mouse,
		Joystick,
		PSPadOnPC,
		Unknown,
	}
	private static InputDevice lastInputDevice = InputDevice.None;
	/// <summary>
	/// Device seen at the previous Update; a difference from lastInputDevice triggers Setup.
	/// </summary>
	private static InputDevice pastInputDevice;
	public static InputDevice LastInputDevice
	{
		get{ return lastInputDevice; }
	}
	
	void Start()
	{
		// Because lastInputDevice is static, a device already recorded by an earlier instance or
		// query is kept rather than redetected.
		if(lastInputDevice == InputDevice.None)
		{
			if(Input.GetJoystickNames().Length > 0)
			{
				lastInputDevice = distinctionJoystickType(0);
			}
			else
			{
				lastInputDevice = InputDevice.Keyboard;
			}
		}
		
		pastInputDevice = lastInputDevice;
		
		Setup();
	}
	
	void Update()
	{
		if(pastInputDevice != lastInputDevice)
		{
			Setup();
		}
		pastInputDevice = lastInputDevice;
	}
	
	public static void Setup()
	{
		// Clear must come first because Dictionary.Add throws on a key that is already present.
		buttonTable.Clear();
		buttonTable.Add(
			"DownExtend",
			new KeyCode[]{
							KeyCode.Joystick1Button0,
							KeyCode.Joystick2Button0,
							KeyCode.Joystick3Button0,
							KeyCode.Joystick4Button0,
							KeyCode.JoystickButton0,
							KeyCode.S,
						 });
		buttonTable.Add(
			"RightExtend",
			new KeyCode[]{
							KeyCode.Joystick1Button1,
							KeyCode.Joystick2Button1,
							KeyCode.Joystick3Button1,
							KeyCode.Joystick4Button1,
							KeyCode.JoystickButton1,
							KeyCode.D,
						 });
		buttonTable.Add(
			"LeftExtend",
			new KeyCode[]{
							KeyCode.Joystick1Button2,
							KeyCode.Joystick2Button2,
							KeyCode.Joystick3Button2,
							KeyCode.Joystick4Button2,
							KeyCode.JoystickButton2,
							KeyCode.A,
						 });
		buttonTable.Add(
			"UpExtend",
			new KeyCode[]{
							KeyCode.Joystick1Button3,
							KeyCode.Joystick2Button3,
							KeyCode.Joystick3Button3,
							KeyCode.Joystick4Button3,
							KeyCode.JoystickButton3,
							KeyCode.W
						 });
		// Option answers to buttons 6 and 7 on any pad, plus several keys and the right mouse
		// button.
		buttonTable.Add(
			"Option",
			new KeyCode[]{
							KeyCode.Joystick1Button6,
							KeyCode.Joystick1Button7,
							KeyCode.Joystick2Button6,
							KeyCode.Joystick2Button7,
							KeyCode.Joystick3Button6,
							KeyCode.Joystick3Button7,
							KeyCode.Joystick4Button6,
							KeyCode.Joystick4Button7,
							KeyCode.JoystickButton6,
							KeyCode.JoystickButton7,
							KeyCode.Space,
							KeyCode.Escape,
							KeyCode.Backspace,
							KeyCode.Delete,
							KeyCode.Mouse1
						 });
		buttonTable.Add(
			"ScreenShot",
			new KeyCode[]{
							KeyCode.Alpha1
						 });
		buttonTable.Add(
			"ScreenShot2x2",
			new KeyCode[]{
							KeyCode.Alpha4
						 });
		buttonTable.Add(
			"ScreenShot3x3",
			new KeyCode[]{
							KeyCode.Alpha9
						 });
	}
	
	/// <summary>
	/// An unknown name logs a warning and returns false instead of throwing.
	/// </summary>
	public static bool GetButton(string buttonName)
	{
		bool result = false;
		if(buttonTable.ContainsKey(buttonName))
		{
			KeyCode[] KeyCodes = buttonTable[buttonName];
			foreach(KeyCode KeyCodeElem in KeyCodes)
			{
				if(Input.GetKey(KeyCodeElem))
				{
					detectInputDevice(KeyCodeElem);
					result = true;
					break;	
				}
			}
		}
		else
		{
			Debug.LogWarning(buttonName + " isn't contain button table.");
		}
		return result;
	}
	
	/// <summary>
	/// Same scan using GetKeyDown, so it is true only in the frame a listed key goes down.
	/// </summary>
	public static bool GetButtonDown(string buttonName)
	{
		bool result = false;
		if(buttonTable.ContainsKey(buttonName))
		{
			KeyCode[] KeyCodes = buttonTable[buttonName];
			foreach(KeyCode KeyCodeElem in KeyCodes)
			{
				if(Input.GetKeyDown(KeyCodeElem))
				{
					detectInputDevice(KeyCodeElem);
					result = true;
					break;	
				}
			}
		}
		else
		{
			Debug.LogWarning(buttonName + " isn't contain button table.");
		}
		return result;
	}
	
	/// <summary>
	/// Same scan with GetKeyUp, true only in the release frame.
	/// </summary>
	public static bool GetButtonUp(string buttonName)
	{
		bool result = false;
		if(buttonTable.ContainsKey(buttonName))
		{
			KeyCode[] KeyCodes = buttonTable[buttonName];
			foreach(KeyCode KeyCodeElem in KeyCodes)
			{
				if(Input.GetKeyUp(KeyCodeElem))
				{
					detectInputDevice(KeyCodeElem);
					result = true;
					break;	
				}
			}
		}
		else
		{
			Debug.LogWarning(buttonName + " isn't contain button table.");
		}
		return result;
	}
	
	/// <summary>
	/// Classifies by the KeyCode's integer value: 0 is None, 8–319 Keyboard, 323–329 Mouse, and
	/// each 20-wide block from 350 picks a pad index (350–369 pad 0, up to 410–429 pad 3) whose
	/// name decides the type. Only 330–349 reach the 330–429 branch, which uses pad 0; other values
	/// are Unknown. Example: Joystick2Button0 is 370, so it checks the second pad's name.
	/// </summary>
	private static void detectInputDevice(KeyCode kc)
	{
		int num = (int)kc;
		if(num == 0)
		{
			lastInputDevice = InputDevice.None;
		}
		else if(8 <= num && num <= 319)
		{
			lastInputDevice = InputDevice.Keyboard;
		}
		else if(323 <= num && num <= 329)
		{
			lastInputDevice = InputDevice.Mouse;
		}
		else if(350 <= num && num <= 369)
		{
			lastInputDevice = distinctionJoystickType(0);
		}
		else if(370 <= num && num <= 389)
		{
			lastInputDevice = distinctionJoystickType(1);
		}
		else if(390 <= num && num <= 409)
		{
			lastInputDevice = distinctionJoystickType(2);
		}
		else if(410 <= num && num <= 429)
		{
			lastInputDevice = distinctionJoystickType(3);
		}
		else if(330 <= num && num <= 429)
		{
			lastInputDevice = distinctionJoystickType(0);
		}
		else
		{	
			lastInputDevice = InputDevice.Unknown;
		}
	}
	
	/// <summary>
	/// Needs at least one connected joystick; with none, the index is out of range and throws.
	/// </summary>
	public static string GetFirstJoystickName()
	{
		return Input.GetJoystickNames()[0];
	}
	
	/// <summary>
	/// A pad number past the end of the connected list gives Unknown; two exact controller names
	/// give PSPadOnPC and any other name gives Joystick.
	/// </summary>
	private static InputDevice distinctionJoystickType(int padNumber)
	{
		string[] padNames = Input.GetJoystickNames();
		InputDevice result = InputDevice.Unknown;
		if(padNumber >= padNames.Length)
		{
			return InputDevice.Unknown;
		}
		if(padNames[padNumber] == "Controller (Real Arcade Pro.4)")
		{
			result = InputDevice.PSPadOnPC;
		}
		else if(padNames[padNumber] == "Controller (Fighting Commander)")
		{
			result = InputDevice.PSPadOnPC;
		}
		else
		{
			result = InputDevice.Joystick;
		}
		return result;
	}
}
