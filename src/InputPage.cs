/*
 * Collects two names. If either is empty, an error text shows for 2 seconds. Otherwise the names
 * go to UIController, which also spawns, saves and starts the timer, and the page hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InputPage : MonoBehaviour {
    [HideInInspector]
    public InputField hostname;
    [HideInInspector]
    public InputField girlname;

    [HideInInspector]
    public GameObject errortext;

    UIController UIC;

    void Awake() {
        UIC = GetComponentInParent<UIController>();
    }

    // Use this for initialization
    void Start () {
        // The page starts hidden. UIC is already cached because Awake runs first.
        gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SendNames() {
        if ((hostname.text.Length == 0) || (girlname.text.Length == 0)) {
            // Stopping earlier coroutines restarts the 2-second error display when the user
            // submits again.
            StopAllCoroutines();
            StartCoroutine(ShowAndHideErrorText());
            return;
        } else {
            UIC.receiveNames(hostname.text, girlname.text);
            UIC.setGirlMonsVisible(true);

            FindObjectOfType<MonarapSpawner>().SpawnMonsDirectly(13);

            UIC.gainExp(0);
            UIC.SaveRecord();

            // FIRSTPLAY marks setup as done. StartLoading deletes it when no saved record exists.
            PlayerPrefs.SetInt("FIRSTPLAY", 999);

            UIC.setEnableElfTimerCounting(true);
            gameObject.SetActive(false);
        }
    }

    IEnumerator ShowAndHideErrorText() {
        errortext.SetActive(true);
        yield return new WaitForSeconds(2f);
        errortext.SetActive(false);
    }
}
