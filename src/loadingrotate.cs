using UnityEngine;

public class loadingrotate : MonoBehaviour {

    private float rotatetimer;
    private float angle;
    private float thresholdtime=0.15f;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        rotatetimer += Time.deltaTime;
        // Turns 30° clockwise every 0.15 s, which is twelve ticks or 1.8 s per turn.
        if(rotatetimer>=thresholdtime)
        {
            angle -= 30f;
            angle = angle % 360f;  
            transform.rotation = Quaternion.Euler(0.0f, 0.0f, angle);
            rotatetimer = 0f;
        }
        
	}
}
