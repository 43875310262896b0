/*
 * Handles taps on a spawned creature. The first tap freezes it and passes it to WanderMode's kill
 * queue. Die later removes it from the spawner's lists, awards its rewards and lets WanderMode
 * move on.
 */
using UnityEngine;

public class MonarapTap : MonoBehaviour {

	public GameObject girl;
	public MonarapSpawner MS;
	public WanderMode WM;

	private int No;
	private bool hasBeenChosen;



	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnMouseDown(){
		if (!hasBeenChosen) {
			hasBeenChosen = true;

			// Turning off the collider and movement blocks further taps and keeps the creature
			// where it was chosen.
			GetComponent<BoxCollider2D> ().enabled = false;
			GetComponent<MonarapMove> ().enabled = false;

			GetComponent<MonarapAnimation> ().IdleAnim ();

			WM.AssignAndAddMT(this);
		}
	}

	public void turnaside(int direction){
		if (direction == 0) {
			transform.localScale = new Vector3 (-1, 1, 1);
		} else {
			transform.localScale = new Vector3 (1, 1, 1);
		}
	}

	public void setNo(int _no){
		No = _no;
	}

	public void beingAtked(){
		GetComponent<MonarapAnimation> ().AtkedAnim ();
		FindObjectOfType<AudioManager> ().PlaySE ("SE_Hit");
	}

	public void Die(){

		// The hidden renderer marks this creature, so the scan below finds it in MS.Monaraps.
		GetComponent<SpriteRenderer> ().enabled = false;

		for (int i = 0; i < MS.Monaraps.Count; i++) {
			if (!MS.Monaraps [i].GetComponent<SpriteRenderer> ().enabled) {
				MS.Monaraps.RemoveAt (i);
			}
		}

		MS.calculateExp (No);
		// This expects the dying creature to be at the front of PipelineMT.
		MS.PipelineMT.RemoveAt (0);

		WM.ContKilling ();

		Destroy (gameObject);

	}

}
