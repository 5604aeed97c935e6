/*
 * Keeps NGUI selection in step with pointer events. Hovering selects this button and asks its
 * parent to unselect the others. Leaving clears the selection only if this object held it, and
 * dragging this pressed object out drops both press and selection.
 */
using UnityEngine;

public class ButtonUtility : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnHover(bool isOver){
		if(isOver == false && UICamera.selectedObject == gameObject)
			UICamera.selectedObject = null;
		SendMessage("OnSelect", isOver);
	}
	
	void OnSelect(bool select){
		if(select){
			UICamera.selectedObject = gameObject;
			transform.parent.SendMessage("UnselectOthers", gameObject);
		}
	}
	
	void OnDragOut(GameObject draggedObject){
		if(UICamera.currentTouch.pressed == draggedObject){
			UICamera.currentTouch.pressed = null;
			UICamera.selectedObject = null;
		}
	}
	
	void OnDragEnd(){ SendMessage("OnSelect", true); }

}
