/*
 * xUnit tests of the saved record: saving on losing focus and reading it back on the next start, a
 * phase-five girl's ending with its time reset, and the cheat panel. Each test checks the record
 * by reading DATASAVING back from PlayerPrefs as JSON.
 */
using LitJson;
using UnityEngine;
using Xunit;

public class SaveTests
{
	/// <summary>
	/// Each access reads the current record again, so it sees every save made so far.
	/// </summary>
	static JsonUserDefault Saved => JsonMapper.ToObject<JsonUserDefault>(PlayerPrefs.GetString("DATASAVING"));

	[Fact]
	public void TheRecordIsSavedOnLosingFocusAndReadBackOnTheNextStart()
	{
		using var play = new Play(jud => jud.MonarapAmount = 4);
		play.Do("wait 2", "tap MonarapSpawner/#0", "wait 3");
		var uic = Play.Find<UIController>();
		int xp = uic.xp, mat = uic.getMaterialAmount();
		// Losing focus saves the record.
		play.Do("focus off");
		Assert.Equal((xp, mat, "阿明"), (Saved.GirlExp, Saved.MaterialStore, Saved.HostName));
		play.Do("focus on").Restart().Do("wait 2");
		uic = Play.Find<UIController>();
		Assert.Equal((xp, mat, "阿明"), (uic.xp, uic.getMaterialAmount(), uic.getName(CharacterClass.Character.host)));
		// The number of monsters on the field after the restart equals the saved amount.
		Assert.Equal(Saved.MonarapAmount, Play.Find<MonarapSpawner>().Monaraps.Count);
	}

	[Fact]
	public void APhaseFiveGirlEndsWithHerScenariosAndTheTimeReset()
	{
		// She becomes girl 12 in this session, and nothing saves before her ending.
		using var play = new Play(jud => { jud.GirlNo = 7; jud.GirlLevel = 4; jud.GirlExp = 999; jud.ChoiceCounts = new[] { 1, 0 }; jud.MonarapAmount = 2; });
		// At 999 experience one kill raises her to level 5, and the 12 s wait lets the level-up
		// conversation appear.
		play.Do("wait 2", "tap MonarapSpawner/#0", "wait 12", "tap Canvas/Conversation/A");
		// The cheat sets experience to 1699, so the next kill reaches 1700 and starts her ending,
		// setting the ending process to 1.
		play.Do("tap Canvas/Buttons/CheatBtn", "type Canvas/Cheat/CurrentXP 1699", "tap Canvas/Cheat/Close", "tap MonarapSpawner/#0", "wait 2");
		Assert.Equal(1, PlayerPrefs.GetInt("ENDINGPROCESS"));
		Assert.Contains("月之女神", play.Show());
		// Three pen taps finish her scenario and bring up the time reset prompt.
		for (int i = 0; i < 3; i++) play.Do("tap EventMenu/Popout/Pen", "wait 1.1");
		Assert.NotNull(Play.Get("TimeReset"));
		play.Do("tap TimeReset/Later");
		Assert.NotNull(Play.Get("TheGirl"));
		// FollowUpBtn opens the prompt again; Home continues the ending and sets the ending
		// process to 2.
		play.Do("wait 0.1", "tap Canvas/Buttons/FollowUpBtn", "tap TimeReset/Home", "wait 1.1");
		Assert.Equal(2, PlayerPrefs.GetInt("ENDINGPROCESS"));
		for (int i = 0; i < 3; i++) play.Do("tap EventMenu/Popout/Pen", "wait 1.1");
		Assert.Equal("Ending", Engine.SceneName);
		// After the ending the record starts over with girl 0 at level 1, and events 5 and 6 are
		// unlocked.
		Assert.Equal((0, 1, 1, 1), (Saved.GirlNo, Saved.GirlLevel, Saved.EventData[5], Saved.EventData[6]));
		play.Do("wait 6");
		Assert.Equal("GameScene", Engine.SceneName);
		// Exactly one BGM source must be in the scene after the return to GameScene.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(play.Show(), "AudioManager/BGM:"));
	}

	[Fact]
	public void TheCheatPanelSetsStashUnlocksAndTestsAnEnding()
	{
		using var play = new Play();
		play.Do("wait 2", "tap Canvas/Buttons/CheatBtn");
		// The panel opens showing the current material, 0.
		Assert.Contains("Canvas/Cheat/Material: [0]", play.Show());
		play.Do("type Canvas/Cheat/Material 900", "type Canvas/Cheat/Growth 2", "tap Canvas/Cheat/Apply");
		Assert.Null(Play.Get("Canvas/Cheat"));
		var uic = Play.Find<UIController>();
		Assert.Equal((900, 2), (uic.getMaterialAmount(), uic.getGrowthPotAmount()));
		play.Do("tap Canvas/Buttons/CheatBtn", "toggle Canvas/Cheat/DiaryToggle on", "type Canvas/Cheat/Exp0 50");
		// The diary toggle unlocks every entry at once, before the panel closes.
		Assert.All(uic.JUD.DiaryData, d => Assert.Equal(1, d));
		play.Do("tap Canvas/Cheat/Close");
		// The value typed into Exp0 becomes the first monster kind's experience reward once the
		// panel closes.
		Assert.Equal(50, Play.Find<MonarapSpawner>().MXW[0].GainXP);
		// Testing an evolution with choice 8 and 1600 experience saves girl 21 at level 5 and
		// quits the app.
		play.Do("tap Canvas/Buttons/CheatBtn", "pick Canvas/Cheat/EvoChoice 8", "type Canvas/Cheat/SetXP 1600", "tap Canvas/Cheat/TestEvo");
		Assert.True(Engine.Quitting);
		Assert.Equal((21, 5, 1600), (Saved.GirlNo, Saved.GirlLevel, Saved.GirlExp));
	}
}
