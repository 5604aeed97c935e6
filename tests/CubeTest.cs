/*
 * Each test builds Chamber02 through GameTest and advances the engine in 0.02 s frames with a
 * chosen set of held keys. It then checks the state the CubeMan and its child objects leave
 * behind: pole scales, rigidbody motion, audio, particles, animator flags and the loaded level.
 */
using UnityEngine;
using Xunit;

public class CubeTest : GameTest {
	[Fact]
	public void CubeTakesControlOnceTrackedThenRollsAndExtendsItsPoles() {
		Level("Chamber02");
		// After 70 frames the cube still has no control.
		Engine.Frames(70);
		Assert.False(CubeMan.Control);
		WaitForControl();
		Play(2);
		Assert.True(CameraFollow.TrackedPlayer);
		Assert.True(Cube.basicAudioPlayer.GetComponent<AudioSource>().isPlaying);


		Transform up = Cube.upPole.transform;
		Play(30);
		// A pole rests at 0.1 and grows 0.2 per held frame. It stops at 4.5, since 0.3 plus 30 ×
		// 0.2 would otherwise be 6.3. After release it shrinks back to 0.1 within 30 frames.
		Assert.Equal(0.1f, up.localScale.y, 4);
		Play(1, KeyCode.W);
		Assert.Equal(0.3f, up.localScale.y, 4);
		float shown = Cube.buttonTipsObject.renderer.material.color.a;
		Play(30, KeyCode.W);
		Assert.Equal(4.5f, up.localScale.y, 4);
		// The tips fade while a pole is extended, and come back after 150 idle frames.
		Assert.True(Cube.buttonTipsObject.renderer.material.color.a < shown);
		Play(30);
		Assert.Equal(0.1f, up.localScale.y, 4);
		float faded = Cube.buttonTipsObject.renderer.material.color.a;
		Play(150);
		Assert.True(Cube.buttonTipsObject.renderer.material.color.a > faded);

		Play(2, KeyCode.LeftArrow);
		Assert.Equal(3f, Cube.rigidbody.angularVelocity.z, 4);
		// The pitch is expected at -1.5 divided by 7/3, about -0.643.
		Assert.Equal(-1.5f / (7f / 3f), Cube.audio.pitch, 4);
	}

	[Fact]
	public void WedgedCubeRetractsEveryPolePausesAndEmitsParticles() {
		Ready("Chamber02");
		Play(10, KeyCode.W, KeyCode.D);
		// The 3×3×1 box is added while W and D are held, so the extending poles run into it.
		new GameObject("Wedge").AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 1f);
		Play(30, KeyCode.W, KeyCode.D);

		foreach (GameObject pole in new[] { Cube.upPole, Cube.downPole, Cube.leftPole, Cube.rightPole }) {
			Assert.Equal(0.1f, pole.transform.localScale.y, 4);
		}
		Assert.False(Cube.audio.isPlaying);
		Assert.Equal(300, Cube.dentParticle.particleSystem.particleCount);
	}

	[Fact]
	public void IdleCubeReturnsToTitleAfterTheResetTime() {
		// The field is set by reflection. GameTest's Dispose puts it back to 0.
		Engine.Set(typeof(BootUp), "resetTime", 10u);
		Ready("Chamber02");
		Engine.Frames(800);
		Assert.Equal("Chamber02", Application.loadedLevelName);
		// The return to Title happens somewhere between idle frames 800 and 900.
		Engine.Frames(100);
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.Contains("RESET BY TIME", log.ToString());
	}

	[Fact]
	public void ManTurnsWalksAndWaitsAsTheCubeRolls() {
		Level("Chamber02");
		Cube.startupWithQue = true;
		Animator animator = Cube.manObject.GetComponent<Animator>();
		// The animator has no controller until the cube takes control.
		Assert.Null(animator.runtimeAnimatorController);
		WaitForControl();
		Assert.NotNull(animator.runtimeAnimatorController);
		Transform man = Cube.manObject.transform;

		Play(1, KeyCode.LeftArrow);
		// The man faces the rolling direction by flipping the sign of localScale.x.
		Assert.Equal(-1f, man.localScale.x);
		Assert.True(animator.GetBool("Walk"));
		Play(1, KeyCode.RightArrow);
		Assert.Equal(1f, man.localScale.x);
		Assert.True(animator.GetBool("Walk"));
		Play(1);
		Assert.False(animator.GetBool("Walk"));
		// This guards against messages sent to the man finding no method to receive them.
		Assert.DoesNotContain("has no receiver", log.ToString());
	}

	[Fact]
	public void PoleGrowingAgainstTheWallPushesTheCubeAwayOnce() {
		Ready("Chamber02");
		Play(20, KeyCode.A);

		// Three growths of 0.2 while touching the wall, one push each.
		Assert.Equal(0.6f, Cube.rigidbody.velocity.x, 4);
		Assert.True(Cube.transform.position.x > 0f);
		// Only one sound plays for the single push.
		Assert.Equal(1, Cube.leftPole.GetComponent<AudioSource>().oneShotCount);
	}

	[Fact]
	public void PoleWithoutControlPushesNothing() {
		Ready("Chamber02");
		// With control removed, the pole is grown by hand in 0.2 steps from 1 to about 3.8,
		// fifteen frames in all.
		Cube.SendMessage("DeactiveControl");
		for (float length = 1f; length < 4f; length += 0.2f) {
			Cube.leftPole.transform.localScale = new Vector3(1f, length, 1f);
			Play(1);
		}

		Assert.Equal(0f, Cube.rigidbody.velocity.x);
		Assert.Equal(0, Cube.leftPole.GetComponent<AudioSource>().oneShotCount);
	}

	[Fact]
	public void ManStaysUprightWhileTheCubeTurns() {
		Ready("Chamber02");
		Play(20, KeyCode.LeftArrow);

		// A sine above 0.1 shows the cube has turned away from 0° and 180°. The man's sine of 0
		// keeps him at 0° or 180°.
		Assert.True(Mathf.Abs(Mathf.Sin(Cube.transform.eulerAngles.z * Mathf.Deg2Rad)) > 0.1f);
		Assert.Equal(0f, Mathf.Sin(Cube.manObject.transform.eulerAngles.z * Mathf.Deg2Rad), 4);
	}
}
