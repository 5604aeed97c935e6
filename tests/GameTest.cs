using System;
using UnityEngine;
using Xunit;

// The game keeps static state, so its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine and builds its level as a scene is read: objects made,
/// fields set, then Awake.
/// </summary>
public abstract class GameTest {
	protected GameTest() {
		Engine.Reset();
	}

	/// <summary>
	/// Loads a level of that name made by build; its objects start on the next frame.
	/// </summary>
	protected static void Load(string levelName, Action build) {
		Engine.Levels = new[] { "Boot", "Title", levelName };
		Engine.BuildLevel = name => build();
		Application.LoadLevel(levelName);
		Engine.Frame();
	}
}
