/*
 * Shows a timed speech bubble for the girl character. Lines are loaded from a JSON array in Awake.
 * DisplayDialog picks a random line, turns '^' into line breaks, activates the bubble and starts a
 * 3-second timer. When the timer runs out, closeDialog hands control back to WanderMode and hides
 * the bubble.
 */
using UnityEngine;
using System.Collections.Generic;

public class GirlDiaSys : MonoBehaviour
{
    public TextAsset jsondata;
    Transform TheGirl;
    TextMesh DiaText;
    WanderMode WM;

    bool enableShowDialog = false;

    float showingtimer = 0;
    float totaltime = 3;

    [System.Serializable]
    public class DialogJson
    {
        public string GirlNo;
        public string DiaNo;
        public string DiaText;
    }

    public List<DialogJson> jlist = new List<DialogJson>();

    void Awake()
    {
        TheGirl = GameObject.Find("TheGirl").transform;
        DiaText = GetComponentInChildren<TextMesh>();
        WM = FindObjectOfType<WanderMode>();

        // Only a top-level JSON array is read, and its entries are appended in file order. Any
        // other shape leaves jlist empty.
        LitJson.JsonData jJsondata = LitJson.JsonMapper.ToObject(jsondata.text);
        if (jJsondata.IsArray)
        {
            for (int i = 0; i < jJsondata.Count; i++)
            {
                jlist.Add(new DialogJson()
                {
                    GirlNo = string.Empty + jJsondata[i]["GirlNo"],
                    DiaNo = string.Empty + jJsondata[i]["DiaNo"],
                    DiaText = string.Empty + jJsondata[i]["DiaText"]
                });
            }
        }
    }

    void Start()
    {

    }

    void Update()
    {
        // The text's x scale stays at one tenth of TheGirl's x scale, so it follows that object's
        // horizontal flips.
        DiaText.transform.localScale=new Vector3(TheGirl.transform.localScale.x*0.1f,DiaText.transform.localScale.y,DiaText.transform.localScale.z);

        if (enableShowDialog)
        {
            showingtimer += Time.deltaTime;
            if (showingtimer >= totaltime)
            {
                // closeDialog deactivates this object, which stops Update from running until
                // DisplayDialog reactivates it.
                closeDialog();
            }
        }
    }

    public void closeDialog()
    {
        showingtimer = 0;
        enableShowDialog = false;

        // Lets WanderMode choose between wandering and attacking, depending on whether monsters
        // are queued.
        WM.BehaviorModeRecovery();
        this.gameObject.SetActive(false);
    }

    public void DisplayDialog(int _GirlNo)
    {
        int _DiaNo = Random.Range(0, 5);
        string txt=string.Empty;
        // Copies the line character by character, replacing each '^' with a newline.
        for (int i = 0; i < jlist[_GirlNo * 5 + _DiaNo].DiaText.Length; i++)
        {
            if (jlist[_GirlNo * 5 + _DiaNo].DiaText[i] == '^')
            {
                txt += "\n";
            }
            else
            {
                txt += jlist[_GirlNo * 5 + _DiaNo].DiaText[i];
            }
        }
        DiaText.text = txt;
        this.gameObject.SetActive(true);

        // The timer is reset here so that a fresh dialog always gets the full totaltime.
        showingtimer = 0;
        enableShowDialog = true;
    }

    public bool getEnableShowDialog()
    {
        return enableShowDialog;
    }
}
