/*
 * Runs a pause menu and screenshot hotkeys. While no panel is open, the Option button lays out the
 * grid, shows the main panel, hovers Resume, and by SendMessage stops player control and poses the
 * camera; this does not happen once Goal.Reached is set. While any panel is open, Option or
 * Goal.Loading closes everything. The Open and Close pairs swap the main panel for a confirmation
 * panel and repoint selectRecoveryButton, which Update re-hovers on vertical input.
 */
using UnityEngine;
using System.Collections;

public class OptionPanel : MonoBehaviour
{
	/// <summary>
	/// Extra background height added on top of one cell per visible row in SetUpMenuGrid.
	/// </summary>
	private const int gridBackgroundOffset = 20;
	/// <summary>
	/// Row count at which the tips object sits at local Y 0; each visible row fewer moves it up by
	/// one cell height.
	/// </summary>
	private const int applyTipsGameObjectOffset = 4;
	
	[SerializeField]private UICamera uiCamera;
	[SerializeField]private GameObject optionPanel;
	[SerializeField]private GameObject ResumeGameButton;
	
	[SerializeField]private UIGrid gridObject;
	
	[SerializeField]private GameObject backToTitlePanel;
	[SerializeField]private GameObject backToTitleRecoveryButton;
	
	[SerializeField]private GameObject screenSettingsButton;
	[SerializeField]private GameObject screenSettingsPanel;
	[SerializeField]private GameObject screenSettingsRecoveryButton;
	
	[SerializeField]private GameObject SeeThroughButton;
	[SerializeField]private UILabel SeeThroughLabel;
	
	[SerializeField]private GameObject clearSteamAchievementsButton;
	[SerializeField]private GameObject clearSteamAchievementsPanel;
	[SerializeField]private GameObject clearSteamAchievementsRecoveryButton;
	
	[SerializeField]private GameObject exitApplicationButton;
	[SerializeField]private GameObject exitApplicationPanel;
	[SerializeField]private GameObject exitApplicationRecoveryButton;
	
	[SerializeField]private GameObject topOfMenuGameObject;
	[SerializeField]private GameObject secondaryBottomOfMenuGameObject;
	
	/// <summary>
	/// Button that regains hover when up or down is pressed with nothing selected; each Open and
	/// Close method points it at the active panel's button.
	/// </summary>
	private GameObject selectRecoveryButton;
	
	[SerializeField]private UISprite gridBackgroundSprite;
	[SerializeField]private GameObject applyTipsGameObject;
	
	public bool EnableOptionMenu = true;
	
	public string playerTag = "Player";
	private GameObject player;
	
	void Start()
	{
		NGUITools.SetActive(optionPanel, false);
		// The player is found only once, here, so a player object created later is not picked up;
		// Update and CloseOptionMenu send it messages.
		player = GameObject.FindGameObjectWithTag(playerTag);
		Screen.showCursor = false;
	}
	
	void Update()
	{
		if(EnableOptionMenu)
		{
			if(optionPanel.activeInHierarchy == true || exitApplicationPanel.activeInHierarchy == true || backToTitlePanel.activeInHierarchy == true || screenSettingsPanel.activeInHierarchy == true)
			{
				// Loading also closes the menu; CloseOptionMenu then leaves player control and
				// camera pose unchanged.
				if(bInput.GetButtonDown("Option") == true || Goal.Loading)
				{
					CloseOptionMenu();
				}
				// 0.2 is a dead zone on the raw axis; a new KeepOnHover starts on each frame the
				// axis is held, so several may overlap.
				if(Mathf.Abs(Input.GetAxisRaw("Vertical")) > 0.2f && UICamera.selectedObject == null)
				{
					StartCoroutine("KeepOnHover", selectRecoveryButton);
				}
				if(UICamera.selectedObject == gameObject)
				{
					selectRecoveryButton.SendMessage("OnHover", true);
				}
			}
			else
			{
				if(bInput.GetButtonDown("Option") == true && Goal.Reached == false)
				{
					SetUpMenuGrid();
					NGUITools.SetActive(optionPanel, true);
					ResumeGameButton.SendMessage("OnHover", true);
					selectRecoveryButton = ResumeGameButton;
					// SendMessage uses the default RequireReceiver option, so the player must have
					// a DeactiveControl method or Unity logs an error.
					player.SendMessage("DeactiveControl");
					CameraFollow.Posed = true;
					Screen.showCursor = true;
				}
			}
		}
		// Checked every frame whatever the menu state; else-if takes at most one capture per
		// frame, and the last argument is the supersize factor of 1, 2 or 3.
		if(bInput.GetButtonUp("ScreenShot"))
		{
			Application.CaptureScreenshot(GetExeDirPath() + "TorqueL_" + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + "_" + Application.loadedLevelName + ".png", 1);
		}
		else if(bInput.GetButtonUp("ScreenShot2x2"))
		{
			Application.CaptureScreenshot(GetExeDirPath() + "TorqueL_" + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + "_" + Application.loadedLevelName + "_2x2.png", 2);
		}
		else if(bInput.GetButtonUp("ScreenShot3x3"))
		{
			Application.CaptureScreenshot(GetExeDirPath() + "TorqueL_" + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + "_" + Application.loadedLevelName + "_3x3.png", 3);
		}
	}
	
