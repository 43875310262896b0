// Stand-in for the Unity engine's platform services (Unity is a host program that is not rebuilt
// here): log, saved preferences in a file, resources read from src/Resources, input, application
// and device facts, and WWW doing a real HTTP POST.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class PlayerPrefs
	{
		class Store
		{
			/// <summary>
			/// Ints and strings are kept apart here, so one key can hold both, unlike Unity, where
			/// setting a key replaces its value of any type.
			/// </summary>
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		static Store store;
		static string path;

		/// <summary>Host setting: the file the preferences live in.</summary>
		public static string FilePath
		{
			get => path;
			set { path = value; store = null; }
		}

		static Store Data => store ??= path != null && File.Exists(path)
			? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();

		static void Save() { if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(Data)); }

		public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
		/// <summary>
		/// Each set here rewrites the whole file at once, unlike Unity, which writes preferences to
		/// disk on quit or when PlayerPrefs.Save is called.
		/// </summary>
		public static void SetInt(string key, int value) { Data.ints[key] = value; Save(); }
		public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetString(string key, string value) { Data.strings[key] = value; Save(); }
		public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);
		public static void DeleteKey(string key)
		{
			Data.ints.Remove(key); Data.strings.Remove(key);
			Save();
		}
	}

	public static class Resources
	{
		/// <summary>Host setting: the folder that holds src/Resources.</summary>
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		static Object Make(string file)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png": case ".jpg": return new Sprite(name);
				case ".json": case ".txt": return new TextAsset(File.ReadAllText(file), name);
				default: return null;
			}
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
				.Select(Make).OfType<T>().ToArray();
		}

		public static T Load<T>(string path) where T : Object =>
			LoadAll<T>(Path.GetDirectoryName(path)).FirstOrDefault(o => o.name == Path.GetFileName(path));
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		internal static bool mouseDown;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static List<Action> taps = new List<Action>();

		/// <summary>
		/// Only button 0 can report a press in this stub, unlike Unity, where buttons 1 and 2
		/// report too.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

		internal static void Deliver()
		{
			foreach (var tap in taps.ToArray()) tap();
			taps.Clear();
		}
		internal static void Clear() { mouseDown = false; keys.Clear(); taps.Clear(); }
	}

	public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		/// <summary>Host setting: the mobile platform this run stands for.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static string bundleIdentifier { get; set; } = "com.Company.ProductName";
		public static string loadedLevelName => Engine.SceneName;
		public static void Quit() => Engine.Quit();
		/// <summary>
		/// This stub only prints the URL, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get; } = Convert.ToHexString(
			SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
	}

	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		volatile bool done;
		internal static int pending;
		public bool isDone => done;
		public string error { get; private set; }
		public string text { get; private set; } = "";

		public WWW(string url, WWWForm form)
		{
			Interlocked.Increment(ref pending);
			client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ContinueWith(async t =>
			{
				try
				{
					var response = t.Result;
					text = await response.Content.ReadAsStringAsync();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e) { error = e.GetBaseException().Message; }
				done = true;
				Interlocked.Decrement(ref pending);
			});
		}
	}
}
