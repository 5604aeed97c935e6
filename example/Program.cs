// The start: a console program that plays the engine's part. It loads the boot level, builds each
// level the game asks for from the game's own classes (fields set as a scene sets them; sprites,
// clips and controllers are blank placeholders), and holds the keys typed on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sony.NP;
using UnityEngine;

/// <summary>
/// Program plays the host: it hands Engine a level list and a builder, runs frames on typed input,
/// and reports one status line per input line.
/// </summary>
public static class Program {
	/// <summary>
	/// The order is the build order: Engine's Load takes a level's index from here, and
	/// BuildChamber sends each chamber's goal to the next name in this array.
	/// </summary>
	public static readonly string[] LevelNames = { "Boot", "Title", "Chamber02", "Chamber03", "Credits" };
	/// <summary>
	/// Holds the current level's option panel (index 0) and its four sub-panels (1 to 4).
	/// BuildLevel empties it and BuildMenu refills it, so it stays empty on Boot and Credits.
	/// </summary>
	private static readonly List<GameObject> menuPanels = new List<GameObject>();

	/// <summary>
	/// A line of input is "KEYS FRAMES": KeyCode names joined by '+', or '-' for none, held for that
	/// many frames. A status line follows each.
	/// </summary>
	public static void Main() {
		// Both must be set before the first load, because Engine's Load looks the name up in
		// Levels and calls BuildLevel to make that level's objects.
		Engine.Levels = LevelNames;
		Engine.BuildLevel = BuildLevel;
		Application.LoadLevel(0);
		// The do-while runs at least one frame, and a frame ends by performing a pending load. The
		// loop keeps going until the boot level moves on to another index or the game quits.
		do {
			Engine.Frame();
		} while (Application.loadedLevel == 0 && !Engine.Quit);
		// Printed once, after boot has handed over, so the settings shown are the ones BootUp left
		// behind.
		Console.WriteLine("Boot: kiosk " + BootUp.Kiosk + ", reset time " + BootUp.ResetTime + ", full screen " + Screen.fullScreen
			+ ", quality " + QualitySettings.names[QualitySettings.GetQualityLevel()] + ", save " + (BootUp.DisableSave ? "disabled" : "enabled"));
		string line;
		// Ends on quit or at the end of standard input, when ReadLine gives null.
		while (!Engine.Quit && (line = Console.ReadLine()) != null) {
			// Runs of spaces collapse, so a blank line yields no words and costs no frame.
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			// "-" holds nothing. Otherwise each '+'-joined name goes through Enum.Parse<KeyCode>,
			// which matches case and throws on an unknown name. For example, "X+Y 30" holds X and
			// Y together for 30 frames.
			Engine.HeldKeys = new HashSet<KeyCode>(words[0] == "-" ? new KeyCode[0] : words[0].Split('+').Select(Enum.Parse<KeyCode>));
			// With no count, one frame runs. A count that is not a number throws from int.Parse.
			// Each frame copies HeldKeys afresh, so the keys stay held for the whole batch.
			Engine.Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
			// One status line per input line, after all its frames, not one per frame.
			Console.WriteLine(Status());
		}
	}

