// Stand-in for the iTween animation plug-in: a tween is a component on the tweened object that reaches its
// exact end value after delay + time (real time with ignoretimescale), then sends oncomplete. Values move
// linearly whatever the ease type; pingPong loops for ever.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInSine, easeOutSine, easeInOutSine, easeInBack, easeOutBack, easeInOutBack, easeInQuint, easeOutQuint, easeInOutCubic }
	public enum LoopType { none, loop, pingPong }

	public string type, tweenName;
	public Hashtable args;
	public bool running;
	float delay, time, elapsed;
	bool realTime, punch;
	LoopType loop;
	Vector3 from, to;

	public static Hashtable Hash(params object[] pairs)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < pairs.Length; i += 2) table[pairs[i]] = pairs[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "move", args);
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", args);
	public static void RotateTo(GameObject target, Vector3 rotation, float time) =>
		Launch(target, "rotate", Hash("x", rotation.x, "y", rotation.y, "z", rotation.z, "time", time));
	public static void RotateAdd(GameObject target, Vector3 amount, float time)
	{
		Vector3 e = target.transform.localEulerAngles + amount;
		RotateTo(target, e, time);
	}
	/// <summary>Scales out by the amount and back to the starting scale.</summary>
	public static void PunchScale(GameObject target, Vector3 amount, float time) =>
		Launch(target, "punch", Hash("x", amount.x, "y", amount.y, "z", amount.z, "time", time));

	static void Launch(GameObject target, string type, Hashtable args)
	{
		var tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.args = args;
		tween.tweenName = args["name"] as string;
		tween.delay = Number(args, "delay", 0);
		tween.time = Number(args, "time", 1);
		tween.realTime = args["ignoretimescale"] is bool b && b;
		tween.loop = args["looptype"] is LoopType l ? l : LoopType.none;
		tween.punch = type == "punch";
	}

	static float Number(Hashtable args, string key, float fallback) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;

	Vector3 Current
	{
		get => type == "move" ? transform.position : type == "rotate" ? transform.localEulerAngles : transform.localScale;
		set
		{
			if (type == "move") transform.position = value;
			else if (type == "rotate") transform.localEulerAngles = value;
			else transform.localScale = value;
		}
	}

	void Begin()
	{
		running = true;
		foreach (var other in GetComponents<iTween>())
			if (other != this && other.running && other.type == type) { other.running = false; other.type = null; Destroy(other); }
		from = Current;
		to = args.ContainsKey("position") ? (Vector3)args["position"] : from;
		to = new Vector3(Number(args, "x", to.x), Number(args, "y", to.y), Number(args, "z", to.z));
		if (punch) to = from + to;
	}

	void Update()
	{
		if (type == null) return;
		elapsed += realTime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (elapsed < delay) return;
		if (!running) Begin();
		float t = time <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / time);
		Current = punch ? from + (to - from) * Mathf.Sin(t * Mathf.PI) : Vector3.Lerp(from, to, t);
		if (t < 1) return;
		if (punch) Current = from;
		if (loop == LoopType.pingPong) { Vector3 end = to; to = from; from = end; elapsed = delay; return; }
		type = null;
		Destroy(this);
		if (args["oncomplete"] is string message)
			(args["oncompletetarget"] as GameObject ?? gameObject).SendMessage(message);
	}

	public static void PutOnPath(GameObject target, Vector3[] path, float percent) => target.transform.position = PointOnPath(path, percent);

	/// <summary>The point at a fraction of the path, each stretch between two nodes taking an equal share.</summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path.Length == 1) return path[0];
		float place = Mathf.Clamp01(percent) * (path.Length - 1);
		int i = Math.Min((int)place, path.Length - 2);
		return Vector3.Lerp(path[i], path[i + 1], place - i);
	}

	/// <summary>Moves a value toward the target by the gap times speed times the frame time.</summary>
	public static Vector2 Vector2Update(Vector2 current, Vector2 target, float speed) =>
		current + (target - current) * Mathf.Clamp01(speed * Time.deltaTime);
}

/// <summary>Stand-in for iTween's path editor component: a named list of nodes.</summary>
public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	static readonly List<iTweenPath> paths = new List<iTweenPath>();

	void Awake() => paths.Add(this);

	public static Vector3[] GetPath(string requestedName)
	{
		paths.RemoveAll(p => p == null);
		foreach (var path in paths)
			if (path.pathName == requestedName) return path.nodes.ToArray();
		return null;
	}
}
