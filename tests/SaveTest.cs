/*
 * Checks the save data: a 32-byte file at SavePath holding chamber number, count time and damage
 * count, checked by length and an MD5 hash when read. SaveMemory, sent as a message, writes only
 * for chamber names it can number. ClearMemory resets the values and can zero the file.
 * LoadingBytes fills ContinueMemory's static fields, which the Title continue point and the
 * Credits scene then use. The Credits tests also cover the time text, clearing the save, the
 * disable-save flag and trophy awards.
 */
using System;
using System.IO;
using Sony.NP;
using UnityEngine;
using Xunit;

public class SaveTest : GameTest {
	/// <summary>
	/// Creates a ContinueMemory in Chamber02 and runs one frame before messages are sent to it.
	/// </summary>
	private static ContinueMemory Memory() {
		ContinueMemory memory = null;
		Load("Chamber02", () => memory = new GameObject("Memory").AddComponent<ContinueMemory>());
		Engine.Frame();
		return memory;
	}

	[Fact]
	public void SaveMemoryWritesWhatLoadingBytesReadsBack() {
		ContinueMemory memory = Memory();
		// 3723004 ms is 1 h 2 min 3.004 s, the value the Credits test shows as 1:02:03.004.
		CounterPanel.CountTime = 3723004;
		CubeMan.DamageCount = 3;
		memory.SendMessage("SaveMemory", "Chamber07");
		// The write has finished within 55 frames. ClearMemory before reading back means the
		// asserted values come from the file.
		Engine.Frames(55);
		Assert.Equal(32, File.ReadAllBytes(SavePath).Length);
		memory.SendMessage("ClearMemory");
		ContinueMemory.LoadingBytes();

		Assert.Equal(7, ContinueMemory.ChamberNumber);
		Assert.Equal(3723004UL, ContinueMemory.CountTime);
		Assert.Equal(3u, ContinueMemory.DamageCount);
		Assert.True(ContinueMemory.isAvailableMemory());
	}

	[Fact]
	public void SaveMemoryNumbersQueElevenAndWritesNothingForOtherNames() {
		ContinueMemory memory = Memory();
		// Title has no chamber number and writes no file, while Que is stored as chamber 11.
		memory.SendMessage("SaveMemory", "Title");
		Engine.Frames(55);
		Assert.False(File.Exists(SavePath));
		memory.SendMessage("SaveMemory", "Que");
		Engine.Frames(55);
		memory.SendMessage("ClearMemory");
		ContinueMemory.LoadingBytes();

		Assert.Equal(11, ContinueMemory.ChamberNumber);
	}

	[Fact]
	public void LoadingBytesRefusesBadFiles() {
		Memory();
		ContinueMemory.LoadingBytes();
		Assert.Contains("Warning: Save data not exists", log.ToString());
		// A good save is read first, so the rejected 31-byte file that follows leaves chamber 7 in
		// place.
		WriteSave(7, 5000, 0);
		ContinueMemory.LoadingBytes();
		File.WriteAllBytes(SavePath, new byte[31]);
		ContinueMemory.LoadingBytes();
		Assert.Contains("Warning: Data Length Unmatch!", log.ToString());
		Assert.Equal(7, ContinueMemory.ChamberNumber);

		WriteSave(7, 5000, 0);
		byte[] flipped = File.ReadAllBytes(SavePath);
		// Flipping one bit of byte 20 fails the hash check, and unlike the length check this
		// resets the chamber number to 0.
		flipped[20] ^= 1;
		File.WriteAllBytes(SavePath, flipped);
		ContinueMemory.LoadingBytes();
		Assert.Contains("Warning: MD5 Hash Unmatch!", log.ToString());
		Assert.Equal(0, ContinueMemory.ChamberNumber);

		// A correctly hashed file can still be unusable: chamber 51 or a zero count time makes
		// isAvailableMemory false.
		WriteSave(51, 5000, 0);
		ContinueMemory.LoadingBytes();
		Assert.False(ContinueMemory.isAvailableMemory());
		WriteSave(7, 0, 0);
		ContinueMemory.LoadingBytes();
		Assert.False(ContinueMemory.isAvailableMemory());
	}

