/*
 * Drives a rolling player cube. Horizontal input spins it with torque, four direction buttons grow
 * poles out of it, and touching layer-0 geometry shrinks every pole and pauses its audio.
 * FixedUpdate does the per-step work, while the Respawn, GoalReached and Damage coroutines take
 * control away and hand it back. The static control, activeGaming and damageCount fields are
 * shared with other scripts through properties. Respawn starts from Start and input is ignored
 * until it sets control. Animation changes reach manObject by message, and pole halo colors follow
 * the last input device.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CubeMan : MonoBehaviour {
	private Vector3 torque;
	/// <summary>
	/// Captured from the starting position in Start; Respawn teleports the cube back here.
	/// </summary>
	private Vector3 respawnPoint;

	public float audioStartPlayPosition = 0.0f;

	public GameObject downPole;
	public GameObject rightPole;
	public GameObject leftPole;
	public GameObject upPole;
	public GameObject manObject;
	public GameObject dentParticle;

	private RaycastHit raycastHit;
	/// <summary>
	/// Scratch copy of a pole's localScale, read, changed and written back because localScale is a
	/// struct.
	/// </summary>
	private Vector3 poleScaleBuffer;

	private bool dent = false;

	public bool startupWithQue = false;

	public float accel = 75f;
	public float slowFactor = 0.5f;
	// y is max pole scale
	public Vector3 poleMaxScale = new Vector3(1.0f, 4.5f, 1.0f);
	/// <summary>
	/// Pole scale.y is clamped between 0.1 and poleMaxScale.y; x and z keep the pole's own values.
	/// </summary>
	private Vector3 poleMinScale = new Vector3(1.0f, 0.1f, 1.0f);
	/// <summary>
	/// extend is the change in pole scale.y per fixed step, so a pole goes from 1.0 to the 4.5 cap
	/// in 18 steps.
	/// </summary>
	float sphereCastRadius = 0.4f;
	float extend = 0.2f;

	private Animator animator;
	/// <summary>
	/// Static, so the values are shared by every CubeMan and read by other scripts through the
	/// properties.
	/// </summary>
	private static bool activeGaming = false;
	private static bool control = false;
	public static bool Control {
		get { return control; }
	}

	/// <summary>
	/// Static, so it outlives the level reload in Damage; only an instance with resetDamageCount
	/// set zeroes it in Start.
	/// </summary>
	private static uint damageCount = 0U;
	public bool resetDamageCount = false;
	public static bool ActiveGaming {
		get {
			return activeGaming;
		}
	}
	public static uint DamageCount {
		get { return damageCount; }
		set { damageCount = value; }
	}
	public GameObject buttonTipsObject;
	/// <summary>
	/// Counted in fixed steps with control but no input; at 150 the button tips fade in.
	/// </summary>
	private const int tipsCounterThreshold = 150;
	private int tipsCounter = 0;
	public GameObject basicAudioPlayer;

	/// <summary>
	/// Sets halo colors before the first frame; Update repeats this so a device switch recolors
	/// them at once.
	/// </summary>
	void Awake() {
		if (bInput.LastInputDevice == bInput.InputDevice.PSPadOnPC) {
			setCubeColorPS();
		} else {
			setCubeColorPC();
		}
	}

	// Use this for initialization
	void Start() {
		audio.time = audioStartPlayPosition;
		torque = Vector3.zero;
		respawnPoint = transform.position;
		animator = GetComponent<Animator>();
		if (startupWithQue) {
			manObject.SendMessage("SetWithQueAnimator");
		}
		if (resetDamageCount) {
			damageCount = 0;
			Debug.Log("DAMAGE COUNT RESET (LEVEL=0)");
		}
		if (audio.clip != null) {
			Debug.Log("CUBE AUDIO:" + audio.clip.name);
		}
		// The cube starts hidden and without control until Respawn finds the camera tracking it.
		StartCoroutine("Respawn");
	}

	// Update is called once per frame
	void Update() {
		if (bInput.LastInputDevice == bInput.InputDevice.PSPadOnPC) {
			setCubeColorPS();
		} else {
			setCubeColorPC();
		}
	}

	void FixedUpdate() {
		// To display audio pitch different from the phisics simulation.
		{
			// Pitch is minus angular z divided by a third of the max angular speed, clamped to
			// -1..1. For a max of 9 and z of -1.5 the pitch is 0.5; magnitudes under 0.01 are set
			// to 0.
			var audioPitch = Mathf.Clamp(-rigidbody.angularVelocity.z / (rigidbody.maxAngularVelocity / 3), -1.0f, 1.0f);
			if (Mathf.Abs(audioPitch) < 0.01f) {
				if (audio.isPlaying) {
					audio.pitch = 0.0f;
				}
			} else {
				if (audio.isPlaying) {
					audio.pitch = audioPitch;
				}
			}
		}

		// show tips
		{
			// Runs even without control, so tips keep fading. When ResetTime is positive and the
			// idle count reaches it, level 1 is loaded.
			if (tipsCounter >= tipsCounterThreshold) {
				buttonTipsObject.renderer.material.color = Color.Lerp(buttonTipsObject.renderer.material.color, tipsEnableColor, 0.1f);
				if (BootUp.ResetTime > 0 && tipsCounter >= BootUp.ResetTime) {
					Debug.Log("RESET BY TIME");
					Application.LoadLevel(1);
				}
			} else {
				buttonTipsObject.renderer.material.color = Color.Lerp(buttonTipsObject.renderer.material.color, tipsDisableColor, 0.05f);
			}
		}

		// Everything below needs control, which Respawn, GoalReached, Damage and the control
		// messages switch.
		if (!control) {
			return;
		}
		tipsCounter++;
		// Input +1 gives torque.z = -75 with the default accel, which picks the right-facing walk;
		// zero input sends the wait state.
		torque.z = -Input.GetAxisRaw("Horizontal") * accel;
		gameObject.rigidbody.AddTorque(torque);
		if (torque.z > 0) {
			manObject.SendMessage("SetLeftDirection");
			manObject.SendMessage("SetWalkState");
			enableActiveGaming();
		} else if (torque.z < 0) {
			manObject.SendMessage("SetRightDirection");
			manObject.SendMessage("SetWalkState");
			enableActiveGaming();
		} else {
			manObject.SendMessage("SetWaitState");
		}
		// Mask 1 tests layer 0 only. While overlapping, ten particles are emitted per step, audio
		// pauses and all poles shrink instead of obeying buttons.
		if (Physics.CheckSphere(transform.position, sphereCastRadius, 1)) {
			dent = true;
			dentParticle.particleSystem.Emit(10);
		} else {
			dent = false;
		}
		if (dent) {
			audio.Pause();
		} else {
			if (!audio.isPlaying) {
				audio.Play();
			}
		}

		// Recounted each controlled step as the number of buttons held, 0 to 4.
		extendPoles = 0;
		if (dent) {
			ShrinkPole(ref upPole);
			ShrinkPole(ref downPole);
			ShrinkPole(ref rightPole);
			ShrinkPole(ref leftPole);
		} else {
			if (bInput.GetButton("UpExtend")) {
				enableActiveGaming();
				extendPoles++;
				ExtendPole(ref upPole, ref downPole);
			} else {
				ShrinkPole(ref upPole);
			}
			if (bInput.GetButton("DownExtend")) {
				enableActiveGaming();
				extendPoles++;
				ExtendPole(ref downPole, ref upPole);
			} else {
				ShrinkPole(ref downPole);
			}
			if (bInput.GetButton("RightExtend")) {
				enableActiveGaming();
				extendPoles++;
				ExtendPole(ref rightPole, ref leftPole);
			} else {
				ShrinkPole(ref rightPole);
			}
			if (bInput.GetButton("LeftExtend")) {
				enableActiveGaming();
				extendPoles++;
				ExtendPole(ref leftPole, ref rightPole);
			} else {
				ShrinkPole(ref leftPole);
			}
		}
	}

	/// <summary>
	/// Sweeps along the pole up to its current length. A hit leaves everything unchanged; otherwise
	/// the opposite pole is cut to the distance of what it sweeps into, and this pole grows by
	/// extend.
	/// </summary>
	private void ExtendPole(ref GameObject pole,ref GameObject reversePole) {
		if (Physics.SphereCast(transform.position, sphereCastRadius, pole.transform.up, out raycastHit, pole.transform.localScale.y, 1)) {
			// too short!
		} else {
			// not hit,
			// reversePole length is trim to raycastHit location.
			if (Physics.SphereCast(transform.position, sphereCastRadius, reversePole.transform.up, out raycastHit, reversePole.transform.localScale.y, 1)) {
				poleScaleBuffer = reversePole.transform.localScale;
				// Example: a hit 0.7 away turns a reverse pole of scale.y 2.0 into 0.7.
				poleScaleBuffer.y = raycastHit.distance;
				reversePole.transform.localScale = poleScaleBuffer;
			} else {
				// nothing to do
			}

			// elongate pole itself.
			poleScaleBuffer = pole.transform.localScale;
			poleScaleBuffer.y = Mathf.Clamp(poleScaleBuffer.y + extend, poleMinScale.y, poleMaxScale.y);
			pole.transform.localScale = poleScaleBuffer;
		}
	}

	private void ShrinkPole(ref GameObject pole) {
		// shrink pole itself.
		poleScaleBuffer = pole.transform.localScale;
		// Example: 1.0 becomes 0.8; at 0.1 it stays there.
		poleScaleBuffer.y = Mathf.Clamp(poleScaleBuffer.y - extend, poleMinScale.y, poleMaxScale.y);
		if (poleScaleBuffer.y < 0 || poleScaleBuffer.y >= float.MaxValue) {
			poleScaleBuffer.y = poleMinScale.y;
		}
		pole.transform.localScale = poleScaleBuffer;
	}

	private static int extendPoles = 0;
	public int ExtendPolesCount {
		get {
			return extendPoles;
		}
	}

	IEnumerator Respawn() {
		// control goes false first so FixedUpdate stops reading input; tipsCounter at the
		// threshold shows the tips at once.
		control = false;

		// deactive
		activeGaming = false;
		tipsCounter = tipsCounterThreshold;

		animator.SetBool("Hide", true);
		yield return new WaitForEndOfFrame();

		transform.position = respawnPoint;

		transform.localRotation = Quaternion.identity;

		downPole.transform.localScale = Vector3.one;
		rightPole.transform.localScale = Vector3.one;
		upPole.transform.localScale = Vector3.one;
		leftPole.transform.localScale = Vector3.one;

		// to wait CameraFollow up
		do {
			// Repeated every frame so the cube stays still and asleep until CameraFollow reports
			// tracking.
			control = false;
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.Sleep();
			manObject.SendMessage("SetWaitState");
			yield return new WaitForEndOfFrame();
		} while (!CameraFollow.TrackedPlayer);

		rigidbody.WakeUp();
		animator.SetTrigger("Respawn");
		animator.SetBool("Hide", false);

		// Control returns 0.1 s after the respawn animation starts, background audio 0.02 s after
		// that.
		yield return new WaitForSeconds(0.1f);
		control = true;

		yield return new WaitForSeconds(0.02f);
		basicAudioPlayer.SendMessage("AudioPlay");
	}

	IEnumerator GoalReached() {
		// Runs from Goal's message. enableActiveGaming resets tipsCounter before activeGaming is
		// cleared; a frame later gravity turns off and both audio sources stop.
		animator.SetTrigger("Goal");

		enableActiveGaming();
		control = false;

		activeGaming = false;
		yield return null;
		rigidbody.useGravity = false;
		audio.Stop();
		basicAudioPlayer.SendMessage("AudioStop");
	}

	IEnumerator Damage() {
		Vector3 damagePosition = transform.position;
		// The cube is moved to z -10 and frozen on every axis.
		damagePosition.z = -10.0f;
		transform.position = damagePosition;
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;

		control = false;

		activeGaming = false;
		// Saturates instead of wrapping back to 0.
		if (damageCount < uint.MaxValue) {
			damageCount++;
		}
		Debug.Log("DAMAGE: " + damageCount);
		basicAudioPlayer.SendMessage("AudioStop");

		yield return new WaitForSeconds(0.2f);
		yield return new WaitForSeconds(0.8f);
		// One second after the hit the camera is told to pose; one second later the current level
		// reloads.
		CameraFollow.Posed = true;
		yield return new WaitForSeconds(1.0f);
		Application.LoadLevel(Application.loadedLevel);
	}

	/// <summary>
	/// Message targets that let other objects grant or remove control.
	/// </summary>
	void ActiveControl() {
		control = true;
	}

	void DeactiveControl() {
		control = false;
	}

	/// <summary>
	/// Any player input marks play active and restarts the idle count, fading the tips out.
	/// </summary>
	private void enableActiveGaming() {
		activeGaming = true;
		tipsCounter = 0;
	}

	readonly Color tipsDisableColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	readonly Color tipsEnableColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

	/// <summary>
	/// Colors the SpriteRenderer on each pole's first child: down green, left blue, right red, up
	/// orange.
	/// </summary>
	private void setCubeColorPC() {
		SpriteRenderer halo;
		halo = ((Transform)downPole.transform.GetChild(0)).GetComponent<SpriteRenderer>();
		halo.color = new Color(0.0f, 1.0f, 0.0f, 0.5f);
		halo = ((Transform)leftPole.transform.GetChild(0)).GetComponent<SpriteRenderer>();
		halo.color = new Color(0.0f, 0.0f, 1.0f, 0.5f);
		halo = ((Transform)rightPole.transform.GetChild(0)).GetComponent<SpriteRenderer>();
		halo.color = new Color(1.0f, 0.0f, 0.0f, 0.5f);
		halo = ((Transform)upPole.transform.GetChild(0)).GetComponent<SpriteRenderer>();
		halo.color = new Color(1.0f, 0.75f, 0.0f, 0.5f);
	}

	/// <summary>
	/// PS pad layout: down blue, left magenta, right red, up green.
	/// </summary>
	private void setCubeColorPS() {
		SpriteRenderer halo;
		halo = ((Transform)downPole.transform.GetChild(0)).GetComponent<SpriteRenderer>();
		halo.color = new Color(0.0f, 0.0f, 1.0f, 0.5f);
		halo = ((Transform)leftPole.transform.GetChild(0)).GetComponent<SpriteRenderer>();
		halo.color = new Color(1.0f, 0.0f, 1.0f, 0.5f);
		halo = ((Transform)rightPole.transform.GetChild(0)).GetComponent<SpriteRenderer>();
		halo.color = new Color(1.0f, 0.0f, 0.0f, 0.5f);
		halo = ((Transform)upPole.transform.GetChild(0)).GetComponent<SpriteRenderer>();
		halo.color = new Color(0.0f, 1.0f, 0.0f, 0.5f);
	}
}
