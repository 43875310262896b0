using System;
using System.IO;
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

	/// <summary>Starts the game; save, if given, is written first as an earlier run would have left it.</summary>
	public Play(Action<JsonUserDefault> save = null, int seed = 1)
	{
		Console.SetOut(Log);
		UnityEngine.Random.InitState(seed);
		PlayerPrefs.FilePath = prefs;
		if (save != null)
		{
			var jud = new JsonUserDefault { HostName = "阿明", GirlName = "小花", GirlLevel = 1, ExpRatio = 1 };
			jud.DiaryData[0] = jud.EventData[0] = 1;
			jud.TimeStamp = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			save(jud);
			PlayerPrefs.SetString("DATASAVING", JsonMapper.ToJson(jud));
			PlayerPrefs.SetInt("FIRSTPLAY", 999);
		}
		Host.Start(prefs);
	}

	public Play Do(params string[] lines)
	{
		foreach (var line in lines) Host.Do(line);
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
