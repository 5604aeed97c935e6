/*
 * Moves a kinematic floor around its start point, with separate sine waves for x and y.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class MovingFloor : MonoBehaviour {

	public float xInitialSinDegree = 0.0f;
	public float xDeltaSinDegree = 1.0f;
	public float xMoveScale = 1.0f;

	public float yInitialSinDegree = 0.0f;
	public float yDeltaSinDegree = 1.0f;
	public float yMoveScale = 1.0f;

	private Vector3 initialPosition;
	float xCountSinDegree = 0;
	float yCountSinDegree = 0;
	private Vector3 MovedPosition;

	void Start() {
		initialPosition = transform.position;
		MovedPosition = initialPosition;
		rigidbody.isKinematic = true;
	}

	void FixedUpdate() {
		// Angles grow by the delta each fixed step: with delta 1 a full cycle takes 360 steps, and
		// the offset spans plus or minus the scale. z keeps its start value.
		MovedPosition.x = initialPosition.x + Mathf.Sin(Mathf.Deg2Rad * (xInitialSinDegree + xCountSinDegree)) * xMoveScale;
		MovedPosition.y = initialPosition.y + Mathf.Sin(Mathf.Deg2Rad * (yInitialSinDegree + yCountSinDegree)) * yMoveScale;
		rigidbody.MovePosition(MovedPosition);
		xCountSinDegree += xDeltaSinDegree;
		yCountSinDegree += yDeltaSinDegree;
	}
}
