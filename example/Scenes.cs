// The host's part: builds each scene in code the way the editor's scene would hold it. A generic filler
// creates the objects a component references (children of their owner); each builder adds only the
// scene's own content: prefabs under an inactive holder, level data, balls, pipes, paths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Program hands Builder to Host as its scene lookup; each builder creates the objects of one
/// scene, sets the references the scene needs by hand, and then calls Fill so that every reference
/// still empty gets a generated child object.
/// </summary>
public static class Scenes
{
	// Optional references that the scenes leave empty: a second chalk line, and button looks other than a sprite frame.
	static readonly string[] leftEmpty = { "segmentSecond", "bgAnimSprite", "spriteNormal", "spriteHover", "spriteFocus" };
	/// <summary>
	/// The order of this array is the order of availableBalls and ballsPrefabs in Level; the score
	/// there depends on each type's place in the enum relative to BonusClock.
	/// </summary>
	static readonly Ball.Type[] levelBalls = { Ball.Type.Red, Ball.Type.Blue, Ball.Type.Green, Ball.Type.BonusClock, Ball.Type.BonusHeart };

	/// <summary>The builder of a scene, or null for a name the game has no scene for.</summary>
	public static Action Builder(string name)
	{
		// Fixed names are checked first; any other name must be "Level" followed by a number that
		// is the ID of some level in the game data, so "Level12" builds level 12 when such an ID
		// exists, and "LevelX" or an unknown ID gives null.
		switch (name)
		{
		case "Splash": return Splash;
		case "MainMenu": return () => { Camera(); Fill(Obj("MainMenu").AddComponent<MainMenuController>()).backgroundMusic = "Menu"; };
		case "LevelSelect": return LevelSelect;
		case "Christmas": return () => { Camera(); Fill(Obj("Christmas").AddComponent<HolidaySelectLevel>()); };
		case "Ranking": return Ranking;
		case "Platformer": return Platformer;
		case "ChristmasLevel_003": return () => Level(903);
		}
		int id;
		// Each call creates a new GameDataManager, which parses the GameData resource again.
		if (name.StartsWith("Level") && int.TryParse(name.Substring(5), out id) && new GameDataManager().LevelDataList.Exists(l => l.ID == id))
			return () => Level(id);
		return null;
	}

	public static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged")
	{
		var o = new GameObject(name) { tag = tag };
		if (parent != null) o.transform.parent = parent.transform;
		return o;
	}

	/// <summary>
	/// The holder is inactive, so the objects placed under it are inactive in the hierarchy and
	/// only serve as templates that the game copies.
	/// </summary>
	static GameObject Prefabs()
	{
		var holder = Obj("Prefabs");
		holder.SetActive(false);
		return holder;
	}

	/// <summary>
	/// The MainCamera tag is what Unity's Camera.main looks for.
	/// </summary>
	static Camera Camera() => Obj("Camera", null, "MainCamera").AddComponent<Camera>();

	static AudioSource Sound(GameObject o, string clip)
	{
		var source = o.AddComponent<AudioSource>();
		source.clip = new AudioClip { name = clip, length = 0.5f };
		return source;
	}

