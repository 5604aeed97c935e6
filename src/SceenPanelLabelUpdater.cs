/*
 * Each frame rebuilds a list of display modes sorted by pixel area that always holds the current
 * window size, finds that size's index, and labels the current mode and the next larger and
 * smaller entries. IncreaseResolution and decreaseResolution apply the neighbouring entry at the
 * index the last Update found, keeping the current full-screen setting.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceenPanelLabelUpdater : MonoBehaviour
{
	public UILabel currentSettingsLabel;
	public UILabel increaseLabel;
	public UILabel decreaseLabel;
	public UILabel changeScreenModeLabel;
	
	private List<Resolution> resolutionList;
	private Resolution currentResolution;
	private int currentItemIndex;

	// Use this for initialization
	void Start () 
	{
		resolutionList = new List<Resolution>();
		currentResolution = new Resolution();
	}
	
	// Update is called once per frame
	void Update () 
	{
		currentResolution.width = Screen.width;
		currentResolution.height = Screen.height;
		// Width and height come from the window and refresh rate from the display mode;
		// SetupResolutionList inserts this same struct, so IndexOf finds an equal entry.
		currentResolution.refreshRate = Screen.currentResolution.refreshRate;
		currentSettingsLabel.text = "Current Settings\n " + currentResolution.width + "x" + currentResolution.height + ", " + currentResolution.refreshRate + "Hz\n  ";
		if(Screen.fullScreen)
		{
			currentSettingsLabel.text += "Full-Screen Mode";
		}
		else
		{
			currentSettingsLabel.text += "Window Mode";
		}
		
		SetupResolutionList();
		currentItemIndex = resolutionList.IndexOf(currentResolution);
		
		// Example: modes 800x600, 1024x768 and 1280x720 sort in that order by area; at 1024x768
		// the index is 1, so the labels offer 1280x720 and 800x600, while at 1280x720 increase is
		// blocked.
		if(currentItemIndex == resolutionList.Count - 1)
		{
			increaseLabel.text = "Can not increase";
		}
		else
		{
			Resolution increaseResolution = resolutionList[currentItemIndex + 1];
			increaseLabel.text = "Increase to " + increaseResolution.width + "x" + increaseResolution.height;
		}
		
		
		if(currentItemIndex == 0)
		{
			decreaseLabel.text = "Can not decrese";
		}
		else
		{
			Resolution decreaseResolution = resolutionList[currentItemIndex - 1];
			decreaseLabel.text = "Decrease to " + decreaseResolution.width + "x" + decreaseResolution.height;
		}
		if(Screen.fullScreen)
		{
			changeScreenModeLabel.text = "Run in Window Mode";
		}
		else
		{
			changeScreenModeLabel.text = "Run in Full-Screen Mode";
		}
	}
	
	/// <summary>
	/// Relies on the list and index from the latest Update, so Update must have run first.
	/// </summary>
	public void IncreaseResolution()
	{
		if(currentItemIndex == resolutionList.Count - 1)
		{
			return;
		}
		Resolution increaseResolution = resolutionList[currentItemIndex + 1];
		Screen.SetResolution(increaseResolution.width, increaseResolution.height, Screen.fullScreen);
	}
	
	public void decreaseResolution()
	{
		if(currentItemIndex == 0)
		{
			return;
		}
		Resolution decreaseResolution = resolutionList[currentItemIndex - 1];
		Screen.SetResolution(decreaseResolution.width, decreaseResolution.height, Screen.fullScreen);
	}
	
	private void SetupResolutionList()
	{
		bool isEnable = false;
		resolutionList.Clear();
		
		foreach(Resolution res in Screen.resolutions)
		{
			// Modes with the current size give one currentResolution entry so IndexOf always
			// finds it; a windowed size not in the list is appended.
			if(res.width == currentResolution.width && res.height == currentResolution.height)
			{
				if(!isEnable)
				{
					resolutionList.Add(currentResolution);
				}
				isEnable = true;
			}
			else
			{
				resolutionList.Add(res);
			}
		}
		if(!isEnable)
		{
			resolutionList.Add(currentResolution);
		}
		// Sorting by area puts 1280x720 (921600) after 1024x768 (786432); List.Sort is unstable,
		// so entries of equal area keep no set order.
		resolutionList.Sort(delegate(Resolution a, Resolution b){ return a.width * a.height - b.width * b.height; });
	}
}
