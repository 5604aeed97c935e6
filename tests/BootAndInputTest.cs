/*
 * These tests boot the example program in a child process to check how its command-line arguments
 * are read. They also drive the engine in-process, one 0.02 s frame at a time with a chosen set of
 * held keys, and read what the game leaves behind. That covers button edges and the device bInput
 * reports, tip sprites and pole halos that follow that device, and the CounterPanel's count and
 * format. GameTest gives each test a fresh engine and its own save folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class BootAndInputTest : GameTest {
	/// <summary>
	/// BootUp reads the process's own arguments, so the example program runs with them.
	/// </summary>
	private static string RunExample(string arguments, bool steamTenfoot) {
		// The arguments are joined into one string, so every space starts a new argument.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll") + " " + arguments) {
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
		};
		// This passes this test's save folder to the child as XDG_DATA_HOME.
		start.Environment["XDG_DATA_HOME"] = Engine.PersistentDataPath;
		// With SteamTenfoot at 1, the second boot test expects full screen True even though its
		// arguments say -screen-fullscreen 0.
		start.Environment["SteamTenfoot"] = steamTenfoot ? "1" : "0";
		using (Process process = Process.Start(start)) {
			process.StandardInput.WriteLine("- 1");
			// Closing stdin after the single line gives the child end of input.
			process.StandardInput.Close();
			// Standard output is read to the end before WaitForExit, so a child that fills the
			// pipe cannot block both processes.
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output;
		}
	}

	[Fact]
	public void BootReadsTheArgumentsThenLoadsTitle() {
		string output = RunExample("-kiosk -reset-time 30 -screen-quality Fastest -screen-fullscreen 1 -disable-save", false);
		// A reset time of 30 is reported as 3000, a factor of 100.
		Assert.Contains("Boot: kiosk True, reset time 3000, full screen True, quality Fastest, save disabled", output);
		Assert.Contains("\nTitle cube", output);
		// -disable-save suppresses the missing-save warning, even though the fresh temp folder
		// holds no save.
		Assert.DoesNotContain("Save data not exists", output);
	}

	[Fact]
	public void BootIgnoresAShortResetTimeAndAnInexactQualityName() {
		string output = RunExample("-reset-time 5 -screen-quality fastest -screen-fullscreen 0", true);
		Assert.Contains("Warning: Save data not exists", output);
		// A reset time of 5 comes out as 0, and the lowercase "fastest" is not matched, so quality
		// stays at Good.
		Assert.Contains("Boot: kiosk False, reset time 0, full screen True, quality Good, save enabled", output);
	}

	[Fact]
	public void InputMapsKeysPadsAndMouseToButtonsAndDevices() {
		// Joystick2 is the second name here, so its buttons count as the PSPadOnPC device.
		// JoystickButton0, which names no pad number, counts as Joystick.
		Engine.JoystickNames = new[] { "Pad", "Controller (Fighting Commander)" };
		Load("Title", () => new GameObject("Input").AddComponent<bInput>());
		// W pressed on one frame gives ButtonDown. Held on the next it gives Button without Down.
		// Released on the third it gives ButtonUp.
		Play(1, KeyCode.W);
		Assert.True(bInput.GetButtonDown("UpExtend"));
		Assert.Equal(bInput.InputDevice.Keyboard, bInput.LastInputDevice);
		Play(1, KeyCode.W);
		Assert.True(bInput.GetButton("UpExtend"));
		Assert.False(bInput.GetButtonDown("UpExtend"));
		Play(1);
		Assert.True(bInput.GetButtonUp("UpExtend"));
		Assert.False(bInput.GetButton("UpExtend"));

		Play(1, KeyCode.Joystick2Button6);
		Assert.True(bInput.GetButton("Option"));
		Assert.Equal(bInput.InputDevice.PSPadOnPC, bInput.LastInputDevice);
		Play(1, KeyCode.JoystickButton0);
		Assert.True(bInput.GetButton("DownExtend"));
		Assert.Equal(bInput.InputDevice.Joystick, bInput.LastInputDevice);
		Play(1, KeyCode.Mouse1);
		Assert.True(bInput.GetButton("Option"));
		Assert.Equal(bInput.InputDevice.Mouse, bInput.LastInputDevice);
	}

	[Fact]
	public void UnknownButtonWarnsAndAnswersFalse() {
		Load("Title", () => new GameObject("Input").AddComponent<bInput>());
		Play(1, KeyCode.W);

		Assert.False(bInput.GetButton("Jump"));
		// The expected warning text is matched exactly as the game logs it.
		Assert.Contains("Warning: Jump isn't contain button table.", log.ToString());
	}

	[Fact]
	public void TipsAndHalosFollowTheLastDevice() {
		// This name sits on Joystick1, the pad whose Button7 is pressed below.
		Engine.JoystickNames = new[] { "Controller (Real Arcade Pro.4)" };
		Level("Chamber02");
		SpriteRenderer tips = Cube.buttonTipsObject.GetComponent<SpriteRenderer>();
		UI2DSprite menuTips = Named("Apply Tips").GetComponent<UI2DSprite>();
		SpriteRenderer upHalo = Cube.upPole.transform.GetChild(0).GetComponent<SpriteRenderer>();
		Play(1, KeyCode.Joystick1Button7);
		Play(1);
		Assert.Equal("PSGamepadTipsSprite", tips.sprite.name);
		Assert.Equal("PCPSGamepadTipsSprite", menuTips.sprite2D.name);
		Assert.Equal(new Color(0f, 1f, 0f, 0.5f), upHalo.color);

		// Escape is a keyboard key, so after these presses the last device is the keyboard.
		Play(1, KeyCode.Escape);
		Play(1);
		Play(1, KeyCode.Escape);
		Play(1);
		Assert.Equal("KeyboardTipsSprite", tips.sprite.name);
		Assert.Equal("KeyboardTipsSprite", menuTips.sprite2D.name);
		Assert.Equal(new Color(1f, 0.75f, 0f, 0.5f), upHalo.color);

		// A plain pad name gives the PC gamepad tips instead of the PS ones.
		Engine.JoystickNames = new[] { "Pad" };
		Play(1, KeyCode.Joystick1Button7);
		Play(1);
		Assert.Equal("PCGamepadTipsSprite", tips.sprite.name);
	}

	[Fact]
	public void CounterCountsOnlyWhilePlayingAndClampsAtMaxTime() {
		// This value is preset so the assert below can show that loading Title resets it to 0.
		CounterPanel.CountTime = 5000;
		Level("Title");
		Engine.Frame();
		UILabel time = Named("Count Time").GetComponent<UILabel>();
		Assert.Equal("Title", Named("Chamber Name").GetComponent<UILabel>().text);
		Assert.Equal(0UL, CounterPanel.CountTime);
		WaitForControl();
		Assert.Equal(0UL, CounterPanel.CountTime);
		bool shown = false, hidden = false;
		// While waiting for input, the time label blinks, so over 50 frames it is seen both fully
		// shown and hidden.
		for (int i = 0; i < 50; i++) {
			Play(1);
			shown |= time.alpha == 1f;
			hidden |= time.alpha == 0f;
		}
		Assert.True(shown && hidden);

		// Ten frames of 0.02 s each make 200, so the count is in milliseconds.
		Play(10, KeyCode.W);
		Assert.Equal(200UL, CounterPanel.CountTime);
		Assert.Equal(1f, time.alpha);
		// One more 20 ms frame brings this to 3723004 ms, which is 1 h, 2 min, 3.004 s.
		CounterPanel.CountTime = 3723004 - 20;
		Play(1);
		Assert.Equal("1:02:03.004", time.text);
		// Adding 20 passes MAXTIME, and the display holds at 9:59:59.999.
		CounterPanel.CountTime = CounterPanel.MAXTIME - 10;
		Play(1);
		Assert.Equal("9:59:59.999", time.text);

		// Once display is off, both labels drop to alpha 0 on the next frame.
		Find<CounterPanel>().display = false;
		Play(1);
		Assert.Equal(0f, time.alpha);
		Assert.Equal(0f, Named("Chamber Name").GetComponent<UILabel>().alpha);
	}
}
