/*
 * Exercises the vertical platformer: tapping to start and to jump, side taps that push the jumper,
 * shelves that bounce him only while falling, a camera that follows him and keeps rising, shelf
 * pools regenerating above the camera and three backgrounds that recycle. Shelf heights come from
 * every Segment-tagged object above y -1000, sorted upward.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The platformer stage.</summary>
public class PlatformerJobTests : GameTest
{
	static GameObject Jumper => Find("Jumper");
	static Transform CameraTransform => Find("Camera").transform;
	static float[] ShelfHeights => GameObject.FindGameObjectsWithTag("Segment").Select(s => s.transform.position.y).Where(y => y > -1000).OrderBy(y => y).ToArray();

	/// <summary>Starts play with the jumper held on the ground, so that only the camera moves.</summary>
	static void StartWithJumperHeld()
	{
		// The tap at 0.6 seconds starts play; a kinematic body at y -400 is not moved by physics,
		// so only the camera's own rise is measured.
		Load("Platformer", "wait 0.6", "tap 384 683");
		Jumper.rigidbody.isKinematic = true;
		Jumper.transform.position = new Vector3(0, -400, 0);
	}

	[Fact]
	public void ATapJumpsAndStartsPlaySideTapsPushAndShelvesBounceHimOnTheWayDown()
	{
		Load("Platformer", "wait 0.4", "tap 384 683");
		Assert.Equal(0f, Jumper.rigidbody.velocity.y);
		// A tap at 0.4 seconds does nothing; at 0.6 it jumps, and layers 8 and 9 stop colliding
		// while he rises.
		Run("wait 0.2", "tap 384 683");
		Assert.True(Jumper.rigidbody.velocity.y > 1500);
		Assert.True(Jumper.GetComponentInChildren<Animator>().GetBool("JumpFirst"));
		Assert.True(Physics.GetIgnoreLayerCollision(8, 9));
		Run("tap 600 683");
		// One right-hand tap sets x velocity to 1000, two more reach 1500, and a left-hand tap
		// brings it to 500.
		Assert.Equal(1000f, Jumper.rigidbody.velocity.x);
		Run("tap 600 683", "tap 600 683");
		Assert.Equal(1500f, Jumper.rigidbody.velocity.x);
		Run("tap 100 683");
		Assert.Equal(500f, Jumper.rigidbody.velocity.x);
		Run("wait 0.5");
		// The camera sits 100 above the jumper, and shelves reach at least 2732 above the camera.
		Assert.Equal(Jumper.transform.position.y + 100f, CameraTransform.position.y, 1);
		Assert.True(ShelfHeights.Last() >= CameraTransform.position.y + 2732f);
		float rising = Jumper.rigidbody.velocity.y;
		Run("hit Shelf1(Clone) Jumper");
		// A shelf hit while rising gives no bounce: the vertical speed afterwards is lower, not
		// boosted.
		Assert.True(Jumper.rigidbody.velocity.y < rising);
		// Waits up to 150 frames of 0.02 seconds for the layer collision to come back on, which
		// happens once he falls.
		for (int i = 0; i < 150 && Physics.GetIgnoreLayerCollision(8, 9); i++) Run("wait 0.02");
		Assert.True(Jumper.rigidbody.velocity.y < -5);
		Run("hit Shelf1(Clone) Jumper");
		Assert.True(Jumper.rigidbody.velocity.y > 1500);
		Assert.True(Jumper.GetComponentInChildren<Animator>().IsSet("Jump"));
	}

	[Fact]
	public void ShelvesFillTheViewAboveTheStartAndComeBackOnTopInRotation()
	{
		Load("Platformer", "wait 0.02");
		float[] heights = ShelfHeights;
		Assert.Equal(100f, heights.First());
		Assert.True(heights.Last() >= 2732f && heights.Last() < 2732f + 300f);
		// Shelves start at 100 and are spaced exactly 300 apart, with the top one under 300 past
		// 2732.
		Assert.All(heights.Zip(heights.Skip(1), (low, high) => high - low), step => Assert.Equal(300f, step));
		Assert.All(GameObject.FindGameObjectsWithTag("Segment"), s => Assert.InRange(s.transform.position.x, -384f, 384f));
		var generator = Find<PlatformGenerator>("Platformer");
		Assert.Equal(100f, generator.shelf1Pool[0].transform.position.y);
		Assert.Equal(400f, generator.shelf2Pool[0].transform.position.y);
		CameraTransform.position = new Vector3(0, 20000, 0);
		generator.GeneratePlatforms();
		// With the camera moved to 20000, regeneration moves the first shelf of the pool above
		// 17000.
		Assert.True(generator.shelf1Pool[0].transform.position.y > 17000);
	}

	[Fact]
	public void TheCameraKeepsRisingWhenTheJumperFalls()
	{
		StartWithJumperHeld();
		float y = CameraTransform.position.y;
		Run("wait 1");
		// Held on the ground, the jumper does not stop the camera, which rises 100 in one second.
		Assert.Equal(y + 100f, CameraTransform.position.y, 0);
	}

	[Fact]
	public void TheThreeBackgroundsRecycleInTurn()
	{
		StartWithJumperHeld();
		// Each camera height moves one background up by 4098, in turn B1, B2, B3 and B1 again.
		float[] cameraHeights = { 1400, 2800, 4200, 5500 };
		string[] moved = { "backgroundB1", "backgroundB2", "backgroundB3", "backgroundB1" };
		for (int i = 0; i < 4; i++)
		{
			float before = Find(moved[i]).transform.position.y;
			CameraTransform.position = new Vector3(0, cameraHeights[i], 0);
			Run("wait 0.02");
			Assert.Equal(before + 4098f, Find(moved[i]).transform.position.y);
		}
	}
}
