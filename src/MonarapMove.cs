/*
 * Moves a creature around a rectangle. It picks a random point, faces it and walks there, then
 * idles for 0.2–0.8 s before it picks again, switching MonarapAnimation between walk and idle.
 * Depth is set from height.
 */
using UnityEngine;

public class MonarapMove : MonoBehaviour {

	public MonarapAnimation MA;
	public bool WanderingMode;
	public float verticalBoundary, portraitBoundary;

	private float speed = 0.01f;
	private bool inWandering;
	private Vector3 target;


	private bool enableTimer;
	private float timer;

	private float maxtime;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		// The z value is -(portraitBoundary - y) / (2 * portraitBoundary). With portraitBoundary
		// 1.6, y = -1.6 gives z = -1 and y = 1.6 gives 0, so lower creatures get a smaller z.
		transform.position = new Vector3 (transform.position.x, transform.position.y, -1 * (portraitBoundary - transform.position.y) / (2 * portraitBoundary));

		if (WanderingMode) {
			if (!inWandering) {
				target = new Vector3 (Random.Range (-1 * verticalBoundary, verticalBoundary), Random.Range (-1.2f - 1 * portraitBoundary, -1.2f + portraitBoundary), transform.position.z);
				if (target.x > transform.position.x) {
					transform.localScale = Vector3.one;
				} else {
					transform.localScale = new Vector3 (-1, 1, 1);
				}
				MA.WalkAnim ();
				inWandering = true;
			} else {
				// The step is a fixed distance per frame and is not scaled by deltaTime.
				transform.position = Vector3.MoveTowards (transform.position, target, speed);

				// The enableTimer check keeps the idle pause from being restarted on later frames
				// while the creature waits at its target.
				if (Distance2D (transform.position, target) < 0.01f && !enableTimer) {
					maxtime = Random.Range (0.2f, 0.8f);
					MA.IdleAnim ();
					enableTimer = true;
				}
			}

			if (enableTimer) {
				timer += Time.deltaTime;
				if (timer > maxtime) {
					timer = 0;
					enableTimer = false;
					inWandering = false;
				}
			}

		}
	}

	float Distance2D(Vector3 v1, Vector3 v2){

		// assume that the direction of z axis is always the same with others, too.
		return Vector3.Distance (new Vector3 (v1.x, v1.y, 0), new Vector3 (v2.x, v2.y, 0));
	}
}
