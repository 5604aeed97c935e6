/*
 * Turns off hover on every child of the attached UIGrid except the selected one; without a grid it
 * does nothing.
 */
using UnityEngine;

public class GridUtility : MonoBehaviour {

	UIGrid grid;

	void Start() {
		grid = GetComponent<UIGrid>();
	}

	void Update() {

	}

	private void UnselectOthers(GameObject selectedObject) {
		if (grid == null) {
			return;
		}
		foreach (var child in grid.GetChildList()) {
			if (!(child.gameObject == selectedObject)) {
				child.SendMessage("OnHover", false);
			}
		}
	}
}
