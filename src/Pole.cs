/*
 * Pushes the parent rigidbody when this object grows along local Y while a non-trigger collider
 * touches it and CubeMan.Control is set. Trigger callbacks only set flags. FixedUpdate consumes
 * them against the previous step's Y scale, and Update plays the touch sound once per entry.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Pole : MonoBehaviour
{
	private bool trigger = false;
	private float force = 1f;
	
	private float lastScaleY;
	
	//Audio
	AudioSource mainAudio;
	AudioSource subAudio;
	private bool playTouchDownSound;
	
	// Use this for initialization
	void Start () 
	{
		// Needs at least two AudioSource components; the first plays the touch sound.
		mainAudio = GetComponents<AudioSource>()[0];
		subAudio = GetComponents<AudioSource>()[1];
	}
	
	void Update()
	{
		if(playTouchDownSound)
		{
			mainAudio.PlayOneShot(audio.clip);
			subAudio.volume = 0f;
			playTouchDownSound = false;
		}
	}
	
	void FixedUpdate () 
	{
		if(trigger)
		{
			if(lastScaleY < transform.localScale.y)
			{
				AddPushForce(transform.localScale.y - lastScaleY);
			}
			trigger = false;
		}
		lastScaleY = transform.localScale.y;
	}
	
	void OnTriggerEnter(Collider other) 
	{
		if(!other.isTrigger)
		{
			if(CubeMan.Control)
			{
				trigger = true;
				playTouchDownSound = true;
			}
		}
	}

	void OnTriggerStay(Collider other) 
	{
		if(!other.isTrigger)
		{
			if(CubeMan.Control)
			{
				trigger = true;
			}
		}
	}
	
	void AddPushForce(float pushForce)
	{
		if(trigger)
		{
			transform.parent.gameObject.rigidbody.AddRelativeForce(Vector3.Normalize(-transform.localPosition) * pushForce * force, ForceMode.Impulse);
		}
	}
}
