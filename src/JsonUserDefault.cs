/*
 * A serializable save record stored as JSON. The constructor gives fixed array sizes: 22 diary, 20
 * event, 4 conversation and 2 choice entries, with everything else zero or empty.
 */
using UnityEngine;


[System.Serializable]
public class JsonUserDefault
{
    public string HostName;
    public string GirlName;
    public int GirlNo;
    public int GirlLevel;
    public int GirlExp;
    public int ExpRatio;
    public int[] DiaryData;
    public int[] EventData;
    public int MaterialStore;
    public int PotionStore;
    public bool[] isConvDone;
    public int[] ChoiceCounts;
    public int TimeStamp;
    public int MonarapAmount;

    public JsonUserDefault() {
        HostName = GirlName = string.Empty;
        GirlNo = GirlLevel = GirlExp = MaterialStore = PotionStore = ExpRatio = MonarapAmount = 0;
        DiaryData = new int[22];
        // StartLoading treats an EventData of length 19 as the older layout and pads it to 20.
        EventData = new int[20];
        isConvDone = new bool[4];
        isConvDone[0] = isConvDone[1] = isConvDone[2] = isConvDone[3] = false;
        ChoiceCounts = new int[2];
        ChoiceCounts[0] = ChoiceCounts[1] = 0;
        TimeStamp = 0;
    }
}
