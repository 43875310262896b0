/*
 * A debug panel driven by UI callbacks that reads and overwrites game state held in UIController,
 * MonarapSpawner and GirlAnimation. Opening and closing both go through openCheatWindow, which
 * reloads the input fields from current values each time. The edit methods parse those fields,
 * treat an empty field as zero, and write the result back.
 */
using UnityEngine;
using UnityEngine.UI;

public class test : MonoBehaviour {
    public UIController UIC;
    public PotionSys PS;
    public DiarySys DS;
    public ScenarioSys SS;
    public MonarapSpawner MS;

    public WanderMode WM;
    public GirlAnimation GA;

    public InputField IF_SummonInterval;
    public InputField IF_setxp;
    public Dropdown EvoChoice;
    public Toggle diaryToggle, eventToggle,FPSToggle;

    public GameObject FPS;

    public InputField[] MonsExps;
    public InputField[] MonsMats;
    

    public Text Countdown;
    public InputField[] MaterialAmount;
    public InputField CurrentXP;
    /// <summary>
    /// A loop counter shared by every loop in this class.
    /// </summary>
    private int i;
    private bool isOpen=true;
    void Start () {
        
        
    }
    void Update()
    {
        // Shows the seconds left until ElfTimer reaches ElfMaxTime, rounded to a whole number,
        // every frame.
        Countdown.text = (UIC.ElfMaxTime - UIC.ElfTimer).ToString("f0");
    }

    public void EnableFPS()
    {
        FPS.SetActive(FPSToggle.isOn);
    }
    public void openCheatWindow(){
        // Works as a toggle: with isOpen true, the panel is shown, the girl and monsters are
        // hidden, and isOpen becomes false, so the next call hides the panel and shows them again.
        this.gameObject.SetActive(isOpen);
        UIC.setGirlMonsVisible(!isOpen);
        isOpen = !this.gameObject.activeSelf;
        refreshPageValues();
    }

    public void MaterialUpdate()
    {
        int g = 0, m = 0;
        if (MaterialAmount[0].text != string.Empty)
        {
            g = int.Parse(MaterialAmount[0].text);
        }
        if (MaterialAmount[1].text != string.Empty)
        {
            m = int.Parse(MaterialAmount[1].text);
        }
        // Passes the difference from the current amount so the total ends at the typed value: a
        // current amount of 40 and a field of 100 give a gain of 60, and an empty field brings the
        // total to 0.
        UIC.gainGrowthPot(g - UIC.getGrowthPotAmount());
        UIC.gainMaterial(m - UIC.getMaterialAmount());
        UIC.refreshStatusValue();
        openCheatWindow();
    }

    public void UnlockDiary()
    {
        for (i = 0; i < UIC.JUD.DiaryData.Length; i++)
        {
            UIC.JUD.DiaryData[i] = (diaryToggle.isOn) ? 1 : 0;
        }
        // With the toggle off, every entry is locked except index 0, which is set back to 1.
        if (!diaryToggle.isOn)
        {
            UIC.JUD.DiaryData[0] = 1;
        }
    }

    public void UnlockScenario()
    {
        for (i = 0; i < UIC.JUD.EventData.Length; i++)
        {
            UIC.JUD.EventData[i] = (eventToggle.isOn) ? 1 : 0;
        }
        if (!eventToggle.isOn)
        {
            UIC.JUD.EventData[0] = 1;
        }
    }

    public void UnlockAll()
    {
        for (i = 0; i < UIC.JUD.DiaryData.Length; i++)
        {
            UIC.JUD.DiaryData[i] = 1;
        }
        for (i = 0; i < UIC.JUD.EventData.Length; i++)
        {
            UIC.JUD.EventData[i] = 1;
        }
    }

    public void TestEvoBtn()
    {
        GA.GirlNo = getEvoNo();
        int setvalue = 0;
        if (IF_setxp.text != string.Empty)
        {
            setvalue = int.Parse(IF_setxp.text);
        }
        UIC.setGirlStatus(5, setvalue);
        UIC.QuitGame();
    }
    int getEvoNo()
    {
        // Dropdown indices 0 to 7 map to 10 to 17, and anything higher maps to 21; for example,
        // index 3 gives 13.
        return ((EvoChoice.value < 8) ? EvoChoice.value + 10 : 21);
    }

    public void ExpModify(int IP_no)
    {
        int GetExp = 0;
        if (MonsExps[IP_no].text != string.Empty)
        {
            GetExp = int.Parse(MonsExps[IP_no].text);
        }
        // IP_no indexes both the input array and MS.MXW, so the two must line up entry for entry.
        MS.MXW[IP_no].GainXP = GetExp;
    }
    public void MatModify(int IP_no)
    {
        int GetMat = 0;
        if (MonsMats[IP_no].text != string.Empty)
        {
            GetMat = int.Parse(MonsMats[IP_no].text);
        }
        MS.MXW[IP_no].MaterialNum = GetMat;
    }
    public void SummonElf()
    {
        // Sets the maximum just below the current timer, so the countdown shown in Update turns
        // negative at once.
        UIC.ElfMaxTime = UIC.ElfTimer-0.1f;
    }
    void refreshPageValues()
    {
        // Assumes MonsMats and MS.MXW have at least as many entries as MonsExps.
        for (i = 0; i < MonsExps.Length; i++)
        {
            MonsExps[i].text = MS.MXW[i].GainXP.ToString();
            MonsMats[i].text = MS.MXW[i].MaterialNum.ToString();
        }
        MaterialAmount[0].text = UIC.getGrowthPotAmount().ToString();
        MaterialAmount[1].text = UIC.getMaterialAmount().ToString();
        CurrentXP.text = UIC.xp.ToString();
        
        IF_SummonInterval.text = MS.maxtime.ToString("f0");
    }
    public void ModifyCurrentXp()
    {
        int setxp = 0;
        if (CurrentXP.text != string.Empty)
        {
            setxp = int.Parse(CurrentXP.text);
        }
        UIC.xp = setxp;
        UIC.refreshStatusValue();
    }
    public void ModifySummonMonsInterval()
    {
        float setinterval = 0;
        if (IF_SummonInterval.text != string.Empty)
        {
            setinterval = float.Parse(IF_SummonInterval.text);
        }
        MS.maxtime = MS.fixedtime = setinterval;
    }
}
