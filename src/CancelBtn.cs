/*
 * Closes either a panel or the running scenario. This happens on a collider click, through
 * CloseSystem or SSOnMouseDown, or through the Escape listener that setDel registers. With
 * closeandshowbtns set it restores the UI buttons and returns Escape handling to UIController;
 * otherwise it ends the scenario and registers CBforReassign for Escape. Both paths then show
 * ShowObj, enable EventBtns and resume the countdown.
 */
using UnityEngine;
using System.Collections;

public class CancelBtn : MonoBehaviour {
    UIController UIC;
    public GameObject Obj;
    public GameObject[] ShowObj;
    public BoxCollider2D[] EventBtns;
    ScenarioSys SS;
    AudioManager AM;
    public bool closeandshowbtns = false;
    public CancelBtn CBforReassign;    

    void Awake () {
        UIC = FindObjectOfType<UIController>();
        SS = FindObjectOfType<ScenarioSys>();
        AM = FindObjectOfType<AudioManager>();
    }

	// Use this for initialization
	void Start () {
	
	}

    void Update () {
        
    }

    /// <summary>
    /// Stops the scenario coroutine 0.05 seconds after the close rather than at once.
    /// </summary>
    IEnumerator WaitAndStopCoroutine () {
        yield return new WaitForSeconds(0.05f);
        SS.StopScenarioProceedingCoroutine();
    }

    public void setDel () {
        UIC.escListener.setDel (new string[]{"CancelBtn.setDel()", "OnMouseDown()"}, OnMouseDown);
    }

    void secondDelDoingNothing () {

    }

    public void SSOnMouseDown() {
        OnMouseDown();
    }

    void OnMouseDown () {
        if (closeandshowbtns) {
            UIC.getWM().ContKilling();
            UIC.showBtnsAndConv(true);
            UIC.UICsetEscListener();
            closeObj();
        }
        else {
            closeScenario();
        }

        for (int i = 0; i < ShowObj.Length; i++) {
            ShowObj[i].SetActive(true);       
        }

        UIC.setIsCountingDown(true);

        for (int j = 0; j < EventBtns.Length; j++) {
            EventBtns[j].enabled = true;
        }

        // SS is found only once, in Awake, and may be absent from the scene.
        if (SS != null) {
            SS.enableArrowBtnClickable (true);
        }
        AM.PlaySE("Btn_Close");
    }

    public void CloseSystem() {
        OnMouseDown();
    }

    void closeObj () {
        Obj.SetActive(false);    
    }

    void closeScenario () {
        // The flag is cleared first, so changeBGM below does not force the main track audible and
        // the elf track can take over again.
        SS.setIsInScenario (false);
        StartCoroutine( WaitAndStopCoroutine());
        AM.changeBGM("BGM00");
        if (UIC.Bfly.getIsInScene()) {
            AM.ContPlayElfBGMAfterScenario();
        }
        closeObj();
        Debug.LogWarning("reassign del");
        CBforReassign.setDel();
    }
}
