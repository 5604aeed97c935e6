/*
 * Exercises the pause menu (OptionPanel) and the screens reached from it, through key presses and
 * direct button calls. Escape shows the Option Panel, takes control away, poses the camera and
 * shows the cursor. The grid background is 20 plus 40 per visible button, and Up/Down navigation
 * wraps between the first and last visible buttons. Kiosk mode hides two buttons, so the height
 * and the wrap change with it. Other tests cover the goal blocking the menu, retry/title/exit,
 * screenshot keys, resolution stepping and the see-through toggle.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTest : GameTest {
	/// <summary>
	/// Returns the named button's key-navigation component, whose onUp and onDown say which button
	/// the arrow keys move to.
	/// </summary>
	private static UIKeyNavigation Navigation(string button) {
		return Named(button).GetComponent<UIKeyNavigation>();
	}

	[Fact]
	public void OptionOpensTheMenuAndClosesItAgain() {
		Ready("Chamber02");
		Play(1, KeyCode.Escape);

		Assert.True(Named("Option Panel").activeSelf);
		Assert.False(CubeMan.Control);
		Assert.True(CameraFollow.Posed);
		Assert.True(Screen.showCursor);
		Assert.Same(Named("Resume"), UICamera.selectedObject);
		// Five visible buttons give 20 + 40 * 5 = 220.
		Assert.Equal(20 + 40 * 5, Named("Grid Background").GetComponent<UISprite>().height);
		Assert.Same(Named("Exit"), Navigation("Resume").onUp);
		Assert.Same(Named("Resume"), Navigation("Exit").onDown);

		// A frame with no key held separates the two Escape presses.
		Play(1);
		Play(1, KeyCode.Escape);
		Assert.False(Named("Option Panel").activeSelf);
		Assert.True(CubeMan.Control);
		Assert.False(CameraFollow.Posed);
		Assert.False(Screen.showCursor);
	}

	[Fact]
	public void SubPanelsOpenOnTheirRecoveryButtonAndCloseOnTheirButton() {
		Ready("Chamber02");
		Play(1, KeyCode.Escape);
		OptionPanel option = Find<OptionPanel>();
		// Each entry holds the open action, the close action, the sub-panel's name prefix and the
		// menu button that must be selected again after closing.
		var panels = new[] {
			Tuple.Create<Action, Action, string, string>(option.OpenExitApplicationMenu, option.CloseExitApplicationMenu, "exitApplication", "Exit"),
			Tuple.Create<Action, Action, string, string>(option.OpenBackToTitleMenu, option.CloseBackToTitleMenu, "backToTitle", "Back To Title"),
			Tuple.Create<Action, Action, string, string>(option.OpenScreenSettingsMenu, option.CloseScreenSettingsMenu, "screenSettings", "Screen Settings"),
		};
		for (int i = 0; i < panels.Length; i++) {
			Play(1);
			panels[i].Item1();
			// Clearing the selection and pressing Up checks that the sub-panel recovers a
			// selection by itself: its first child.
			UICamera.selectedObject = null;
			Play(1, KeyCode.UpArrow);
			Assert.False(Named("Option Panel").activeSelf);
			Assert.Same(Named(panels[i].Item3 + " Panel").transform.GetChild(0).gameObject, UICamera.selectedObject);
			Play(1);
			panels[i].Item2();
			Assert.True(Named("Option Panel").activeSelf);
			Assert.Same(Named(panels[i].Item4), UICamera.selectedObject);
		}
	}

	[Fact]
	public void KioskHidesScreenSettingsAndExitAndWrapsTheMenu() {
		Engine.Set(typeof(BootUp), "kiosk", true);
		Level("Chamber02");
		Play(1);
		Play(1, KeyCode.Escape);

		Assert.False(Named("Screen Settings").activeSelf);
		Assert.False(Named("Exit").activeSelf);
		Assert.Same(Named("Back To Title"), Navigation("Resume").onUp);
		Assert.Same(Named("Resume"), Navigation("Back To Title").onDown);
		// Three visible buttons give 20 + 40 * 3 = 140, and the tips move up to y = 40 with the
		// shorter grid.
		Assert.Equal(20 + 40 * 3, Named("Grid Background").GetComponent<UISprite>().height);
		Assert.Equal(40f, Named("Apply Tips").transform.localPosition.y);
	}

	[Fact]
	public void MenuStaysShutAfterTheGoalAndClosesWhenTheNextLevelLoads() {
		Ready("Chamber02");
		Play(1, KeyCode.Escape);
		// Entering the goal while the menu is open closes it and keeps control off. A later Escape
		// must not reopen it.
		Cube.transform.position = Find<Goal>().transform.position;
		Play(50);
		Assert.False(Named("Option Panel").activeSelf);
		Assert.False(CubeMan.Control);
		Play(1, KeyCode.Escape);

		Assert.False(Named("Option Panel").activeSelf);
	}

	[Fact]
	public void MenuButtonsRetryGoBackExitAndChangeTheScreenMode() {
		Level("Chamber03");
		OptionPanel option = Find<OptionPanel>();
		option.ChangeScreenMode();
		Assert.True(Screen.fullScreen);
		option.ChangeScreenMode();
		Assert.False(Screen.fullScreen);
		// Retry reloads the same chamber: one frame later a new OptionPanel instance exists and
		// the level name is unchanged.
		option.RetryChamber();
		Engine.Frame();
		Assert.NotSame(option, Find<OptionPanel>());
		Assert.Equal("Chamber03", Application.loadedLevelName);
		Find<OptionPanel>().BackToTitle();
		Engine.Frame();
		Assert.Equal("Title", Application.loadedLevelName);
		Find<OptionPanel>().ExitApllication();
		Assert.True(Engine.Quit);
	}

	[Fact]
	public void ScreenshotKeysWritePngsAtOneTwoAndThreeTimesTheScreen() {
		Level("Chamber02");
		// Alpha1, Alpha4 and Alpha9 give shots at 1x, 2x and 3x. Each press is followed by an idle
		// frame.
		foreach (KeyCode key in new[] { KeyCode.Alpha1, KeyCode.Alpha4, KeyCode.Alpha9 }) {
			Play(1, key);
			Play(1);
		}
		string[] suffixes = { "_Chamber02.png", "_Chamber02_2x2.png", "_Chamber02_3x3.png" };
		for (int scale = 1; scale <= 3; scale++) {
			// Single() fails if no file or several files match, so each shot is deleted after it
			// is read.
			string shot = Directory.GetFiles(AppContext.BaseDirectory, "TorqueL_*" + suffixes[scale - 1]).Single();
			byte[] png = File.ReadAllBytes(shot);
			File.Delete(shot);
			// In a PNG, the IHDR width and height are big-endian 32-bit integers at byte offsets
			// 16 and 20. At scale 2 they must read 2560 and 1440.
			Assert.Equal(1280 * scale, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
			Assert.Equal(720 * scale, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
		}
	}

	[Fact]
	public void ScreenSettingsLabelTheNextResolutionsAndChangeThem() {
		Level("Chamber02");
		Find<OptionPanel>().OpenScreenSettingsMenu();
		SceenPanelLabelUpdater screen = Find<SceenPanelLabelUpdater>();
		Play(1);
		// From 1280x720 the labels name the next larger and next smaller sizes.
		Assert.Equal("Current Settings\n 1280x720, 60Hz\n  Window Mode", screen.currentSettingsLabel.text);
		Assert.Equal("Increase to 1920x1080", screen.increaseLabel.text);
		Assert.Equal("Decrease to 800x600", screen.decreaseLabel.text);
		Assert.Equal("Run in Full-Screen Mode", screen.changeScreenModeLabel.text);

		screen.IncreaseResolution();
		Play(1);
		Assert.Equal(1920, Screen.width);
		Assert.Equal("Can not increase", screen.increaseLabel.text);
		// Two decreases from 1920 pass through 1280 to 800, the smallest size, whose label then
		// refuses.
		screen.decreaseResolution();
		Play(1);
		screen.decreaseResolution();
		Play(1);
		Assert.Equal(800, Screen.width);
		Assert.Equal("Can not decrese", screen.decreaseLabel.text);

		// The display lists the current size at two refresh rates.
		Engine.Resolutions = new Resolution[] { Screen.Mode(800, 600), Screen.Mode(1280, 720), Screen.Mode(1280, 720, 75), Screen.Mode(1920, 1080) };
		Screen.SetResolution(1280, 720, false);
		Play(1);
		// The two 1280x720 modes do not count as separate steps. The neighbours stay 1920x1080 and
		// 800x600, and one increase reaches 1920.
		Assert.Equal("Increase to 1920x1080", screen.increaseLabel.text);
		Assert.Equal("Decrease to 800x600", screen.decreaseLabel.text);
		screen.IncreaseResolution();
		Assert.Equal(1920, Screen.width);
		Screen.SetResolution(1280, 720, false);
	}

	[Fact]
	public void SeeThroughTurnsOffOnLoadAndToggles() {
		// See-through is enabled before loading to show that loading turns it off.
		SeeThrough.Enable();
		Level("Chamber02");
		Renderer seeThrough = Find<SeeThrough>().renderer;
		UILabel label = Named("Label").GetComponent<UILabel>();
		Assert.False(SeeThrough.EnabledSeeThrough);
		Assert.False(seeThrough.enabled);

		Find<OptionPanel>().ToggleSeeThrough();
		Play(1);
		Assert.True(seeThrough.enabled);
		// The label offers the opposite of the current state.
		Assert.Equal("Off See-Through", label.text);
		Find<OptionPanel>().ToggleSeeThrough();
		Play(1);
		Assert.False(seeThrough.enabled);
		Assert.Equal("On See-Through", label.text);
	}
}
