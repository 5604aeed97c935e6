using UnityEngine;
using Xunit;

public class MovingFloorTest : GameTest {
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

		Engine.Frames(31);

		Assert.True(floor.rigidbody.isKinematic);
		Vector3 position = floor.transform.position;
		Assert.Equal(1f + Mathf.Sin(90f * Mathf.Deg2Rad), position.x, 4);
		Assert.Equal(2f + 2f * Mathf.Sin(120f * Mathf.Deg2Rad), position.y, 4);
	}
}
