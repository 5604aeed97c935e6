using UnityEngine;

/// <summary>
/// The man on the cube: receives CubeMan's messages on manObject and turns, walks and waits.
/// </summary>
public class Man : MonoBehaviour {
	[SerializeField]
	private RuntimeAnimatorController withQueAnimator;

	private Animator animator;

	// Awake, since CubeMan.Start may send SetWithQueAnimator before this Start runs.
	void Awake() {
		animator = GetComponent<Animator>();
	}

	private void SetLeftDirection() {
		Vector3 scale = transform.localScale;
		scale.x = -Mathf.Abs(scale.x);
		transform.localScale = scale;
	}

	private void SetRightDirection() {
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Abs(scale.x);
		transform.localScale = scale;
	}

	private void SetWalkState() {
		animator.SetBool("Walk", true);
	}

	private void SetWaitState() {
		animator.SetBool("Walk", false);
	}

	private void SetWithQueAnimator() {
		animator.runtimeAnimatorController = withQueAnimator;
	}
}
