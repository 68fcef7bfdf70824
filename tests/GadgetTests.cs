/*
 * Tests each level gadget by building it by hand inside the loaded Level101 scene, wiring its
 * fields, and then driving it with simulated contacts, clicks and waits. Helpers create bare
 * objects, balls cloned from the pipe machine's ball prefabs, colliders, and inactive templates
 * that only their clones bring to life. Most tests assert on transforms, rigidbody velocities,
 * Animator triggers and the host's printed lines such as sound names. Chance-based gadgets are
 * steered by picking a random seed before the frame that draws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Each level gadget, placed in the example's level scene and run through its own messages.</summary>
public class GadgetTests : GameTest
{
	public GadgetTests() => Load("Level101", "wait 0.02");

	static LevelController Level => Game.LevelController;
	static GameObject Obj(string name, string tag = "Untagged") => Scenes.Obj(name, null, tag);
	/// <summary>
	/// The new ball is a clone of the first prefab in ballsPrefabs whose ballType matches, so each
	/// test gets a fresh, active ball.
	/// </summary>
	static GameObject NewBall(Ball.Type type = Ball.Type.Red) => ((Ball)Object.Instantiate(Level.pipeMachine.ballsPrefabs.Find(b => b.ballType == type))).gameObject;

	static T Add<T>(GameObject o, bool trigger = false) where T : Component
	{
		// A collider is added only when the object has none, so the trigger flag is ignored for
		// objects that already have one.
		if (o.collider == null) o.AddComponent<BoxCollider>().isTrigger = trigger;
		return o.AddComponent<T>();
	}

	static GameObject Prefab(string name, params Type[] components)
	{
		// The template is a child of an inactive holder, so the template itself never runs, and
		// only clones made from it do.
		var holder = Obj("Holder");
		holder.SetActive(false);
		var prefab = Scenes.Obj(name, holder);
		foreach (var type in components) prefab.AddComponent(type);
		return prefab;
	}

	/// <summary>Seeds chance so that the next frame's Random.Range(1, 101) lands in the band.</summary>
	static void NextDrawIn(int low, int high)
	{
		// The seeds are tried upward from 0 until the first draw falls in the inclusive band. A
		// band with low > high, or one lying outside 1–100, never matches and the loop does not
		// end.
		int seed = 0;
		while (new System.Random(seed).Next(1, 101) is int r && (r < low || r > high)) seed++;
		UnityEngine.Random.seed = seed;
		// The wait lets the frame that makes the seeded draw pass before the caller acts.
		Run("wait 0.02");
	}

	[Fact]
	public void BallChangerSwapsAnEnteringBallByTheRandomBand()
	{
		var exit = Obj("Exit");
		exit.transform.position = new Vector3(100, 50, 0);
		exit.transform.localEulerAngles = new Vector3(0, 0, 90);
		var changer = Add<BallChanger>(Obj("Changer"), true);
		changer.changerExit = exit;
		changer.vectorToMove = new Vector3(0, 20, 0);
		changer.flyingBall = Prefab("Flying", typeof(Rigidbody));
		changer.bubbleGum = Prefab("BubbleGum", typeof(Rigidbody), typeof(OTSprite));
		changer.bouncyBall = Prefab("Bouncy", typeof(Rigidbody), typeof(OTSprite));
		changer.explodingBall = Prefab("Exploding", typeof(Rigidbody), typeof(OTSprite));
		Run("wait 0.02");
		// The changer's start-up step is expected to leave the bubble-gum template's sprite
		// disabled.
		Assert.False(changer.bubbleGum.GetComponent<OTSprite>().enabled);
		// Each tuple is a draw band and the clone name that band must produce. The bands 1–10,
		// 11–20, 21–30 and 31–100 together cover every draw.
		var pairs = new[] { (1, 10, "Flying(Clone)"), (11, 20, "BubbleGum(Clone)"), (21, 30, "Bouncy(Clone)"), (31, 100, "Exploding(Clone)") };
		foreach (var (low, high, made) in pairs)
		{
			var ball = NewBall();
			NextDrawIn(low, high);
			ball.rigidbody.velocity = new Vector3(30, -40, 0);
			Host.Touch(changer.gameObject, ball);
			var copy = GameObject.Find(made);
			// A flying copy is placed at the exit plus vectorToMove, so (100,50,0) + (0,20,0) =
			// (100,70,0). Other copies keep the entry speed: |(30,−40)| = 50. That speed is aimed
			// along the exit's local x axis, which its 90° z turn maps to world up, giving
			// (0,50,0).
			if (made == "Flying(Clone)") Assert.Equal(new Vector3(100, 70, 0), copy.transform.position);
			else Assert.Equal(new Vector3(0, 50, 0), copy.rigidbody.velocity);
			// Each copy is removed so the scene holds only the next iteration's objects.
			Object.Destroy(copy);
			Run("wait 0.02");
			// The entering ball is gone one frame after the swap.
			Assert.True(ball == null);
		}
	}

	[Fact]
	public void FlyingBallRisesReleasesAnAcceptedColourOnATapAndBurstsAtTheTop()
	{
		var flying = Obj("Flying");
		flying.AddComponent<BoxCollider>();
		var script = flying.AddComponent<FlyingBall>();
		script.parent = flying;
		script.amountToMove = 5;
		script.explosion = Prefab("Burst");
		var prefabs = Level.pipeMachine.ballsPrefabs.Select(b => b.gameObject).ToArray();
		script.ballRed = prefabs[0]; script.ballBlue = prefabs[1]; script.ballGreen = prefabs[2];
		// Yellow, orange and lilac all use the fourth prefab, while the released ball is expected
		// to be red, blue or green.
		script.ballYellow = script.ballOrange = script.ballLiliac = prefabs[3];
		Run("wait 0.1");
		// The expected 25 is five moves of 5 over the 0.1-second wait, checked to whole units.
		Assert.Equal(25f, flying.transform.position.y, 0);
		Program.Click(flying);
		Run("wait 0.04");
		Assert.True(flying == null);
		// The released ball is taken as the last object tagged "ball".
		var released = GameObject.FindGameObjectsWithTag("ball").Last().GetComponent<Ball>();
		Assert.Contains(released.ballType, new[] { Ball.Type.Red, Ball.Type.Blue, Ball.Type.Green });
		Assert.True(released.GetComponent<OTSprite>().enabled);
		var high = Obj("High");
		// At y = 580 the ball starts near the top, so within 0.06 seconds it is expected to be
		// gone and to have left an explosion clone.
		high.transform.position = new Vector3(0, 580, 0);
		var burst = high.AddComponent<FlyingBall>();
		burst.parent = high;
		burst.amountToMove = 5;
		burst.explosion = script.explosion;
		burst.ballRed = prefabs[0];
		Run("wait 0.06");
		Assert.True(high == null);
		Assert.NotNull(GameObject.Find("Burst(Clone)"));
	}

	[Fact]
	public void ExplodingBallGoesOffOnGrassOrAfterFourBounces()
	{
		var grass = Obj("Grass", "StonesGrass");
		grass.AddComponent<BoxCollider>();
		var ball = NewBall();
		ball.AddComponent<ExplodingBall>().explosion = Prefab("Boom");
		Run("wait 0.02");
		Host.Touch(grass, ball);
		Run("wait 0.06");
		// The ball survives 0.06 seconds after touching grass but is gone by 0.12 seconds, so the
		// grass explosion comes after a short delay.
		Assert.True(ball != null);
		Run("wait 0.06");
		Assert.True(ball == null);
		Assert.NotNull(GameObject.Find("Boom(Clone)"));
		var bouncing = NewBall();
		var explosion = Prefab("Boom2");
		explosion.tag = "Boom";
		bouncing.AddComponent<ExplodingBall>().explosion = explosion;
		var border = GameObject.Find("Border");
		// Four contacts with the scene's Border count as four bounces.
		for (int i = 0; i < 4; i++) Host.Touch(border, bouncing);
		Run("wait 0.04");
		Host.Step(0.1f);
		Assert.True(bouncing == null);
		// Exactly one Boom-tagged object is expected, so the four bounces set off a single
		// explosion.
		Assert.Single(GameObject.FindGameObjectsWithTag("Boom"));
	}

	[Fact]
	public void StonesShakeOnExplodingBallsAndFallWhenSpent()
	{
		var stones = Obj("StonesImage");
		stones.AddComponent<Animator>();
		var bird = Obj("Bird");
		Scenes.Obj("BirdAnimator", bird).AddComponent<Animator>();
		var wall = Obj("Stones");
		var script = Add<Stones>(wall);
		script.stones = stones;
		script.bird = bird;
		script.destroyCount = 2;
		script.shake = Scenes.Obj("ShakeSound", wall).AddComponent<AudioSource>();
		script.shake.clip = new AudioClip { name = "stones_shake" };
		script.destroy = Scenes.Obj("FallSound", wall).AddComponent<AudioSource>();
		script.destroy.clip = new AudioClip { name = "stones_fall" };
		Level.MissionComplete = false;
		var exploding = NewBall();
		// The ball gets the name an exploding-ball clone would carry, since that name is what
		// marks it as exploding here.
		exploding.name = "ExplodingBall(Clone)";
		Host.Touch(wall, exploding);
		Assert.True(stones.GetComponent<Animator>().IsSet("Shake"));
		Assert.True(Printed("Sound stones_shake"));
		Host.Touch(wall, NewBall());
		// Only the exploding touch lowered destroyCount from 2 to 1; the plain ball left it
		// unchanged.
		Assert.Equal(1, script.destroyCount);
		// The second exploding touch uses up the count, which starts the bird's fall.
		Host.Touch(wall, exploding);
		Run("wait 0.02");
		Assert.True(bird.GetComponentInChildren<Animator>().IsSet("Fall"));
		Assert.True(Printed("Sound stones_fall"));
		Run("wait 2.1");
		Assert.True(Level.MissionComplete);
		// Single counts of the Summary creation and the fall sound show that the end of the level
		// and its sound happen once, not once per frame.
		Assert.Equal(1, Count("new: Summary"));
		Assert.Equal(1, Count("Sound stones_fall"));
		Assert.True(bird == null && stones == null);
	}

	[Fact]
	public void BouncyBallDoublesItsSpeedOnEachContact()
	{
		var ball = NewBall();
		ball.AddComponent<BouncyBall>();
		ball.rigidbody.velocity = new Vector3(10, 20, 0);
		Host.Touch(GameObject.Find("Border"), ball);
		Host.Touch(GameObject.Find("Border"), ball);
		// Each of the two contacts doubles the velocity: (10,20) → (20,40) → (40,80).
		Assert.Equal(new Vector3(40, 80, 0), ball.rigidbody.velocity);
	}

	[Fact]
	public void BucketSinksWithCaughtBallsAndEndsTheLevelWithAJump()
	{
		var bucket = Obj("Bucket");
		bucket.transform.position = new Vector3(0, -150, 0);
		bucket.AddComponent<Animator>();
		var script = Add<Bucket>(bucket, true);
		script.parent = bucket;
		script.freddy = GameObject.Find("Eater");
		script.levelController = GameObject.Find("Level");
		script.pipeMachine = GameObject.Find("PipeMachine");
		script.amountToMoveDown = 10;
		// With timeToMoveUp at 1 and a 2.1-second wait below, the bucket has time to start rising
		// above its lowest point.
		script.amountToMoveUp = 1;
		script.timeToMoveUp = 1;
		var ball = NewBall();
		Run("wait 0.02");
		Host.Touch(bucket, ball);
		Run("wait 0.02");
		Assert.True(ball == null);
		// Catching the ball destroys it and moves the bucket below its start of −150.
		Assert.True(bucket.transform.position.y < -150);
		Run("wait 0.1");
		Assert.Equal(6f, Level.levelTime);
		Assert.True(Level.pipeMachine.isStop);
		Assert.False(GameObject.Find("Eater").collider.enabled);
		Assert.True(bucket.GetComponent<Animator>().GetBool("StopMotion"));
		// MissionComplete is cleared here so the later check shows that the jump itself sets it.
		Level.MissionComplete = false;
		float bottom = bucket.transform.position.y;
		Run("wait 2.1");
		Assert.True(GameObject.Find("Eater").GetComponent<Animator>().IsSet("BucketJump"));
		Assert.True(bucket.transform.position.y > bottom);
		Assert.True(Level.MissionComplete);
	}

	[Fact]
	public void DrumHasItsOwnFrictionAndPushesBallsAlongItsUpAxis()
	{
		var drum = Obj("Drum");
		drum.transform.localEulerAngles = new Vector3(0, 0, 90);
		var script = Add<DrumColliderScript>(drum);
		script.dynamicFriction = 0.2f;
		Run("wait 0.02");
		// The drum's dynamicFriction is copied onto its collider's physics material at start-up.
		Assert.Equal(0.2f, ((BoxCollider)drum.collider).material.dynamicFriction);
		var ball = NewBall();
		Host.Touch(drum, ball);
		// A 90° z turn points the drum's up axis along −x, so one fixed step of a 20-unit push
		// leaves the ball at −20 × fixedDeltaTime on x.
		Assert.Equal(-20 * Time.fixedDeltaTime, ball.rigidbody.velocity.x, 4);
	}

	[Fact]
	public void GravityFieldPullsABodyInsideTowardItsCentre()
	{
		var field = Obj("Field");
		Add<GravityField>(field, true);
		var ball = NewBall();
		// Gravity is off so any velocity comes only from the field. From (100,−50) the pull toward
		// the origin must have negative x and positive y.
		ball.rigidbody.useGravity = false;
		ball.transform.position = new Vector3(100, -50, 0);
		Host.Touch(field, ball);
		Run("wait 0.02");
		Assert.True(ball.rigidbody.velocity.x < 0 && ball.rigidbody.velocity.y > 0);
	}

	[Fact]
	public void GOActionFiresOnABallHitOrOnATapWhenSetToTouch()
	{
		var hitObject = Obj("Door");
		hitObject.AddComponent<Animator>();
		Add<GOAction>(hitObject).animatorObject = hitObject;
		var tapObject = Obj("Lever");
		tapObject.AddComponent<Animator>();
		var tap = Add<GOAction>(tapObject);
		tap.animatorObject = tapObject;
		// With this flag false the lever ignores ball contacts and reacts only to taps, which the
		// two pairs of checks below confirm.
		tap.isCollisionEnterOrTouch = false;
		Run("wait 0.02");
		Host.Touch(hitObject, NewBall());
		Host.Touch(tapObject, NewBall());
		Assert.True(hitObject.GetComponent<Animator>().IsSet("Action"));
		Assert.False(tapObject.GetComponent<Animator>().IsSet("Action"));
		Program.Click(hitObject);
		Program.Click(tapObject);
		Assert.True(tapObject.GetComponent<Animator>().IsSet("Action"));
	}

	[Fact]
	public void NutGivesBonusPointsAndGoesOnceItsSoundHasFinished()
	{
		var nut = Obj("Nut");
		nut.AddComponent<Animator>();
		var hit = nut.AddComponent<AudioSource>();
		// The hit clip lasts 0.5 seconds. The nut is expected to outlive it by the 0.42-second
		// mark and be gone by 0.62 seconds.
		hit.clip = new AudioClip { name = "nut_hit", length = 0.5f };
		nut.AddComponent<AudioSource>().clip = new AudioClip { name = "nut_point" };
		var script = Add<NutScript>(nut, true);
		script.NutGO = Scenes.Obj("NutGO", nut);
		script.WingLeftGO = Scenes.Obj("WingLeft", nut);
		script.WingRightGO = Scenes.Obj("WingRight", nut);
		script.explodeAnimation = Prefab("NutBurst");
		Run("wait 0.02");
		var ball = NewBall();
		Host.Touch(nut, ball);
		Run("wait 0.02");
		var second = NewBall();
		Host.Touch(nut, second);
		// The 50 points come from the first ball alone. The second ball, arriving a frame later,
		// adds nothing and is not destroyed.
		Assert.Equal(50, Level.totalPointsEarned);
		Assert.Equal("50", GameObject.Find("PointsLabel(Clone)").GetComponent<OTTextSprite>().text);
		Assert.True(ball == null);
		Assert.NotNull(GameObject.Find("NutBurst(Clone)"));
		Run("wait 0.4");
		// The nut's body is scaled to zero on x well before the object itself is removed.
		Assert.Equal(0f, script.NutGO.transform.localScale.x);
		Assert.True(nut != null && second != null);
		Run("wait 0.2");
		Assert.True(nut == null);
		Assert.True(Printed("Sound nut_point"));
	}

	[Fact]
	public void PipeTeleportMovesABallToTheExitAndExitOnlyPipesSwitchOff()
	{
		var exit = Obj("PortalExit");
		exit.transform.position = new Vector3(-300, 200, 0);
		exit.transform.localEulerAngles = new Vector3(0, 0, 180);
		var portal = Add<PipeTeleport>(Obj("Portal"), true);
		portal.portalExit = exit;
		var exitOnly = Add<PipeTeleport>(Obj("ExitOnly"), true);
		exitOnly.isExitOnly = true;
		var ball = NewBall();
		ball.rigidbody.velocity = new Vector3(0, -50, 0);
		Host.Touch(portal.gameObject, ball);
		Assert.Equal(new Vector3(-300, 200, 0), ball.transform.position);
		// The entry speed of 50 is aimed along the exit's local x axis. The exit's 180° turn maps
		// that axis to −x, giving −50.
		Assert.Equal(-50f, ball.rigidbody.velocity.x, 3);
		Run("wait 0.02");
		// An exit-only pipe switches itself off after a frame, while a normal portal stays active.
		Assert.False(exitOnly.gameObject.activeSelf);
		Assert.True(portal.gameObject.activeSelf);
	}

	[Fact]
	public void GreenCrashMachineCrushesHeldGreenBallsUntilTheLastWindow()
	{
		var pipe = GameObject.Find("PipeBlueGreen");
		var detecting = pipe.AddComponent<PipeGreenColiderDetecting>();
		var button = Scenes.Fill(Obj("CrashButton").AddComponent<UIButton>());
		var machine = Obj("CrashMachine");
		machine.AddComponent<AudioSource>().clip = new AudioClip { name = "crash" };
		var script = Add<PipeGreenCrashMachineScript>(machine, true);
		script.animationComponent = machine.AddComponent<Animation>();
		script.destrBall = pipe.GetComponent<PointsColliderScript>();
		script.button = button;
		script.window = new List<GameObject> { Obj("Window1"), Obj("Window2") };
		foreach (var w in script.window) w.AddComponent<SpriteRenderer>().enabled = false;
		Run("wait 0.02");
		Assert.False(Level.MissionComplete);
		Host.Touch(machine, NewBall());
		// A contact before any green ball is held must not throw.
		Assert.False(Printed("Exception"));
		// Each pass holds a green ball, plays the first animation, presses the button for the
		// second and the Eater's jump, then crushes a ball. That lights window i and clears the
		// jump. Separating the crushed ball makes the next pass start from a fresh contact.
		for (int i = 0; i < 2; i++)
		{
			Host.Touch(pipe, NewBall(Ball.Type.Green));
			Run("wait 0.02");
			Assert.Equal("CrashMachine_001", script.animationComponent.lastPlayed);
			Run("click CrashButton", "wait 0.2");
			Assert.Equal("CrashMachine_002", script.animationComponent.lastPlayed);
			Assert.True(Find<Animator>("Eater").GetBool("Jump"));
			var crushed = NewBall();
			Host.Touch(machine, crushed);
			Assert.True(script.window[i].GetComponent<SpriteRenderer>().enabled);
			Assert.False(Find<Animator>("Eater").GetBool("Jump"));
			Host.Separate(machine, crushed);
		}
		Assert.True(detecting.ballInside);
		// Lighting the second and last window completes the mission and opens the summary.
		Assert.True(Level.MissionComplete);
		Assert.True(Printed("new: Summary"));
	}

	[Fact]
	public void BubblesSpawnRiseAndLeaveTheScreen()
	{
		var bubble = Prefab("Bubble", typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(BubleScript));
		var spawner = Obj("Spawner");
		spawner.transform.position = new Vector3(0, -600, 0);
		spawner.AddComponent<BubleSpawner>().bubelList = new List<GameObject> { bubble };
		Run("wait 1.02");
		var first = GameObject.Find("Bubble(Clone)");
		// The spawner sits at y = −600 and the first bubble is expected to rise at 100 or more,
		// with a scale between 0.1 and 0.5.
		Assert.True(first.rigidbody2D.velocity.y >= 100);
		Assert.InRange(first.transform.localScale.x, 0.1f, 0.5f);
		Run("wait 15");
		// Over 15 seconds the bubble rises off the screen and is removed.
		Assert.True(first == null);
	}

	[Fact]
	public void TentaclesHideOnTheirButton()
	{
		var tentacles = Obj("Tentacles");
		tentacles.AddComponent<Animator>();
		var script = tentacles.AddComponent<Tentacles>();
		script.button = Scenes.Fill(Obj("TentacleButton").AddComponent<UIButton>());
		Run("wait 0.02", "click TentacleButton");
		Assert.True(tentacles.GetComponent<Animator>().IsSet("Hide"));
	}

	[Fact]
	public void AnExplosionGoesAfterThreeQuartersOfASecond()
	{
		var explosion = Obj("Explosion");
		explosion.AddComponent<BallExplosion>();
		Run("wait 0.72");
		Assert.True(explosion != null);
		Run("wait 0.06");
		// The explosion is still present at 0.72 seconds and gone by 0.78 seconds, so it lasts
		// about three quarters of a second.
		Assert.True(explosion == null);
	}

	[Fact]
	public void PlayerDrawsOneChalkSegmentLiveOnlyAfterRelease()
	{
		var player = Obj("Player").AddComponent<Player>();
		var chalk = Prefab("Chalk", typeof(OTSprite), typeof(BoxCollider));
		player.segment = chalk.GetComponent<OTSprite>();
		Run("wait 0.02");
		// At start-up the player swaps the template for its own copy of the segment, which stays
		// hidden until drawing begins.
		Assert.NotSame(chalk.GetComponent<OTSprite>(), player.segment);
		Assert.False(player.segment.visible);
		Input.mousePosition = new Vector2(384, 683);
		Host.Press();
		Run("wait 0.02");
		Input.mousePosition = new Vector2(384, 883);
		Run("wait 0.02");
		Assert.True(player.segment.visible);
		Assert.False(player.segment.collider.enabled);
		// The drag runs straight up from y = 683 to 883, giving a 200-unit segment at 90°.
		Assert.Equal(200f, player.segment.size.x, 1);
		Assert.Equal(90f, player.segment.rotation, 1);
		Host.Release();
		Run("wait 0.02");
		// Only after release does the segment get a live collider, and it is reset to frame 0.
		Assert.True(player.segment.collider.enabled);
		Assert.Equal(0, player.segment.frameIndex);
	}

	[Fact]
	public void TestScriptCutsTheSpriteToTheInspectorsRectangle()
	{
		var o = Obj("Cut");
		o.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(), new Rect(0, 0, 64, 32), Vector2.zero);
		var script = o.AddComponent<TestScript>();
		Run("wait 0.02");
		// At start-up, width is taken from the 64-pixel-wide sprite.
		Assert.Equal(64f, script.width);
		script.left = 8; script.width = 16;
		Run("wait 0.02");
		// The new rectangle uses left and width from the fields but keeps the sprite's full height
		// of 32.
		Assert.Equal(new Rect(8, 0, 16, 32), o.GetComponent<SpriteRenderer>().sprite.rect);
	}
}
