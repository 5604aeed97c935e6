/*
 * Each frame cancels z rotation, keeping the object upright.
 */
using UnityEngine;

public class KeepRotation : MonoBehaviour {

	void Start() {

	}

	void Update() {
		transform.Rotate(0, 0, -transform.eulerAngles.z);
	}
}
