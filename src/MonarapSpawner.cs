/*
 * Spawns creature prefabs at random spots on a timer, up to 25 tracked at once. It picks the
 * prefab by per-phase weights loaded from a JSON array in Awake. Each spawn is linked to this
 * spawner, the girl object and the WanderMode, so a tap on it can queue it for killing.
 * calculateExp later turns a killed creature's entry into experience and material on the
 * UIController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class MonarapSpawner : MonoBehaviour {

	public GameObject[] MonsObj;

	/// <summary>
	/// This is the cap on Monaraps.Count. Update, DelayAndSpawnMons and MaxSpawn check it;
	/// SpawnMonsDirectly does not.
	/// </summary>
	private int MAX_SPAWN_AMOUNT = 25;
	private float FIXED_TIME = 4f;

	private float verticalBoundary = 2.3f, portraitBoundary = 1.6f;

	public float timer;
	public List<GameObject> Monaraps = new List<GameObject>();
	private bool enableSpawn = false;

	public float maxtime = 4f;
	public float fixedtime = 4f;

	// this variable applies to all the system
	private int exp_ratio = 1;
	private int fixed_exp_ratio = 1;

	public TextAsset jsondata;

	/// <summary>
	/// Creatures are queued here for killing in tap order. MonarapTap.Die removes entries from the
	/// front, and ContSwipePipelineMT goes on only while the queue is not empty.
	/// </summary>
	public List<MonarapTap> PipelineMT = new List<MonarapTap>();		// Combo system
	private UIController UIC;

	private GameObject girl;
	private WanderMode WM;


	/// <summary>
	/// Entries match MonsObj by position: the index RandomPicking returns is used directly as a
	/// MonsObj index, so the JSON array and MonsObj must be in the same order.
	/// </summary>
	public List<MonsterXpWeight> MXW = new List<MonsterXpWeight>();		// to be specific for how many magarets the girl gains

	[System.Serializable]
	public class MonsterXpWeight{
		public int MonsNo;			// index of the array 
		public int MaterialNum;		// matters nothing on game design
		public int GainXP;			// 怪物吃了給的經驗值
		public int Weight1;			// 第一時期的機率
		public int Weight2;
		public int Weight3;
		public int Weight4;
		public int Weight5;
	}

	public float getFIXED_TIME(){
		return FIXED_TIME;
	}

	void Awake(){

		// Any inspector values of maxtime and fixedtime are overwritten with FIXED_TIME.
		maxtime = fixedtime = FIXED_TIME;

		UIC = GameObject.Find ("Canvas").GetComponent<UIController> ();
		girl = GameObject.Find ("Girl");
		WM = FindObjectOfType<WanderMode> ();


		// Every element needs all eight fields, each read through ToString and int.Parse. If the
		// root is not an array, MXW stays empty.
		JsonData jd = JsonMapper.ToObject(jsondata.text);

		// ready for the logic
		if(jd.IsArray){
			for(int i = 0; i < jd.Count; i++){
				MXW.Add(new MonsterXpWeight(){
					MonsNo = int.Parse(jd[i]["MonsNo"].ToString()),
					MaterialNum = int.Parse(jd [i] ["MaterialNum"].ToString ()),
					GainXP = int.Parse(jd[i]["GainXP"].ToString()),
					Weight1 = int.Parse(jd[i]["Weight1"].ToString()),
					Weight2 = int.Parse(jd[i]["Weight2"].ToString()),
					Weight3 = int.Parse(jd[i]["Weight3"].ToString()),
					Weight4 = int.Parse(jd[i]["Weight4"].ToString()),
					Weight5 = int.Parse(jd[i]["Weight5"].ToString())
				});
			}
		}
	}

	/// <summary>
	/// Timed spawning starts only 0.1 s after Start.
	/// </summary>
	IEnumerator Start(){
		yield return new WaitForSeconds (0.1f);
		enableSpawn = true;
	}
	
	// Update is called once per frame
	void Update () {

		if (enableSpawn) {
			timer += Time.deltaTime;
			if (timer >= maxtime) {

				if (Monaraps.Count < MAX_SPAWN_AMOUNT) {
					SpawnMons ();
				}
				maxtime = fixedtime;
				timer = 0;
			}
		}
	}

	/// <summary>
	/// This is a weighted pick, with the girl's phase choosing the Weight column. Weights 5, 3, 2
	/// give a total of 10; a roll of 6 passes 5 and stops at 5+3=8, returning index 1. For a phase
	/// outside 1–5 all weights stay 0, so Random.Range(0, 0) gives 0, no entry matches, and 0 is
	/// returned after an error is logged.
	/// </summary>
	int RandomPicking(){

		int totalweight = 0, result = 0, tmp = 0;
		int[] currentWeight = new int[MXW.Count];


		// DON't DELETE IT
		// initialize the currentWeight with the corresponding weights.
		switch (UIC.getGirlPhase ()) {
		case 1:
			for (int i = 0; i < MXW.Count; i++) {
				currentWeight [i] = MXW [i].Weight1;
				totalweight += currentWeight [i];
			}
			break;
		case 2:
			for (int i = 0; i < MXW.Count; i++) {
				currentWeight [i] = MXW [i].Weight2;
				totalweight += currentWeight [i];
			}
			break;
		case 3:
			for (int i = 0; i < MXW.Count; i++) {
				currentWeight [i] = MXW [i].Weight3;
				totalweight += currentWeight [i];
			}
			break;
		case 4:
			for (int i = 0; i < MXW.Count; i++) {
				currentWeight [i] = MXW [i].Weight4;
				totalweight += currentWeight [i];
			}
			break;
		case 5:
			for (int i = 0; i < MXW.Count; i++) {
				currentWeight [i] = MXW [i].Weight5;
				totalweight += currentWeight [i];
			}
			break;
		default:
			break;
		}

		result = Random.Range (0, totalweight);			// because of Random.Range(int, int), limits: 0 <= result < totalweight;
		tmp = 0;
		for (int i = 0; i < MXW.Count; i++) {
			tmp += currentWeight [i];
			if (result < tmp) {
				return i;
			}
		}

		Debug.LogError ("Something unexpected happened. RandomPicking() didn't get random nunber successfully. Return default value 0.");
		return 0;
	}

	public void SpawnMonsDirectly(int amount){
		for (int i = 0; i < amount; i++) {
			SpawnMons ();
		}
	}

	public void WaitAndSpawnMons(int MonsAmount){

		if (gameObject.activeSelf) {
			StartCoroutine (DelayAndSpawnMons (MonsAmount));
		}
	}

	public IEnumerator DelayAndSpawnMons(int MonsAmount){
		
		yield return new WaitForSeconds (0.1f);

		// The request is capped by both the limit and the free slots. For example, 30 requested
		// with 20 alive spawns min(25, 5) = 5.
		int spawnamount = MonsAmount < MAX_SPAWN_AMOUNT ? MonsAmount : MAX_SPAWN_AMOUNT;
		int allowamount = MAX_SPAWN_AMOUNT - Monaraps.Count;

		// PRECONDITION: MAX_SPAWN_AMOUNT >= Monaraps.Count!!
		allowamount = allowamount > spawnamount ? spawnamount : allowamount;
		for (int i = 0; i < allowamount; i++) {
			SpawnMons ();
		}
	}

	void SpawnMons(){

		int SpawnMonsNo = RandomPicking ();

		GameObject SpawnObj = (GameObject)Instantiate (MonsObj[SpawnMonsNo], Vector3.zero, Quaternion.identity);
		SpawnObj.transform.SetParent (transform);
		// The position is set after parenting, and the depth is the spawner's own z.
		SpawnObj.transform.position = new Vector3 (Random.Range (-1 * verticalBoundary, verticalBoundary), Random.Range(-1.2f - 1 * portraitBoundary, -1.2f + portraitBoundary), transform.position.z);
		SpawnObj.GetComponent<MonarapMove> ().enabled = true;
		SpawnObj.GetComponent<MonarapTap> ().girl = girl;
		SpawnObj.GetComponent<MonarapTap> ().MS = this;
		SpawnObj.GetComponent<MonarapTap> ().setNo (SpawnMonsNo);
		SpawnObj.GetComponent<MonarapTap> ().WM = WM;
		Monaraps.Add (SpawnObj);
	}

	// this is a demo function to spawn the monsters for the demands of the clients.
	public void MaxSpawn(){
		
		while (Monaraps.Count < MAX_SPAWN_AMOUNT) {
			SpawnMons ();
		}
	}

	public void calculateExp(int _no){
		// Experience is GainXP times both ratios; for example, GainXP 10 with ratios 2 and 3 gives
		// 30.
		UIC.gainExp(MXW[_no].GainXP * exp_ratio * fixed_exp_ratio);
		UIC.gainMaterial (MXW[_no].MaterialNum);
		UIC.refreshStatusValue ();
	}

	public void setFixedTime(float _value){
		fixedtime = _value;

		// Lowering fixedtime also shortens the wait in progress. A higher value only applies from
		// the next cycle, because Update copies fixedtime into maxtime after each tick.
		if (maxtime > fixedtime) {
			maxtime = fixedtime;
		}
	}

	public int getFixedExpRatio(){
		return fixed_exp_ratio;
	}

	public void setFixedExpRatio(int _ratio){
		fixed_exp_ratio = _ratio;
	}

	public void setExpRatio(int _ratio){
		exp_ratio = _ratio;
	}

	public int getExpRatio(){
		return exp_ratio;
	}

	public void DestroyAllMons(){
		
		try {
			// Each object leaves the list before it is destroyed, and resetting the timer restarts
			// the spawn wait.
			while (Monaraps.Count > 0) {
				GameObject go = Monaraps [0];
				Monaraps.RemoveAt (0);
				Destroy (go);
			}
			timer = 0;
		} catch (System.Exception ex) {
			Debug.LogError (ex);
		}

	}

	public void ContSwipePipelineMT(bool b){		// 當消失動畫結束後, SendMessage給下一顆球
		if (b && PipelineMT.Count > 0) {
			WM.MSKillMT ();
		}
	}

	public float getMaxTime(){
		return maxtime;
	}
}
