/*
 * Loads the conversation records from JSON in Awake. DisplayConversation fills the window from a
 * record, disables the menu buttons and stops the countdown. CloseConversation, run by the answer
 * buttons, marks the conversation done and reverses those steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// The conversation window: a question with two answers (girl 0 also gets button3, "neither").
/// convRec holds 4 conversations per girl, girl n's starting at n * 4.
/// </summary>
public class ConversationSys : MonoBehaviour {

	/// <summary>
	/// One flag per conversation slot of the current girl, indexed by convNo % 4.
	/// </summary>
	public bool[] isConvDone = new bool[4];
	public GameObject button3;

	public TextAsset jsondata;
	public List<ConvRecord> convRec = new List<ConvRecord>();

	[System.Serializable]
	public class ConvRecord {
		public int ConvNo;
		public string Question;
		public string AnswerA;
		public string AnswerB;
	}

	public Text QuestionText, AnswerAText, AnswerBText;
	public Image GirlCG;
	public Sprite[] GirlCGs;
	public Button[] MenuButtons;

	private UIController UIC;
	private int convNo;

	void Awake () {
		UIC = FindObjectOfType<UIController> ();

		// A top-level value that is not an array leaves convRec empty. A ConvNo that is not
		// numeric makes int.Parse throw.
		JsonData jd = JsonMapper.ToObject (jsondata.text);
		if (jd.IsArray) {
			for (int i = 0; i < jd.Count; i++) {
				convRec.Add (new ConvRecord () {
					ConvNo = int.Parse (jd [i] ["ConvNo"].ToString ()),
					Question = "" + jd [i] ["Question"],
					AnswerA = "" + jd [i] ["AnswerA"],
					AnswerB = "" + jd [i] ["AnswerB"]
				});
			}
		}
	}

	public void DisplayConversation(ConvRecord rec, int no){
		// Stored so that CloseConversation knows which slot to mark.
		convNo = no;
		// '^' means newline
		QuestionText.text = rec.Question.Replace ('^', '\n');
		AnswerAText.text = rec.AnswerA;
		AnswerBText.text = rec.AnswerB;
		gameObject.SetActive (true);
		enableMenuButtons (false);
		UIC.setIsCountingDown (false);
	}

	// Called by the answer buttons right after UIController.ChooseAB.
	public void CloseConversation(){
		// Maps the overall number to the girl's slot: conversation 6 marks slot 2.
		isConvDone [convNo % 4] = true;
		button3.SetActive (false);
		gameObject.SetActive (false);
		UIC.setGirlMonsVisible (true);
		enableMenuButtons (true);
		UIC.setIsCountingDown (true);
	}

	public void setCGPrefab(int girlNo){
		GirlCG.sprite = GirlCGs [girlNo];
	}

	/// <summary>
	/// Does the same as setCGPrefab. GirlCGs holds 22 sprites, so girlNo runs from 0 to 21.
	/// </summary>
	public void ResetCGPrefab(int girlNo){
		setCGPrefab (girlNo);
	}

	public void enableMenuButtons(bool b){
		for (int i = 0; i < MenuButtons.Length; i++) {
			MenuButtons [i].enabled = b;
		}
	}
}
