/*
 * xUnit tests that drive the game on the field through Play with commands such as wait, tap, type
 * and quit. They then check the objects found by path, the controllers' counters and the saved
 * record read back from PlayerPrefs. Each test except the first starts from Play's default record,
 * changed by a save hook.
 */
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

public class FieldTests
{
	/// <summary>
	/// UIC and Spawner run a fresh lookup on each access, so they always return the instance in the
	/// current scene.
	/// </summary>
	static UIController UIC => Play.Find<UIController>();
	static MonarapSpawner Spawner => Play.Find<MonarapSpawner>();

	[Fact]
	public void FirstPlayRunsTheOpeningAsksTheNamesAndSummonsThirteen()
	{
		// firstPlay writes no record and no FIRSTPLAY flag, so the game starts with its opening
		// scenario.
		using var play = new Play(firstPlay: true);
		play.Do("wait 3");
		Assert.Contains("\"某個夜裡，\\n窗邊亮起一點微光。\"", play.Show());
		// Five taps on the pen, each followed by a 1.1 s wait, step through the opening; after
		// them the event menu must be gone.
		for (int i = 0; i < 5; i++) play.Do("tap EventMenu/Popout/Pen", "wait 1.1");
		Assert.Null(Play.Get("EventMenu"));
		// OK with both name fields still empty must show the error and keep the input page open.
		play.Do("tap Canvas/InputPage/OK");
		Assert.NotNull(Play.Get("Canvas/InputPage/Error"));
		play.Do("type Canvas/InputPage/Host 阿明", "type Canvas/InputPage/Girl 小花", "tap Canvas/InputPage/OK");
		Assert.Null(Play.Get("Canvas/InputPage"));
		Assert.Equal("小花", Play.Get("Canvas/TopUI/NameExp/GirlName").GetComponent<UnityEngine.UI.Text>().text);
		play.Do("tap Canvas/Conversation/A");
		Assert.Equal(13, Spawner.Monaraps.Count);
	}

	[Fact]
	public void MonstersSpawnOnTheTimerUpToTwentyFive()
	{
		// The hook saves 20 monsters, so the field starts with 20, gains one on the timer within 4
		// s and stops at 25.
		using var play = new Play(jud => jud.MonarapAmount = 20);
		play.Do("wait 2");
		Assert.Equal(20, Spawner.Monaraps.Count);
		play.Do("wait 4");
		Assert.Equal(21, Spawner.Monaraps.Count);
		play.Do("wait 30");
		Assert.Equal(25, Spawner.Monaraps.Count);
	}

	[Fact]
	public void TappedMonstersQueueAndEachKillPaysExpAndMaterial()
	{
		using var play = new Play(jud => jud.MonarapAmount = 5);
		play.Do("wait 2");
		var mons = new[] { Play.Get("MonarapSpawner/#0"), Play.Get("MonarapSpawner/#1") };
		// Index 7 is the digit after "Monarap" in a clone name: for "Monarap2(Clone)" it gives 2,
		// the MXW entry whose reward is summed.
		int xp = mons.Sum(m => Spawner.MXW[m.name[7] - '0'].GainXP), mat = mons.Sum(m => Spawner.MXW[m.name[7] - '0'].MaterialNum);
		play.Do("tap MonarapSpawner/#0", "tap MonarapSpawner/#1");
		Assert.Equal(2, Spawner.PipelineMT.Count);
		play.Do("wait 3.5");
		Assert.Empty(Spawner.PipelineMT);
		// A destroyed GameObject compares equal to null through Unity's overloaded ==, so both
		// monsters must have been killed.
		Assert.All(mons, m => Assert.True(m == null));
		Assert.Equal(xp, UIC.xp);
		Assert.Equal(mat, UIC.getMaterialAmount());
	}

