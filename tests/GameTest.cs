using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Sony.NP;
using UnityEngine;
using Xunit;

// The game keeps static state, so its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, a save folder of its own and a captured log, and builds
/// its level as a scene is read: objects made, fields set, then Awake.
/// </summary>
public abstract class GameTest : IDisposable {
	protected readonly StringWriter log = new StringWriter();

	protected GameTest() {
		Engine.Reset();
		Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
		Trophies.Awarded.Clear();
		Trophies.PackRegistered = false;
		Console.SetOut(log);
	}

	public void Dispose() {
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		Engine.Set(typeof(BootUp), "kiosk", false);
		Engine.Set(typeof(BootUp), "disableSave", false);
		Engine.Set(typeof(BootUp), "resetTime", 0u);
		if (Directory.Exists(Engine.PersistentDataPath)) {
			Directory.Delete(Engine.PersistentDataPath, true);
		}
	}

	protected static string SavePath { get { return Path.Combine(Engine.PersistentDataPath, "LastChamberMemory.dat"); } }

	/// <summary>
	/// Loads a level of that name made by build; its objects start on the next frame.
	/// </summary>
	protected static void Load(string levelName, Action build) {
		Engine.Levels = new[] { "Boot", "Title", levelName };
		Engine.BuildLevel = name => build();
		Application.LoadLevel(levelName);
		Engine.Frame();
	}

	/// <summary>
	/// Loads one of the example's levels, built by its builders.
	/// </summary>
	protected static void Level(string levelName) {
		Engine.Levels = Program.LevelNames;
		Engine.BuildLevel = Program.BuildLevel;
		Application.LoadLevel(levelName);
		Engine.Frame();
	}

	/// <summary>
	/// One of the example's chambers, run until the cube has control.
	/// </summary>
	protected static void Ready(string levelName) {
		Level(levelName);
		WaitForControl();
	}

	protected static void WaitForControl() {
		Engine.Frame();
		for (int i = 0; i < 200 && !CubeMan.Control; i++) {
			Engine.Frame();
		}
	}

	protected static void Play(int frames, params KeyCode[] keys) {
		Engine.HeldKeys = new HashSet<KeyCode>(keys);
		Engine.Frames(frames);
	}

	/// <summary>
	/// Rolls a step, so that the counter runs, then puts the cube into the level's first goal.
	/// </summary>
	protected static void EnterGoal() {
		Play(1, KeyCode.RightArrow);
		Cube.transform.position = Find<Goal>().transform.position;
		Play(1);
	}

	protected static CubeMan Cube { get { return GameObject.FindGameObjectWithTag("Player").GetComponent<CubeMan>(); } }

	protected static T Find<T>() {
		return Engine.objects.SelectMany(go => go.GetComponents<T>()).FirstOrDefault();
	}

	protected static GameObject Named(string name) {
		return Engine.objects.Find(go => go.name == name);
	}

	/// <summary>
	/// Writes a save file: chamber, time and damage, then their MD5.
	/// </summary>
	protected static void WriteSave(int chamber, ulong time, uint damage) {
		byte[] body = BitConverter.GetBytes(chamber).Concat(BitConverter.GetBytes(time)).Concat(BitConverter.GetBytes(damage)).ToArray();
		Directory.CreateDirectory(Engine.PersistentDataPath);
		File.WriteAllBytes(SavePath, body.Concat(MD5.HashData(body)).ToArray());
	}
}
