/*
 * Drives the goal and the damage hazard frame by frame and checks what they do. Reaching the goal
 * takes control away, shows the chamber time, then saves and loads the next chamber. A damaged
 * player does not reach the goal, and touching a hazard counts damage and reloads the level. Each
 * test sets static state before readying a chamber, such as BootUp flags, the goal's repeat memory
 * or CubeMan.DamageCount. The frame counts it waits are the delays the asserts depend on.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class GoalTest : GameTest {
	[Fact]
	public void GoalEndsControlShowsTheTimeSavesAndLoadsTheNextChamber() {
		Ready("Chamber02");
		EnterGoal();
		TextMesh beatTime = Named("Beat Time").GetComponent<TextMesh>();

		Assert.False(CubeMan.Control);
		Assert.True(Goal.Reached);
		Assert.Equal(CounterPanel.GetCurrentChamberCountTimeString(), beatTime.text);
		// After 60 frames the label shows the saving message. At 190 frames the scene is still
		// Chamber02, and by 210 the next chamber has loaded.
		Engine.Frames(60);
		Assert.StartsWith("Saving Next Chamber.", beatTime.text);
		Engine.Frames(130);
		Assert.Equal("Chamber02", Application.loadedLevelName);
		Engine.Frames(20);
		Assert.Equal("Chamber03", Application.loadedLevelName);
		// Reads the save file back so the stored chamber number can be checked against the chamber
		// just loaded.
		ContinueMemory.LoadingBytes();
		Assert.Equal(3, ContinueMemory.ChamberNumber);
	}

	[Fact]
	public void GoalSavesNothingOnTitleOrWithSaveDisabled() {
		Ready("Title");
		EnterGoal();
		// The final File.Exists check covers both runs, so neither the Title goal nor the
		// disabled-save goal may write the save file.
		Engine.Frames(250);
		Assert.Equal("Chamber02", Application.loadedLevelName);
		Engine.Set(typeof(BootUp), "disableSave", true);
		Ready("Chamber02");
		EnterGoal();
		Engine.Frames(250);

		Assert.Equal("Chamber03", Application.loadedLevelName);
		Assert.False(File.Exists(SavePath));
	}

	[Fact]
	public void DamagedPlayerScoresNothing() {
		Ready("Chamber02");
		// Setting the static damaged flag before entering makes the goal ignore the player, so
		// control stays on.
		Damage.damaged = true;
		EnterGoal();

		Assert.False(Goal.Reached);
		Assert.True(CubeMan.Control);
	}

	[Fact]
	public void ReachingTheSameGoalTwiceWithCheckRepeatOpensChamber46() {
		// Clears the goal's static memory of the last reached goal, so the first run does not
		// count as a repeat. The second run through the same goal with checkRepeat then leads to
		// Chamber46 instead of Chamber03.
		Goal.LastReachedGoalReset();
		for (int run = 0; run < 2; run++) {
			Level("Chamber02");
			Find<Goal>().checkRepeat = true;
			WaitForControl();
			EnterGoal();
			Engine.Frames(250);
		}

		Assert.Equal("Chamber46", Application.loadedLevelName);
	}

	[Fact]
	public void FailedSaveShowsItsErrorOnce() {
		// A path under an ordinary file used as the persistent data directory makes the save write
		// fail. The temporary file is removed afterwards.
		string file = Path.GetTempFileName();
		Engine.PersistentDataPath = Path.Combine(file, "save");
		Ready("Chamber02");
		EnterGoal();
		Engine.Frames(150);
		File.Delete(file);

		Assert.NotEqual("", ContinueMemory.ErrorMessage);
		Assert.Equal(CounterPanel.GetCurrentChamberCountTimeString() + "\n[Can not Save Error]\n" + ContinueMemory.ErrorMessage,
			Named("Beat Time").GetComponent<TextMesh>().text);
	}

	/// <summary>
	/// Builds a damage trigger at (0, 5, 0), adding two audio sources and a particle system
	/// alongside Damage. It then plays a frame before returning the object.
	/// </summary>
	private static GameObject Hazard() {
		GameObject hazard = new GameObject("Hazard");
		hazard.transform.position = new Vector3(0f, 5f, 0f);
		hazard.AddComponent<AudioSource>();
		hazard.AddComponent<AudioSource>();
		hazard.AddComponent<ParticleSystem>();
		hazard.AddComponent<BoxCollider>().isTrigger = true;
		hazard.AddComponent<Damage>();
		Play(1);
		return hazard;
	}

	[Fact]
	public void FirstDamageCountsPosesTheCameraAndReloadsTheLevel() {
		Ready("Chamber02");
		CubeMan.DamageCount = 0;
		GameObject hazard = Hazard();
		// The cube touches the hazard twice, but the count must end at 1, so the second touch
		// within the same damage is not counted.
		for (int touch = 0; touch < 2; touch++) {
			Cube.transform.position = hazard.transform.position;
			Play(2);
		}

		Assert.Equal(1u, CubeMan.DamageCount);
		Assert.True(hazard.particleSystem.isPlaying);
		// 50 frames later the camera is posed. After 50 more the level has reloaded, which drops
		// the hazard built at runtime, so no Damage remains.
		Engine.Frames(50);
		Assert.True(CameraFollow.Posed);
		Engine.Frames(50);
		Assert.Null(Find<Damage>());
	}

	[Fact]
	public void DamageCountSaturates() {
		Ready("Chamber02");
		// Starting at uint.MaxValue checks that one more hit leaves the count at the maximum
		// instead of wrapping to 0. The log still reports the hit.
		CubeMan.DamageCount = uint.MaxValue;
		Cube.transform.position = Hazard().transform.position;
		Play(1);

		Assert.Equal(uint.MaxValue, CubeMan.DamageCount);
		Assert.Contains("DAMAGE: " + uint.MaxValue, log.ToString());
	}
}