	[Fact]
	public void AConversationChoiceIsCountedAndSaved()
	{
		// With no conversation done, the first one opens at once; B is the second choice, so it is
		// counted in ChoiceCounts[1].
		using var play = new Play(jud => { jud.isConvDone = new bool[4]; jud.MonarapAmount = 3; });
		play.Do("wait 2", "tap Canvas/Conversation/B", "quit");
		Assert.Null(Play.Get("Canvas/Conversation"));
		var saved = JsonMapper.ToObject<JsonUserDefault>(PlayerPrefs.GetString("DATASAVING"));
		Assert.Equal(new[] { 0, 1 }, saved.ChoiceCounts);
		Assert.True(saved.isConvDone[0]);
		Assert.Equal(3, saved.MonarapAmount);
	}

	[Fact]
	public void ALevelUpEvolvesAlongTheTreeAndUnlocksTheDiary()
	{
		// At 99 experience one kill is enough to level up, and these choice counts lead the
		// evolution to girl 2; the 12 s wait lets the level-up conversation appear.
		using var play = new Play(jud => { jud.GirlExp = 99; jud.ChoiceCounts = new[] { 0, 3 }; jud.MonarapAmount = 3; });
		play.Do("wait 2", "tap MonarapSpawner/#0", "wait 12");
		Assert.NotNull(Play.Get("Canvas/Conversation"));
		play.Do("quit");
		var saved = JsonMapper.ToObject<JsonUserDefault>(PlayerPrefs.GetString("DATASAVING"));
		// DiaryData[2] set to 1 is the diary entry unlocked by the new girl.
		Assert.Equal((2, 2, 1), (saved.GirlLevel, saved.GirlNo, saved.DiaryData[2]));
	}

	[Fact]
	public void TappingTheGirlShowsHerBubbleForThreeSeconds()
	{
		using var play = new Play();
		play.Do("wait 2", "tap TheGirl");
		// The bubble must show one of the first five dialogue lines, where '^' stands for a line
		// break.
		var lines = Play.Find<GirlDiaSys>().jlist.Take(5).Select(l => l.DiaText.Replace('^', '\n'));
		Assert.Contains(Play.Get("TheGirl/Dialog").GetComponent<TextMesh>().text, lines);
		play.Do("wait 3.1");
		Assert.Null(Play.Get("TheGirl/Dialog"));
	}

	[Fact]
	public void PotionsArePaidRefusedConfirmedAndExpire()
	{
		using var play = new Play();
		// No growth potion is in stock, so Use must show InsufficientStash.
		play.Do("wait 2", "tap Canvas/Buttons/PotionBtn", "wait 0.2", "tap Potion/Buttons/Use");
		Assert.NotNull(Play.Get("Potion/InsufficientStash"));
		UIC.gainGrowthPot(2);
		// The 3.1 s wait lets the warning go away before Use is tapped again.
		play.Do("wait 3.1", "tap Potion/Buttons/Use", "wait 0.3");
		Assert.Null(Play.Get("Potion"));
		Assert.Equal(1, UIC.getGrowthPotAmount());
		// Removing the countdown's path label puts the potion name and its remaining time "0:15"
		// side by side in Show's output.
		Assert.Contains("\"薰香\" \"0:15\"", play.Show().Replace("\nCanvas/TopUI/PotEfct/countdown:", ""));
		play.Do("tap Canvas/Buttons/PotionBtn", "wait 0.2", "tap Potion/Buttons/Use");
		// Using a potion while one is in effect asks for confirmation through Hint.
		Assert.NotNull(Play.Get("Potion/Hint"));
		play.Do("tap Potion/Hint/Yes", "wait 0.3");
		Assert.Equal(0, UIC.getGrowthPotAmount());
		Assert.True(UIC.MagicCircles[0].enabled);
		// 16.5 s outlasts the 15 s effect, so the text goes back to 無 and the magic circle turns
		// off.
		play.Do("wait 16.5");
		Assert.Contains("PotText: \"無\"", play.Show());
		Assert.False(UIC.MagicCircles[0].enabled);
	}
}
