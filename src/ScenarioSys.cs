/*
 * Loads dialog scripts from JSON text assets and plays one of them as a sequence of lines in a
 * popout. StartDisplayLines or StartDisplayLinesDirectly reads a script into jlist, sets nowindex
 * to 0 and starts the ScenarioProceeding coroutine, which builds the text, swaps the CG and shows
 * the pen button after one second. A click while the popout and pen are showing calls FinishConv.
 * FinishConv either follows Goto to the next entry or, on a negative Goto, ends the scenario: it
 * restores the banner, music and buttons, and runs ending branches when DirectToScenario was
 * called first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;//新增這個，使用List容器
using LitJson;
using UnityEngine.SceneManagement;

public class ScenarioSys:MonoBehaviour{

	[System.Serializable]
	public class ScnClass
	{
		public int ScenarioNo;
		public int Goto;
		public string CGName;
		public string ScenarioText;
		public string BGM;
	}
	/// <summary>
	/// Holds only the script loaded by the latest readJson call, and nowindex indexes into it.
	/// </summary>
	public List<ScnClass> jlist = new List<ScnClass>();

	public TextAsset[] jsondata;

	//preload scenario's graphics
	[HideInInspector]
	public AdmobController AdC;
	[HideInInspector]
	public SpriteRenderer CG;
	[HideInInspector]
	public TextMesh StoryLine;
	[HideInInspector]
	public GameObject PenBtn;
	[HideInInspector]
	public GameObject Popout;
	[HideInInspector]
	public BoxCollider2D[] eventBtns;
	[HideInInspector]
	public CancelBtn CB;
	private bool enableDirectlyClose;
	[HideInInspector]
	public GameObject PopoutCloseBtn;
	[HideInInspector]
	public BoxCollider2D[] arrowBtns;
	public CancelBtn CancelBtnforDel;
	ScenarioFadeIn SFI;
	MenuSys MS;
	InputPage IP;
	UIController UIC;
	AudioManager AM;
	Sprite[] totalCGs;
	int nowindex;

	public bool isInScenario = false;

	
	void Awake()
	{
		SFI = GetComponent<ScenarioFadeIn>();
		MS = GetComponent<MenuSys>();
		IP = FindObjectOfType<InputPage>();
		UIC = FindObjectOfType<UIController>();
		AM = FindObjectOfType<AudioManager>();
		// Sprites are matched against CGName by their asset name, and scripts are picked by their
		// position in jsondata.
		totalCGs = Resources.LoadAll<Sprite>("Sprites/Scenario");
		jsondata = Resources.LoadAll<TextAsset>("Jsons/Scenario");
	}

	void Start ()
	{
		PenBtn.SetActive(false);
		Popout.SetActive(false);
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
		{
			// Clicks are ignored while the pen button is hidden. This covers the one-second wait
			// inside ScenarioProceeding, so a line cannot be advanced before it has finished
			// showing.
			if (Popout.activeSelf && PenBtn.activeSelf) {
				FinishConv();
				PenBtn.SetActive (false);
			} 
		}
	}

	void readJson(int index)
	{

		try
		{
			// Empties the list first so that entries from the previous script cannot be reached
			// through a Goto index.
			while(jlist.Count>0)
			{
				jlist.RemoveAt(0);
			}
		}
		catch (System.Exception e)
		{
			Debug.LogError (e);
		}

		print ("readJson("+index+")");

		// Every element must carry ScenarioNo and Goto values that int.Parse accepts, or the
		// exception leaves readJson. The string fields are built by concatenating the JSON value
		// onto an empty string.
		JsonData jarr = JsonMapper.ToObject (jsondata[index].text);
		if(jarr.IsArray == true)//.IsArray回答wether it's an array
		{
			for(int i=0;i<jarr.Count;i++)//.Count回答the Length of the array
			{
				jlist.Add(new ScnClass{

					ScenarioNo = int.Parse( jarr[i]["ScenarioNo"].ToString()),
					CGName = ""+jarr[i]["CGName"],
					ScenarioText = ""+jarr[i]["ScenarioText"],
					Goto = int.Parse(jarr[i]["Goto"].ToString()),
					BGM = ""+jarr[i]["BGM"]
				});
			}
		}
		else
		{
			Debug.LogError ("jarr.IsArray is false");
		}

	}

	public void enableArrowBtnClickable(bool b)
	{
		arrowBtns[0].enabled = arrowBtns[1].enabled = b;
	}

	//============================================================
	public void FinishConv()
	{
		AM.PlaySE ("Btn_Quill");
		// Goto is used directly as a list position, not matched against ScenarioNo, so entry order
		// in the JSON matters. For example, Goto 2 jumps to the third entry.
		if (jlist [nowindex].Goto >= 0) 
		{
			//if nextScenarioNo = -1 then ={dialog finished}
			nowindex = jlist [nowindex].Goto;
			StoryLine.text = string.Empty;
			StartCoroutine ("ScenarioProceeding");
		} 
		else 
		{
			isInScenario = false;
			AdC.ShowBanner ();
			if(UIC.Bfly.getIsInScene())//if bfly is in scene
			{
				AM.ContPlayElfBGMAfterScenario();//background music transfer
			}
			if (PlayerPrefs.GetInt ("ENDINGPROCESS") != 2) {
				AM.changeBGM ("BGM00");
			}
			enableBtnClick (true);
			Popout.SetActive (false);
			enableArrowBtnClickable (true);
			// Set only by DirectToScenario. Here the cancel button's CloseSystem is run and the
			// flag is cleared, so the next scenario closes normally.
			if (enableDirectlyClose) {
				//直接從CancelBtn關掉，因應結局分支
				CB.CloseSystem ();
				enableDirectlyClose = false;
				//設定結局相關。
				if (PlayerPrefs.GetInt ("FIRSTPLAY") == 0) {
					UIC.setGirlMonsVisible (false);
					IP.gameObject.SetActive (true);
				} else if (PlayerPrefs.GetInt ("ENDINGPROCESS") == 1) {
					UIC.getFU().ShowFollowUpWindow ("SS");
					UIC.enableMenuButtons (false);
					UIC.setGirlMonsVisible (false);
				} else if (PlayerPrefs.GetInt ("ENDINGPROCESS") == 2) {
					//element that user has been saved, vanish all
					UIC.TimeReset ();
				}
			}
		}
	}

	public  void StopScenarioProceedingCoroutine()
	{
		// Stops ScenarioProceeding even in the middle of its wait. Hiding the pen keeps Update
		// from calling FinishConv afterwards.
		StopAllCoroutines ();
        PenBtn.SetActive (false);
	}

	IEnumerator ScenarioProceeding()//displaying dialogs
	{
		bool isCGFound = false;
		string tmpText = string.Empty;
		AM.changeBGM (jlist [nowindex].BGM);
		//Monologue
		for (int i = 0; i < jlist[nowindex].ScenarioText.Length; i++) 
		{
			// Example: the text "Hi @^Bye" with a HostName of "A" becomes "Hi A" followed by a
			// newline and "Bye". The whole string is assigned to StoryLine in one step.
			if (jlist [nowindex].ScenarioText [i] == '^') {
				//output character '^' means newLine.
				tmpText += "\n";
				continue;
			}
			else if(jlist[nowindex].ScenarioText[i] == '@')
			{
				//output character '@' means hostname
				tmpText += UIC.JUD.HostName;
				continue;
			}
			else if(jlist[nowindex].ScenarioText[i] == '#')
			{
				//output character '#' means girlname
				tmpText += UIC.JUD.GirlName;
				continue;
			}
			tmpText +=  jlist [nowindex].ScenarioText [i];
		}
		//CG change
		for (int i = 0; i < totalCGs.Length; i++) 
		{
			// A CGName of "-1" keeps the current sprite without fading. Any other name that
			// matches no loaded sprite leaves the CG unchanged and logs the error.
			if (jlist [nowindex].CGName == "-1") 
			{
				isCGFound = true;
				break;
			}
			if (jlist [nowindex].CGName == totalCGs [i].name) 
			{
				SFI.StartFadeIn ();
				CG.sprite = totalCGs [i];
				isCGFound = true;
				break;
			}
		}
		if (!isCGFound) {
			Debug.LogError ("CG NOT FOUND. PLEASE CHECK.");
		}
		StoryLine.text = tmpText;
		yield return new WaitForSeconds (1f);
		PenBtn.SetActive (true);
	}

	public void StartDisplayLinesDirectly(int _scenario_tag)
	{
		readJson (_scenario_tag);
		isInScenario = true;
		nowindex = 0;
		PenBtn.SetActive (false);
		Popout.SetActive (true);
		StoryLine.text = string.Empty;
		StartCoroutine ("ScenarioProceeding");
        //CG content should be changed LATER, while the scenario is proceeding.
	}

	public void StartDisplayLines(int _btnNo)
	{
		//multiply current page with four, then plus the button number.
		int scenario_tag = ((MS.getCurrentPage()-1) * 4) + _btnNo;

		print ("StartDisplayLines("+scenario_tag+")");
		if (scenario_tag != 19) {
			readJson (scenario_tag);
			isInScenario = true;
			AdC.HideBanner ();
			nowindex = 0;
			PenBtn.SetActive (false);
			Popout.SetActive (true);
			StoryLine.text = string.Empty;
			StartCoroutine ("ScenarioProceeding");
		} 
		else
		{
			//scenario_tag == 19 represents an ending scenario. Thus, the proceeding should skip scenario execution
			//and head toward a biggish acknowledgement scene then solo toward the End scene.
			UIC.getAdC().HideBanner();
			UIC.SaveRecord();
			SceneManager.LoadScene("Fin");
		}
        //CG content should be changed LATER, while the scenario is proceeding.

    }

	public void enableBtnClick(bool b)
	{
		// Needs at least four colliders in eventBtns.
		eventBtns [3].enabled = 
			eventBtns [2].enabled = 
				eventBtns [1].enabled = 
					eventBtns [0].enabled = b;
	}


	public void DirectToScenario()
	{
		// Hides the close button, so the popout ends only when its last line finishes, and
		// FinishConv then shuts the system through CB.
		enableDirectlyClose = true;
		PopoutCloseBtn.SetActive (false);
    }
	public bool getIsInScenario()
	{
		return isInScenario;
	}
	/// <summary>
	/// Unlike assigning isInScenario directly, this also hides or shows the banner to match.
	/// </summary>
	public void setIsInScenario(bool b)
	{
		isInScenario = b;
		if (!b) {
			AdC.ShowBanner ();
		} else {
			AdC.HideBanner ();
		}
	}
	public void PopoutCloseBtnAndSetDel()
	{
		PopoutCloseBtn.SetActive (true);
		//trigger delegate activated
		setScenarioOnDel();
	}
	void setScenarioOnDel()
	{
		string[] trail ={ "ScenarioSys.setScenarioOnDel",
			"CancelBtnforDel.SSOnMouseDown" };
		// Lets the escape listener invoke the cancel button's SSOnMouseDown, passing the trail
		// strings along with it.
		UIC.escListener.setDel (trail, CancelBtnforDel.SSOnMouseDown);
	}
    public UIController getUIC()
    {
        return UIC;
    }
}
