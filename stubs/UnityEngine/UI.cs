// Stand-in for Unity's UnityEngine.UI and UnityEngine.Events (Unity is a host program that is not
// rebuilt here): UI components hold their values; events call the listeners the scene adds.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T>(T arg);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke() { foreach (var l in listeners.ToArray()) Run(() => l()); }

		// As in Unity, a listener's exception is logged and the others still run.
		internal static void Run(System.Action call)
		{
			try { call(); }
			catch (System.Exception e) { Debug.LogError(e); }
		}
	}

	public class UnityEvent<T>
	{
		readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
		public void AddListener(UnityAction<T> call) => listeners.Add(call);
		public void Invoke(T arg) { foreach (var l in listeners.ToArray()) UnityEvent.Run(() => l(arg)); }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = new Color(0, 0, 0, 1);
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class Slider : Behaviour
	{
		public float value;
	}

	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class InputField : Behaviour
	{
		public string text = "";
		public UnityEvent<string> onEndEdit = new UnityEvent<string>();
	}

	public class Dropdown : Behaviour
	{
		public int value;
		public UnityEvent<int> onValueChanged = new UnityEvent<int>();
	}

	public class Toggle : Behaviour
	{
		public bool isOn;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
	}
}
