using System;
using System.IO;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A run of the game through the example's scenes, driven by the player's typed commands.</summary>
public sealed class Play : IDisposable
{
	static readonly TextWriter console = Console.Out;
	readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
	public readonly StringWriter Log = new StringWriter();

	/// <summary>Starts the game: a first play, or from a record as an earlier run would have left it (save changes it).</summary>
	public Play(Action<JsonUserDefault> save = null, bool firstPlay = false, int seed = 1)
	{
		Console.SetOut(Log);
		UnityEngine.Random.InitState(seed);
		PlayerPrefs.FilePath = prefs;
		if (!firstPlay)
		{
			var jud = new JsonUserDefault { HostName = "阿明", GirlName = "小花", GirlLevel = 1, ExpRatio = 1, isConvDone = new[] { true, true, true, true } };
			jud.DiaryData[0] = jud.EventData[0] = 1;
			jud.TimeStamp = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			save?.Invoke(jud);
			PlayerPrefs.SetString("DATASAVING", JsonMapper.ToJson(jud));
			PlayerPrefs.SetInt("FIRSTPLAY", 999);
		}
		Launch();
	}

	/// <summary>A new process of the app: the game's own static store handles start empty too.</summary>
	void Launch()
	{
		foreach (var f in new[] { "m_StoreController", "m_StoreExtensionProvider" })
			typeof(NormeVik.UnityIAP).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Host.Start(prefs);
	}

	public Play Do(params string[] lines)
	{
		foreach (var line in lines) Host.Do(line);
		return this;
	}

	/// <summary>Closes the app (it saves) and starts it again on the same preferences.</summary>
	public Play Restart()
	{
		Engine.Quit();
		Launch();
		return this;
	}

	public string Show() => Engine.Show();
	public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
	public static GameObject Get(string path) => Host.Resolve(path);

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(prefs);
	}
}