	/// <summary>
	/// On macOS Application.dataPath is the bundle's Contents folder, so two levels up reach the
	/// folder holding the app; elsewhere one level up leaves the Data folder for the executable's
	/// folder.
	/// </summary>
	private string GetExeDirPath()
	{
		if(Application.platform == RuntimePlatform.OSXPlayer)
		{
			return Application.dataPath + "/../../";
		}
		else
		{
			return Application.dataPath + "/../";
		}
	}
	
	/// <summary>
	/// Hides the main panel and every sub-panel, so any menu state ends in play.
	/// </summary>
	private void CloseOptionMenu()
	{
		Debug.Log("Close Option Menu");
		NGUITools.SetActive(optionPanel, false);
		NGUITools.SetActive(backToTitlePanel, false);
		NGUITools.SetActive(screenSettingsPanel, false);
		NGUITools.SetActive(clearSteamAchievementsPanel, false);
		NGUITools.SetActive(exitApplicationPanel, false);
		if(Goal.Loading == false)
		{
			player.SendMessage("ActiveControl");
			CameraFollow.Posed = false;
		}
		Screen.showCursor = false;
	}
	
	public void ResumeGame()
	{
		Debug.Log("Resume Game");
		CloseOptionMenu();
	}
	
	public void RetryChamber()
	{
		Debug.Log("Retry Chamber");
		Application.LoadLevel(Application.loadedLevelName);
	}
	
	public void BackToTitle()
	{
		Debug.Log("Back To Title");
		Application.LoadLevel(1);
	}
	
	public void ExitApllication()
	{
		Debug.Log("Exit Application");
		Application.Quit();
	}
	
	public void ClearSteamAchievements()
	{
		CloseClearAchievementsMenu();
	}
	
	/// <summary>
	/// Each Open method hides the main panel, shows its confirmation panel and points recovery at
	/// that panel's button; the matching Close method reverses this, hovers an entry in the main
	/// list and points recovery back at Resume.
	/// </summary>
	public void OpenExitApplicationMenu()
	{
		NGUITools.SetActive(optionPanel, false);
		NGUITools.SetActive(exitApplicationPanel, true);
		selectRecoveryButton = exitApplicationRecoveryButton;
	}
	
	public void CloseExitApplicationMenu()
	{
		NGUITools.SetActive(exitApplicationPanel, false);
		NGUITools.SetActive(optionPanel, true);
		exitApplicationButton.SendMessage("OnHover", true);
		selectRecoveryButton = ResumeGameButton;
	}
	
	/// <summary>
	/// The label names the action a toggle would take, so it reads Off while see-through is
	/// enabled.
	/// </summary>
	public void UpdateSeeThroughLabel()
	{
		if(SeeThrough.EnabledSeeThrough == true)
		{
			SeeThroughLabel.text = "Off See-Through";
		}
		else
		{
			SeeThroughLabel.text = "On See-Through";
		}
	}
	
	public void ToggleSeeThrough()
	{
		if(SeeThrough.EnabledSeeThrough == true)
		{
			SeeThrough.Disable();
		}
		else
		{
			SeeThrough.Enable();
		}
		UpdateSeeThroughLabel();
	}
	
	public void OpenBackToTitleMenu()
	{
		NGUITools.SetActive(optionPanel, false);
		NGUITools.SetActive(backToTitlePanel, true);
		selectRecoveryButton = backToTitleRecoveryButton;
	}
	
