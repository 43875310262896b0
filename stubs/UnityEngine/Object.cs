// Stand-in for the Unity engine (a host program that is not rebuilt here): objects, components
// and the MonoBehaviour lifecycle, with only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var clone = Engine.Clone((GameObject)original);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}
		public static void Destroy(Object obj) { if (!(obj is null)) Engine.toDestroy.Add((GameObject)obj); }	// the scripts destroy whole objects only
		public static void DontDestroyOnLoad(Object obj)
		{
			var t = obj is Component c ? c.transform : ((GameObject)obj).transform;
			while (t.parent != null) t = t.parent;
			t.gameObject.keep = true;
		}
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var go in Engine.objects.ToArray())
				if (go.activeInHierarchy && !go.destroyed)
					foreach (var c in go.components)
						if (c is T t) return t;
			return null;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, keep;
		public Transform transform { get; }

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T();
			Attach(c);
			if (!Engine.loading && activeInHierarchy) Engine.Wake(c);
			return c;
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			var tree = transform.Tree().Select(t => t.gameObject).ToList();
			var before = tree.Select(g => g.activeInHierarchy).ToList();
			active = value;
			for (int i = 0; i < tree.Count; i++)
			{
				var g = tree[i];
				if (before[i] == g.activeInHierarchy || Engine.loading) continue;
				foreach (var c in g.components.ToArray())
				{
					if (!(c is MonoBehaviour mb)) continue;
					if (value) Engine.Wake(mb);
					else
					{
						Engine.StopCoroutines(mb);
						if (mb.enabled) mb.Send("OnDisable");
					}
				}
			}
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() =>
			transform.Tree(true).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public static GameObject Find(string path)
		{
			var parts = path.Trim('/').Split('/');
			foreach (var go in Engine.objects.ToArray())
			{
				if (go.destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				var t = go.transform.parent;
				int i = parts.Length - 2;
				for (; i >= 0 && t != null && t.name == parts[i]; i--) t = t.parent;
				if (i < 0) return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
					mb.Send(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public static void print(object message) => Debug.Log(message);

		internal object Send(string method, params object[] args)
		{
			var m = Engine.Method(GetType(), method);
			if (m == null) return null;
			try { return m.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e)
			{
				// As in Unity, a script's exception is logged and the frame goes on.
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this };
			co.stack.Push(routine);
			Engine.coroutines.Add(co);
			co.Advance();
			return co;
		}

		public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Send(methodName));

		public void StopAllCoroutines() => Engine.StopCoroutines(this);
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		public Vector3 position { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Transform parent { get; private set; }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform p)
		{
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
		}

		public Vector3 TransformPoint(Vector3 p) =>
			position + new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);

		// This transform and its descendants, depth first; activeOnly skips inactive children.
		internal IEnumerable<Transform> Tree(bool activeOnly = false)
		{
			if (activeOnly && !gameObject.activeInHierarchy) yield break;
			yield return this;
			foreach (var c in children.ToArray())
				foreach (var t in c.Tree(activeOnly)) yield return t;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal Func<bool> ready = () => true;
		internal Coroutine waiter;

		internal void Advance()
		{
			while (!done && ready())
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					// As in Unity, a script's exception ends its coroutine and is logged; the frame goes on.
					Debug.LogError(e);
					Finish();
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) Finish();
					continue;
				}
				if (done) return;
				// As in Unity, coroutines that wait resume in the order they began to wait.
				Engine.coroutines.Remove(this);
				Engine.coroutines.Add(this);
				switch (top.Current)
				{
					case WaitForSeconds w:
						float until = Time.time + w.seconds;
						ready = () => Time.time >= until;
						break;
					case Coroutine c when c != null && !c.done:
						c.waiter = this;
						ready = () => c.done;
						break;
					case Coroutine _:
						break;
					case IEnumerator nested:
						stack.Push(nested);
						break;
					case WWW www:
						ready = () => www.isDone;
						break;
					default:
						int frame = Time.frameCount;
						ready = () => Time.frameCount > frame;
						break;
				}
			}
		}

		internal void Finish()
		{
			done = true;
			Engine.coroutines.Remove(this);
			if (waiter != null && !waiter.done) waiter.Advance();
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