	/// <summary>
	/// Level, cube position, pole lengths (up, down, left, right), counter time, damage, menu and
	/// trophies.
	/// </summary>
	private static string Status() {
		string status = Application.loadedLevelName;
		// Only Title and the chambers tag a "Player" object, so on Boot and Credits the cube part
		// is left out.
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player != null) {
			CubeMan cube = player.GetComponent<CubeMan>();
			// The invariant culture keeps '.' as the decimal point. A cube at (1.234, -0.5) prints
			// "(1.23, -0.50)". Pole lengths are the poles' localScale.y, printed in the order up,
			// down, left, right, which is not the order in which BuildChamber makes them.
			status += string.Format(CultureInfo.InvariantCulture, " cube ({0:0.00}, {1:0.00}) poles {2:0.0} {3:0.0} {4:0.0} {5:0.0}",
				player.transform.position.x, player.transform.position.y, cube.upPole.transform.localScale.y,
				cube.downPole.transform.localScale.y, cube.leftPole.transform.localScale.y, cube.rightPole.transform.localScale.y);
		}
		// Both values are read through the classes themselves rather than from any object, so they
		// print even when no cube exists.
		status += " time " + CounterPanel.GetCountTimeString() + " damage " + CubeMan.DamageCount;
		// Reports "open" when any panel in menuPanels is active, including the main option panel,
		// which BuildMenu does not hide.
		status += " menu " + (menuPanels.Any(panel => panel.activeSelf) ? "open" : "shut");
		// The Awarded list is static and keeps its order across level loads. Each id is cast to
		// PSTrophy so that it prints by name; an id outside the enum prints as its number.
		return status + " trophies " + (Trophies.Awarded.Count == 0 ? "none" : string.Join(",", Trophies.Awarded.Select(id => (PSTrophy)id)));
	}

	/// <summary>
	/// Engine's Load calls this after clearing the previous level's objects. Awake is held back
	/// until the whole build finishes.
	/// </summary>
	public static void BuildLevel(string levelName) {
		// The old panels belonged to the level Engine just cleared, and keeping them would make
		// Status read stale objects.
		menuPanels.Clear();
		if (levelName == "Boot") {
			GameObject boot = Make("BootUp", null, 0f, 0f);
			boot.AddComponent<BootUp>();
			boot.AddComponent<bInput>();
		} else if (levelName == "Credits") {
			BuildCredits();
		} else {
			// Any name other than Boot and Credits gets a chamber, Title included.
			BuildChamber(levelName);
		}
	}

	/// <summary>
	/// The parent is set first, and its setter keeps the world position. The local position written
	/// afterward therefore makes x and y offsets from the parent, or world coordinates when the
	/// parent is null. Z is always 0.
	/// </summary>
	public static GameObject Make(string name, Transform parent, float x, float y) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	/// <summary>
	/// Title and the chambers: a floor and a wall 2.05 from the cube's sides, so that a pole driven
	/// against either pushes the cube away; the goal 0.5 right of the cube, and on Title the continue
	/// point 0.5 above it.
	/// </summary>
	public static void BuildChamber(string levelName) {
		bool title = levelName == "Title";
		Make("Input", null, 0f, 0f).AddComponent<bInput>();
		// A 20-long box centred at y -3.05, with its top face at -2.55. That is 2.05 below the
		// bottom of a unit cube at the origin. The wall mirrors this on the left, with its right
		// face at x -2.55.
		Make("Floor", null, 0f, -3.05f).AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 1f);
		Make("Wall", null, -3.05f, 0f).AddComponent<BoxCollider>().size = new Vector3(1f, 20f, 1f);

		GameObject player = Make("Cube", null, 0f, 0f);
		player.tag = "Player";
		player.layer = 8;
		// Fields set later in this method are still in place when Awake runs, because Engine
		// awakens the level only after BuildLevel returns.
		CubeMan cube = player.AddComponent<CubeMan>();
		player.AddComponent<Rigidbody>();
		player.AddComponent<BoxCollider>();
		player.AddComponent<AudioSource>().clip = new AudioClip { name = "Rolling" };
		player.AddComponent<Animator>();
		// True only on Title. BuildChamber passes the same flag to the counter panel's
		// resetAtStartUp.
		cube.resetDamageCount = title;
		GameObject[] poles = new GameObject[4];
		// Each row holds x, y and a z turn for the pole at the same index in poleNames. A turn of
		// -90 points the right pole's local up along +x, and 90 points the left pole along -x.
		float[,] placing = { { 0f, 0.5f, 0f }, { 0f, -0.5f, 180f }, { 0.5f, 0f, -90f }, { -0.5f, 0f, 90f } };
		string[] poleNames = { "Up Pole", "Down Pole", "Right Pole", "Left Pole" };
		for (int i = 0; i < poles.Length; i++) {
			poles[i] = Make(poleNames[i], player.transform, placing[i, 0], placing[i, 1]);
			// The poles have no Rigidbody of their own. Their colliders resolve to the cube's body
			// through the parent, so Engine's PhysicsStep skips cube-pole pairs.
			poles[i].layer = player.layer;
			poles[i].transform.localRotation = Quaternion.Euler(0f, 0f, placing[i, 2]);
			poles[i].AddComponent<Pole>();
			poles[i].AddComponent<AudioSource>();
			poles[i].GetComponent<AudioSource>().clip = new AudioClip();
			BoxCollider poleCollider = poles[i].AddComponent<BoxCollider>();
			poleCollider.isTrigger = true;
			// With centre 0.6 and length 1.2, the trigger runs from the pole's base out to 1.2, so
			// localScale.y stretches it outward. For example, the down pole's tip sits at y = -0.5
			// - 1.2s and overlaps the floor's top at -2.55 once s is above about 1.71.
			poleCollider.center = new Vector3(0f, 0.6f, 0f);
			poleCollider.size = new Vector3(0.2f, 1.2f, 0.2f);
			Make("Halo", poles[i].transform, 0f, 0.5f).AddComponent<SpriteRenderer>();
		}
		// The indices follow poleNames, so index 2 is the right pole and index 3 is the left.
		cube.upPole = poles[0];
		cube.downPole = poles[1];
		cube.rightPole = poles[2];
		cube.leftPole = poles[3];
		cube.manObject = Make("Man", player.transform, 0f, 0f);
		cube.manObject.AddComponent<Animator>();
		// Engine.Set writes the private serialized field the way a scene would. It throws
		// MissingFieldException if Man has no field of that name.
		Engine.Set(cube.manObject.AddComponent<Man>(), "withQueAnimator", new RuntimeAnimatorController());
		cube.manObject.AddComponent<KeepRotation>();
		cube.buttonTipsObject = Make("Button Tips", player.transform, 0f, 1.5f);
		ButtonTipsChanger tipsChanger = cube.buttonTipsObject.AddComponent<ButtonTipsChanger>();
		// Each placeholder sprite is named after the field it fills, and the loop relies on those
		// field names.
		foreach (string sprite in new[] { "PCGamepadTipsSprite", "KeyboardTipsSprite", "PSGamepadTipsSprite" }) {
			Engine.Set(tipsChanger, sprite, new Sprite { name = sprite });
		}
		cube.dentParticle = Make("Dent Particle", player.transform, 0f, 0f);
		cube.dentParticle.AddComponent<ParticleSystem>();
		cube.basicAudioPlayer = Make("Level Music", null, 0f, 0f);
		cube.basicAudioPlayer.AddComponent<BasicAudio>().introAudioClip = new AudioClip();
		// Nothing in this method adds an AudioSource to "Level Music". This line relies on
		// AddComponent<BasicAudio> having supplied one through the [RequireComponent] handling.
		cube.basicAudioPlayer.GetComponent<AudioSource>().clip = new AudioClip();

		GameObject mainCamera = Make("Main Camera", null, 0f, 0f);
		// Only z moves, which sets the camera 10 units back from the plane where everything else
		// sits at z 0.
		mainCamera.transform.position = new Vector3(0f, 0f, -10f);
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		CameraFollow follow = mainCamera.AddComponent<CameraFollow>();
		follow.minXAndY = new Vector2(-10f, -10f);
		follow.maxXAndY = new Vector2(10f, 10f);

		GameObject counter = Make("Counter Panel", null, 0f, 0f);
		CounterPanel counterPanel = counter.AddComponent<CounterPanel>();
		Engine.Set(counterPanel, "ChamberNameLabel", Make("Chamber Name", counter.transform, 0f, 0f).AddComponent<UILabel>());
		Engine.Set(counterPanel, "CountTimeLabel", Make("Count Time", counter.transform, 0f, -1f).AddComponent<UILabel>());
		Engine.Set(counterPanel, "resetAtStartUp", title);

		// For example, Title gives Chamber02, and Chamber03 gives Credits. Credits never comes
		// through here, so the index stays in range. A name not in LevelNames gets IndexOf -1 and
		// so leads to "Boot".
		string nextLevel = LevelNames[Array.IndexOf(LevelNames, levelName) + 1];
		// Title runs this twice. The first pass makes the goal at (1.5, 0), and the second makes
		// the continue point at (0, 1.5). Either one sits 0.5 beyond a face of the unit cube, and
		// both lead to the same next level.
		for (int i = 0; i < (title ? 2 : 1); i++) {
			GameObject goalObject = Make(i == 0 ? "Goal" : "Continue Point", null, i == 0 ? 1.5f : 0f, i == 0 ? 0f : 1.5f);
			Goal goal = goalObject.AddComponent<Goal>();
			goalObject.AddComponent<BoxCollider>().isTrigger = true;
			goalObject.AddComponent<Animator>();
			goalObject.AddComponent<SpriteRenderer>();
			goalObject.AddComponent<ContinueMemory>();
			// Adding a TextMesh first adds the MeshRenderer that it requires.
			Engine.Set(goal, "chamberBeatTime", Make("Beat Time", goalObject.transform, 0f, 1f).AddComponent<TextMesh>());
			Engine.Set(goal, "nextLevelName", nextLevel);
			if (i == 1) {
				GameObject marker = Make("Continue", goalObject.transform, 0f, 0f);
				marker.AddComponent<BoxCollider>().isTrigger = true;
				// The marker's ContinueGoal refers to the Goal on its parent, the continue point.
				ContinueGoal continueGoal = marker.AddComponent<ContinueGoal>();
				continueGoal.goal = goal;
				continueGoal.continueNumber = Make("Continue Number", marker.transform, 0f, 0f).AddComponent<TextMesh>();
			}
		}
		BuildMenu();
	}

	/// <summary>
	/// The pause menu: a grid of buttons (Resume at the top, Back To Title above Exit), its
	/// sub-panels with their recovery buttons, the see-through label and object.
	/// </summary>
	public static OptionPanel BuildMenu() {
		// Reached only from BuildChamber, so only Title and the chambers have a menu.
		GameObject root = Make("UI Root", null, 0f, 0f);
		OptionPanel option = root.AddComponent<OptionPanel>();
		Engine.Set(option, "uiCamera", root.AddComponent<UICamera>());
		GameObject panel = Make("Option Panel", root.transform, 0f, 0f);
		Engine.Set(option, "optionPanel", panel);
		menuPanels.Add(panel);
		GameObject grid = Make("Grid", panel.transform, 0f, 0f);
		// UIGrid.Reposition stacks the active children 40 apart in creation order. The seven
		// buttons land at y 0, -40, …, -240, which puts Resume at the top and Back To Title just
		// above Exit.
		UIGrid uiGrid = grid.AddComponent<UIGrid>();
		uiGrid.cellWidth = 300f;
		uiGrid.cellHeight = 40f;
		grid.AddComponent<GridUtility>();
		Engine.Set(option, "gridObject", uiGrid);
		string[] buttonNames = { "Resume", "Retry", "Screen Settings", "See-Through", "Clear Achievements", "Back To Title", "Exit" };
		// This array runs parallel to buttonNames. Retry has null and so is assigned to no field.
		string[] buttonFields = { "ResumeGameButton", null, "screenSettingsButton", "SeeThroughButton", "clearSteamAchievementsButton", "secondaryBottomOfMenuGameObject", "exitApplicationButton" };
		for (int i = 0; i < buttonNames.Length; i++) {
			GameObject button = Make(buttonNames[i], grid.transform, 0f, 0f);
			button.AddComponent<ButtonUtility>();
			button.AddComponent<UIKeyNavigation>();
			if (buttonFields[i] != null) {
				Engine.Set(option, buttonFields[i], button);
			}
		}
		// Child 0 is Resume, because Make appends children in the order they are made.
		Engine.Set(option, "topOfMenuGameObject", grid.transform.GetChild(0).gameObject);
		// Child 3 is the See-Through button, and its label becomes a child of that button. This
		// has to come after the button loop.
		Engine.Set(option, "SeeThroughLabel", Make("Label", grid.transform.GetChild(3), 0f, 0f).AddComponent<UILabel>());
		Engine.Set(option, "gridBackgroundSprite", Make("Grid Background", panel.transform, 0f, 0f).AddComponent<UISprite>());
		GameObject tips = Make("Apply Tips", panel.transform, 0f, 0f);
		NGUI2DSpriteChanger tipsChanger = tips.AddComponent<NGUI2DSpriteChanger>();
		foreach (string sprite in new[] { "PCGamepadTipsSprite", "KeyboardTipsSprite", "PSGamepadTipsSprite", "PCPSGamepadTipsSprite" }) {
			Engine.Set(tipsChanger, sprite, new Sprite { name = sprite });
		}
		Engine.Set(option, "applyTipsGameObject", tips);

		// Each field name is the part joined with a suffix, for example "backToTitlePanel" and
		// "backToTitleRecoveryButton". The sub-panels hang from the root, not from the option
		// panel.
		foreach (string part in new[] { "backToTitle", "screenSettings", "clearSteamAchievements", "exitApplication" }) {
			GameObject subPanel = Make(part + " Panel", root.transform, 0f, 0f);
			subPanel.AddComponent<GridUtility>();
			Make("Recovery Button", subPanel.transform, 0f, 0f).AddComponent<ButtonUtility>();
			Engine.Set(option, part + "Panel", subPanel);
			Engine.Set(option, part + "RecoveryButton", subPanel.transform.GetChild(0).gameObject);
			menuPanels.Add(subPanel);
		}
		// Index 2 is the screenSettings panel, but only because the loop above adds the panels in
		// that order after the option panel.
		SceenPanelLabelUpdater labels = menuPanels[2].AddComponent<SceenPanelLabelUpdater>();
		labels.currentSettingsLabel = Make("Current Settings", menuPanels[2].transform, 0f, 0f).AddComponent<UILabel>();
		labels.increaseLabel = Make("Increase", menuPanels[2].transform, 0f, 0f).AddComponent<UILabel>();
		labels.decreaseLabel = Make("Decrease", menuPanels[2].transform, 0f, 0f).AddComponent<UILabel>();
		labels.changeScreenModeLabel = Make("Screen Mode", menuPanels[2].transform, 0f, 0f).AddComponent<UILabel>();
		// Skip(1) hides the four sub-panels and leaves the option panel active. An object inactive
		// at load is not awakened with the level; its behaviours wake when it is later set active.
		foreach (GameObject subPanel in menuPanels.Skip(1)) {
			subPanel.SetActive(false);
		}
		Make("See-Through", null, 0f, 0f).AddComponent<SpriteRenderer>().gameObject.AddComponent<SeeThrough>();
		// BuildChamber ignores this return value.
		return option;
	}

	/// <summary>
	/// The route's end: the congratulation text, which goes back to Title, and the trophies.
	/// </summary>
	public static void BuildCredits() {
		GameObject credits = Make("Credits", null, 0f, 0f);
		credits.AddComponent<TextMesh>();
		// Adding the TextMesh first also brings in its MeshRenderer, through the
		// [RequireComponent] handling in AddComponent.
		credits.AddComponent<Credits>().transitionToTitle = true;
		credits.AddComponent<ContinueMemory>();
		credits.AddComponent<Achivement>().routeAwardTrophy = PSTrophy.RouteT;
	}
}
