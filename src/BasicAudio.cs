/*
 * Plays the assigned intro clip once on start through the required AudioSource.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BasicAudio : MonoBehaviour {
	public AudioClip introAudioClip;

	void Start() {
		audio.PlayOneShot(introAudioClip);
	}
	
	void Update() {
	}

	private void AudioPlay() {
		audio.Play();
	}

	private void AudioStop() {
		audio.Stop();
	}
}
