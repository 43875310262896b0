/*
 * xUnit tests of single rules: the evolution path picked from choice counts, the experience points
 * where conversations open and levels rise, spawn weights, the material potion's price, event
 * paging and the AES codec over PlayerPrefs. The evolution tests build GirlsEvo trees directly and
 * seed UnityEngine.Random themselves. The others start the field from Play's default record and
 * call controller methods directly.
 */
using System.Linq;
using Security;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Rules with branches the jobs rest on: evolve path, experience thresholds, spawn weights, potion costs, paging, the codec.</summary>
public class RuleTests
{
	/// <summary>
	/// Builds a node whose children are the given nodes, in the given order.
	/// </summary>
	static GirlsEvo Node(params GirlsEvo[] kids)
	{
		var n = new GirlsEvo();
		foreach (var k in kids) n.AddChild(k);
		return n;
	}

	/// <summary>
	/// Starts from the default record, changed by the hook, and waits 2 s so the field is running.
	/// </summary>
	static Play Field(System.Action<JsonUserDefault> save = null) => new Play(save).Do("wait 2");

	[Fact]
	public void EvolvePathTakesTheOnlyChildEvenWithChoices()
	{
		var only = new GirlsEvo();
		// A single child is taken whatever the counts are.
		Assert.Same(only, Node(only).EvolvePath(new[] { 0, 3 }));
	}

	[Fact]
	public void EvolvePathWithNoChoiceTakesTheBloodRoute()
	{
		var blood = new GirlsEvo();
		// With both counts zero the third child is taken.
		Assert.Same(blood, Node(new GirlsEvo(), new GirlsEvo(), blood).EvolvePath(new[] { 0, 0 }));
	}

	[Fact]
	public void EvolvePathFollowsTheOnlyWeightedChoice()
	{
		GirlsEvo a = new GirlsEvo(), b = new GirlsEvo(), node = Node(a, b, new GirlsEvo());
		// Over 20 seeds, a count on one side only always picks that side: {2, 0} gives the first
		// child and {0, 2} the second.
		for (int seed = 0; seed < 20; seed++)
		{
			Random.InitState(seed);
			Assert.Same(a, node.EvolvePath(new[] { 2, 0 }));
			Assert.Same(b, node.EvolvePath(new[] { 0, 2 }));
		}
	}

	[Theory]
	[InlineData(1, 25)]
	[InlineData(2, 50)]
	[InlineData(3, 75)]
	public void ConversationOpensAtItsQuarterOnlyWhileNotDone(int done, int quarter)
	{
		// The first done conversations are marked done: done = 2 gives {true, true, false, false},
		// so the next one must open at 50 experience.
		using var play = Field(jud => jud.isConvDone = Enumerable.Range(0, 4).Select(i => i < done).ToArray());
		var uic = Play.Find<UIController>();
		uic.gainExp(quarter - 1);
		Assert.Null(Play.Get("Canvas/Conversation"));
		uic.gainExp(1);
		Assert.NotNull(Play.Get("Canvas/Conversation"));
		play.Do("tap Canvas/Conversation/A", "wait 0.5");
		Assert.Null(Play.Get("Canvas/Conversation"));
		// Gaining nothing re-runs the check, and the answered conversation must not open again.
		uic.gainExp(0);
		Assert.Null(Play.Get("Canvas/Conversation"));
	}

	[Fact]
	public void FullExperienceLevelsUpAndDropsTheRest()
	{
		using var play = Field();
		var uic = Play.Find<UIController>();
		uic.gainExp(99);
		Assert.Equal(1, uic.getGirlPhase());
		// 99 + 11 = 110 passes the level threshold; the excess is not carried over, so xp is 0.
		uic.gainExp(11);
		Assert.Equal(2, uic.getGirlPhase());
		Assert.Equal(0, uic.xp);
	}

