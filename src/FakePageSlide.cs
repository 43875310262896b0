using UnityEngine;

public class FakePageSlide : MonoBehaviour {

    [HideInInspector]
    public MenuSys MS;

    [HideInInspector]
    public SpriteRenderer[] IntentSprites;
    [HideInInspector]
    public TextMesh[] IntentTexts;
    [HideInInspector]
    public TextMesh PageText;

    bool enable3Deffect;

    /// <summary>
    /// Both positions start in MS's local space and become world points in Awake. OutPos is 30
    /// local units to the right of InPos.
    /// </summary>
    Vector3 OutPos = new Vector3(30f, 0f, -1f);
    Vector3 InPos = new Vector3(0f, 0f, -1f);

    Vector3 scaleLarge = Vector3.one * 5f;
    Vector3 scaleNormal = Vector3.one;

    bool enableSlideIn = false;
    bool enableSlideOut = false;

    void Awake() {
        OutPos = MS.transform.TransformPoint(OutPos);
        InPos = MS.transform.TransformPoint(InPos);
        // Scales are divided by MS's x scale over 0.55. For example, an x scale of 1.1 gives a
        // factor of 2, so scaleLarge becomes 2.5.
        scaleLarge /= MS.transform.localScale.x / 0.55f;
        scaleNormal /= MS.transform.localScale.x / 0.55f;
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (enableSlideIn) {
            // A Lerp by 0.15 covers 15% of the remaining gap each frame, so the page eases in and
            // slows near InPos; speed depends on frame rate.
            transform.position = Vector3.Lerp(transform.position, InPos, 0.15f);
            if (enable3Deffect) {
                transform.localScale = Vector3.Lerp(transform.localScale, scaleNormal, 0.15f);
            }

            // Distance2D drops z, so a z offset cannot block the snap.
            if (Distance2D(transform.position, InPos) < 0.05f) {
                transform.position = InPos;
                if (enable3Deffect) {
                    transform.localScale = scaleNormal;
                }
                transform.rotation = Quaternion.Euler(Vector3.zero);

                enableSlideIn = false;
                // changeIntent runs only after arrival, and the fake page then hides itself.
                MS.changeIntent();
                gameObject.SetActive(false);

            }

        }

        if (enableSlideOut) {
            // The slide-out moves at a constant 1 world unit per frame instead of easing.
            transform.position = Vector3.MoveTowards(transform.position, OutPos, 1f);
            if (enable3Deffect) {
                transform.localScale = Vector3.Lerp(transform.localScale, scaleLarge, 0.15f);
            }
            if (Distance2D(transform.position, OutPos) < 0.05f) {
                transform.position = OutPos;
                if (enable3Deffect) {
                    transform.localScale = scaleLarge;
                }
                enableSlideOut = false;
                gameObject.SetActive(false);
            }
        }
    }

    public void SlideIn(FakePageArgv _FPA) {
        replaceIntentInfo(_FPA);
        gameObject.SetActive(true);
        transform.position = OutPos;
        if (enable3Deffect) {
            transform.localScale = scaleLarge;
        }
        // Both slides start tilted by -3.5 degrees. Only slide-in resets the rotation, on arrival.
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -3.5f));
        enableSlideIn = true;
        enableSlideOut = false;
    }

    public void SlideOut(FakePageArgv _FPA) {
        replaceIntentInfo(_FPA);
        gameObject.SetActive(true);
        transform.position = InPos;
        if (enable3Deffect) {
            transform.localScale = scaleNormal;
        }
        enableSlideIn = false;
        enableSlideOut = true;
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -3.5f));
    }

    /// <summary>
    /// The loop runs over IntentSprites.Length, so IntentTexts, passingSprites and passingStrings
    /// need at least that many entries.
    /// </summary>
    void replaceIntentInfo(FakePageArgv _FPA) {
        for (int i = 0; i < IntentSprites.Length; i++) {
            IntentSprites[i].sprite = _FPA.passingSprites[i];
            IntentTexts[i].text = _FPA.passingStrings[i];
        }
        PageText.text = _FPA.passingPageString;
    }

    float Distance2D(Vector3 v1, Vector3 v2) {
        return Vector3.Distance(new Vector3(v1.x, v1.y, 0f), new Vector3(v2.x, v2.y, 0f));
    }

}
