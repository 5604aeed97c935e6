/*
 * Hazard trigger: on the first player entry before the goal, it plays particles and its first
 * audio source, mutes the second and messages the player.
 */
using UnityEngine;

public class Damage : MonoBehaviour {
	AudioSource mainAudio;
	AudioSource subAudio;

	void Start() {
		mainAudio = GetComponents<AudioSource>()[0];
		subAudio = GetComponents<AudioSource>()[1];
		damaged = false;
	}
	void Update() {

	}

	/// <summary>
	/// Static, so one hit blocks every hazard and the goal; Goal.Start clears it.
	/// </summary>
	public static bool damaged = false;

	void OnTriggerEnter(Collider other) {
		// Player Enter
		if (other.gameObject.CompareTag("Player")) {
			if (!Goal.Reached) {
				if (!damaged) {
					Debug.Log("Damage");
					damaged = true;
					particleSystem.Play();
					mainAudio.Play();
					subAudio.volume = 0;
					other.gameObject.SendMessage("Damage");
				}
			}
		}
	}
}
