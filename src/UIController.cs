/*
 * Drives the main game screen. It finds the UI text, the girl object and the helper systems on
 * wake, then either starts the intro scenario or restores a save. It feeds experience gains into a
 * five-phase growth track. gainExp is the hub: below a phase's threshold it opens a conversation
 * at the 0/25/50/75% marks, and at the threshold it picks the next girl from the graph built in
 * initGirlTree and resets the per-phase counters. Update runs the potion countdown and the
 * butterfly timer on scaled time. Progress lives in JUD, which is written as JSON under DATASAVING
 * on save, pause, focus loss and quit, and is read back by ReadRecord.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using LitJson;

public class UIController : MonoBehaviour {

	private Text GirlNameText;
	private Text LvlText;
	private Text ExpValue;
	private Text PotionEffect;
	private Text PotionCountdown;
	private Text MaterialNum;
	private Slider ExpBar;
	private GameObject BtnGroup;
	private GameObject GirlObj;
	/// <summary>
	/// Filled in Awake by FindObjectOfType, which gives null when no such component is loaded; the
	/// later calls through these fields need each one present in the scene.
	/// </summary>
	private MonarapSpawner MS;
	private PotionSys PS;
	private ConversationSys CS;
	private ScenarioSys SS;
	private GameObject firstmask;
	private FollowUp FU;
	private GameObject ExitGame;
	private WanderMode WM;
	private AdmobController AdC;

	public EscapeListener escListener;
	public EventBtn EBforDirectlyCallScenario;
	GirlAnimation GA;

	/// <summary>
	/// Index into CS.convRec of the next conversation to show. Each girl's slots start at GirlNo *
	/// 4, and every conversation shown advances it by one.
	/// </summary>
	public int ConvCou;
	public MenuSys EventNameGetter;


	public float ElfTimer = 0;			//小精靈計時器，最大時間可在unity調整。預設為120。
	public float ElfMaxTime = 120;
	private bool enableElfTimerCounting = true;
	/// <summary>
	/// Pauses only the potion countdown. The butterfly timer has its own flag,
	/// enableElfTimerCounting.
	/// </summary>
	private bool isCountingDown = true;
	[HideInInspector]
	public Butterfly Bfly;


	/// <summary>
	/// True while a potion is active. UsePotion sets it, and Update clears it when the duration
	/// runs out.
	/// </summary>
	private bool enableTimer = false;
	public float potiontimer = 0;
	public float potionduration = 121;
	public int xp = 0;
	public int MaterialAmount = 0;
	public int GrowthPotAmount = 0;

	private string girlname = string.Empty;
	private string hostname = string.Empty;
	public int GirlPhase = 1;


	[HideInInspector]
	public MagicCircleHalo[] MagicCircles;

	private int[] ChoiceCount = new int[2];
	//天秤選項計數器。(無選項，A選項ChoiceCount[0]+1，B選項ChoiceCount[1]+1)，兩個選項都有則兩計數皆加1。


	private int[] LevelExcess = {100, 300, 600, 1000, 1700 };	//升等門檻。每個階段的等級門檻，階段一為0至100，階段二101-300，階段三301-600....以此類推。
	/// <summary>
	/// Effect seconds per potion index, matched by position with potNames and MagicCircles.
	/// UsePotion adds one second to each.
	/// </summary>
	private int[] durations = { 15, 30 };
	private string[] potNames = { "薰香", "成長劑" };
	private Vector4[] potColor = {
		new Vector4(0.531f, 0.336f, 0.625f, 1),
		new Vector4(0.07f, 0.18f, 0.39f, 1),
		new Vector4(1f, 1f, 1f, 1f)
	};
	/// <summary>
	/// Whole-second counts. Only their difference is used: it sets how many monsters are owed after
	/// focus returns.
	/// </summary>
	private long epochAtLeft, epochAtResume;								//離開時刻

	public GirlsEvo[] GirlEvoTree = new GirlsEvo[22];						//本遊戲是依隨機數決定要演變成什麼女孩，以前所有女孩的演變關係為樹狀圖，如：(女孩1演變2 or 3)(女孩2 or 3 演變 4 or 5)...。然而演變關係相當複雜，以陣列+子節點建立演變樹。

	public JsonUserDefault JUD = new JsonUserDefault();						//所有儲存的資料

	/// <summary>
	/// Stays -1 until Awake reads FIRSTPLAY. PlayerPrefs.GetInt gives 0 for an absent key, and 0
	/// selects the opening-scenario path in Start.
	/// </summary>
	private int firstplay = -1;

	/// <summary>
	/// Numbers every node by its array index and links parents to children. Nodes 4, 7 and 8 have
	/// two parents, so the links form a graph. Each main path from node 0 takes four steps (0 → 1|2
	/// → 3–5 → 6–9 → 10–17), as does the side chain 18→19→20→21. This matches the four phase-ups
	/// gainExp allows from phase 1 to 5.
	/// </summary>
	private void initGirlTree()
	{
		for(int i = 0; i < GirlEvoTree.Length; i++)
		{
			GirlEvoTree[i].GirlNo = i;
		}
		GirlEvoTree[0].AddChild(GirlEvoTree[1]);
		GirlEvoTree[0].AddChild(GirlEvoTree[2]);
		GirlEvoTree[0].AddChild(GirlEvoTree[18]);	//血

		GirlEvoTree[1].AddChild(GirlEvoTree[3]);
		GirlEvoTree[1].AddChild(GirlEvoTree[4]);
		GirlEvoTree[2].AddChild(GirlEvoTree[4]);
		GirlEvoTree[2].AddChild(GirlEvoTree[5]);

		GirlEvoTree[3].AddChild(GirlEvoTree[6]);
		GirlEvoTree[3].AddChild(GirlEvoTree[7]);
		GirlEvoTree[4].AddChild(GirlEvoTree[7]);
		GirlEvoTree[4].AddChild(GirlEvoTree[8]);
		GirlEvoTree[5].AddChild(GirlEvoTree[8]);
		GirlEvoTree[5].AddChild(GirlEvoTree[9]);

		GirlEvoTree[6].AddChild(GirlEvoTree[10]);
		GirlEvoTree[6].AddChild(GirlEvoTree[11]);
		GirlEvoTree[7].AddChild(GirlEvoTree[12]);
		GirlEvoTree[7].AddChild(GirlEvoTree[13]);
		GirlEvoTree[8].AddChild(GirlEvoTree[14]);
		GirlEvoTree[8].AddChild(GirlEvoTree[15]);
		GirlEvoTree[9].AddChild(GirlEvoTree[16]);
		GirlEvoTree[9].AddChild(GirlEvoTree[17]);

		GirlEvoTree[18].AddChild(GirlEvoTree[19]);
		GirlEvoTree[19].AddChild(GirlEvoTree[20]);
		GirlEvoTree[20].AddChild(GirlEvoTree[21]);//血

		// Only the final nodes 10–17 and 21 get scenario pairs. ShowScenarioAndUnlock reads entry
		// 0 or 1; for example, girl 12 with index 1 plays scenario 6.
		GirlEvoTree[10].ScenarioNos = new int[]{1, 2};
		GirlEvoTree[11].ScenarioNos = new int[]{3, 4};
		GirlEvoTree[12].ScenarioNos = new int[]{5, 6};
		GirlEvoTree[13].ScenarioNos = new int[]{7, 8};
		GirlEvoTree[14].ScenarioNos = new int[]{9, 10};
		GirlEvoTree[15].ScenarioNos = new int[]{11, 12};
		GirlEvoTree[16].ScenarioNos = new int[]{13, 14};
		GirlEvoTree[17].ScenarioNos = new int[]{15, 16};
		GirlEvoTree[21].ScenarioNos = new int[]{17, 18};
	}


	// Use this for initialization
	void Awake () 
	{
		// A fresh instance for the new-game path. On a continuing game, ReadRecord replaces it
		// with the deserialized save.
		JUD = new JsonUserDefault();
		//UI文字初始化
		this.GirlNameText = GameObject.Find ("Canvas/TopUI/NameExp/GirlName").GetComponent<Text> ();
		this.LvlText = GameObject.Find ("Canvas/TopUI/NameExp/LV").GetComponent<Text>();
		this.ExpValue = GameObject.Find("Canvas/TopUI/NameExp/ExpBar/Text").GetComponent<Text>();
		this.PotionEffect = GameObject.Find ("Canvas/TopUI/PotEfct/PotText").GetComponent<Text>();
		this.PotionCountdown = GameObject.Find ("Canvas/TopUI/PotEfct/countdown").GetComponent<Text>();
		this.MaterialNum = GameObject.Find ("Canvas/TopUI/Material/Amount").GetComponent<Text>();
		this.ExpBar = GameObject.Find("Canvas/TopUI/NameExp/ExpBar").GetComponent<Slider>();
		this.BtnGroup = GameObject.Find ("Canvas/Buttons");
		this.GirlObj = GameObject.Find ("TheGirl");


		this.WM = GirlObj.GetComponent<WanderMode> ();
		this.AdC = FindObjectOfType<AdmobController> ();
		this.MS = FindObjectOfType<MonarapSpawner> ();
		this.PS = FindObjectOfType<PotionSys> ();
		this.CS = FindObjectOfType<ConversationSys> ();
		this.SS = FindObjectOfType<ScenarioSys> ();
		this.firstmask = GameObject.Find ("Main Camera/mask");
		this.FU = FindObjectOfType<FollowUp> ();
		this.ExitGame = GameObject.Find ("Canvas/ExitGame");
		this.GA = FindObjectOfType<GirlAnimation> ();
		firstplay = PlayerPrefs.GetInt ("FIRSTPLAY");
		// Any nonzero value hides the intro mask at once. On first play the mask stays until
		// firstScenario turns it off.
		if (firstplay != 0)
		{
			firstmask.SetActive (false);
		}
		// Ticks are 100 ns, so dividing by 10,000,000 after subtracting a fixed offset gives whole
		// seconds. Setting it here means a focus gain before any focus loss measures from launch.
		epochAtLeft = (System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000;
	}
	void Start()
	{
		// Only raises the frame rate; a setting already at 60 or above is left alone.
		if(Application.targetFrameRate < 60)
		{
			Application.targetFrameRate = 60;
		}
		ExitGame.SetActive (false);
		CS.gameObject.SetActive (false);
		PotionEffect.text = "無";
		PotionCountdown.text = "0:00";
		refreshStatusValue();
		initGirlTree ();
		UICsetEscListener ();
		// First play reads no save and stops the butterfly timer. It marks scenario 0 in both
		// diary and event data and keeps the girl and monsters hidden while the intro runs.
		if (firstplay == 0)
		{
			enableElfTimerCounting = false;
			JUD.DiaryData[0] = JUD.EventData[0] = 1;
			StartCoroutine (firstScenario());
			setGirlMonsVisible (false);
			CS.setCGPrefab (0);
		} 
		else {
			ReadRecord ();
			// Adding 0 xp re-evaluates the loaded xp, so a pending conversation or level-up from
			// the save fires at once.
			gainExp (0);
			AdC.ShowBanner ();
		}
	}
	IEnumerator firstScenario()
	{
		yield return new WaitForSeconds (0.01f);
		firstmask.SetActive(false);
		showBtnsAndConv (false);
		SS.gameObject.SetActive (true);		//劇情系統腳本是物件不是腳本，所以要啟動
		setGirlMonsVisible (false);
		AdC.HideBanner ();
		setIsCountingDown (false);
		EBforDirectlyCallScenario.CallScenarioSysDirectly (0);				//先進入劇情0，在劇後呼叫進入UI的函數
		SS.DirectToScenario ();
	}
	/// <summary>
	/// 開始演變流程。特別注意此方法沒有判斷當下的xp與是否會足以演變。
	/// </summary>
	/// <param name="index">Index.</param>
	IEnumerator ShowScenarioAndUnlock(int index)
	{
		// Stores index + 1, so a nonzero ENDINGPROCESS stops gainExp from starting the phase-5
		// scenario again. Index 0 writes 1, and ShowEnding's index 1 writes 2.
		PlayerPrefs.SetInt ("ENDINGPROCESS", (index + 1));
		yield return new WaitForSeconds (0.01f);
		firstmask.SetActive (false);
		showBtnsAndConv (false);
		SS.gameObject.SetActive (true);
		setGirlMonsVisible (false);
		AdC.HideBanner ();
		setIsCountingDown (false);
		print ("GirlEvoTree[GA.GirlNo].ScenarioNos[index]=" + GirlEvoTree [GA.GirlNo].ScenarioNos [index]);
		// Uses the current girl's pair, then flags the scenario in EventData so the next save
		// records it as unlocked.
		int unlockNum = GirlEvoTree [GA.GirlNo].ScenarioNos [index];
		EBforDirectlyCallScenario.CallScenarioSysDirectly (unlockNum);		//呼叫劇情

		JUD.EventData [unlockNum] = 1;										//劇情改變值


		SS.DirectToScenario ();
	}
	public void ShowEnding()
	{
		StartCoroutine (ShowScenarioAndUnlock(1));
	}
	/// <summary>
	/// Resets progression to girl 0, phase 1, zero xp, cleared choices and conversation flags, and
	/// exp ratio 2. It copies the current material and potion counts into JUD so they survive, then
	/// writes the JSON under DATASAVING. The fields and JUD now share the new arrays, so later
	/// changes to ChoiceCount or CS.isConvDone also appear in JUD.
	/// </summary>
	IEnumerator WipeOutData()
	{
		yield return null;
		JUD.GirlNo = GA.GirlNo = 0;
		JUD.GirlLevel = GirlPhase = 1;
		JUD.GirlExp = xp = 0;
		JUD.ChoiceCounts = ChoiceCount = new int[2] {
			0,
			0
		};				//選擇路線計數歸零
		JUD.ExpRatio = 2;
		MS.setFixedExpRatio (JUD.ExpRatio);
		JUD.isConvDone = CS.isConvDone = new bool[4] {
			false,
			false,
			false,
			false
		};									//初始化既有四個對話是否已呼叫旗標
		JUD.MaterialStore = MaterialAmount;
		JUD.PotionStore = GrowthPotAmount;

		var jsonsaving = JsonMapper.ToJson (JUD);             //將Class儲存成Json類型   

		PlayerPrefs.SetString ("DATASAVING", jsonsaving);   //以 DATASAVING 為Key值將資料存入PlayerPrefs
		Debug.LogWarning ("WipeOutData and SaveRecord successfully");
	}
	//開始計時 與 到達計時時間做的動作
	void Update () 
	{
		if(enableTimer == true)
		{
			// The countdown advances only while isCountingDown is set, but the display refreshes
			// every frame. deltaTime is scaled, so the exit dialog's timeScale 0 halts it too.
			if(isCountingDown == true)potiontimer += Time.deltaTime;
			ConvertFloatToMMSS ();

			// On expiry this restores the spawner's normal interval and exp ratio 1, clears the
			// label and both magic circles, and stops the timer until the next UsePotion.
			if(potiontimer >= potionduration)
			{
				MS.setFixedTime (MS.getFIXED_TIME ());
				MS.setExpRatio (1);
				PotionEffect.text = "無";
				PotionEffect.color = new Vector4(0, 0, 0, 1);
				PS.resetCurrentPotEffect ();
				MagicCircles [0].enabled = MagicCircles [1].enabled = false;
				enableTimer = false;
			}
		}
		if (enableElfTimerCounting == true) {
			ElfTimer += Time.deltaTime;
			// After each flight the next wait is drawn from 120–150 s, because the int overload of
			// Random.Range excludes its upper bound.
			if (ElfTimer >= ElfMaxTime) {
				Bfly.fly ();
				ElfMaxTime = Random.Range (120, 151);
				ElfTimer = 0;
			}
		}
	}
	public void setEnableElfTimerCounting(bool b)
	{
		enableElfTimerCounting = b;
	}
//結束遊戲部份
	private void ShowExitingGame()
	{
		// Escape opens the dialog only on the plain main view, meaning no scenario, conversation
		// or evolution step is running. A second press closes it.
		if(!SS.getIsInScenario() && !CS.gameObject.activeSelf && !WM.getEnableEvolve() && !WM.getIsEvolving())
		{
			if (!ExitGame.activeSelf) {
				// timeScale 0 freezes everything driven by scaled time, including both timers in
				// Update, until CancelExitingGame sets it back to 1.
				Time.timeScale = 0;
				Bfly.ShowElf (false);
				setGirlMonsVisible (false);
				ExitGame.SetActive (true);
			} 
			else 
			{
				CancelExitingGame ();
			}
		}
		else
		{
			Debug.LogWarning("Esc btn is not allowed. SS.isInScenario = " + SS.getIsInScenario() + ", ConvSys's active =" + CS.gameObject.activeSelf);
		}
	}
	public void CancelExitingGame()
	{
		Time.timeScale = 1;
		setGirlMonsVisible (true);
		ExitGame.SetActive (false);
		if (Bfly.getIsInScene ()) {
			Bfly.ShowElf (true);
		}
	}
	//演變選擇      天平功能用
	/// <summary>
	/// Chooses A/B.
	/// </summary>
	/// <param name="index">按下左右兩邊的天秤圖示設定的數字 0 或 1，但為方便計算與下述的演變函數內容擺放方便，手動+1.</param>
	public void ChooseAB(int index)
	{
		index--;	//按左右兩邊的天秤的數字分別是0和1，然後GirlsEvo.cs裡的EvolvePath()入參有設定=0時兩選項都沒選(0)才會直接演變成下一層。故將0設為-1即可滿足條件，否則選擇都會不算入演變
		// Trace: button value 1 becomes 0 and raises ChoiceCount[0], value 2 raises
		// ChoiceCount[1], and value 0 becomes -1 and clears both counts.
		if (index < 0) {
			ChoiceCount [0] = ChoiceCount [1] = 0;
		} else {
			ChoiceCount [index]++;
		}
	}
	public void setIsCountingDown(bool b)
	{
		isCountingDown = b;
	}
	//計時器，轉換時間格式
	private void ConvertFloatToMMSS()
	{
		// Remaining time is shown as truncated minutes and zero-padded seconds. With duration 16
		// and timer 3.4, 12.6 s remain and the text reads 0:12.
		PotionCountdown.text = string.Format("{0}:{1:00}"
			, (int)((potionduration - potiontimer) / 60)
			, (int)((potionduration - potiontimer) % 60));
	}
	public void showBtnsAndConv(bool b)
	{
		Bfly.ShowElf (b);
		BtnGroup.SetActive (b);
		// Hiding disables the follow-up Button component at once. Showing re-enables it only after
		// a 0.05 s delay.
		if (!b) {
			FU.FollowUpBtn.GetComponent<Button>().enabled = b;
		} else {
			StartCoroutine("DelayAndEnableFollowUpBtn");
		}
	}
	IEnumerator DelayAndEnableFollowUpBtn()
	{
		yield return new WaitForSeconds (0.05f);
		FU.FollowUpBtn.GetComponent<Button> ().enabled = true;
	}
	public int getGirlPhase()
	{
		return GirlPhase;
	}
	/// <summary>
	/// 演變用函數-判斷經驗等級是否到達，到達時
	/// </summary>
	/// <param name="_xp">Xp.</param>
	public void gainExp(int _xp)
	{
		xp += _xp;
		// xp counts within the current phase, and LevelExcess[GirlPhase - 1] is that phase's
		// threshold, so GirlPhase must stay between 1 and 5. Example: phase 2 needs 300; xp 160
		// misses the 225 check and passes the 150 one, so conversation 2 shows if it is not done.
		if (xp >= LevelExcess [GirlPhase - 1]) 
		{
			print ("level up threshold");
			if (GirlPhase < 5)
			{
				MS.gameObject.SetActive (false);
				setEnableElfTimerCounting (false);
				xp = 0;		//下一階段所需0經驗值
				GirlPhase++;
				GA.GirlNo = GirlEvoTree [GA.GirlNo].EvolvePath (ChoiceCount).GirlNo;
				if (Bfly.getIsInScene ()) {
					Bfly.ShowElf (false);
				}
				// A girl seen for the first time is recorded in DiaryData. The follow-up button is
				// enabled only when she was already recorded and the new phase is 5.
				if(JUD.DiaryData[GA.GirlNo] == 0)
				{
					JUD.DiaryData[GA.GirlNo] = 1;
				}
				else if(GirlPhase == 5)
				{
					FU.setEnableShowingBtn (true);
				}
				CS.ResetCGPrefab (GA.GirlNo);
				//設定演變進行前換的立繪CG
				GA.evolvePreChangeSprite(GA.GirlNo);
				enableMenuButtons(false);								//重設按鈕狀態，等等接續演變進徑動畫
				setIsCountingDown (false);			//暫停計時
				ChoiceCount[0] = ChoiceCount[1] = 0;	//演變選項旗標歸零，重新紀錄新的選項
				CS.isConvDone[0] = CS.isConvDone[1] = CS.isConvDone [2] = CS.isConvDone [3] = false;
				// Girl 7, for example, starts at slot 28.
				ConvCou = GA.GirlNo * 4;		//重新紀錄對話呼叫編號
			}
			else if (PlayerPrefs.GetInt ("ENDINGPROCESS") == 0)
			{
				// At phase 5 the threshold starts ending scenario 0 only while ENDINGPROCESS is
				// still 0.
				print ("ENDINGPROCESS < 2");
				setGirlMonsVisible (false);
				StartCoroutine (ShowScenarioAndUnlock (0));
			}
			else{
				print ("else case in gainexp");
			}
		} 
		else if (xp >= LevelExcess [GirlPhase - 1] * .75f && CS.isConvDone[3] == false) 
		{
			// At most one conversation opens per call. The checks run from 75% downward, and the
			// spawner and girl are hidden while a conversation shows.
			print ("75% threshold");
			// Only girl 0 also gets button3 turned on for the 75% conversation.
			if (GA.GirlNo == 0) {
				CS.button3.SetActive (true);
			}
			MS.gameObject.SetActive (false);
			GirlObj.SetActive (false);
			CS.DisplayConversation (CS.convRec [ConvCou], ConvCou);
			ConvCou++;
		}
		else if (xp >= LevelExcess [GirlPhase - 1] * .5f && CS.isConvDone[2] == false)
		{
			print ("50% threshold");
			MS.gameObject.SetActive (false);
			GirlObj.SetActive (false);
			CS.DisplayConversation (CS.convRec [ConvCou], ConvCou);
			ConvCou++;
		} 
		else if (xp >= LevelExcess [GirlPhase - 1] * .25f && CS.isConvDone[1] == false) 
		{
			print ("25% threshold");
			MS.gameObject.SetActive (false);
			GirlObj.SetActive (false);
			CS.DisplayConversation (CS.convRec [ConvCou], ConvCou);
			ConvCou++;
		} 
		else if (xp >= 0 && xp < LevelExcess [GirlPhase - 1] * .25f && CS.isConvDone[0] == false) 
		{
			// The 0% conversation fires while xp is still under a quarter of the threshold, for
			// example under 25 in phase 1.
			print ("0% threshold");
			MS.gameObject.SetActive (false);
			GirlObj.SetActive (false);
			CS.DisplayConversation (CS.convRec [ConvCou], ConvCou);
			ConvCou++;
		}
		else{
			doingnothing ();
		}
	}
	/// <summary>
	/// 增加素材
	/// </summary>
	/// <param name="amount">Amount.</param>
	public void gainMaterial(int amount)
	{
		MaterialAmount += amount;
	}
	/// <summary>
	/// 取得素材欄數值
	/// </summary>
	/// <returns>The material amount.</returns>
	public int getMaterialAmount()
	{
		return MaterialAmount;
	}
	/// <summary>
	/// 刷新狀態顯示欄
	/// </summary>
	public void refreshStatusValue()
	{
		// Phase 2 with xp 150 shows 150/300 and a half-full bar. The float cast keeps the ratio
		// from truncating to 0.
		ExpValue.text = xp.ToString () + "/" + LevelExcess [GirlPhase - 1].ToString ();
		ExpBar.value = (float)xp / LevelExcess [GirlPhase - 1];
		MaterialNum.text = MaterialAmount.ToString();
		LvlText.text = GirlPhase.ToString ();
		GirlNameText.text = girlname;
	}
	/// <summary>
	/// 食用薰香/成長劑
	/// </summary>
	/// <param name="_pot_no">Pot no.</param>
	public void UsePotion(int _pot_no)
	{
		// _pot_no selects the name, colour, duration and magic circle. Only 0 and 1 are valid;
		// another index throws at potNames.
		print ("UsePotion " + _pot_no);
		potiontimer = 0;
		PotionEffect.text = potNames [_pot_no];
		PotionEffect.color = potColor [_pot_no];
		// The countdown starts at 0:16 for index 0 and at 0:31 for index 1.
		potionduration = durations [_pot_no] + 1;
		enableTimer = true;
		MagicCircles [_pot_no].enabled = true;
		// The spawner's fixed time stays at 1.0 while the potion lasts; Update restores
		// getFIXED_TIME() when it ends.
		MS.setFixedTime (1.0f);
	}

	public string getName(CharacterClass.Character ch)
	{
		if(ch == CharacterClass.Character.host)
		{
			return hostname;
		}
		return girlname;
	}
	public WanderMode getWM()
	{
		return WM;
	}
	public AdmobController getAdC()
	{
		return AdC;
	}
	public void gainGrowthPot(int _amount)
	{
		GrowthPotAmount += _amount;
	}
	public int getGrowthPotAmount()
	{
		return GrowthPotAmount;
	}
	//輸入人名
	public void receiveNames(string _hostname, string _girlname)
	{
		hostname = _hostname;
		girlname = _girlname;
		refreshStatusValue ();
	}

	public void setGirlMonsVisible(bool b)
	{
		// The girl, the spawner and the spawner's swipe pipeline all follow b. Showing also
		// re-registers the Escape handler.
		GirlObj.SetActive (b);
		MS.gameObject.SetActive (b);
		MS.ContSwipePipelineMT (b);
		if (b == true)
			UICsetEscListener ();
		AdC.ShowBanner ();
	}
	public void UICsetEscListener()
	{
		// Makes ShowExitingGame the Escape action, passing the two strings with it. This runs from
		// Start and from every setGirlMonsVisible(true).
		string[] delPath = { "UIC.setGirlMonsVisible(true)", "ShowExitingGame" };
		escListener.setDel (delPath, new EscapeListener.EscFunc (ShowExitingGame));
	}
	public FollowUp getFU()
	{
		return FU;
	}
	/// <summary>
	/// 關鍵在於何時會呼叫暫停功能。可跟進開始遊戲scene看起。
	/// </summary>
	public void enableMenuButtons(bool b)
	{
		CS.enableMenuButtons (b);
	}
	public void TimeReset()
	{
		StartCoroutine (DelayAndTimeReset ());
	}
	/// <summary>
	/// Covers the screen with the mask and hides the butterfly. It then writes the wiped save,
	/// deletes ENDINGPROCESS, destroys the monsters and loads the Ending scene.
	/// </summary>
	IEnumerator DelayAndTimeReset()
	{
		firstmask.SetActive (true);			//因為這次不會進入First scenario，所以用不到跑馬燈，故即刻啟動放於遮罩中遮蔽。
		Bfly.gameObject.SetActive (false);	//隱藏小精靈隱藏效果
		// Waits for WipeOutData to finish, so the reset save is written before the scene changes.
		yield return StartCoroutine(WipeOutData ());
		PlayerPrefs.DeleteKey ("ENDINGPROCESS");
		setGirlMonsVisible (false);
		MS.DestroyAllMons ();
		// The audio object survives the scene load and fades out there, while the ad controller is
		// destroyed with its banner hidden.
		DontDestroyOnLoad (FindObjectOfType<AudioManager> ().gameObject);
		FindObjectOfType<AudioManager> ().setEnableEffectFadeOut (true);	//音樂帶進結局場景後淡出，淡完自行銷毀
		AdC.HideBanner ();
		Destroy(AdC.gameObject);
		SceneManager.LoadScene ("Ending");
	}
	private void doingnothing()
	{
	}
	public void setGirlStatus(int _girlPhase, int _xp)
	{
		// Sets phase and xp without refreshing the display or checking thresholds.
		GirlPhase = _girlPhase;
		xp = _xp;
	}
	/// <summary>
	///儲存遊玩紀錄 
	/// </summary>
	public void SaveRecord()
	{
		var Tstamp = (System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000;	//現在時間

		JUD.TimeStamp = (int)Tstamp;										//時間戳記

		// ReadRecord respawns this many monsters, plus those owed for the time away.
		JUD.MonarapAmount = MS.Monaraps.Count;

		JUD.GirlNo = GA.GirlNo;

		JUD.GirlName = girlname;
		JUD.HostName = hostname;
		JUD.GirlLevel = GirlPhase;
		JUD.GirlExp = xp;

		JUD.MaterialStore = MaterialAmount;
		JUD.PotionStore = GrowthPotAmount;

		JUD.ExpRatio = MS.getFixedExpRatio ();
		// JUD holds references to CS.isConvDone and ChoiceCount, not copies.
		JUD.isConvDone = CS.isConvDone;

		JUD.ChoiceCounts = ChoiceCount;
		var jsonsaving = JsonMapper.ToJson (JUD);             //將Class儲存成Json類型   

		PlayerPrefs.SetString ("DATASAVING", jsonsaving);   //以 DATASAVING 為Key值將資料存入PlayerPrefs
		print ("SaveRecord successfully");
	}
	void ReadRecord()
	{
		var jsonsaving = PlayerPrefs.GetString("DATASAVING");     //以DATASAVING Key取出PlayerPrefs中的Json資料
		JUD = JsonMapper.ToObject<JsonUserDefault> (jsonsaving);

		long savedTstamp = JUD.TimeStamp;         //取出時間戳記
		var Tstamp = (System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000;          // 現在時間換算成秒數

		// Elapsed seconds divided by the spawner's interval, truncated. For example, 600 s with an
		// interval of 30 gives 20.
		int count = (int)((Tstamp - savedTstamp) / MS.getFIXED_TIME());

		// Run here, not on the spawner: a talk opened by gainExp(0) hides the spawner and would stop it.
		StartCoroutine (MS.DelayAndSpawnMons (JUD.MonarapAmount + count));


		girlname = JUD.GirlName;									//有輸入過的話
		hostname = JUD.HostName;

		GA.GirlNo = JUD.GirlNo;
		GA.evolvePostChangeSprite (GA.GirlNo);
		GirlPhase = JUD.GirlLevel;
		xp = JUD.GirlExp;

		MaterialAmount = JUD.MaterialStore;
		GrowthPotAmount = JUD.PotionStore;

		MS.setFixedExpRatio (JUD.ExpRatio);

		CS.setCGPrefab (JUD.GirlNo);
		// Rebuilt from the girl's base slot plus one per finished conversation. Girl 3 with flags
		// true, true, false, false gives 12 + 2 = 14.
		ConvCou = GA.GirlNo * 4;
		for (int i = 0; i < 4; i++) 
		{
			CS.isConvDone [i] = JUD.isConvDone [i];
			ConvCou = JUD.isConvDone [i] ? ConvCou + 1 : ConvCou;
		}

		// Uses the loaded array itself, so ChoiceCount and JUD.ChoiceCounts are again the same
		// array.
		ChoiceCount = JUD.ChoiceCounts;

		GA.evolvePostChangeSprite (GA.GirlNo);//讀取女孩等立繪
		refreshStatusValue ();
	}
	void OnApplicationQuit () 
	{
		SaveRecord ();
	}
	void OnApplicationFocus(bool isOnFocus)
	{
		int Monstercount = 0;
		// Losing focus saves, records the time and drops the frame rate to 15. Regaining focus
		// restores 60 and spawns one monster per spawner interval spent away.
		if (isOnFocus == false) 
		{
			SaveRecord ();
			epochAtLeft = (System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000;
			if (Application.targetFrameRate > 15) 
			{
				Application.targetFrameRate = 15;
			}
		} 
		else 
		{
			if (Application.targetFrameRate < 60) 
			{
				Application.targetFrameRate = 60;
			}
			epochAtResume = (System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000;
			Monstercount = (int)((epochAtResume - epochAtLeft) / MS.getFIXED_TIME());
			MS.WaitAndSpawnMons (Monstercount);
		}
	}
	void OnApplicationPause()		//在Build之手機上測試時，會先觸發此方法再觸發OnApplicationQuit();
	{
		SaveRecord ();
	}
	//退出遊戲的按鈕，按鈕「結束遊戲」的動作
	public void QuitGame()
	{
		SaveRecord ();
		Application.Quit ();
	}
}
