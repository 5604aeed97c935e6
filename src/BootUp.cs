/*
 * Reads command-line switches at Awake to set kiosk mode, a reset time, save disabling, fullscreen
 * and quality level. It then runs a coroutine that loads saved data unless saving is disabled,
 * waits for that load, and loads scene index 1. The kiosk, reset time and save flags are static
 * and are cleared on each Awake, and other code reads them through the static properties.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BootUp : MonoBehaviour {
	public static bool Kiosk {
		get { return BootUp.kiosk; }
	}
	
	/// <summary>
	/// Returns the parsed value times 100, so -reset-time 30 gives 3000, and an unset, unparsable
	/// or too-small value gives 0.
	/// </summary>
	public static uint ResetTime {
		get { return BootUp.resetTime * 100; }
	}
	
	public static bool DisableSave {
		get { return BootUp.disableSave; }
	}
	
	private bool busy = false;
	private static bool kiosk = false;
	private static uint resetTime = 0;
	private static bool disableSave = false;
	
	void Awake() {
		this.busy = false;
		BootUp.kiosk = false;
		BootUp.disableSave = false;
		BootUp.resetTime = 0;
		
		this.CheckCommandLineArgs();
		this.StartCoroutine("BootUpSequence");
	}

	// Update is called once per frame
	void Update () {	
	}
	
	private void CheckCommandLineArgs() {
		string[] cmd = System.Environment.GetCommandLineArgs();
		for(int i = 0; cmd.Length > i; ++i) {
			if(cmd[i] == "-kiosk") {
				BootUp.kiosk = true;
			} else if(cmd[i] == "-reset-time") {
				// The bound check stops a trailing switch with no value from reading past the
				// array.
				if(i < cmd.Length - 1) {
					if(UInt32.TryParse(cmd[i + 1], out BootUp.resetTime)) {
						// Values from 0 to 9 become 0, the same as giving no reset time.
						if(BootUp.resetTime < 10) {
							BootUp.resetTime = 0;
						}
					}
				}
			} else if(cmd[i] == "-screen-fullscreen") {
				if(i < cmd.Length - 1) {
					int fullscreen = 0;
					if(int.TryParse(cmd[i + 1], out fullscreen)) {
						if(fullscreen == 1) {
							Screen.fullScreen = true;
						} else if(fullscreen == 0) {
							Screen.fullScreen = false;
						}
					}
				}
			} else if(cmd[i] == "-screen-quality") {
				if(i < cmd.Length - 1) {
					string quality = cmd[i + 1];
					for(int j = 0; j < QualitySettings.names.Length; ++j) {
                        if (quality == QualitySettings.names[j]) {
                            QualitySettings.SetQualityLevel(j, true);
                        }
                    }
				}
			} else if(cmd[i] == "-disable-save") {
				BootUp.disableSave = true;
			}
		}
	}
	
	private IEnumerator BootUpSequence() {
		if(System.Environment.GetEnvironmentVariable("SteamTenfoot") == "1"){
			Debug.Log("BIGPICTURE MODE FORCE TURN ON FULLSCREEN");
			Screen.fullScreen = true;
		}

		if(!BootUp.disableSave) {
			ContinueMemory.LoadingBytes();
		}
		
		// Yields each frame until both this component and ContinueMemory stop reporting busy, so
		// scene 1 loads only after the save load has settled.
		while(this.busy || ContinueMemory.Busy) {
			yield return new WaitForEndOfFrame();
		}
		
		Application.LoadLevel(1);
		yield return null;
	}
}
