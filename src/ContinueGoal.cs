/*
 * When a valid continue save is loaded, points the goal at the saved chamber and shows its
 * two-digit number; otherwise it hides its parent object.
 */
using UnityEngine;

public class ContinueGoal : MonoBehaviour {

    public Goal goal;

    public TextMesh continueNumber;

	// Use this for initialization
	void Start () {
        if (ContinueMemory.isAvailableMemory())
        {
            goal.setChamberName(ContinueMemory.getChamberName());
            continueNumber.text = ContinueMemory.ChamberNumber.ToString("D2");
            continueNumber.renderer.sortingLayerName = "Indicator";
        }
        else
        {
            transform.parent.gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            Debug.Log("Continue Goal");
            // A player touch copies the saved time and damage into the live counters.
            ContinueMemory.restoreTimeAndDamage();
        }
    }
}
