/*
 * Builds single parts at runtime inside Chamber02, or drives the chamber's camera, then checks
 * transforms, camera values or audio state after a set number of frames. The parts are a moving
 * floor, audio, a fitted viewport camera and a runtime child list. Each object is created in
 * Load's callback, and the locals it assigns are read only after the frames have run.
 */
using UnityEngine;
using Xunit;

public class PartsTest : GameTest {
	[Fact]
	public void MovingFloorIsKinematicAndMovesAlongItsSines() {
		MovingFloor floor = null;
		Load("Chamber02", () => {
			GameObject go = new GameObject("Moving Floor");
			go.transform.position = new Vector3(1f, 2f, 0f);
			floor = go.AddComponent<MovingFloor>();
			floor.xDeltaSinDegree = 3f;
			floor.yInitialSinDegree = 90f;
			floor.yMoveScale = 2f;
		});

		// The x phase steps 3 degrees a frame from 0, so 31 frames give 30 steps and sin(90°) = 1.
		// In those same steps y goes from 90 to 120 degrees, scaled by 2.
		Engine.Frames(31);

		Assert.True(floor.rigidbody.isKinematic);
		Vector3 position = floor.transform.position;
		Assert.Equal(1f + Mathf.Sin(90f * Mathf.Deg2Rad), position.x, 4);
		Assert.Equal(2f + 2f * Mathf.Sin(120f * Mathf.Deg2Rad), position.y, 4);
	}

	[Fact]
	public void CameraFollowsWithinItsBoxZoomsPerPoleAndPoses() {
		Ready("Chamber02");
		Camera camera = Camera.main;
		Cube.transform.position = new Vector3(5f, 0f, 0f);
		Play(100);
		// The camera lags inside its follow box. With the cube at x = 5 it settles between 4 and
		// 5, and with the cube at 30 it stops at 10.
		Assert.InRange(camera.transform.position.x, 4f, 5f);
		Cube.transform.position = new Vector3(30f, 0f, 0f);
		Play(200);
		Assert.Equal(10f, camera.transform.position.x, 4);

		// Holding W zooms out to size 7. Posing returns to x = 0 and size 5, and at the goal the
		// camera centres on x = 1.5 and zooms below size 1.
		Play(150, KeyCode.W);
		Assert.Equal(7f, camera.orthographicSize, 2);
		CameraFollow.Posed = true;
		Play(100);
		Assert.Equal(0f, camera.transform.position.x, 2);
		Assert.Equal(5f, camera.orthographicSize, 2);

		CameraFollow.Posed = false;
		EnterGoal();
		Play(100);
		Assert.Equal(1.5f, camera.transform.position.x, 2);
		Assert.True(camera.orthographicSize < 1f);
	}

	[Fact]
	public void BasicAudioPlaysItsIntroOnceAndTheMusicOnMessage() {
		AudioSource music = null;
		// The intro plays as one one-shot during the first frames. The AudioPlay and AudioStop
		// messages start and stop the music.
		Load("Chamber02", () => music = new GameObject("Music").AddComponent<BasicAudio>().audio);
		Engine.Frames(5);
		Assert.Equal(1, music.oneShotCount);
		music.SendMessage("AudioPlay");
		Assert.True(music.isPlaying);
		music.SendMessage("AudioStop");
		Assert.False(music.isPlaying);
	}

	[Fact]
	public void ViewportFitsItsCameraToTheCorners() {
		Camera viewport = null;
		Load("Chamber02", () => {
			GameObject main = new GameObject("Main Camera");
			main.tag = "MainCamera";
			main.transform.position = new Vector3(0f, 0f, -10f);
			main.AddComponent<Camera>();
			UIViewport fit = new GameObject("Viewport").AddComponent<UIViewport>();
			fit.topLeft = new GameObject("Top Left").transform;
			// The corners are placed so the fitted rect comes out as the middle half of the
			// screen, 0.25 to 0.75 on each axis.
			fit.topLeft.position = new Vector3(-40f / 9f, 2.5f, 0f);
			fit.bottomRight = new GameObject("Bottom Right").transform;
			fit.bottomRight.position = new Vector3(40f / 9f, -2.5f, 0f);
			viewport = fit.camera;
		});
		Engine.Frame();

		Rect rect = viewport.rect;
		Assert.Equal(0.25f, rect.x, 4);
		Assert.Equal(0.25f, rect.y, 4);
		Assert.Equal(0.5f, rect.width, 4);
		Assert.Equal(0.5f, rect.height, 4);
		Assert.Equal(0.5f, viewport.orthographicSize, 4);
	}

	[Fact]
	public void RuntimeChildrenBecomeChildrenInTheirPlace() {
		GameObject parent = null, child = null;
		Load("Chamber02", () => {
			parent = new GameObject("Parent");
			parent.transform.position = new Vector3(1f, 1f, 0f);
			child = new GameObject("Child");
			child.transform.position = new Vector3(3f, 4f, 0f);
			// The private children list is set by reflection before the first frame. The child is
			// then reparented while keeping its world position (3, 4), so its local position is
			// (3, 4) − (1, 1) = (2, 3).
			Engine.Set(parent.AddComponent<RuntimeChildrenList>(), "children", new[] { child });
		});
		Engine.Frame();

		Assert.Same(parent.transform, child.transform.parent);
		Assert.Equal(new Vector3(3f, 4f, 0f), child.transform.position);
		Assert.Equal(new Vector3(2f, 3f, 0f), child.transform.localPosition);
	}
}
