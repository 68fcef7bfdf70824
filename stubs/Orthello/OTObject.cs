// Stand-in for the Orthello 2D sprite framework (OTObject, OTSprite, OTAnimatingSprite, OTTextSprite, OT,
// OTDebug): plain holders of what the game sets and reads; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class OTObject : MonoBehaviour
{
	public enum Physics { NoPhysics, Trigger, RigidBody }
	public enum Pivot { Center, Left, Right, Top, Bottom }
	public delegate void InputDelegate(OTObject owner);

	public InputDelegate onInput;
	public InputDelegate onMouseEnterOT;
	public InputDelegate onMouseExitOT;
	public Pivot pivot;
	public bool visible = true;
	public Vector2 size = new Vector2(100, 100);
	Physics physicsType;

	public Vector2 position
	{
		get => transform.position;
		set => transform.position = new Vector3(value.x, value.y, transform.position.z);
	}
	public float rotation
	{
		get => transform.localEulerAngles.z;
		set => transform.localEulerAngles = new Vector3(0, 0, value);
	}
	public int depth
	{
		get => (int)transform.position.z;
		set => transform.position = new Vector3(transform.position.x, transform.position.y, value);
	}
	/// <summary>Trigger makes the object's collider a trigger.</summary>
	public Physics physics
	{
		get => physicsType;
		set { physicsType = value; if (collider != null) collider.isTrigger = value == Physics.Trigger; }
	}

	protected virtual void Awake()
	{
		if (collider == null) gameObject.AddComponent<BoxCollider>();
	}
	void OnMouseEnter() { if (onMouseEnterOT != null) onMouseEnterOT(this); }
	void OnMouseExit() { if (onMouseExitOT != null) onMouseExitOT(this); }
	void OnMouseDown() { if (onInput != null) onInput(this); }
	void OnMouseUp() { if (onInput != null) onInput(this); }
}

public class OTSprite : OTObject
{
	public int frameIndex;
	public float alpha = 1;
	public Color tintColor = Color.white;
	public Material material = new Material();
}

public class OTAnimatingSprite : OTSprite
{
	public OTAnimation animation;
	public string playing;
	public void PlayLoop(string frameset) => playing = frameset;
}

public class OTAnimation : MonoBehaviour
{
	public List<string> framesets = new List<string>();
	public string GetFrameset(string name) => framesets.Contains(name) ? name : null;
}

public class OTTextSprite : OTSprite
{
	public string text = "";
}

public class OTView
{
	GameObject cameraObject;
	/// <summary>The scene's camera, or one made for the view when the scene has none.</summary>
	public Camera camera
	{
		get
		{
			if (Camera.main != null) return Camera.main;
			if (!cameraObject) { cameraObject = new GameObject("OTView camera") { tag = "MainCamera" }; cameraObject.AddComponent<Camera>(); }
			return cameraObject.GetComponent<Camera>();
		}
	}
	/// <summary>One world unit per screen pixel, centred on the camera.</summary>
	public Vector2 mouseWorldPosition =>
		new Vector2(Input.mousePosition.x - Screen.width / 2f, Input.mousePosition.y - Screen.height / 2f) + (Vector2)camera.transform.position;
}

public static class OT
{
	public static readonly OTView view = new OTView();
	public static GameObject CreateObject(OTObject prototype) => (GameObject)Object.Instantiate(prototype.gameObject);
	public static bool Over(OTObject o) => o != null && Host.Pointer == o.gameObject;
}

public static class OTDebug
{
	public static void Message(string message) => Debug.Log(message);
}