	public void CloseBackToTitleMenu()
	{
		NGUITools.SetActive(backToTitlePanel, false);
		NGUITools.SetActive(optionPanel, true);
		secondaryBottomOfMenuGameObject.SendMessage("OnHover", true);
		selectRecoveryButton = ResumeGameButton;
	}
	
	public void OpenScreenSettingsMenu()
	{
		NGUITools.SetActive(optionPanel, false);
		NGUITools.SetActive(screenSettingsPanel, true);
		selectRecoveryButton = screenSettingsRecoveryButton;
	}
	
	public void CloseScreenSettingsMenu()
	{
		NGUITools.SetActive(screenSettingsPanel, false);
		NGUITools.SetActive(optionPanel, true);
		screenSettingsButton.SendMessage("OnHover", true);
		selectRecoveryButton = ResumeGameButton;
	}
	
	public void OpenClearAchievementsMenu()
	{
		NGUITools.SetActive(optionPanel, false);
		NGUITools.SetActive(clearSteamAchievementsPanel, true);
		selectRecoveryButton = clearSteamAchievementsRecoveryButton;
	}
	
	public void CloseClearAchievementsMenu()
	{
		NGUITools.SetActive(clearSteamAchievementsPanel, false);
		NGUITools.SetActive(optionPanel, true);
		clearSteamAchievementsButton.SendMessage("OnHover", true);
		selectRecoveryButton = ResumeGameButton;
	}
	
	public void ChangeScreenMode()
	{
		// Unity applies a full-screen change when the current frame ends, so the logged value can
		// still show the old mode.
		Screen.fullScreen = !Screen.fullScreen;
		Debug.Log("RUN IN FULL SCREEN:" + Screen.fullScreen);
	}
	
	private void SetUpMenuGrid()
	{
		
		// Kiosk mode hides screen settings and exit, and wraps keyboard navigation between the top
		// and secondary-bottom entries; otherwise the wrap passes through the exit button.
		if(BootUp.Kiosk)
		{
			NGUITools.SetActive(screenSettingsButton, false);
			NGUITools.SetActive(exitApplicationButton, false);
			topOfMenuGameObject.GetComponent<UIKeyNavigation>().onUp = secondaryBottomOfMenuGameObject;
			secondaryBottomOfMenuGameObject.GetComponent<UIKeyNavigation>().onDown = topOfMenuGameObject;
			NGUITools.SetActive(SeeThroughButton, false);
		}
		else
		{
			topOfMenuGameObject.GetComponent<UIKeyNavigation>().onUp = exitApplicationButton;
			secondaryBottomOfMenuGameObject.GetComponent<UIKeyNavigation>().onDown = null;
			exitApplicationButton.GetComponent<UIKeyNavigation>().onDown = topOfMenuGameObject;
			NGUITools.SetActive(SeeThroughButton, false);
		}
		
		// The see-through and achievements buttons are hidden in both modes, so neither counts as
		// a row.
		NGUITools.SetActive(clearSteamAchievementsButton, false);
		
		
		// Rows are children whose own activeSelf is true, counted after Reposition.
		gridObject.Reposition();
		int gridChildenNum = 0;
		for(int i = 0; i < gridObject.transform.childCount; i++)
		{
			if(gridObject.transform.GetChild(i).gameObject.activeSelf)
			{
				gridChildenNum++;
			}
		}
		// Example: cellHeight 40 with 5 visible rows gives a background height of 20 + 40 * 5 =
		// 220 and puts the tips at Y 40 * (4 - 5) = -40.
		gridBackgroundSprite.SetDimensions((int)(gridObject.cellWidth), (int)(gridBackgroundOffset + gridObject.cellHeight * gridChildenNum));
		applyTipsGameObject.transform.localPosition = new Vector3(applyTipsGameObject.transform.localPosition.x, (int)(gridObject.cellHeight * (applyTipsGameObjectOffset - gridChildenNum)) , applyTipsGameObject.transform.localPosition.z);
	}
	
	/// <summary>
	/// Keeps sending OnHover once per frame for 0.2 seconds of game time, stopping early if obj
	/// becomes inactive.
	/// </summary>
	private IEnumerator KeepOnHover(GameObject obj)
	{
		float keepTime = 0.2f;
		float beginTime = Time.time;
		while(keepTime > Time.time - beginTime && NGUITools.GetActive(obj))
		{
			obj.SendMessage("OnHover", true);
			yield return new WaitForEndOfFrame();
		}
	}
}
