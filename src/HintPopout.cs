/*
 * Runs a yes/no confirmation popup for PotionSys, which it finds on a parent. It starts hidden, is
 * shown through setEnablePopout, and closes itself when HintBtn reports a choice.
 */
using UnityEngine;

public class HintPopout : MonoBehaviour
{
    PotionSys PS;
	// Use this for initialization
	void Awake ()
    {
        PS = GetComponentInParent<PotionSys>();
	}

    void Start()
    {
        this.gameObject.SetActive(false);
    }

	// Update is called once per frame
	void Update ()
    {

	}

    public void setEnablePopout(bool b)
    {
        this.gameObject.SetActive(b);
    }

    public void HintBtnClicked(int _btn_no)
    {
        this.gameObject.SetActive(false);
        PS.setButtonClickable(true);
        // Both answers close the popup and make the PotionSys buttons clickable again. Only a
        // non-zero button consumes potions and shows the buttons.
        if (_btn_no == 0)
        {
            print("_btn_no = 0, do nothing.");
        }
        else
        {
            PS.consumePots();
            PS.ShowBtns();
        }
    }
}
