/*
 * xUnit tests for the menus opened from the field buttons: the event menu and its scenarios, the
 * diary, the settings with the fan page link, and the exit dialog. Each test drives the game
 * through Play and checks texts, colliders, the scene name or the log. The fan page test starts a
 * separate LinkServer process and points the game's link requests at it for the length of the
 * test.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Reads the TextMesh text of the object at the given path.
	/// </summary>
	static string Text(string path) => Play.Get(path).GetComponent<TextMesh>().text;

	[Fact]
	public void EventMenuPagesLocksAndPlaysAScenarioWithNamesAndGoto()
	{
		// Event 0 is already unlocked by Play's default record; this also unlocks event 1, so
		// Btn2's event stays locked and shows ？？？.
		using var play = new Play(jud => jud.EventData[1] = 1);
		play.Do("wait 2", "tap Canvas/Buttons/Event", "wait 0.2");
		Assert.Equal(("天使・光之羽", "？？？"), (Text("EventMenu/Btn1/Title"), Text("EventMenu/Btn2/Title")));
		play.Do("tap EventMenu/Right", "wait 1");
		// "2/5" shows the second of five pages.
		Assert.Equal("2/5", Text("EventMenu/Page"));
		play.Do("tap EventMenu/Left", "wait 1", "tap EventMenu/Btn1", "wait 1.1");
		Assert.Equal("小花長出了光之羽翼，\n成了天使。", Text("EventMenu/Popout/StoryLine"));
		play.Do("tap EventMenu/Popout/Pen", "wait 1.1");
		// The second line has the host's name 阿明 filled in from the saved record.
		Assert.Equal("「阿明，你看，我會飛了！」", Text("EventMenu/Popout/StoryLine"));
		play.Do("tap EventMenu/Popout/Close", "wait 0.1");
		Assert.Null(Play.Get("EventMenu/Popout"));
		play.Do("tap EventMenu/Btn0", "wait 0.1");
		Assert.NotNull(Play.Get("EventMenu/Popout"));
		// The first escape closes only the open popout; escape with no popout (second key at 423)
		// closes the menu and returns to the girl.
		play.Do("key escape", "wait 0.1");
		Assert.Null(Play.Get("EventMenu/Popout"));
		play.Do("tap EventMenu/Btn1", "wait 0.1");
		Assert.NotNull(Play.Get("EventMenu/Popout"));
		play.Do("key escape", "wait 0.1", "key escape");
		Assert.Null(Play.Get("EventMenu"));
		Assert.NotNull(Play.Get("TheGirl"));
	}

	[Fact]
	public void TheLastEventLoadsFin()
	{
		// The last event is unlocked, and with no conversation done one opens at once; answering A
		// first keeps it out of the way of the menu.
		using var play = new Play(jud => { jud.EventData[19] = 1; jud.isConvDone = new bool[4]; });
		play.Do("wait 2", "tap Canvas/Conversation/A", "tap Canvas/Buttons/Event", "wait 0.2");
		// Four taps reach page 5 of 5, where this test finds the last event on Btn3.
		for (int i = 0; i < 4; i++) play.Do("tap EventMenu/Right", "wait 1");
		play.Do("tap EventMenu/Btn3", "wait 0.1");
		Assert.Equal("Fin", Engine.SceneName);
		play.Do("wait 3.1");
		// Fin moves on to Loading after about 3 s, and Loading to GameScene after 2 more.
		Assert.Equal("Loading", Engine.SceneName);
		play.Do("wait 2");
		Assert.Equal("GameScene", Engine.SceneName);
		// The conversation answered before Fin is not shown again in the new GameScene.
		Assert.Null(Play.Get("Canvas/Conversation"));
	}

	[Fact]
	public void DiaryOpensAnUnlockedPictureAndATapClosesIt()
	{
		using var play = new Play();
		// Diary entry 1 is still locked in the default record, so tapping it opens no picture.
		play.Do("wait 2", "tap Canvas/Buttons/DiaryBtn", "wait 0.2", "tap Diary/Btn1");
		Assert.Null(Play.Get("Diary/Popout"));
		play.Do("tap Diary/Btn0");
		Assert.Equal("Diary00", Play.Get("Diary/Popout/CG").GetComponent<SpriteRenderer>().sprite.name);
		// While a picture is open, the page arrow's collider is off, so it cannot be tapped.
		Assert.False(Play.Get("Diary/Left").GetComponent<BoxCollider2D>().enabled);
		play.Do("wait 0.1", "tap Diary/Page");
		Assert.Null(Play.Get("Diary/Popout"));
		Assert.True(Play.Get("Diary/Left").GetComponent<BoxCollider2D>().enabled);
	}

	[Fact]
	public void SettingsMuteIsSavedAndTheBackKeyLeavesTheAboutPageThenTheSettings()
	{
		using var play = new Play();
		play.Do("wait 2", "tap Canvas/Buttons/SettingsBtn", "wait 0.1", "tap Settings/BGM");
		Assert.Equal("背景音樂　　　　關", Text("Settings/BGM/Label"));
		// Restart quits and relaunches on the same preferences; the mute set before it must come
		// back on both music sources.
		play.Restart().Do("wait 2");
		Assert.True(Play.Find<AudioManager>().BGM.mute);
		Assert.True(Play.Find<AudioManager>().ElfBGM.mute);
		play.Do("tap Canvas/Buttons/SettingsBtn", "wait 0.1", "tap Settings/AboutBtn", "wait 0.5");
		Assert.NotNull(Play.Get("Settings/About"));
		play.Do("tap Settings/SE");
		Assert.Equal("遊戲音效　　　　開", Text("Settings/SE/Label"));
		// The first escape closes only the About page, whose closing takes up to 1 s; the second
		// closes Settings.
		play.Do("key escape", "wait 1");
		Assert.Null(Play.Get("Settings/About"));
		play.Do("key escape", "wait 0.1");
		Assert.Null(Play.Get("Settings"));
		Assert.NotNull(Play.Get("TheGirl"));
	}

	[Fact]
	public void FanPageAsksTheLinkServerAndOpensItsLink()
	{
		// root is four folders above the test binaries.
		var root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
		// The folder above BaseDirectory names the build configuration: for
		// tests/bin/Debug/net10.0/ it is Debug, giving
		// stubs/LinkServer/bin/Debug/net10.0/LinkServer.dll.
		var dll = Path.Combine(root, "stubs/LinkServer/bin", Path.GetFileName(Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, ".."))), "net10.0/LinkServer.dll");
		// The port falls between 5100 and 5899; a process id of 1234 gives 5100 + 434 = 5534.
		int port = 5100 + Environment.ProcessId % 800;
		using var server = Process.Start(new ProcessStartInfo("dotnet", dll + " " + port) { RedirectStandardOutput = true });
		// Reading the first line of output blocks until the server has written it, so the game
		// sends no request before then.
		server.StandardOutput.ReadLine();
		// LinkHead points the game's link requests at this server; the finally block puts the
		// default back for the other tests.
		Scenes.LinkHead = "http://127.0.0.1:" + port + "/link/";
		try
		{
			using var play = new Play();
			play.Do("wait 2", "tap Canvas/Buttons/SettingsBtn", "wait 0.1", "tap Settings/FanPage");
			Assert.NotNull(Play.Get("Settings/PlzWait"));
			play.Do("wait 5");
			Assert.Contains("OpenURL: http://goo.gl/Xq3Lk9", play.Log.ToString());
			// An index the server does not know makes it answer with an error, which the game logs
			// as "Error: Error".
			Play.Find<SettingsPage>().fbindex = "nope";
			play.Do("tap Settings/FanPage", "wait 5");
			Assert.EndsWith("Error: Error\n", play.Log.ToString().Replace("\r", ""));
			// With the server gone the request fails, and the page must still drop its wait notice
			// and make FanPage tappable again.
			server.Kill();
			server.WaitForExit();
			play.Do("tap Settings/FanPage", "wait 5");
			Assert.Null(Play.Get("Settings/PlzWait"));
			Assert.True(Play.Get("Settings/FanPage").GetComponent<BoxCollider2D>().enabled);
		}
		finally
		{
			Scenes.LinkHead = "http://127.0.0.1:5089/link/";
			if (!server.HasExited) server.Kill();
		}
	}

	[Fact]
	public void BackKeyOpensTheExitDialogThatCancelsOrQuits()
	{
		using var play = new Play();
		play.Do("wait 2", "key escape");
		Assert.NotNull(Play.Get("Canvas/ExitGame"));
		// The exit dialog pauses the game by setting timeScale to 0; Cancel sets it back to 1.
		Assert.Equal(0, Time.timeScale);
		play.Do("tap Canvas/ExitGame/Cancel");
		Assert.Null(Play.Get("Canvas/ExitGame"));
		Assert.Equal(1, Time.timeScale);
		play.Do("key escape", "tap Canvas/ExitGame/Quit");
		Assert.True(Engine.Quitting);
		// Quitting saves the record, as the log line shows.
		Assert.Contains("SaveRecord successfully", play.Log.ToString());
	}
}
