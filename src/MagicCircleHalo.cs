using UnityEngine;

/// <summary>
/// A potion's magic circle: shown and turning while this component is enabled.
/// </summary>
public class MagicCircleHalo : MonoBehaviour {

	private const float degreesPerSecond = 30f;
	private SpriteRenderer SR;
	private float angle = 0f;

	void Awake () {
		SR = GetComponent<SpriteRenderer> ();
		SR.enabled = enabled;
	}

	void OnEnable () {
		SR.enabled = true;
	}

	void OnDisable () {
		SR.enabled = false;
	}

	void Update () {
		angle = (angle + degreesPerSecond * Time.deltaTime) % 360f;
		transform.rotation = Quaternion.Euler (0, 0, angle);
	}
}