	[Fact]
	public void PhaseFiveTopStartsNoEndingOnceOneIsUnderWay()
	{
		// The ending flag is set inside the hook, after Play has pointed PlayerPrefs at this run's
		// file, so the game reads it at start.
		using var play = Field(jud => { jud.GirlNo = 10; jud.GirlLevel = 5; PlayerPrefs.SetInt("ENDINGPROCESS", 2); });
		var uic = Play.Find<UIController>();
		// 1700 experience would start an ending, but with the ending process already at 2 no event
		// menu opens and the flag stays.
		uic.gainExp(1700);
		Assert.Equal(2, PlayerPrefs.GetInt("ENDINGPROCESS"));
		Assert.Null(Play.Get("EventMenu"));
		Assert.Equal(5, uic.getGirlPhase());
	}

	/// <summary>
	/// Names of the spawner's children in child order.
	/// </summary>
	static string[] Spawned(MonarapSpawner s) =>
		Enumerable.Range(0, s.transform.childCount).Select(i => s.transform.GetChild(i).name).ToArray();

	[Fact]
	public void PhaseOneNeverSpawnsTheZeroWeightMonster()
	{
		using var play = Field();
		var s = Play.Find<MonarapSpawner>();
		s.SpawnMonsDirectly(60);
		var names = Spawned(s);
		// At least 60, since monsters already on the field are counted too.
		Assert.True(names.Length >= 60);
		// Monarap3 has a phase-one weight of zero, so it must never appear.
		Assert.DoesNotContain("Monarap3(Clone)", names);
		Assert.Contains("Monarap2(Clone)", names);
	}

	[Fact]
	public void OnlyTheWeightedMonsterSpawns()
	{
		using var play = Field();
		var s = Play.Find<MonarapSpawner>();
		s.DestroyAllMons();
		// The wait lets the destroyed monsters leave the hierarchy before spawning.
		play.Do("wait 0.1");
		foreach (var w in s.MXW) w.Weight1 = w.MonsNo == 3 ? 1 : 0;
		s.SpawnMonsDirectly(20);
		Assert.All(Spawned(s), n => Assert.Equal("Monarap3(Clone)", n));
	}

	static string Text(string path) => Play.Get(path).GetComponent<Text>().text;

	[Fact]
	public void MaterialPotionNeedsEightHundredMaterial()
	{
		using var play = Field();
		var uic = Play.Find<UIController>();
		// Tops material up to 799, whatever the current amount is.
		uic.gainMaterial(799 - uic.getMaterialAmount());
		play.Do("tap Canvas/Buttons/PotionBtn", "wait 0.3", "tap Potion/Buttons/Pot2", "tap Potion/Buttons/Use", "wait 0.1");
		Assert.NotNull(Play.Get("Potion/InsufficientStash"));
		Assert.Equal(799, uic.getMaterialAmount());
		uic.gainMaterial(1);
		// The 2 s wait lets the warning close before Use is tapped again.
		play.Do("wait 2", "tap Potion/Buttons/Use", "wait 0.5");
		// The potion uses up all 800 material.
		Assert.Equal(0, uic.getMaterialAmount());
		Assert.Equal("成長劑", Text("Canvas/TopUI/PotEfct/PotText"));
	}

	[Fact]
	public void EventPagesStopAtBothEnds()
	{
		using var play = Field();
		play.Do("tap Canvas/Buttons/Event", "wait 1", "tap EventMenu/Left", "wait 1");
		var page = Play.Get("EventMenu/Page").GetComponent<TextMesh>();
		Assert.Equal("1/5", page.text);
		for (int i = 0; i < 7; i++) play.Do("tap EventMenu/Right", "wait 1");
		Assert.Equal("5/5", page.text);
	}

	[Fact]
	public void CodecGivesBackOnlyWhatItWrote()
	{
		using var play = Field();
		var codec = Play.Find<AesCodec>();
		codec.EncryptStringToPlayerPrefs_AesB64("小花 800", "K");
		Assert.NotEqual("小花 800", PlayerPrefs.GetString("K"));
		Assert.Equal("小花 800", codec.DecryptStringToPlayerPrefs_AesB64("K"));
		// A key that was never set and a value that is not a valid ciphertext both decrypt to an
		// empty string.
		Assert.Equal("", codec.DecryptStringToPlayerPrefs_AesB64("unset"));
		PlayerPrefs.SetString("K", "plain text");
		Assert.Equal("", codec.DecryptStringToPlayerPrefs_AesB64("K"));
	}
}
