/*
 * Builds each scene in code, the way the editor would have saved it. Register maps each scene name
 * to a builder, and the builder runs when the engine loads that scene. Small helpers create
 * objects, add components and fill their fields before returning them, so later steps can wire
 * earlier parts together. GameScene builds audio, purchases, the girl and monsters, the elf, the
 * menus, potions, settings, the follow-up and the debug panel. It ends by handing references to
 * UIController. Creation order matters: Fill looks up the AudioManager made earlier, and Fill
 * reads a menu's children by the index that Menu gave them.
 */
using System.Collections.Generic;
using System.Linq;
using NormeVik;
using Security;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes as the editor would have saved them: objects, components and inspector values,
/// with placeholder art and sound, and the buttons' onClick listeners.
/// </summary>
public static class Scenes
{
	/// <summary>Setting: where the fan-page button posts (the link server replacement on this machine).</summary>
	public static string LinkHead = System.Environment.GetEnvironmentVariable("LINK_HEAD") ?? "http://127.0.0.1:5089/link/";

	public static void Register()
	{
		Engine.AddScene("Loading", Loading);
		Engine.AddScene("GameScene", GameScene);
		// Both end scenes use the same Back layout and differ only in the text shown.
		Engine.AddScene("Fin", () => Back("謝謝遊玩"));
		Engine.AddScene("Ending", () => Back("妖精回家了……"));
	}

	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		// Without a parent the object is a root, so a Host path can start with its name.
		if (parent != null) go.transform.SetParent(parent.transform);
		if (!active) go.SetActive(false);
		return go;
	}

	static TextMesh Label(GameObject go, string text = "")
	{
		var tm = go.AddComponent<TextMesh>();
		tm.text = text;
		return tm;
	}

	static GameObject Collider(string name, GameObject parent, string text = null)
	{
		var go = Obj(name, parent);
		go.AddComponent<BoxCollider2D>();
		if (text != null) Label(go, text);
		return go;
	}

	/// <summary>
	/// The set callback runs right after AddComponent, so the fields are filled before With returns
	/// the component to the caller.
	/// </summary>
	static T With<T>(GameObject go, System.Action<T> set = null) where T : Component, new()
	{
		var c = go.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	static Text UIText(string name, GameObject parent, string text = "") => With<Text>(Obj(name, parent), t => t.text = text);

	/// <summary>
	/// The calls become onClick listeners in the given order. The conversation buttons rely on
	/// this, so that ChooseAB runs before CloseConversation.
	/// </summary>
	static Button UIButton(string name, GameObject parent, string text, params UnityEngine.Events.UnityAction[] calls)
	{
		var go = Obj(name, parent);
		With<Text>(go, t => t.text = text);
		var b = go.AddComponent<Button>();
		foreach (var c in calls) b.onClick.AddListener(c);
		return b;
	}

	/// <summary>
	/// A null sprite leaves the renderer without a sprite to be set later. Passing shown false
	/// disables the renderer, as for the elf and the magic circles.
	/// </summary>
	static SpriteRenderer Picture(GameObject go, string sprite, bool shown = true) =>
		With<SpriteRenderer>(go, r => { r.sprite = sprite == null ? null : new Sprite(sprite); r.enabled = shown; });

	/// <summary>
	/// The index is padded to two digits: Sprites("Potion", 2) gives Potion00 and Potion01.
	/// </summary>
	static Sprite[] Sprites(string prefix, int count) => Enumerable.Range(0, count).Select(i => new Sprite(prefix + i.ToString("00"))).ToArray();

	static TextAsset Json(string name) => Resources.Load<TextAsset>("Jsons/" + name);

	/// <summary>
	/// The loading screen has a spinning circle, a fairy and a countdown that gets its own
	/// TextMesh. StartLoading is handed the circle object.
	/// </summary>
	static void Loading()
	{
		var loading = Obj("Loading");
		Picture(loading, "LoadingCircle");
		loading.AddComponent<loadingrotate>();
		var rotate = Obj("LoadRotate");
		Picture(rotate, "LoadingFairy");
		rotate.AddComponent<LoadRotate>();
		var countdown = Obj("LoadingCountdown");
		var tm = Label(countdown);
		With<LoadingCountdown>(countdown, c => c.TM = tm);
		With<StartLoading>(Obj("StartLoading"), s => s.LoadingObj = loading);
	}

	/// <summary>
	/// The end scenes show a text and a LoadLoading component.
	/// </summary>
	static void Back(string text)
	{
		var go = Obj("LoadLoading");
		Label(go, text);
		go.AddComponent<LoadLoading>();
	}

	static void GameScene()
	{
		var camera = Obj("Main Camera");
		var mask = Obj("mask", camera);
		With<MaskFadeOut>(mask, m => m.selfSR = Picture(mask, "Mask"));
		var esc = With<EscapeListener>(Obj("EscapeListener"));

		// Sound: BGMACs needs 12 clips, index 11 the elf's.
		var audio = Obj("AudioManager");
		var am = With<AudioManager>(audio, a =>
		{
			// The ten numbered tracks BGM00 to BGM09 fill indexes 0 to 9, and BGM_Drug takes index
			// 10.
			a.BGMACs = Enumerable.Range(0, 10).Select(i => "BGM" + i.ToString("00")).Concat(new[] { "BGM_Drug", "BGM_Elf" }).Select(n => new AudioClip(n)).ToArray();
			a.SEACs = new[] { "Btn_Quill", "Btn_Next", "Btn_Select", "Btn_Close", "Btn_Yes", "Btn_No", "SE_Hit", "SE_EvolutionLight" }.Select(n => new AudioClip(n)).ToArray();
			// Field music starts at once with BGM00. ElfBGM starts silent, and Butterfly.resumeBGM
			// sets it back to 0 and BGM to 1.
			a.BGM = With<AudioSource>(Obj("BGM", audio), s => { s.clip = a.BGMACs[0]; s.Play(); });
			a.SE = With<AudioSource>(Obj("SE", audio));
			a.ElfBGM = With<AudioSource>(Obj("ElfBGM", audio), s => s.volume = 0);
		});

		var iap = Obj("IAP");
		var aes = iap.AddComponent<AesCodec>();
		// One product, "removead", with an id for each store.
		var unityiap = With<UnityIAP>(iap, u => u.ProductsSet = new List<ProductDescription> {
			new ProductDescription { name = "removead", IOS = "ios.removead", Android = "android.removead", Mac = "mac.removead" } });
		var admob = With<AdmobController>(Obj("AdmobController"));

		// The canvas comes first: its UIController starts before the field it hides.
		var canvas = Obj("Canvas");
		var uic = canvas.AddComponent<UIController>();

		// The field: the girl, the monsters and their spawner.
		var girl = Obj("TheGirl");
		Picture(girl, "Girl00_0");
		girl.AddComponent<BoxCollider2D>();
		var halo = Engine.MakePrefab(Obj("EvoHalo"));
		Picture(halo, "EvoHalo");
		var wm = With<WanderMode>(girl, w => { w.verticalBoundary = 2.3f; w.portraitBoundary = 1.6f; w.EvoHaloPrefab = halo; });
		var ga = With<GirlAnimation>(girl, g =>
		{
			// 66 sprites at 3 per girl cover 22 girls. For i = 7 the name is Girl02_1 (7 / 3 = 2,
			// 7 % 3 = 1). MainSprites starts as girl 0's three.
			g.GirlSprites = Enumerable.Range(0, 66).Select(i => new Sprite("Girl" + (i / 3).ToString("00") + "_" + i % 3)).ToArray();
			g.MainSprites = g.GirlSprites.Take(3).ToArray();
		});
		var dialog = Obj("Dialog", girl);
		Label(dialog);
		With<GirlDiaSys>(dialog, d => d.jsondata = Json("GirlDialogs"));

		var spawnerObj = Obj("MonarapSpawner");
		var spawner = With<MonarapSpawner>(spawnerObj, s =>
		{
			s.jsondata = Json("Monsters");
			// Monster builds four monster objects, numbered 0 to 3.
			s.MonsObj = Enumerable.Range(0, 4).Select(Monster).ToArray();
		});
		var evolve = Obj("EvolveSys");
		Picture(evolve, "EvolveLight");
		evolve.AddComponent<EvolveSys>();
		var circles = Enumerable.Range(0, 2).Select(i =>
		{
			var c = Obj("MagicCircle" + i);
			// The circles start with the renderer hidden and the halo component disabled.
			Picture(c, "MagicCircle" + i, false);
			return With<MagicCircleHalo>(c, h => h.enabled = false);
		}).ToArray();

		// The elf and its offer.
		var elf = Obj("Butterfly");
		Picture(elf, "Elf", false);
		// The elf starts with both renderer and collider off; Butterfly.ShowElf switches them
		// together.
		With<BoxCollider2D>(elf, b => b.enabled = false);
		var bfly = elf.AddComponent<Butterfly>();
		var elfAd = Obj("ElfAd");
		// The offer starts inactive; tapping the elf activates it through ButterflyAd.Popout.
		var offer = Obj("Offer", elfAd, false);
		Label(offer, "要看一段廣告，換取精靈的鱗粉嗎？");
		var ba = With<ButterflyAd>(elfAd, a => a.Popout = offer);
		// Yes gets Btn_no 1 and No gets 0; ButterflyAd.BtnClick accepts only n > 0.
		With<ButterflyBtn>(Collider("Yes", offer, "好"), b => { b.Btn_no = 1; b.BA = ba; });
		With<ButterflyBtn>(Collider("No", offer, "不要"), b => { b.Btn_no = 0; b.BA = ba; });

		// The UI canvas.
		var top = Obj("TopUI", canvas);
		var nameExp = Obj("NameExp", top);
		UIText("GirlName", nameExp);
		UIText("LV", nameExp);
		var bar = Obj("ExpBar", nameExp);
		bar.AddComponent<Slider>();
		UIText("Text", bar);
		var pot = Obj("PotEfct", top);
		UIText("PotText", pot);
		UIText("countdown", pot);
		UIText("Amount", Obj("Material", top));
		var buttons = Obj("Buttons", canvas);
		var exit = Obj("ExitGame", canvas);
		UIText("Ask", exit, "要結束遊戲嗎？");
		UIButton("Quit", exit, "結束", uic.QuitGame);
		UIButton("Cancel", exit, "取消", uic.CancelExitingGame);
		var iapmsg = UIText("IAPMessage", canvas);
		// Hidden until the settings' IAPMessages button shows it through showIAPMessages.
		iapmsg.gameObject.SetActive(false);

		var inputObj = Obj("InputPage", canvas);
		UIText("Ask", inputObj, "請為自己和妖精取名字");
		var input = With<InputPage>(inputObj, p =>
		{
			p.hostname = With<InputField>(Obj("Host", inputObj));
			p.girlname = With<InputField>(Obj("Girl", inputObj));
			// The error text starts hidden.
			p.errortext = UIText("Error", inputObj, "名字不能是空白的").gameObject;
			p.errortext.SetActive(false);
		});
		// The OK button is made after InputPage exists, so input.SendNames can be bound.
		UIButton("OK", inputObj, "確定", input.SendNames);

		var convObj = Obj("Conversation", canvas);
		var cs = With<ConversationSys>(convObj, c =>
		{
			c.jsondata = Json("Conversations");
			c.GirlCG = With<Image>(Obj("CG", convObj));
			c.GirlCGs = Sprites("GirlCG", 22);
			c.QuestionText = UIText("Question", convObj);
		});
		// A and B pass 1 and 2 to ChooseAB, and Neither passes 0; each then closes the
		// conversation.
		cs.AnswerAText = UIButton("A", convObj, "", () => uic.ChooseAB(1), cs.CloseConversation).GetComponent<Text>();
		cs.AnswerBText = UIButton("B", convObj, "", () => uic.ChooseAB(2), cs.CloseConversation).GetComponent<Text>();
		cs.button3 = UIButton("Neither", convObj, "都不要", () => uic.ChooseAB(0), cs.CloseConversation).gameObject;
		// Neither starts hidden.
		cs.button3.SetActive(false);

		// The event (scenario) menu and its popout.
		var (eventMenu, eventClose, eventBtns, eventArrows, eventPage) = Menu("EventMenu", girl, spawnerObj);
		var popout = Obj("Popout", eventMenu);
		var cg = Picture(Obj("CG", popout), null);
		var story = Label(Obj("StoryLine", popout));
		var pen = Collider("Pen", popout, "▼");
		// The popout's close button shares the event close button's entry colliders and keeps a
		// reference to that button in CBforReassign.
		var popClose = With<CancelBtn>(Collider("Close", popout, "×"), c => { c.Obj = popout; c.ShowObj = new GameObject[0]; c.EventBtns = eventClose.EventBtns; c.CBforReassign = eventClose; });
		var ss = With<ScenarioSys>(eventMenu, s =>
		{
			s.AdC = admob; s.CG = cg; s.StoryLine = story; s.PenBtn = pen; s.Popout = popout;
			// ScenarioSys gets the colliders of the four entry buttons.
			s.eventBtns = eventBtns.Select(b => b.GetComponent<BoxCollider2D>()).ToArray();
			s.CB = eventClose; s.PopoutCloseBtn = popClose.gameObject; s.arrowBtns = eventArrows; s.CancelBtnforDel = popClose;
		});
		// With 20 entries, PageNum is (20 + 3) / 4 = 5.
		var eventMS = Fill(eventMenu, eventPage, popout, "EventTitles", "Event", 20);
		var sfi = With<ScenarioFadeIn>(eventMenu, f => { f.CG = cg; f.StoryLines = story; });
		// Each event button gets ScenarioSys and ScenarioFadeIn only after both exist.
		foreach (var b in eventBtns) { b.SS = ss; b.SFI = sfi; }

		// The diary menu and its popout.
		var (diary, diaryClose, diaryBtns, diaryArrows, diaryPage) = Menu("Diary", girl, spawnerObj);
		// The diary popout starts inactive; DiarySys.Update acts only while it is active.
		var diaryPop = Obj("Popout", diary, false);
		var diaryCG = Picture(Obj("CG", diaryPop), null);
		// The diary has no popout for MenuSys; 22 entries give (22 + 3) / 4 = 6 pages.
		var diaryMS = Fill(diary, diaryPage, null, "DiaryTitles", "Diary", 22);
		var ds = With<DiarySys>(diary, d => { d.DiaryCGs = Sprites("Diary", 22); d.Popout = diaryPop; d.PopoutCG = diaryCG; d.arrowBtns = diaryArrows; });
		foreach (var b in diaryBtns) b.DS = ds;

		// Potions.
		var potion = Obj("Potion");
		Picture(Obj("Potion", potion), "Potion1");
		Label(Obj("Description", potion));
		var cost = Obj("Cost", potion);
		Label(Obj("Amount", cost));
		Label(Obj("Text", cost));
		var potBtns = Obj("Buttons", potion);
		// Pot1 and Pot2 get btn_no 1 and 2, and Use gets 0.
		foreach (var (name, no, text) in new[] { ("Pot1", 1, "薰香"), ("Pot2", 2, "成長劑"), ("Use", 0, "使用") })
		{
			var b = Collider(name, potBtns, text);
			Label(Obj("Underline", b), "＿＿");
			With<PotionBtns>(b, p => p.btn_no = no);
		}
		var hint = Obj("Hint", potion);
		Label(hint, "藥效還在，要再使用一瓶嗎？");
		var hp = hint.AddComponent<HintPopout>();
		With<HintBtn>(Collider("Yes", hint, "是"), h => { h.btn_no = 1; h.HP = hp; });
		With<HintBtn>(Collider("No", hint, "否"), h => { h.btn_no = 0; h.HP = hp; });
		var stash = Obj("InsufficientStash", potion);
		Label(stash, "存量不足");
		stash.AddComponent<InsufficientStash>();
		var ps = With<PotionSys>(potion, p => p.PotionSprites = Sprites("Potion", 2));
		// Closing the potion page shows the girl and the spawner again.
		var potionClose = CloseBtn(potion, girl, spawnerObj);

		// Settings.
		var settings = Obj("Settings");
		var about = Obj("About", settings, false);
		Label(about, "關於遊戲");
		var wait = Obj("PlzWait", settings);
		Label(wait, "請稍候……");
		// Btn_no values skip 7, so Restore sits at index 7 but has Btn_no 8. Index 6 is Close,
		// which the Settings menu button uses for setDel.
		var sbtns = new[] { ("BGM", 0, ""), ("SE", 1, ""), ("FanPage", 2, "粉絲團"), ("Report", 3, "問題回報"), ("RemoveAds", 4, "解除廣告"), ("AboutBtn", 5, "關於遊戲"), ("Close", 6, "×"), ("Restore", 8, "恢復購買") }
			.Select(t =>
			{
				var b = Collider(t.Item1, settings);
				Picture(b, "SettingBtn");
				Label(Obj("Label", b), t.Item3);
				return With<SettingBtn>(b, s => s.Btn_no = t.Item2);
			}).ToArray();
		var sp = With<SettingsPage>(settings, s =>
		{
			// These buttons have no TextMesh of their own, so the search finds their Label child.
			s.BGMtext = sbtns[0].GetComponentInChildren<TextMesh>();
			s.SEtext = sbtns[1].GetComponentInChildren<TextMesh>();
			s.APF = With<AboutPageFlip>(about);
			s.PlzWaitBlock = wait;
			s.BtnsBC2D = sbtns.Select(b => b.GetComponent<BoxCollider2D>()).ToArray();
			s.linkhead = LinkHead;
			s.fbindex = "fb";
			s.unityiap = unityiap;
			s.iapmsg = iapmsg;
			s.AC = aes;
		});
		UIButton("IAPMessages", settings, "購買紀錄", () => sp.showIAPMessages(iapmsg.gameObject));

		// The follow-up and the time-reset popout.
		var trpObj = Obj("TimeReset");
		Label(trpObj, "要先回家，還是先修改時間？");
		var trp = trpObj.AddComponent<TimeResetPopout>();
		With<TimeResetBtn>(Collider("Home", trpObj, "先回家去"), t => { t.Btn_no = 1; t.TRP = trp; });
		With<TimeResetBtn>(Collider("Later", trpObj, "先修改時間"), t => { t.Btn_no = 2; t.TRP = trp; });
		var fu = canvas.AddComponent<FollowUp>();

		// The cheat panel (a debug panel of the game).
		var cheat = Obj("Cheat", canvas, false);
		var fps = Obj("FPS", cheat, false);
		UIText("Text", fps, "60 FPS");
		// Fields get onEndEdit listeners, so Host's "type" command triggers them.
		InputField Field(string name, UnityEngine.Events.UnityAction<string> edit = null)
		{
			var f = With<InputField>(Obj(name, cheat));
			if (edit != null) f.onEndEdit.AddListener(edit);
			return f;
		}
		var panel = With<test>(cheat, t =>
		{
			t.UIC = uic; t.PS = ps; t.DS = ds; t.SS = ss; t.MS = spawner; t.WM = wm; t.GA = ga; t.FPS = fps;
			t.Countdown = UIText("Countdown", cheat);
			t.EvoChoice = With<Dropdown>(Obj("EvoChoice", cheat));
			t.diaryToggle = With<Toggle>(Obj("DiaryToggle", cheat));
			t.eventToggle = With<Toggle>(Obj("EventToggle", cheat));
			t.FPSToggle = With<Toggle>(Obj("FPSToggle", cheat));
		});
		// These fields are attached after the test component exists, because their listeners call
		// methods on panel.
		panel.IF_SummonInterval = Field("Interval", _ => panel.ModifySummonMonsInterval());
		panel.IF_setxp = Field("SetXP");
		panel.CurrentXP = Field("CurrentXP", _ => panel.ModifyCurrentXp());
		panel.MaterialAmount = new[] { Field("Growth"), Field("Material") };
		// Each lambda gets its own i from Range, so field Exp2 calls ExpModify(2).
		panel.MonsExps = Enumerable.Range(0, 4).Select(i => Field("Exp" + i, _ => panel.ExpModify(i))).ToArray();
		panel.MonsMats = Enumerable.Range(0, 4).Select(i => Field("Mat" + i, _ => panel.MatModify(i))).ToArray();
		panel.diaryToggle.onValueChanged.AddListener(_ => panel.UnlockDiary());
		panel.eventToggle.onValueChanged.AddListener(_ => panel.UnlockScenario());
		panel.FPSToggle.onValueChanged.AddListener(_ => panel.EnableFPS());
		UIButton("Apply", cheat, "套用素材", panel.MaterialUpdate);
		UIButton("UnlockAll", cheat, "全部解鎖", panel.UnlockAll);
		UIButton("TestEvo", cheat, "測試結局", panel.TestEvoBtn);
		UIButton("SummonElf", cheat, "召喚精靈", panel.SummonElf);
		UIButton("Close", cheat, "關閉", panel.openCheatWindow);

		// The main menu buttons.
		var menuButtons = new[]
		{
			UIButton("Event", buttons, "事件", () => eventMenu.SetActive(true), eventMS.openinit, () => uic.showBtnsAndConv(false),
				() => girl.SetActive(false), () => spawnerObj.SetActive(false), () => uic.setIsCountingDown(false), eventClose.setDel),
			UIButton("DiaryBtn", buttons, "日記", () => diary.SetActive(true), diaryMS.openinit, () => uic.showBtnsAndConv(false),
				() => girl.SetActive(false), () => spawnerObj.SetActive(false), () => uic.setIsCountingDown(false), diaryClose.setDel),
			UIButton("PotionBtn", buttons, "藥水", () => potion.SetActive(true), ps.hideGirlAndMons, () => uic.showBtnsAndConv(false),
				() => uic.setIsCountingDown(false), ps.AutoRefreshCostAmount, potionClose.setDel),
			UIButton("SettingsBtn", buttons, "設定", () => settings.SetActive(true), () => uic.showBtnsAndConv(false),
				() => uic.setGirlMonsVisible(false), sbtns[6].setDel),
		};
		// Only these four buttons are switched by enableMenuButtons; the follow-up and cheat
		// buttons are left out.
		cs.MenuButtons = menuButtons;
		fu.FollowUpBtn = UIButton("FollowUpBtn", buttons, "後續", () => fu.ShowFollowUpWindow("FollowUpBtn")).gameObject;
		UIButton("CheatBtn", buttons, "除錯", panel.openCheatWindow);

		uic.escListener = esc;
		uic.EBforDirectlyCallScenario = eventBtns[0];
		uic.EventNameGetter = eventMS;
		uic.Bfly = bfly;
		uic.MagicCircles = circles;
		// Fills every slot of GirlEvoTree, whose length UIController sets.
		for (int i = 0; i < uic.GirlEvoTree.Length; i++) uic.GirlEvoTree[i] = new GirlsEvo();
	}

	static GameObject Monster(int no)
	{
		// Each monster has five sprites, Mons0_00 to Mons0_04 for monster 0, and starts with its
		// movement disabled.
		var m = Engine.MakePrefab(Obj("Monarap" + no));
		var sr = Picture(m, "Mons" + no + "_0");
		m.AddComponent<BoxCollider2D>();
		var ma = With<MonarapAnimation>(m, a => { a.MonSprites = Sprites("Mons" + no + "_", 5); a.selfSR = sr; });
		With<MonarapMove>(m, mv => { mv.MA = ma; mv.WanderingMode = true; mv.verticalBoundary = 2.3f; mv.portraitBoundary = 1.6f; mv.enabled = false; });
		m.AddComponent<MonarapTap>();
		return m;
	}

	/// <summary>
	/// Closing hides the menu and shows the given objects. EventBtns starts empty, and Menu
	/// replaces it with the entry colliders.
	/// </summary>
	static CancelBtn CloseBtn(GameObject menu, params GameObject[] show) =>
		With<CancelBtn>(Collider("Close", menu, "×"), c => { c.Obj = menu; c.ShowObj = show; c.EventBtns = new BoxCollider2D[0]; c.closeandshowbtns = true; });

	/// <summary>A four-entry paged menu: page text, entry buttons with titles, arrows, a page that slides, and its close button.</summary>
	static (GameObject, CancelBtn, EventBtn[], BoxCollider2D[], FakePageSlide) Menu(string name, GameObject girl, GameObject spawner)
	{
		var menu = Obj(name);
		menu.transform.localScale = Vector3.one * 0.55f;
		Label(Obj("Page", menu));
		// Page is child 0 and Btn0 to Btn3 are children 1 to 4; Fill depends on this order.
		var btns = Enumerable.Range(0, 4).Select(i =>
		{
			var b = Collider("Btn" + i, menu);
			Picture(b, null);
			Label(Obj("Title", b));
			return With<EventBtn>(b, e => e.BtnNo = i);
		}).ToArray();
		// Left is made first, so arrows[0] is the left arrow.
		var arrows = new[] { true, false }.Select(left =>
		{
			var a = Collider(left ? "Left" : "Right", menu, left ? "◀" : "▶");
			return With<myBtn>(a, m => m.isLeft = left).GetComponent<BoxCollider2D>();
		}).ToArray();
		var page = Obj("FakePage", menu, false);
		var fps = With<FakePageSlide>(page, f =>
		{
			var entries = Enumerable.Range(0, 4).Select(i => Obj("Entry" + i, page)).ToArray();
			f.IntentSprites = entries.Select(e => Picture(e, null)).ToArray();
			f.IntentTexts = entries.Select(e => Label(e)).ToArray();
			f.PageText = Label(Obj("Page", page));
		});
		var close = CloseBtn(menu, girl, spawner);
		close.EventBtns = btns.Select(b => b.GetComponent<BoxCollider2D>()).ToArray();
		return (menu, close, btns, arrows, fps);
	}

	/// <summary>Adds a menu's MenuSys with its inspector values, after the components that come before it.</summary>
	static MenuSys Fill(GameObject menu, FakePageSlide fps, GameObject popout, string json, string art, int entries)
	{
		var ms = menu.AddComponent<MenuSys>();
		// Reads children 1 to 4 as the entry buttons and child 0 as the page, in the order Menu
		// created them.
		var btns = Enumerable.Range(1, 4).Select(i => menu.transform.GetChild(i)).ToArray();
		ms.PageText = menu.transform.GetChild(0).GetComponent<TextMesh>();
		ms.PopoutObj = popout;
		ms.jsondata = Json(json);
		// The button has no TextMesh of its own, so the one found belongs to its Title child.
		ms.EventTexts = btns.Select(b => b.GetComponentInChildren<TextMesh>()).ToArray();
		ms.IntentSprites = btns.Select(b => b.GetComponent<SpriteRenderer>()).ToArray();
		ms.LockedTitleText = "？？？";
		ms.IntentSpritePool = Sprites(art, entries);
		ms.EmptySprite = new Sprite("Empty");
		ms.LockedSprite = new Sprite("Locked");
		ms.FPS = fps;
		fps.MS = ms;
		// This rounds up: 20 entries give 5 pages and 22 give 6.
		ms.PageNum = (entries + 3) / 4;
		// Finds the AudioManager that GameScene built earlier.
		ms.AM = Object.FindObjectOfType<AudioManager>();
		return ms;
	}
}
