/*
 * Plays level scenes through GameTest's command runner, moving simulated time on with "wait"
 * commands and checking scene objects, the level controller's counters and printed host lines.
 * LoadLevel wraps the scene builder so that a callback can change the LevelController's inspector
 * values as the scene is built; tests use this to shorten the level time or to alter the machine
 * and the eater. Ball helpers pick the newest tagged ball and send it to a pipe by its type.
 * Assertions depend on the time already waited, so the order and length of waits within a test
 * matter.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Playing a level.</summary>
public class LevelJobTests : GameTest
{
	/// <summary>
	/// This is a getter, so each read goes through the game singleton and follows whichever level
	/// scene is loaded at that moment.
	/// </summary>
	static LevelController Level => Game.LevelController;

	/// <summary>Loads a level whose inspector values the change sets, as another level's scene would hold them.</summary>
	static void LoadLevel(Action<LevelController> change, params string[] commands) => LoadLevel("Level101", change, commands);

	/// <summary>
	/// Host.Scenes stays replaced for the rest of the test, so every later scene load, such as a
	/// replay or the next level, also gets the change.
	/// </summary>
	static void LoadLevel(string scene, Action<LevelController> change, params string[] commands)
	{
		// The original builder is captured before Host.Scenes is replaced, so the new lambda calls
		// it rather than itself.
		Func<string, Action> builder = Scenes.Builder;
		// If the built scene has no object named Level, the change is skipped and the scene stays
		// as built.
		Host.Scenes = name => () => { builder(name)(); var level = GameObject.Find("Level"); if (level) change(level.GetComponent<LevelController>()); };
		Load(scene, commands);
	}

	/// <summary>
	/// Gives null when no ball exists; which ball counts as newest depends on the order
	/// FindGameObjectsWithTag lists them in.
	/// </summary>
	static GameObject NewestBall => GameObject.FindGameObjectsWithTag("ball").LastOrDefault();
	/// <summary>
	/// Gives the first prefab in the machine's list whose ballType matches.
	/// </summary>
	static Ball Prefab(Ball.Type type) => Level.pipeMachine.ballsPrefabs.Find(b => b.ballType == type);

	/// <summary>Sends the newest ball into the pipe that accepts it.</summary>
	static void ScoreNewestBall()
	{
		var type = NewestBall.GetComponent<Ball>().ballType;
		// Blue and Green go to PipeBlueGreen; every other type, bonus types included, goes to
		// PipeRed.
		Run(type == Ball.Type.Blue || type == Ball.Type.Green ? "hit PipeBlueGreen" : "hit PipeRed");
	}

	[Fact]
	public void TheMachineSlidesInThenDropsABallEveryInterval()
	{
		Load("Level101", "wait 1.1");
		Assert.Equal(703f, Find("PipeMachine").transform.position.y);
		Assert.Equal(624f, Find("counter").transform.position.y);
		Assert.Equal(775f, Find("monitor").transform.position.y);
		// No ball 1.6 seconds after load, exactly one by 1.8, and a second within the next 1.6
		// seconds.
		Run("wait 0.5");
		Assert.Null(NewestBall);
		Run("wait 0.2");
		Assert.Single(GameObject.FindGameObjectsWithTag("ball"));
		Assert.Equal(0.72f, Find<OTSprite>("ballPreview").alpha);
		Run("wait 1.6");
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("ball").Length);
	}

	[Fact]
	public void AMovingMachineTurnsAtItsBorders()
	{
		LoadLevel(level => { level.isStaticPipeMachine = false; level.stepTransform = 30; level.timeSpeedMachine = 0.1f; }, "wait 1.6");
		var machine = Find("PipeMachine").transform;
		float lowest = 0, highest = 0;
		// Both extremes start at 0, which lies inside the expected range of -60 to 60, so the
		// seeds cannot hide a border.
		for (int i = 0; i < 40; i++) { Run("wait 0.1"); lowest = Math.Min(lowest, machine.position.x); highest = Math.Max(highest, machine.position.x); }
		Assert.Equal(-60f, lowest);
		Assert.Equal(60f, highest);
	}

	[Fact]
	public void ABonusBallComesOnceTenSecondsOrLessRemain()
	{
		// With levelTime at 10, the ball dropped at about 1.7 seconds is already a bonus; the next
		// one, 1.6 seconds later, is a normal ball again.
		LoadLevel(level => level.levelTime = 10, "wait 1.7");
		Assert.True(NewestBall.GetComponent<Ball>().IsBonus());
		Run("wait 1.6");
		Assert.False(NewestBall.GetComponent<Ball>().IsBonus());
	}

	[Fact]
	public void PressDragAndReleaseDrawAChalkLine()
	{
		Load("Level101", "wait 1.6", "drag 284 583 684 583");
		// The drag runs 400 pixels along x at an unchanged y, which the segment's length of 400
		// and rotation of 0 reflect.
		var segment = Find<Segment>("Segment(Clone)");
		Assert.Equal(Segment.State.Active, segment.currentState);
		Assert.Equal(400f, segment.sprite.size.x, 0);
		Assert.Equal(0f, segment.sprite.rotation, 1);
		Assert.True(segment.sprite.collider.enabled);
		Assert.True(Printed("Sound chalk_start"));
		// The line is still visible 1.9 seconds after the drag and gone by 2.1 seconds.
		Run("wait 1.9");
		Assert.True(segment.sprite.visible);
		Run("wait 0.2");
		Assert.False(segment.sprite.visible);
		// The assertions still use the segment found before, so this drag redraws that same object
		// instead of cloning a new one.
		Run("drag 384 100 384 1300");
		Assert.Equal(653f, segment.sprite.size.x);
		Assert.Equal(90f, segment.sprite.rotation, 1);
		Run("wait 0.2", "hit Segment(Clone)", "wait 0.2");
		Assert.Equal(Segment.State.Hidden, segment.currentState);
	}

	[Fact]
	public void TheSecondChalkLineFollowsTheFirst()
	{
		// The change makes both fields point at one segment; the NotSame check shows that by the
		// time of the drag the level holds a separate second segment.
		LoadLevel(level => level.segmentSecond = level.segmentMain, "wait 1.6", "drag 284 583 684 583");
		var first = Level.segmentMain;
		var second = Level.segmentSecond;
		Assert.NotSame(first, second);
		Assert.Equal(Segment.State.Active, second.currentState);
		Run("wait 0.2");
		// A ball touching the first segment is what hides the second one within 0.3 seconds.
		Host.Touch(first.gameObject, NewestBall);
		Run("wait 0.3");
		Assert.Equal(Segment.State.Hidden, second.currentState);
	}

	[Fact]
	public void ABallInAPipeScoresByTheModifierAndShowsItsPoints()
	{
		Load("Level101", "wait 1.7");
		var ball = NewestBall;
		var type = ball.GetComponent<Ball>().ballType;
		// Unlike ScoreNewestBall, this sends a red ball to PipeBlueGreen and blue or green ones to
		// PipeRed, and the ball still scores 5.
		Run(type == Ball.Type.Red ? "hit PipeBlueGreen" : "hit PipeRed");
		Assert.Equal(5, Level.totalPointsEarned);
		// Unity's == makes a destroyed ball compare equal to null, which is why this is not
		// Assert.Null.
		Assert.True(ball == null);
		Assert.Equal("5", Find<OTTextSprite>("PointsLabel(Clone)").text);
		Run("wait 1.6");
		ScoreNewestBall();
		Run("wait 0.02");
		// The second ball, scored through ScoreNewestBall, adds 10 to the earlier 5.
		Assert.Equal(15, Level.totalPointsEarned);
		Assert.Equal("15", Find<OTTextSprite>("textSprite").text);
	}

	[Fact]
	public void TheClockCountsDownThenTheLevelEndsOnceNoBallIsLeft()
	{
		LoadLevel(level => level.levelTime = 6, "wait 2.6");
		Assert.Equal("4", Find<OTTextSprite>("timerCounter").text);
		Assert.Equal(1f, Find<SpriteRenderer>("red1Sprite").color.a);
		Run("wait 3");
		Assert.Equal(1f, Find<SpriteRenderer>("red2Sprite").color.a);
		Assert.Equal(0f, Find<SpriteRenderer>("red1Sprite").color.a);
		Run("wait 2");
		// After 7.6 seconds the clock is at 0 while a ball is still in play.
		Assert.Equal(0f, Level.levelTime);
		Assert.NotNull(NewestBall);
		int made = Level.totalPointsMax;
		Run("wait 3");
		// totalPointsMax staying the same while the last ball leaves shows that nothing more
		// counts toward it once time is up.
		Assert.Equal(made, Level.totalPointsMax);
		Assert.Null(NewestBall);
		// The state change to Ending is printed first; Summary follows within 1.1 seconds and
		// stops time.
		Assert.True(Printed("new: Ending"));
		Run("wait 1.1");
		Assert.True(Printed("new: Summary"));
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void AStalledBallExplodes()
	{
		Load("Level101", "wait 1.7");
		var ball = NewestBall;
		// A kinematic body is not moved by physics, so the ball stays still at the origin.
		ball.rigidbody.isKinematic = true;
		ball.transform.position = Vector3.zero;
		// The stalled ball survives 1.9 seconds and is gone, replaced by an explosion, by 2.1.
		Run("wait 1.9");
		Assert.True(ball != null);
		Run("wait 0.2");
		Assert.True(ball == null);
		Assert.NotNull(GameObject.Find("BallExplosion(Clone)"));
	}

	[Fact]
	public void TheEaterEatsBallsAndDiesAfterHisLimit()
	{
		LoadLevel(level => level.freddy.maxEatingBall = 2, "wait 1.7", "hit Eater", "wait 0.05");
		var animator = Find<Animator>("Eater");
		var ball = NewestBall;
		Assert.True(animator.GetBool("Eat"));
		Assert.Equal(1, animator.GetInteger("CountEatingBall"));
		Assert.Equal(0.2f, Find<SpriteRenderer>("redGlass").material.color.a, 3);
		Assert.True(Printed("Sound freddy_eat"));
		Run("wait 0.3");
		Assert.True(ball == null);
		Assert.False(animator.GetBool("Eat"));
		// The second eaten ball reaches the limit of 2, which turns Alive off and stops the pipe
		// machine; the eater's alive flag and the Fail! summary only follow seconds later.
		Run("wait 1.3", "hit Eater", "wait 0.4");
		Assert.False(animator.GetBool("Alive"));
		Assert.True(Level.pipeMachine.isStop);
		Run("wait 4.8");
		Assert.False(Level.freddy.alive);
		Run("wait 3.1");
		Assert.Equal("Fail!", Find<OTTextSprite>("summaryText").text);
	}

	[Fact]
	public void EatenBonusesAddTimeTakeBallsOffAndMakeHimChew()
	{
		Load("Level101", "wait 1.7", "hit Eater", "wait 0.3");
		var animator = Find<Animator>("Eater");
		Assert.Equal(1, animator.GetInteger("CountEatingBall"));
		float time = Level.levelTime;
		// The clone's generated name is passed so that this exact instance is the one eaten.
		Run("hit Eater " + Object.Instantiate(Prefab(Ball.Type.BonusClock)).name, "wait 0.3");
		// The clock bonus adds 20 seconds; the 0.32 subtracted covers the time that ran during the
		// wait, compared to one decimal place.
		Assert.Equal(time + 20f - 0.32f, Level.levelTime, 1);
		for (int i = 0; i < 3; i++)
		{
			Object.Instantiate(Prefab(Ball.Type.Red));
			Run("hit Eater", "wait 0.3");
		}
		Object.Instantiate(Prefab(Ball.Type.BonusHeart));
		Run("hit Eater", "wait 1");
		// After the heart bonus the count reads 1, even though three reds were eaten after the
		// first ball.
		Assert.Equal(1, animator.GetInteger("CountEatingBall"));
		Assert.Equal(-20f, Find("arrow").transform.localEulerAngles.z, 0);
		Object.Instantiate(Prefab(Ball.Type.BubleGum));
		Run("hit Eater", "wait 0.3");
		Assert.True(animator.IsSet("Chew"));
		// Bubble gum makes him chew and turns his collider off, so the next red is not eaten; the
		// collider is back on within 10 seconds.
		Assert.False(Find("Eater").collider.enabled);
		Object.Instantiate(Prefab(Ball.Type.Red));
		Run("hit Eater");
		Assert.False(animator.GetBool("Eat"));
		Run("wait 10");
		Assert.True(Find("Eater").collider.enabled);
	}

	[Fact]
	public void PauseStopsTimeUntilResumeOrEscape()
	{
		Load("Level101", "wait 1.6", "click pauseButton", "wait 0.3");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(1f, Find("PausedText").transform.localScale.x);
		Run("click ResumeButton");
		Assert.Equal(1f, Time.timeScale);
		Run("wait 0.2", "key Escape");
		Assert.Equal(0f, Time.timeScale);
		Run("key Escape");
		Assert.Equal(1f, Time.timeScale);
		Run("pause");
		Assert.Equal(0f, Time.timeScale);
		Run("key Escape", "wait 0.2", "key Escape", "click ReplayButton", "wait 0.3");
		// Level101 was printed once by the first load; the replay's reload only appears between
		// 0.3 and 0.4 seconds after the click.
		Assert.Equal(1, Count("Loaded scene Level101"));
		Run("wait 0.1");
		Assert.Equal(2, Count("Loaded scene Level101"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheSummaryCountsPointsShowsMedalsStoresTheResultAndGoesNext()
	{
		bool? uploaded = null;
		LoadLevel(level => level.levelTime = 3, "wait 1.7");
		// Subscribed after the load, so the handler sees this level's upload.
		Game.HighscoreService.UpdateScoreComplete += success => uploaded = success;
		ScoreNewestBall();
		Run("wait 1.6");
		ScoreNewestBall();
		// With levelTime at 3, the summary has stopped time by this point, and the stored result
		// for level 101 already equals the points earned.
		Run("wait 2.5");
		Assert.Equal(0f, Time.timeScale);
		int points = Level.totalPointsEarned;
		var stored = Game.UserDataManager.GetUserData(101);
		Assert.Equal(points, stored.Points);
		// The summary keeps animating with timeScale at 0; the first score ball is still hidden 2
		// seconds in.
		Run("wait 2");
		Assert.False(Find<ScoreBall>("scoreBall1").isVisible);
		Run("wait 4");
		Assert.Equal(points.ToString(), Find<OTTextSprite>("finalScoreText").text);
		var medal = Game.GameDataManager.GetRankingBall(stored);
		Assert.NotEqual(GameDataManager.RankingBall.Unranked, medal);
		// The second and third score balls follow the medal level computed from the stored result.
		Assert.Equal(medal >= GameDataManager.RankingBall.Silver, Find<ScoreBall>("scoreBall2").isVisible);
		Assert.Equal(medal == GameDataManager.RankingBall.Gold, Find<ScoreBall>("scoreBall3").isVisible);
		Assert.Equal("Well done!", Find<OTTextSprite>("summaryText").text);
		Assert.Equal(0.9f, Find("highscoreGO").transform.localScale.x);
		Assert.True(Printed("Sound Effects/Bonus"));
		// The upload answers outside the simulated frames, so this sleeps up to 250 times 20 ms, 5
		// seconds of real time; it is expected to report failure.
		for (int i = 0; i < 250 && uploaded == null; i++) System.Threading.Thread.Sleep(20);
		Assert.False(uploaded);
		Run("click nextButton", "wait 0.6");
		Assert.Equal("Level102", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void OnlyABetterResultReplacesTheStoredOneAndAFailHidesNext()
	{
		// The stored result of 50 for level 101 must survive the failed run.
		Game.UserDataManager.UserDataList.Add(new UserDataManager.UserData(101, 50, 60));
		LoadLevel(level => level.levelTime = 1, "wait 9");
		Assert.Equal(50, Game.UserDataManager.GetUserData(101).Points);
		Assert.False(Find("summaryLayer").GetComponent<SummaryLayer>().nextButton.gameObject.activeSelf);
		Assert.Equal("Fail!", Find<OTTextSprite>("summaryText").text);
		// On the summary screen, pause, resume and Escape leave time stopped.
		Run("pause", "resume", "key Escape");
		Assert.Equal(0f, Time.timeScale);
		Run("click levelSelectButton", "wait 0.4");
		Assert.Equal("LevelSelect", Application.loadedLevelName);
	}

	[Fact]
	public void NextAfterTheLastLevelOfTheChapterOpensTheRankingAndTheNextChapter()
	{
		// Level108 is the last level of its chapter, so next opens Ranking and raises
		// ChapterReached to 1.
		LoadLevel("Level108", level => level.levelTime = 1, "wait 1.7");
		ScoreNewestBall();
		Run("wait 7", "click nextButton", "wait 0.6");
		Assert.Equal("Ranking", Application.loadedLevelName);
		Assert.Equal(1, Game.UserDataManager.ChapterReached);
	}

	[Fact]
	public void TheTutorialWindowsPlayHidesItAndResumesPlay()
	{
		Load("Level101", "wait 1.6");
		// The tutorial is entered by hand here: the state is changed and the window shown
		// directly.
		Level.ChangeState(LevelController.State.Tutorial);
		Find<TutorialWindowScript>("tutorialWindow").Show();
		Run("wait 1.3");
		Assert.Equal(101f, Find("tutorialWindow").transform.position.y);
		// Play moves the window up to y 1160, returns the level to the Normal state and clears the
		// trial flag.
		Run("click playButton", "wait 0.9");
		Assert.Equal(1160f, Find("tutorialWindow").transform.position.y);
		Assert.True(Printed("new: Normal"));
		Assert.False(Find<TutorialWindowScript>("tutorialWindow").GetIsTrial());
	}
}
