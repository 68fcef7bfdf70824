// The host's part: starts the game in a scene (Splash by default), then reads commands from standard
// input, one a line, and runs them through the engine stand-in's frame loop.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	const float frame = 0.02f;
	/// <summary>The program runs its frames at their real pace, so that background downloads keep up; the tests do not.</summary>
	static bool paced;

	public static void Main(string[] args)
	{
		Host.Scenes = Scenes.Builder;
		paced = true;
		Host.Load(args.Length > 0 ? args[0] : "Splash");
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			try { Run(line); }
			catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException) { Host.Print("? " + ex.Message); }
		}
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>Runs one typed command.</summary>
	public static void Run(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		switch (w[0])
		{
		case "wait": Wait(F(w[1])); break;
		case "click": Click(Find(w[1])); break;
		case "key": Host.Key(Enum.Parse<KeyCode>(w[1], true)); Wait(frame); break;
		case "tap": Tap(new Vector2(F(w[1]), F(w[2]))); break;
		case "drag": Drag(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4]))); break;
		case "type": Host.Type(line.Substring(5).Replace("\\b", "\b")); Wait(frame); break;
		case "hit": Host.Touch(Find(w[1]), w.Length > 2 ? Find(w[2]) : GameObject.FindGameObjectsWithTag("ball").LastOrDefault()); Wait(frame); break;
		case "show": Show(Find(w[1])); break;
		case "pause": Host.Broadcast("OnApplicationPause", true); Wait(frame); break;
		case "resume": Host.Broadcast("OnApplicationPause", false); Wait(frame); break;
		case "quit": Host.QuitRequested = true; break;
		default: Host.Print("? unknown command " + w[0]); break;
		}
	}

	/// <summary>
	/// Runs frames for the given seconds. As the host's collision check: a ball below the bottom border touches
	/// it; the platformer's jumper rests on the ground and touches a shelf that he falls through.
	/// </summary>
	public static void Wait(float seconds)
	{
		for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / frame)); i++)
		{
			var jumper = GameObject.Find("Jumper");
			float before = jumper ? jumper.transform.position.y : 0;
			Host.Step(frame);
			if (paced) System.Threading.Thread.Sleep((int)(frame * 1000));
			foreach (var bottom in GameObject.FindGameObjectsWithTag("BorderBottom"))
				foreach (var ball in GameObject.FindGameObjectsWithTag("ball"))
					if (ball.transform.position.y < bottom.transform.position.y) Host.Touch(bottom, ball);
			if (!jumper) continue;
			Vector3 at = jumper.transform.position;
			foreach (var shelf in GameObject.FindGameObjectsWithTag("Segment"))
				if (before >= shelf.transform.position.y && at.y < shelf.transform.position.y && Math.Abs(at.x - shelf.transform.position.x) < 150) Host.Touch(shelf, jumper);
			var ground = GameObject.Find("Ground");
			if (ground && at.y < ground.transform.position.y && jumper.rigidbody.velocity.y < 0)
			{
				jumper.transform.position = new Vector3(at.x, ground.transform.position.y, at.z);
				jumper.rigidbody.velocity = new Vector3(jumper.rigidbody.velocity.x, 0, 0);
			}
		}
	}

	/// <summary>The newest active object with that name, else with that tag (e.g. "ball").</summary>
	public static GameObject Find(string name)
	{
		var found = GameObject.Find(name) ?? GameObject.FindGameObjectsWithTag(name).LastOrDefault();
		if (found == null) throw new ArgumentException("no object " + name);
		return found;
	}

	static Vector2 ScreenOf(GameObject o) =>
		(Vector2)(o.transform.position - OT.view.camera.transform.position) + new Vector2(Screen.width / 2f, Screen.height / 2f);

	/// <summary>Presses and releases on the object, or on a button's press area.</summary>
	public static void Click(GameObject target)
	{
		var button = target.GetComponent<UIButton>();
		if (button != null && button.buttonArea != null) target = button.buttonArea.gameObject;
		Host.Pointer = target;
		Tap(ScreenOf(target));
		Host.Pointer = null;
	}

	public static void Tap(Vector2 screen)
	{
		Input.mousePosition = screen;
		Host.Press(); Wait(frame);
		Host.Release(); Wait(frame);
	}

	public static void Drag(Vector2 from, Vector2 to)
	{
		Input.mousePosition = from;
		Host.Press(); Wait(frame);
		for (int i = 1; i <= 10; i++) { Input.mousePosition = Vector2.Lerp(from, to, i / 10f); Wait(frame); }
		Host.Release(); Wait(frame);
	}

	static void Show(GameObject o)
	{
		string text = string.Format("{0}: position {1}, scale {2}, active {3}", o.name, o.transform.position, o.transform.localScale, o.activeInHierarchy);
		foreach (var sprite in o.GetComponentsInChildren<OTSprite>())
			text += string.Format("; {0} alpha {1:0.00}", sprite.name, sprite.alpha) + (sprite.visible ? "" : " hidden") + (sprite is OTTextSprite t ? " text \"" + t.text + "\"" : "");
		Host.Print(text);
	}
}
