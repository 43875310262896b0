/*
 * Fades a CG sprite from clear to opaque white and the story text from clear to opaque black. Each
 * color channel moves 0.025 per frame, about 40 frames in all. The fade waits until StartFadeIn
 * enables it.
 */
using UnityEngine;

public class ScenarioFadeIn : MonoBehaviour {

	[HideInInspector]
	public SpriteRenderer CG;
	[HideInInspector]
	public TextMesh StoryLines;
	private float speed = 0.025f;

	void Awake () {
		CG.color = StoryLines.color = new Vector4 (1, 1, 1, 0);
		enabled = false;
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		CG.color = Vector4.MoveTowards (CG.color, Vector4.one, speed);
		StoryLines.color = Vector4.MoveTowards (StoryLines.color, new Vector4 (0, 0, 0, 1), speed);
		if (CG.color.a >= 0.999f) {
			enabled = false;
		}
	}

	public void StartFadeIn(){
		initColor ();
		enabled = true;
	}

	private void initColor() {
		CG.color = new Vector4 (1, 1, 1, 0);
		StoryLines.color = Vector4.zero;
	}
}
