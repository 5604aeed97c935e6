/*
 * Level exit trigger. The first player entry without damage plays its sound, records the goal
 * statically, sends GoalReached to the player and starts LoadNextLevel. Start resets the static
 * reached, loading and Damage.damaged flags for each scene. The coroutine loads the next level in
 * the background, saves except on Title and Que, and activates the scene only after loading, a
 * minimum wait and any save finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Goal : MonoBehaviour {

	[SerializeField]
	private string nextLevelName = null;
	[SerializeField]
	private TextMesh chamberBeatTime = null;
	private static bool reached = false;
	public static bool Reached {
		get { return reached; }
	}
	private static Vector3 reachedGoalPosition;
	public static Vector3 ReachedGoalPosition {
		get { return reachedGoalPosition; }
	}

	public void setChamberName(string chamberName) {
		nextLevelName = chamberName;
	}


	public bool displayChamberBeatTime = true;
	private static string lastReachedGoal;
	public static void LastReachedGoalReset() {
		lastReachedGoal = String.Empty;
	}

	public bool checkRepeat = false;
	void Start() {
		reached = false;
		loading = false;
		Damage.damaged = false;

		chamberBeatTime.renderer.sortingLayerName = "Indicator";
		// Reaching this level's goal twice in a row with checkRepeat on blackens the sprite and
		// routes to Chamber46.
		if (Application.loadedLevelName == lastReachedGoal && checkRepeat) {
			Debug.Log("Detect Repeat: Open Unknown Route");
			SpriteRenderer renderer = GetComponent<SpriteRenderer>();
			renderer.color = Color.black;
			nextLevelName = "Chamber46";
			chamberBeatTime.color = new Color(255, 255, 255);
		}
	}

	void Update() {
		if (reached) {
			if (displayChamberBeatTime && CounterPanel.currentChamberCountTime > 0) {
				// A save error takes priority over the busy notice, which takes priority over the
				// bare time.
				if (ContinueMemory.ErrorMessage.Length > 0) {
					chamberBeatTime.text = CounterPanel.GetCurrentChamberCountTimeString()
						+ "\n[Can not Save Error]\n" + ContinueMemory.ErrorMessage;
				} else if (ContinueMemory.Busy) {
					chamberBeatTime.text = "Saving Next Chamber.\n"
						+ CounterPanel.GetCurrentChamberCountTimeString()
						+ "\nDon't close application.";
				} else {
					chamberBeatTime.text = CounterPanel.GetCurrentChamberCountTimeString();
				}
			}
		}
	}

	void OnTriggerEnter(Collider other) {
		// Player Enter
		if (other.gameObject.CompareTag("Player")) {
			if (!reached) {
				if (!Damage.damaged) {
					Debug.Log("Goal");
					audio.Play();
					reached = true;
					reachedGoalPosition = transform.position;
					lastReachedGoal = Application.loadedLevelName;
					other.gameObject.SendMessage("GoalReached");
					StartCoroutine("LoadNextLevel");
				}
			}
		}
	}

	public static bool Loading {
		get { return loading; }
	}
	private static bool loading = false;

	IEnumerator LoadNextLevel() {
		Animator animator = GetComponent<Animator>();
		animator.speed = 2f;
		yield return new WaitForSeconds(0.75f);
		loading = true;
		yield return new WaitForSeconds(0.1f);

		// Taken after the 0.85 s of waits above, so activation comes at least 3.15 s after that
		// point.
		float goalReachedTime = Time.time;
		const float keepWaitTime = 3.15f;
		AsyncOperation ao = Application.LoadLevelAsync(nextLevelName);
		ao.allowSceneActivation = false;

		if (!BootUp.DisableSave) {
			if (Application.loadedLevelName == "Title") {
				Debug.Log("do not save because Title level");
			} else if (Application.loadedLevelName == "Que") {
				Debug.Log("do not save because Que level");
			} else {
				yield return new WaitForSeconds(0.25f);
				gameObject.SendMessage("SaveMemory", nextLevelName);
			}
		}

		// With activation held, progress stops at 0.9, so that value means loading is done.
		while (ao.progress < 0.9f || Time.time - goalReachedTime < keepWaitTime || ContinueMemory.Busy) {
			yield return new WaitForEndOfFrame();
		}
		ao.allowSceneActivation = true;
		yield return null;
	}
}
