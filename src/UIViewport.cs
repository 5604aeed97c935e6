/*
 * Each LateUpdate, fits this camera's viewport to the screen rectangle between the topLeft and
 * bottomRight transforms, as seen from the source camera, and scales its orthographic size to
 * match.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera	sourceCamera;
	public float	fullSize = 1f;
	public Transform	topLeft;
	public Transform	bottomRight;

	Camera	mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null)
			sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 v0 = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 v1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Viewport rects start at the bottom-left, so the lower corner's y is the origin.
			// Corners at screen y 600 and 200 on an 800-high screen give y 0.25 and height 0.5.
			Rect rect = new Rect(v0.x / Screen.width,
				v1.y / Screen.height,
				(v1.x - v0.x) / Screen.width,
				(v0.y - v1.y) / Screen.height);

			// In that example the orthographic size becomes half of fullSize.
			float val = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != val) mCam.orthographicSize = val;
		}
	}
}