	/// <summary>Creates every object the component references and nothing set yet, as children named after the fields.</summary>
	public static T Fill<T>(T component, int depth = 3) where T : Component
	{
		foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = field.FieldType;
			object value = field.GetValue(component);
			// A Unity object counts as set only when its bool conversion is true, so a destroyed
			// object is refilled; any other non-null value, or a name in leftEmpty, keeps the
			// field as it is.
			if ((value is Object o ? o : value != null) || Array.IndexOf(leftEmpty, field.Name) >= 0) continue;
			// Each GameObject field gets a child with a SpriteRenderer, named after the field.
			if (type == typeof(GameObject))
			{
				var child = Obj(field.Name, component.gameObject);
				child.AddComponent<SpriteRenderer>();
				field.SetValue(component, child);
			}
			else if (typeof(Component).IsAssignableFrom(type) && depth > 0)
			{
				var added = Obj(field.Name, component.gameObject).AddComponent(type);
				// Recursion reaches only types from the game's own assembly, and depth bounds it:
				// with depth 1 the component's own references are created and filled at depth 0,
				// where component fields are skipped.
				if (type.Assembly == typeof(Ball).Assembly) Fill(added, depth - 1);
				field.SetValue(component, added);
			}
			else if (typeof(IList).IsAssignableFrom(type) && !type.IsArray || type.IsClass && !typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null && type != typeof(string))
				field.SetValue(component, Activator.CreateInstance(type));
		}
		return component;
	}

	/// <summary>
	/// Only the logo's component is filled; the splash controller gets its logo and music by hand.
	/// </summary>
	static void Splash()
	{
		Camera();
		Obj("GoogleAnalytics").AddComponent<GoogleAnalytics>();
		var logo = Obj("RennoNixLogo");
		logo.transform.position = new Vector3(0, -900, 0);
		Fill(logo.AddComponent<MelriRaLogo>());
		var splash = Obj("Splash").AddComponent<SplashScreenController>();
		splash.RennoNixLogo = logo;
		splash.backgroundMusic = "Menu";
	}

	static void LevelSelect()
	{
		Camera();
		var select = Obj("LevelSelect").AddComponent<LevelSelectController>();
		select.backgroundMusic = "Menu";
		var map = Obj("MapPath", select.gameObject).AddComponent<iTweenPath>();
		map.pathName = "MapPath";
		var data = new GameDataManager();
		int chapters = data.ChapterDataList.Count;
		// The path zigzags between x 0 and x 150 through 2·chapters−1 nodes evenly spread from y
		// −400 to 400; with 3 chapters that makes 5 nodes at y −400, −200, 0, 200 and 400.
		for (int i = 0; i < chapters * 2 - 1; i++) map.nodes.Add(new Vector3(i % 2 == 0 ? 0 : 150, -400 + i * 800f / (chapters * 2 - 2), 0));
		select.ChapterBgList = new List<OTSprite>();
		// The loop runs to chapters inclusive, making one more background than there are chapters,
		// all of them starting transparent.
		for (int i = 0; i <= chapters; i++)
		{
			var bg = Obj("ChapterBg" + i, select.gameObject).AddComponent<OTSprite>();
			bg.alpha = 0;
			select.ChapterBgList.Add(bg);
		}
		select.ballButtons = new List<UIButton>();
		int balls = 0;
		// One set of ball buttons serves every chapter, so it needs as many buttons as the longest
		// chapter has levels.
		foreach (var chapter in data.ChapterDataList) balls = Math.Max(balls, chapter.LevelDataList.Count);
		for (int i = 0; i < balls; i++)
		{
			var ball = Fill(Obj("Ball" + (i + 1), select.gameObject).AddComponent<UIButton>(), 1);
			// Each button starts with zero x and y scale.
			ball.transform.localScale = Utilities.ZeroZeroOne;
			select.ballButtons.Add(ball);
		}
		// Fill comes last so that it leaves the hand-built path, backgrounds and buttons in place,
		// since it skips fields that are already set.
		Fill(select);
	}

	static void Ranking()
	{
		Camera();
		var ranking = Obj("Ranking").AddComponent<RankingController>();
		// The row template is tagged HighscoreRow and sits under the inactive holder.
		var row = Fill(Obj("HighscoreRow", Prefabs(), "HighscoreRow").AddComponent<HighscoreRow>());
		ranking.highscoreRowPrefab = row;
		ranking.refreshIcon = Obj("refreshIcon", ranking.gameObject).AddComponent<RefreshIcon>();
		// The refresh icon is set before Fill, which leaves it alone; it carries an OTSprite on
		// its own object.
		ranking.refreshIcon.gameObject.AddComponent<OTSprite>();
		// The font size is set after Fill, so it lands on whatever style object the field holds
		// once Fill has run.
		Fill(ranking).nickTextFieldStyle.fontSize = 30;
	}

	static Ball BallPrefab(GameObject prefabs, Ball.Type type, GameObject explosion)
	{
		// The "ball" tag is what Program's hit command and its bottom-border check search for.
		var o = Obj("Ball" + type, prefabs, "ball");
		// The sprite frame is the numeric value of the ball type modulo 100.
		o.AddComponent<OTSprite>().frameIndex = (int)type % 100;
		o.AddComponent<Rigidbody>();
		o.AddComponent<BoxCollider>();
		Sound(o, "ball_bump");
		var ball = o.AddComponent<Ball>();
		ball.ballType = type;
		ball.explosionSprite = explosion;
		return ball;
	}

	static void Level(int id)
	{
		Camera();
		var prefabs = Prefabs();
		// A single explosion object under the holder is shared by the machine and by every ball
		// prefab.
		var explosion = Obj("BallExplosion", prefabs);
		explosion.AddComponent<BallExplosion>();
		explosion.AddComponent<Animator>();

		var level = Obj("Level").AddComponent<LevelController>();
		level.levelId = id;
		var machine = Obj("PipeMachine", level.gameObject).AddComponent<PipeMachineScript>();
		machine.ballExplosionAnimation = explosion;
		machine.availableBalls = new List<PipeMachineScript.BallScoreItem>();
		machine.ballsPrefabs = new List<Ball>();
		foreach (var type in levelBalls)
		{
			// Types that come before BonusClock in the enum score 10, the others 5.
			machine.availableBalls.Add(new PipeMachineScript.BallScoreItem { BallType = type, Score = type < Ball.Type.BonusClock ? 10 : 5 });
			machine.ballsPrefabs.Add(BallPrefab(prefabs, type, explosion));
		}
		// A BubleGum prefab exists, but it is not listed among the available balls.
		machine.ballsPrefabs.Add(BallPrefab(prefabs, Ball.Type.BubleGum, explosion));
		level.pipeMachine = machine;

		var segment = Obj("Segment", prefabs);
		var chalk = segment.AddComponent<OTSprite>();
		segment.AddComponent<BoxCollider>();
		Sound(segment, "chalk_start"); Sound(segment, "chalk_draw"); Sound(segment, "chalk_hit");
		level.segmentMain = segment.AddComponent<Segment>();
		level.segmentMain.sprite = chalk;
		level.pointsLabelPrototype = Obj("PointsLabel", prefabs).AddComponent<OTTextSprite>();

		var freddy = Obj("Eater", level.gameObject);
		freddy.AddComponent<Animator>().SetBool("Alive", true);
		freddy.AddComponent<BoxCollider>().isTrigger = true;
		Sound(freddy, "freddy_eat"); Sound(freddy, "freddy_die");
		level.freddy = Fill(freddy.AddComponent<FreddyScript>());
		// The tongue list is set after Fill and replaces whatever list Fill created.
		level.freddy.tongue = new List<GameObject> { Obj("tongue0", freddy), Obj("tongue1", freddy) };

		string[] pipes = { "PipeRed", "PipeBlueGreen" };
		for (int i = 0; i < pipes.Length; i++)
		{
			var pipe = Obj(pipes[i], level.gameObject, "DestrBall");
			pipe.transform.position = new Vector3(i == 0 ? -200 : 200, -500, 0);
			pipe.AddComponent<BoxCollider>().isTrigger = true;
			Sound(pipe, "pipe_enter"); Sound(pipe, "pipe_point");
			// The left pipe accepts only red balls, the right one blue and green.
			pipe.AddComponent<PointsColliderScript>().acceptBalls = i == 0 ? new List<Ball.Type> { Ball.Type.Red } : new List<Ball.Type> { Ball.Type.Blue, Ball.Type.Green };
		}
		Obj("Border", level.gameObject, "Border").AddComponent<BoxCollider>();
		var bottom = Obj("BorderBottom", level.gameObject, "BorderBottom");
		// Program.Wait makes this border touch any ball whose y falls below −700.
		bottom.transform.position = new Vector3(0, -700, 0);
		bottom.AddComponent<BoxCollider>();
		// Level is filled last so that its hand-set references stay.
		Fill(level);
	}

	static void Platformer()
	{
		var prefabs = Prefabs();
		var platformer = Obj("Platformer");
		var generator = platformer.AddComponent<PlatformGenerator>();
		var shelves = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Shelves use the Segment tag because Program.Wait tests the jumper against
			// Segment-tagged objects, within 150 units in x, when he passes down through their
			// height.
			shelves[i] = Obj("Shelf" + (i + 1), prefabs, "Segment");
			shelves[i].layer = 9;
			shelves[i].AddComponent<BoxCollider>();
		}
		generator.shelf1Prefab = shelves[0]; generator.shelf2Prefab = shelves[1]; generator.shelf3Prefab = shelves[2]; generator.shelf4Prefab = shelves[3];
		Fill(generator);
		var controller = platformer.AddComponent<PlatformerLevelController>();
		controller.mainCamera = Camera();
		// Ground and the jumper both start at y −400; Program.Wait puts the jumper back at ground
		// height and stops his fall when he drops below it.
		Obj("Ground", null, "Ground").transform.position = new Vector3(0, -400, 0);
		var jumper = Obj("Jumper");
		jumper.transform.position = new Vector3(0, -400, 0);
		jumper.layer = 8;
		jumper.AddComponent<Rigidbody>();
		jumper.AddComponent<BoxCollider>();
		Obj("JumperAnimator", jumper).AddComponent<Animator>();
		controller.freddyPlatformer = jumper.AddComponent<FreddyPlatformer>();
		Fill(controller);
		// Fill creates these backgrounds, so they are placed afterwards, stacked at one and two
		// design heights of 1366 units above the first.
		controller.backgroundB2.transform.position = new Vector3(0, 1366, 0);
		controller.backgroundB3.transform.position = new Vector3(0, 2732, 0);
	}
}
