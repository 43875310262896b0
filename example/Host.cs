/*
 * Drives the game from text commands. Start resets the engine, points PlayerPrefs at the given
 * file, registers the scenes and loads "Loading", so it must run before any command. Do splits
 * each line into a command, an argument and the rest, then Run turns it into engine calls or into
 * the listeners of UI components that Resolve finds by path.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Does Unity's part for the player: starts the first scene, runs frames, passes on taps and keys.</summary>
public static class Host
{
	public static void Start(string prefsFile)
	{
		Engine.Reset();
		PlayerPrefs.FilePath = prefsFile;
		Scenes.Register();
		Engine.LoadScene("Loading");
	}

	public static void Wait(float seconds)
	{
		// Runs 60 frames per second of game time and stops early once the engine is quitting; 0.5
		// gives 30 frames.
		for (int i = 0; i < Math.Round(seconds * 60) && !Engine.Quitting; i++) Engine.Frame();
	}

	/// <summary>Finds PATH as GameObject.Find does; a part "#N" takes the Nth child.</summary>
	public static GameObject Resolve(string path)
	{
		var parts = path.Split('/');
		// Only the leading parts without "#" go to GameObject.Find. For "Canvas/Buttons/#2", named
		// is 2, so it finds "Canvas/Buttons" and then takes child 2. A path that starts with "#"
		// yields null.
		int named = parts.TakeWhile(p => !p.StartsWith("#")).Count();
		var go = named > 0 ? GameObject.Find(string.Join("/", parts.Take(named))) : null;
		foreach (var p in parts.Skip(named))
		{
			if (go == null) return null;
			int n = int.Parse(p.Substring(1));
			// An index past the last child gives null, which ends the walk at the next step or is
			// returned.
			go = n < go.transform.childCount ? go.transform.GetChild(n).gameObject : null;
		}
		return go;
	}

	public static void Do(string line)
	{
		// The limit of 3 keeps the rest of the line, spaces included, in words[2], which "type"
		// uses as its text.
		var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("//")) return;
		Console.WriteLine("> " + line.Trim());
		string arg = words.Length > 1 ? words[1] : "", rest = words.Length > 2 ? words[2] : "";
		// NothingThere from Part means the path found no object or no such component; it is
		// reported and the run goes on.
		try { Run(words[0], arg, rest, line); }
		catch (NothingThere) { Console.WriteLine("(nothing there)"); }
	}

	sealed class NothingThere : Exception { }

	/// <summary>The component T of the object at PATH; none there ends the command.</summary>
	static T Part<T>(string path) where T : Component => Resolve(path)?.GetComponent<T>() ?? throw new NothingThere();

	static void Run(string command, string arg, string rest, string line)
	{
		switch (command)
		{
			case "wait": Wait(float.Parse(arg)); break;
			case "tap":
				// The path is taken from the raw line after "tap", not from arg, so a path with
				// spaces still works.
				var said = Engine.Tap(Resolve(line.Trim().Substring(4).Trim()));
				if (said != null) Console.WriteLine("(" + said + ")");
				Engine.Frame();
				break;
			case "type":
				var field = Part<InputField>(arg);
				field.text = rest;
				field.onEndEdit.Invoke(rest);
				break;
			case "toggle":
				var toggle = Part<Toggle>(arg);
				// Any value other than "on" turns the toggle off.
				toggle.isOn = rest == "on";
				toggle.onValueChanged.Invoke(toggle.isOn);
				break;
			case "pick":
				var dropdown = Part<Dropdown>(arg);
				dropdown.value = int.Parse(rest);
				dropdown.onValueChanged.Invoke(dropdown.value);
				break;
			case "key": Engine.Key(KeyCode.Escape); Engine.Frame(); break;
			case "focus":
				Engine.Broadcast("OnApplicationFocus", arg == "on");
				// "off" also sends a pause; any other argument sends focus false without a pause.
				if (arg == "off") Engine.Broadcast("OnApplicationPause", true);
				break;
			case "show": Console.Write(Engine.Show()); break;
			case "quit": Engine.Quit(); break;
			default: Console.WriteLine("(commands: wait S, tap PATH, type PATH TEXT, toggle PATH on|off, pick PATH N, key escape, focus on|off, show, quit)"); break;
		}
	}
}
