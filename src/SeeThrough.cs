/*
 * Keeps one static see-through flag shared by every instance; each instance's LateUpdate shows or
 * hides its renderer to match, and loading a level hides it and clears the flag.
 */
using UnityEngine;

public class SeeThrough : MonoBehaviour 
{
	static private bool enabledSeeThrough = false;
	static public bool EnabledSeeThrough
	{
		get{return enabledSeeThrough;}
	}
	
	private Camera parentCamera;
	
	void OnLevelWasLoaded(int level)
	{
		renderer.enabled = false;
		enabledSeeThrough = false;
	}
	
	public static bool CanSeeThrough()
	{
		bool isEnabled = false;
		return isEnabled;
	}
	
	public static void Enable()
	{
		enabledSeeThrough = true;
	}
	
	public static void Disable()
	{
		enabledSeeThrough = false;
	}
	
	void LateUpdate()
	{	
		renderer.enabled = enabledSeeThrough;
	}
}
