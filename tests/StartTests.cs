/*
 * Checks how startup reacts to the saved event progress: a 19-entry EventData is grown to 20 and
 * written back under DATASAVING, while a save with all 19 seen opens the Fin scene first, which
 * leads back to GameScene, whose last event-menu entry is then available.
 */
using LitJson;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void OldSaveIsMigratedAndTheFieldLoads()
	{
		using var play = new Play(jud => jud.EventData = new int[19]);
		play.Do("wait 2");
		Assert.Equal("GameScene", Engine.SceneName);
		Assert.Equal(20, JsonMapper.ToObject<JsonUserDefault>(PlayerPrefs.GetString("DATASAVING")).EventData.Length);
		Assert.Contains("\"小花\"", play.Show());
	}

	[Fact]
	public void AllNineteenEventsSeenLoadsFin()
	{
		using var play = new Play(jud => { for (int i = 0; i < 19; i++) jud.EventData[i] = 1; });
		play.Do("wait 2");
		Assert.Equal("Fin", Engine.SceneName);
		play.Do("wait 5.2", "tap Canvas/Buttons/Event", "wait 0.2");
		Assert.Equal("GameScene", Engine.SceneName);
		for (int i = 0; i < 4; i++) play.Do("tap EventMenu/Right", "wait 1");
		Assert.Equal("終章", Play.Get("EventMenu/Btn3/Title").GetComponent<TextMesh>().text);
	}
}
