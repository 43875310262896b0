/*
 * A start-up scene that upgrades the JSON record under DATASAVING and then picks the next scene.
 * Awake pads a 19-entry EventData to 20, writes the result back, and clears FIRSTPLAY when no
 * record exists. After 1.5 seconds, Start loads Fin once all of entries 0 to 18 are non-zero and
 * entry 19 is not yet 1. Otherwise it loads GameScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;


public class StartLoading : MonoBehaviour
{

    public GameObject LoadingObj;

    string datasaving = string.Empty;
    private string tmpjsonsaving = string.Empty;
    JsonUserDefault JUD;

    public bool TestEndingMode;

    void Awake()
    {
        datasaving = PlayerPrefs.GetString("DATASAVING");
        tmpjsonsaving = string.Empty;
        if (datasaving != string.Empty) {
            print("Try to fix");
            JUD = JsonMapper.ToObject<JsonUserDefault>(datasaving);

            // Only the EventData length decides whether the record needs upgrading.
            if (JUD.EventData.Length == 19) {
                print("old");
                JsonUserDefault tmpjud = new JsonUserDefault();
                tmpjud.HostName = JUD.HostName;
                tmpjud.GirlName = JUD.GirlName;
                tmpjud.GirlNo = JUD.GirlNo;
                tmpjud.GirlLevel = JUD.GirlLevel;
                tmpjud.GirlExp = JUD.GirlExp;
                tmpjud.MaterialStore = JUD.MaterialStore;
                tmpjud.PotionStore = JUD.PotionStore;
                tmpjud.ExpRatio = JUD.ExpRatio;
                tmpjud.MonarapAmount = JUD.MonarapAmount;
                tmpjud.DiaryData = JUD.DiaryData;

                tmpjud.EventData = new int[20];
                for (int i = 0; i < JUD.EventData.Length; i++) {
                    tmpjud.EventData[i] = JUD.EventData[i];
                    print("tmpjud.EventData[" + i + "]=" + JUD.EventData[i].ToString());
                }
                tmpjud.EventData[19] = 0;

                tmpjud.isConvDone = JUD.isConvDone;
                tmpjud.ChoiceCounts = JUD.ChoiceCounts;
                tmpjud.TimeStamp = JUD.TimeStamp;

                tmpjsonsaving = JsonMapper.ToJson(tmpjud);
                print("old data fixed");
                print(tmpjsonsaving);
            } else {
                print("Already new data");
                // A record that is already in the new layout is stored back unchanged.
                tmpjsonsaving = datasaving;
            }
            PlayerPrefs.SetString("DATASAVING", tmpjsonsaving);
        } else {
            print("ignore");
            PlayerPrefs.DeleteKey("FIRSTPLAY");
        }
    }

    IEnumerator Start () {
        Application.runInBackground = true;
        // Start re-reads PlayerPrefs, so it sees the record Awake upgraded, not the raw one.
        JUD = JsonMapper.ToObject<JsonUserDefault>(PlayerPrefs.GetString("DATASAVING"));

        yield return new WaitForSeconds(1.5f);
        bool detectingbool = true;

        // This uses datasaving as read in Awake, so a player without a saved record always goes to
        // GameScene.
        if (datasaving != string.Empty) {
            // Example: entries 0 to 18 are all 1 and entry 19 is 0. The flag stays true, entry 19
            // is set to 1, the record is saved, and Fin loads. On the next run entry 19 is 1, so
            // GameScene loads.
            for (int i = 0; i < 19; i++) {
                if (JUD.EventData[i] == 0) {
                    detectingbool = false;
                    print("No." + i + " is 0, break");
                    break;
                }
            }

            if (JUD.EventData[19] == 1) {
                print("[19] is 1, set to false");
                detectingbool = false;
            } else if (detectingbool) {
                // Fin shows once: the record keeps [19] = 1, which also opens the last event.
                JUD.EventData[19] = 1;
                PlayerPrefs.SetString("DATASAVING", JsonMapper.ToJson(JUD));
            }
        } else {
            detectingbool = false;
        }

        // TestEndingMode forces Fin without changing the saved record.
        if (TestEndingMode) {
            detectingbool = TestEndingMode;
        }
        
        print(detectingbool);
        if (detectingbool) {
            SceneManager.LoadSceneAsync("Fin");
        } else {
            SceneManager.LoadSceneAsync("GameScene");
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
