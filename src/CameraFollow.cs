/*
 * Moves an orthographic camera and eases its size toward one of three framings: a fixed posed
 * view, the player, or a reached goal. Awake records the starting view as the posed target, the
 * initial target and the live follow target. Start launches a 1.5-second delay before tracking
 * begins. Each frame, Update picks a branch from the tracking flag and the static Posed and
 * Goal.Reached flags. TrackPlayer moves the target inside a dead zone that tightens as more extend
 * buttons are held, and sets the static TrackedPlayer flag.
 */
using UnityEngine;
using System.Collections;

public class CameraFollow : MonoBehaviour {

	
	
	/// <summary>
	/// Size of the dead zone on each axis: the player can be this far from the target before the
	/// camera follows. TrackPlayer divides it by the held-button count.
	/// </summary>
	public Vector2 margin = new Vector2(1f, 1f); 
	/// <summary>
	/// Lerp rates per second for x and y; the x rate also drives the posed and goal moves.
	/// </summary>
	public Vector2 smooth = new Vector2(4, 4); 
	public Vector2 adjustLength = new Vector2(16,9);
	public Vector2 adjustSmooth = new Vector2(0.05f,0.05f);
	public float adjustSizeValue = 6;
	/// <summary>
	/// Clamp bounds applied to the follow target in TrackPlayer.
	/// </summary>
	public Vector2 maxXAndY; 
	public Vector2 minXAndY; 
	public string playerTag = "Player";
	
	Transform player; 
	
	[SerializeField]
	private bool trackingPlayer = true;
    [SerializeField]
    private Transform initialPositionTransform;
	/// <summary>
	/// Base orthographic size for the marker view and the tracked view; the pole zoom is added on
	/// top of it.
	/// </summary>
	private float targetSize = 6;
	/// <summary>
	/// Extra orthographic size added for each extended pole of the player.
	/// </summary>
	private float cameraTargetSizeZoomValue = 1;
	private float cameraTargetSizeSmooth = 3;
    /// <summary>
    /// Multiplier on the lerp rates while posed or at the goal, so those moves settle five times
    /// faster than normal tracking.
    /// </summary>
    private const float InactiveDeltaFactor = 5f;

	/// <summary>
	/// posedTarget is the camera's placement in the scene, and initialTarget is the optional start
	/// point, later reused for the goal framing. target is the clamped follow point, and
	/// adjustedTarget holds the size including the pole zoom.
	/// </summary>
	private CameraFollowTarget posedTarget;
	private CameraFollowTarget initialTarget;
	private CameraFollowTarget target;
	private CameraFollowTarget adjustedTarget;
	private bool tracking;
	/// <summary>
	/// Static so other scripts can read it through TrackedPlayer without a reference; Awake resets
	/// it.
	/// </summary>
	private static bool trackedPlayer;
	private static bool posed;
	private CubeMan cubeMan;
	
	[System.Serializable]
	private class CameraFollowTarget
	{
		public Vector3 position;
		public float size;

		public CameraFollowTarget(Vector3 _position, float _size)
		{
			position = _position;
			size = _size;
		}
	}

	public static bool TrackedPlayer
	{
		get{return trackedPlayer;}
	}

	public static bool Posed
	{
		get{return posed;}
		set{posed = value;}
	}

	void Awake () 
	{
		// Captured before the marker move below, so posing returns to the camera's scene placement
		// rather than to the marker.
		this.posedTarget = new CameraFollowTarget(transform.position, camera.orthographicSize);
		this.posedTarget.position.z = transform.position.z;

		if(this.initialPositionTransform != null)
		{
			// The z comes from the camera so the view keeps its depth. The size uses targetSize
			// rather than the current size.
			this.initialTarget = new CameraFollowTarget(this.initialPositionTransform.position, this.targetSize);
			this.initialTarget.position.z = transform.position.z;
			transform.position = this.initialTarget.position;
		}
		else
		{
			this.initialTarget = new CameraFollowTarget(transform.position, camera.orthographicSize);
		}

		// An object tagged playerTag must exist. Otherwise FindGameObjectWithTag returns null and
		// these lookups throw.
		player = GameObject.FindGameObjectWithTag(playerTag).transform;
		cubeMan = GameObject.FindGameObjectWithTag(playerTag).GetComponent<CubeMan>();

		this.tracking = false;
		trackedPlayer = false;
		posed = false;

	    // Starts at the camera's position after any marker move, so tracking begins from where the
	    // camera already is.
	    this.target = new CameraFollowTarget(this.transform.position, this.targetSize);
		this.adjustedTarget = new CameraFollowTarget(this.transform.position, this.targetSize);


	}

