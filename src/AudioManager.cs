/*
 * Plays music and sound effects by clip name through three AudioSource fields that this class does
 * not set. BGM and ElfBGM can both play at once. Whether the scenario is running, read from SS,
 * decides which one gets full volume and which is silenced.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    [HideInInspector]
    public AudioSource BGM;

    [HideInInspector]
    public AudioSource SE, ElfBGM;

    public AudioClip[] BGMACs, SEACs;

    ScenarioSys SS;

    bool enableEffectFadeOut;

    void Awake () {
        SS = FindObjectOfType<ScenarioSys> ();
    }

    void Start () {
     
    }

    void Update () {
        if (enableEffectFadeOut) {
            // At 0.0042 per frame, a fade from volume 1 takes about 239 frames and then destroys
            // the whole object, including its sources.
            BGM.volume -= 0.0042f;
            if (BGM.volume <= 0f) {
                enableEffectFadeOut = false;
                Destroy (this.gameObject);
            }
        }
    }

    public void setEnableEffectFadeOut (bool b) {
        enableEffectFadeOut = b;
    }

    public void switchBGMMuteSituation () {
        BGM.mute = !BGM.mute;
        ElfBGM.mute = !ElfBGM.mute;
    }

    public void switchSEMuteSituation () {
        SE.mute = !SE.mute;
    }


    public void changeBGM (string _audio_name) {
        // Inside a scenario the main track is made audible before any early return, so even "-1"
        // restores these volumes.
        if (SS.getIsInScenario ()) {
            BGM.volume = 1f;
            ElfBGM.volume = 0f;
        }
       
        bool playBGM = false;
        // "-1" keeps the current clip playing.
        if (_audio_name == "-1") {
            return;
        }
        if (_audio_name == "-2") {
            BGM.Stop ();// Stops but volume is not set to 0
        }
       
        // Linear search by clip name in which the first match wins; with no match the current clip
        // is left as it is and a warning is logged.
        for (int i = 0; i < BGMACs.Length; i++) {
            if (BGMACs [i].name == _audio_name) {
                BGM.clip = BGMACs [i];
                BGM.Play ();
                playBGM = true;
                break;
            }
        }
        if (playBGM == false) {
            Debug.LogWarning ("_audio_name not found. Exiting.");
        }

     
    }

    public void PlaySE (string _audio_name) {
        bool playSE = false;
        for (int i = 0; i < SEACs.Length; i++) {
            if (SEACs [i].name == _audio_name) {
                SE.PlayOneShot (SEACs [i]);
                playSE = true;
                break;
            }
        }
        if (playSE == false) {
            Debug.LogWarning ("_audio_name not found. Exiting.");
        }
    }

    public void PlayElfBGM () {
        // Outside a scenario only the elf track is heard; inside one it still starts, at zero
        // volume, so it can be raised later without restarting.
        if (!SS.getIsInScenario ()) {
            BGM.volume = 0f;
            ElfBGM.volume = 1f;
           
        } else {
            BGM.volume = 1f;
            ElfBGM.volume = 0f;
        }
        ElfBGM.clip = BGMACs[11];
        ElfBGM.Play ();
    }

    /// <summary>
    /// Raises the already playing elf track back over BGM without restarting it.
    /// </summary>
    public void ContPlayElfBGMAfterScenario () {
        Debug.LogWarning ("ContPlayElfBGMAfterScenario");
        BGM.volume = 0f;
        ElfBGM.volume = 1f;
    }

   
}
