/*
 * Forwards a click to BA with the Btn_no set in the Inspector, resumes music through the scene's
 * Butterfly, and plays a yes sound for positive numbers, or a no sound for zero or negative ones.
 */
using UnityEngine;

public class ButterflyBtn : MonoBehaviour {
    public int Btn_no;

    [HideInInspector]
    public ButterflyAd BA;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}
    void OnMouseDown ()
    {
        BA.BtnClick(Btn_no);

        FindObjectOfType<Butterfly>().resumeBGM();
        if (Btn_no > 0) {
            FindObjectOfType<AudioManager> ().PlaySE("Btn_Yes");
        } else {
            FindObjectOfType<AudioManager> ().PlaySE("Btn_No");
        }
    }

}
