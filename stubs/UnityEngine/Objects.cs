// Stand-in for the Unity engine: the object model (Object, GameObject, Component, MonoBehaviour, Transform).
// Objects compare equal to null once destroyed; Destroy takes effect at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get => objectName; set => objectName = value; }

		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);

		public static void Destroy(Object o) { if (!Dead(o)) Host.pendingDestroy.Add(o); }
		public static Object Instantiate(Object original) => Host.Copy(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Copy(original, position, rotation);
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go) go.kept = true;
		}
		public override string ToString() => name;
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		bool active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			components.Add(transform);
			Host.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy && !Host.building) Host.Awake(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (activeInHierarchy && !Host.building) Host.Awake(c);
			return c;
		}
		void Alive()
		{
			if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
		}
		public T GetComponent<T>()
		{
			Alive();
			foreach (var c in components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}
		/// <summary>Matches a component whose class, or a base class, has that name.</summary>
		public Component GetComponent(string type)
		{
			Alive();
			foreach (var c in components)
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			Alive();
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (var child in transform.children)
			{
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>(GetComponents<T>());
			foreach (var child in transform.children) list.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return list.ToArray();
		}
		/// <summary>The newest active object with that name.</summary>
		public static GameObject Find(string name) => Host.objects.FindLast(o => o.name == name && o.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray();
		public void SendMessage(string method) => Host.Send(this, method);

		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public Collider collider => GetComponent<Collider>();
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(string type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public Rigidbody rigidbody => go.rigidbody;
		public Rigidbody2D rigidbody2D => go.rigidbody2D;
		public Collider collider => go.collider;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator body;
		internal float wait;
		internal int frame;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	/// <summary>Position is kept local to the parent; the parent's rotation and scale are not applied.</summary>
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
			}
		}
		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}
		public Quaternion rotation { get => Quaternion.Euler(localEulerAngles); set => localEulerAngles = value.eulerAngles; }
		public Vector3 right => new Vector3(Mathf.Cos(localEulerAngles.z / Mathf.Rad2Deg), Mathf.Sin(localEulerAngles.z / Mathf.Rad2Deg), 0);
		public Vector3 up => new Vector3(-Mathf.Sin(localEulerAngles.z / Mathf.Rad2Deg), Mathf.Cos(localEulerAngles.z / Mathf.Rad2Deg), 0);
		/// <summary>Moves along the object's own axes, as Unity's Space.Self.</summary>
		public void Translate(Vector3 v) => localPosition += right * v.x + up * v.y + new Vector3(0, 0, v.z);
		public void Rotate(Vector3 euler) => localEulerAngles += euler;
	}
}
