/*
 * Slides the attached object onto and off the view along x. SlideIn places it at the right-hand
 * off position, tilted, and eases it to the centre. SlideOut places it at the centre and moves it
 * left. Update runs whichever motion flag is set, and each call clears the other flag so that only
 * one motion runs at a time.
 */
using UnityEngine;

public class AboutPageFlip : MonoBehaviour 
{

    bool enableSlideIn = false, enableSlideOut = false;
    Vector3 OutPos = new Vector3(10f, 0f, -3), InPos = new Vector3(0f, 0f, -3f), DesPos = new Vector3(-10f, 0f, -3);

	void Start () {
	
	}
	
	void Update () {

        if (enableSlideIn)
        {
            // Each frame covers 15% of the remaining gap, so from x 10 the first frame reaches
            // 8.5; it snaps once within 0.05 and clears the tilt.
            transform.position= Vector3.Lerp(transform.position, InPos, 0.15f);
            
            if (Distance2D(transform.position, InPos) < 0.05f)
            {
                transform.position = InPos;
                transform.rotation = Quaternion.Euler(Vector3.zero);
                enableSlideIn = false;
            }
        }

        if (enableSlideOut)
        {
            // Moves a fixed 1 unit per frame, so the 10 units from the centre take 10 frames; then
            // it parks at OutPos ready for the next SlideIn.
            transform.position = Vector3.MoveTowards(transform.position, DesPos, 1.0f);

            if (Distance2D(transform.position, DesPos) < 0.05f)
            {
                transform.position = OutPos;
                enableSlideOut = false;
                gameObject.SetActive(false);
            }
        }

	}

    public void SlideIn()
    {
        gameObject.SetActive(true);
        transform.position = OutPos;
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -3.5f));
        enableSlideIn = true;
        enableSlideOut = false;
    }

    public void SlideOut()
    {
        transform.position = InPos;
        enableSlideIn = false;
        enableSlideOut = true;
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -3.5f));
    }

    /// <summary>
    /// Ignores z so that the fixed -3 depth never affects the arrival checks.
    /// </summary>
    float Distance2D(Vector3 v1, Vector3 v2)
    {
        return Vector3.Distance(new Vector3(v1.x, v1.y, 0f), new Vector3(v2.x, v2.y, 0f));
    }

  
}
