/*
 * Counts play time in milliseconds while CubeMan.ActiveGaming is set and shows it, with the level
 * name, on two labels. The total and per-chamber times are static: the total carries across level
 * loads unless resetAtStartUp is set, and ContinueMemory reads and restores it.
 */
using UnityEngine;

public class CounterPanel : MonoBehaviour {

    public bool display = true;
	
	[SerializeField] private UILabel ChamberNameLabel;
	[SerializeField] private UILabel CountTimeLabel;

    [SerializeField]
    private bool resetAtStartUp;
    [SerializeField]
    private bool countup = true;
    
	/// <summary>
	/// Cap in milliseconds; ConvertToString shows it as 9:59:59.999.
	/// </summary>
	public readonly static ulong MAXTIME = 35999999;
    
	private static ulong time = 0;
    private static ulong currentChamberTime = 0;
    
	public static ulong CountTime { get{return time;} set{ time = value;} }
    public static ulong currentChamberCountTime { get { return currentChamberTime; } }

	// Use this for initialization
	void Start () {

        Application.runInBackground = true;
		ChamberNameLabel.text = Application.loadedLevelName;
	    currentChamberTime = 0;

        if (resetAtStartUp)
        {
            time = 0;
            Goal.LastReachedGoalReset();
            Debug.Log("COUNTER RESET AT START UP");
        }

	}
	
	// Update is called once per frame
	void Update () {

	    if (countup && CubeMan.ActiveGaming)
	    {
	        // Each frame's time is truncated to whole milliseconds. Only the total is capped, not
	        // the per-chamber time.
	        time += (ulong)(Time.deltaTime * 1000);
	        currentChamberTime += (ulong)(Time.deltaTime * 1000);
	        if (MAXTIME < time){ time = MAXTIME; }
	        CountTimeLabel.alpha = 1;
	    }
        else
	    {
            // When not counting, the time label blinks, switching visibility every half second.
            CountTimeLabel.alpha = ((int)(Time.time * 2)) % 2;
	    }
	    CountTimeLabel.text = ConvertToString(time);

	    if (display)
	    {
            ChamberNameLabel.alpha = 1;
	    }
	    else
	    {
            ChamberNameLabel.alpha = 0;
            CountTimeLabel.alpha = 0;
	    }
	}

    public static string GetCountTimeString()
    {
        return ConvertToString(time);
    }

    public static string GetCurrentChamberCountTimeString()
    {
        return ConvertToString(currentChamberTime);
    }
	
    private static string ConvertToString(ulong ms)
    {
        // Example: 3723045 ms gives "1:02:03.045".
        string timeStr = (ms / 3600000).ToString("0") + ":";
        timeStr += ((ms % 3600000) / 60000).ToString("00") + ":";
        timeStr += ((ms % 60000) / 1000).ToString("00") + ".";
        timeStr += (ms % 1000).ToString("000");

        return timeStr;
    }
}
