using UnityEngine;

/// <summary>
/// Reparents the listed objects under this one at start.
/// </summary>
public class RuntimeChildrenList : MonoBehaviour
{
	[SerializeField]
	private GameObject[] children;
	
	// Use this for initialization
	void Start () 
	{
		foreach(GameObject child in children)
		{
			child.transform.parent = transform;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