	[Fact]
	public void FailedWriteSetsErrorMessageAndClearMemoryZeroesTheFile() {
		ContinueMemory memory = Memory();
		WriteSave(7, 5000, 2);
		ContinueMemory.LoadingBytes();
		// ClearMemory with true also overwrites the file with 32 zero bytes.
		memory.SendMessage("ClearMemory", true);
		Assert.Equal(new byte[32], File.ReadAllBytes(SavePath));
		Assert.Equal(0UL, ContinueMemory.CountTime);
		Assert.Equal(0u, ContinueMemory.DamageCount);

		string file = Path.GetTempFileName();
		// A directory path under a regular file makes SavingBytes fail, which must set
		// ErrorMessage.
		Engine.PersistentDataPath = Path.Combine(file, "save");
		ContinueMemory.SavingBytes(new byte[32]);
		File.Delete(file);
		Assert.NotEqual("", ContinueMemory.ErrorMessage);
	}

	[Fact]
	public void ContinuePointShowsTheSavedChamberAndRestoresTimeAndDamage() {
		WriteSave(7, 5000, 2);
		ContinueMemory.LoadingBytes();
		Ready("Title");
		// The title shows the saved chamber as two digits.
		Assert.Equal("07", Named("Continue Number").GetComponent<TextMesh>().text);
		Cube.transform.position = Named("Continue Point").transform.position;
		// Touching the continue point restores time and damage at once, and the chamber itself
		// loads within 250 frames.
		Play(1);

		Assert.Equal(5000UL, CounterPanel.CountTime);
		Assert.Equal(2u, CubeMan.DamageCount);
		Engine.Frames(250);
		Assert.Equal("Chamber07", Application.loadedLevelName);
	}

	[Fact]
	public void ContinuePointHidesWithoutASave() {
		// Chamber 0 means no save, so the continue point is hidden.
		Engine.Set(typeof(ContinueMemory), "chamberNumber", 0);
		Level("Title");
		Engine.Frame();

		Assert.False(Named("Continue Point").activeSelf);
	}

	[Fact]
	public void CreditsShowTheTimeThenClearTheSaveAndGoBackToTitle() {
		WriteSave(7, 5000, 2);
		CounterPanel.CountTime = 3723004;
		Level("Credits");
		Engine.Frame();
		string text = Find<TextMesh>().text;
		Assert.Contains("You did beat \"Credits\"", text);
		Assert.Contains("TIME:1:02:03.004", text);

		// A key pressed while ContinueMemory is busy must not leave Credits, even 60 frames after
		// busy clears. Escape then zeroes the save and returns to Title within 60 frames.
		Engine.Set(typeof(ContinueMemory), "busy", true);
		Play(1, KeyCode.W);
		Play(1);
		Engine.Set(typeof(ContinueMemory), "busy", false);
		Engine.Frames(60);
		Assert.Equal("Credits", Application.loadedLevelName);
		Play(1, KeyCode.Escape);
		Play(1);
		Assert.Equal(new byte[32], File.ReadAllBytes(SavePath));
		Engine.Frames(60);
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void CreditsTouchNoFileWithSaveDisabled() {
		WriteSave(7, 5000, 2);
		byte[] saved = File.ReadAllBytes(SavePath);
		Engine.Set(typeof(BootUp), "disableSave", true);
		Level("Credits");
		// With saving disabled, D leaves for Title within two frames and the file keeps its bytes.
		Play(1, KeyCode.D);
		Play(2);

		Assert.Equal("Title", Application.loadedLevelName);
		Assert.Equal(saved, File.ReadAllBytes(SavePath));
	}

	[Fact]
	public void CreditsAwardTheRouteTimeAndNoDamageTrophies() {
		// 20 minutes (1,200,000 ms) with no damage earns the route, half-hour, one-hour and
		// no-damage trophies, in that order.
		CounterPanel.CountTime = 20 * 60000;
		CubeMan.DamageCount = 0;
		Level("Credits");
		Engine.Frame();

		Assert.True(Trophies.PackRegistered);
		Assert.Equal(new[] { PSTrophy.RouteT, PSTrophy.HalfHourBeat, PSTrophy.OneHourBeat, PSTrophy.NoDamageBeat },
			Trophies.Awarded.ConvertAll(id => (PSTrophy)id));
	}

	[Fact]
	public void NoTrophiesWhenTheServiceIsUnavailable() {
		Trophies.TrophiesAreAvailable = false;
		Level("Credits");
		Engine.Frame();
		// Availability is static, so it is set back right after the frame.
		Trophies.TrophiesAreAvailable = true;

		Assert.False(Trophies.PackRegistered);
		Assert.Empty(Trophies.Awarded);
	}
}