	void Start()
	{
		StartCoroutine("DelayTrackingStart");	
	}

	bool CheckXMargin(int marginShrink)
	{
		// True when the player is outside the dead zone. Example: margin.x 1 with two extend
		// buttons held gives marginShrink 3 and a threshold of 1/3.
		return Mathf.Abs (target.position.x - player.position.x) > margin.x/(marginShrink);
	}
	
	
	bool CheckYMargin(int marginShrink)
	{
		return Mathf.Abs (target.position.y - player.position.y) > margin.y/(marginShrink);
	}
	

	void Update() 
	{	
		
		if(this.tracking)
		{
			// Posing wins unless a goal is reached. target and adjustedTarget are dragged along so
			// that tracking later resumes from here without a jump.
			if(posed && !Goal.Reached)
			{
				transform.position = Vector3.Lerp(transform.position, posedTarget.position, smooth.x * Time.deltaTime * InactiveDeltaFactor);
				target.position = this.transform.position;
				adjustedTarget.position = this.transform.position;
				camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, posedTarget.size, this.cameraTargetSizeSmooth * Time.deltaTime * InactiveDeltaFactor);
			}
			else
			{
				if(Goal.Reached)
				{
					// Only x and y come from the goal; z stays from initialTarget to keep the
					// camera depth.
					this.initialTarget.position.x = Goal.ReachedGoalPosition.x;
					this.initialTarget.position.y = Goal.ReachedGoalPosition.y;
					transform.position = Vector3.Lerp(transform.position, this.initialTarget.position, smooth.x * Time.deltaTime * InactiveDeltaFactor);
				    // Zooms toward targetSize/30 (6 becomes 0.2) at the normal rate, not the
				    // fivefold one.
				    camera.orthographicSize = Mathf.Lerp(camera.orthographicSize,
				                                         this.targetSize / 30f,
				                                         cameraTargetSizeSmooth * Time.deltaTime);
				    return;
				}

			    TrackPlayer();

				// Each extended pole widens the view. Example: size 6 with 3 poles and a zoom
				// value of 1 gives 9.
				this.adjustedTarget.size = target.size + this.cameraTargetSizeZoomValue * cubeMan.ExtendPolesCount;

				camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, this.adjustedTarget.size, this.cameraTargetSizeSmooth * Time.deltaTime);
			}
		}
		else
		{
			// Before tracking starts, only the size eases toward the initial size; the position is
			// left alone.
			camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, this.initialTarget.size, this.cameraTargetSizeSmooth * Time.deltaTime);
		}
		
		
	}


    private void TrackPlayer()
	{
		// Starts at 1 so the margin divisor is never zero. Each held extend button adds one, up to
		// 5.
		int marginShrink = 1;

		if(bInput.GetButton("UpExtend")){
			marginShrink ++;
		}
		if(bInput.GetButton("DownExtend")){
			marginShrink ++;
		}
		if(bInput.GetButton("RightExtend")){
			marginShrink ++;
		}
		if(bInput.GetButton("LeftExtend")){
			marginShrink ++;
		}

		if(CheckXMargin(marginShrink))
		{
			// The lerp rate is also scaled by marginShrink, so holding buttons both narrows the
			// dead zone and speeds the catch-up.
			target.position.x = Mathf.Lerp(target.position.x, player.position.x, smooth.x * Time.deltaTime * marginShrink);
			trackedPlayer = false;
		}
		else{
			trackedPlayer = true;
		}
		
		// Checked after x, so a y catch-up clears TrackedPlayer even when x is inside its margin.
		// The flag is true only when both axes are inside.
		if(CheckYMargin(marginShrink))
		{	
			target.position.y = Mathf.Lerp(target.position.y, player.position.y, smooth.y * Time.deltaTime * marginShrink);
			trackedPlayer = false;
		}
		
		target.position.x = Mathf.Clamp (target.position.x, minXAndY.x, maxXAndY.x);
		target.position.y = Mathf.Clamp (target.position.y, minXAndY.y, maxXAndY.y);
		
		// The camera snaps to the target each frame; the smoothing comes from the target's lerp.
		transform.position = target.position;
	}
	
	IEnumerator DelayTrackingStart()
	{
		yield return new WaitForSeconds(1.5f);
		// With trackingPlayer off, the camera never follows the player. Instead it waits for the
		// pose to end and then reports TrackedPlayer as true.
		if(trackingPlayer)
			tracking = true;
		else{
			
			while(posed){
				yield return new WaitForEndOfFrame();
			}
			trackedPlayer = true;
		}
	}
	

}
