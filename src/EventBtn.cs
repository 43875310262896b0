/*
 * Handles clicks on a menu slot button. Each button works in one of two modes: it starts a
 * scenario playback through ScenarioSys, or it opens a diary entry through DiarySys. The slot's
 * page position is turned into an overall index, and that index is checked against the MenuSys
 * unlock flags before anything runs.
 */
using UnityEngine;

public class EventBtn : MonoBehaviour
{
    [HideInInspector]public ScenarioSys SS;
    [HideInInspector]public DiarySys DS;
    [HideInInspector]public ScenarioFadeIn SFI;
    public int BtnNo;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void OnMouseDown()
    {
        print("EventBtn No." + BtnNo + " has been clicked");
        FindObjectOfType<AudioManager>().PlaySE("Btn_Next");

        int TrueBtnNo;
        MenuSys MS;
        // SFI decides the mode. When it is assigned, the button drives ScenarioSys; otherwise it
        // uses DiarySys, so only the references for one mode need to be set.
        if (SFI != null)
        {
            MS = SS.GetComponent<MenuSys>();
            // Pages hold four buttons. For example, button 1 on page 2 maps to (2-1)*4+1 = 5, and
            // the flag at that index must be 1 for the entry to be unlocked.
            TrueBtnNo = (MS.getCurrentPage() - 1) * 4 + BtnNo;
            if (MS.getUnlockedMessages()[TrueBtnNo] == 1)
            {
                SS.PopoutCloseBtnAndSetDel();
                SFI.StartFadeIn();
                SS.enableArrowBtnClickable(false);
                // StartDisplayLines is given the on-page BtnNo, not the computed TrueBtnNo.
                SS.StartDisplayLines(BtnNo);
                SS.enableBtnClick(false);
            }
        }
        else
        {
            MS = DS.GetComponent<MenuSys>();
            TrueBtnNo = (MS.getCurrentPage() - 1) * 4 + BtnNo;
            // Indexes past the last diary CG do nothing, so unused slots on the final page can be
            // clicked harmlessly.
            if (TrueBtnNo < DS.DiaryCGs.Length)
            {
                if (MS.getUnlockedMessages()[TrueBtnNo] == 1)
                {
                    DS.PopDiaryOut(TrueBtnNo);
                    DS.enableArrowBtnClickable(false);
                }
            }
        }
    }

    /// <summary>
    /// Starts a scenario the same way as a click. It skips the page mapping, the unlock check and
    /// the close-button popout, and passes the given number straight on.
    /// </summary>
    public void CallScenarioSysDirectly(int _unlocknum)
    {
        SFI.StartFadeIn();
        SS.enableArrowBtnClickable(false);
        SS.StartDisplayLinesDirectly(_unlocknum);
        SS.enableBtnClick(false);
    }
}
