/*
 * A paged menu showing four entries per page. Each entry's title comes from a JSON array loaded in
 * Awake. openinit picks the diary or event unlock flags and draws the page. Each slot shows the
 * entry's sprite and title when its flag is 1, the locked sprite and LockedTitleText otherwise,
 * and an empty sprite and blank title past the end of IntentSpritePool. PageLeft and PageRight
 * change the page and pass a FakePageArgv snapshot to FakePageSlide for the slide animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class MenuSys : MonoBehaviour {
    [HideInInspector]
    public TextMesh PageText;

    [HideInInspector]
    public GameObject PopoutObj;

    public TextAsset jsondata;

    //page text
    [HideInInspector]
    public TextMesh[] EventTexts;
    public string LockedTitleText;

    public Sprite[] IntentSpritePool;

    [HideInInspector]
    public SpriteRenderer[] IntentSprites;

    [HideInInspector]
    public Sprite EmptySprite;

    [HideInInspector]
    public FakePageSlide FPS;

    public int PageNum;
    public Sprite LockedSprite;

    [HideInInspector]
    public AudioManager AM;

    /// <summary>
    /// One-based page number; page p covers entries (p-1)*4 to (p-1)*4+3.
    /// </summary>
    private int currentPage = 1;
    private UIController UIC;

    public List<blockname> jlist = new List<blockname>();

    
    //unlocked message list
    public int[] UnlockedMessages;

    void Awake()
    {
        UIC = FindObjectOfType<UIController>();
        AM = FindObjectOfType<AudioManager>();

        //loading json
        JsonData jdata = JsonMapper.ToObject(jsondata.text);
        // A JSON root that is not an array leaves jlist empty.
        if (jdata.IsArray)
        {
            for (int i = 0; i < jdata.Count; i++)
            {
                jlist.Add(new blockname { Title = "" + jdata[i]["Title"] });
            }
        }
    }
     
	void Start ()
    {
        PageText.text = currentPage + "/" + PageNum;
        // The menu starts hidden once the page counter is set.
        gameObject.SetActive(false); 
	} 
	  
	void Update ()
    {
        
    }

    public void openinit()
    {
        // UnlockedMessages must be set here before any paging or redraw, because those methods
        // index into it.
        if (PopoutObj == null)
            UnlockedMessages = UIC.JUD.DiaryData;
        else
            UnlockedMessages = UIC.JUD.EventData; 

        refreshTitleText(currentPage - 1);
        changeIntent();
    }

    public void PageLeft()
    {
        // Paging left only works while currentPage is above 1. initFPA runs before the decrement,
        // so the slide-out shows the page being left.
        if ((currentPage - 1) > 0)
        {
            AM.PlaySE("Btn_Next");
            FPS.SlideOut(initFPA());
            currentPage--;
            changeIntent();
        }
    }
    public void PageRight()
    {
        // Redraws the current page first. The increment comes before initFPA, so the slide-in
        // receives the new page's contents.
        changeIntent();
         
        if ((currentPage + 1) <= PageNum)
        {
            AM.PlaySE("Btn_Next");
            currentPage++;
            FPS.SlideIn(initFPA());
        }
    }

    public void changeIntent()
    {
        PageText.text = currentPage + "/" + PageNum;

        refreshTitleText(currentPage - 1); 

        // Page 3 gives start 8, so the four slots show entries 8 to 11. UnlockedMessages and jlist
        // need at least IntentSpritePool.Length entries.
        int start = (currentPage - 1) * 4;
        for (int i = 0; i < 4; i++)
        {
            if (IntentSpritePool.Length > start + i)
            {
                IntentSprites[i].sprite = (UnlockedMessages[start + i] == 1) ? IntentSpritePool[start + i] : LockedSprite;
            }
            else
            {
                IntentSprites[i].sprite = EmptySprite;
            }
        }
    }

    private FakePageArgv initFPA()
    {
        int start = (currentPage - 1) * 4;
        int i;
        Sprite[] s=new Sprite[4];
        for (i = 0; i < 4; i++)
        {
            if (start + i < IntentSpritePool.Length)
            {
                s[i] =(UnlockedMessages[start + i]==1)? IntentSpritePool[start + i]:LockedSprite;
            }
            
        }

        // With a pool of 10 on page 3 (start 8), slots 0 and 1 come from s and slots 2 and 3 get
        // EmptySprite.
        Sprite[] sprites = { (start > IntentSpritePool.Length - 1) ? EmptySprite : s[0],
                    (start + 1> IntentSpritePool.Length - 1) ? EmptySprite : s[1],
                    (start + 2> IntentSpritePool.Length - 1) ? EmptySprite : s[2],
                    (start + 3> IntentSpritePool.Length - 1) ? EmptySprite : s[3] };
        string[] Title = new string[4];
        for (i = 0; i < 4; i++)
        {
            if (start + i < IntentSpritePool.Length)
            {
                Title[i] = UnlockedMessages[start+i] == 1?jlist[start+i].Title: LockedTitleText;
            }
            else
            {
                Title[i] = " ";
            } 
        }

        return new FakePageArgv(sprites, Title, currentPage + "/" + PageNum);
    }


    public void PopObjOut()
    {
        PopoutObj.SetActive(true);
    }

    public int getCurrentPage()
    {
        return currentPage;
    }
    public int[] getUnlockedMessages()
    {
        return UnlockedMessages;
    }

    /// <summary>
    /// index is the zero-based page, so slot i shows entry index*4+i.
    /// </summary>
    private void refreshTitleText(int index)
    { 
        for (int i = 0; i < 4; i++)
        {
            if (index * 4 + i < IntentSpritePool.Length)
            {
                EventTexts[i].text = UnlockedMessages[index * 4 + i] == 1 ? jlist[index * 4 + i].Title : LockedTitleText;
            }
            else
            {
                EventTexts[i].text = " ";
            }
        }
    }

    /// <summary>
    /// Holds one JSON entry's title, read through the indexes used above.
    /// </summary>
    [Serializable]
    public class blockname
    {
        public string Title;
    }
}
