using UnityEngine;

public class HintBtn : MonoBehaviour
{
    public int btn_no;
    public HintPopout HP;

	// Use this for initialization
	void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void OnMouseDown()
    {
        // Only 1 plays the yes sound. HintPopout treats 0 as cancel and any other number as
        // confirm.
        if(btn_no==1)
        {
            FindObjectOfType<AudioManager>().PlaySE("Btn_Yes");
        }
        else
        {
            FindObjectOfType<AudioManager>().PlaySE("Btn_No");
        }
        HP.HintBtnClicked(btn_no);
    }
}
