using UnityEngine;

public class LoadRotate : MonoBehaviour
{
    float delta;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // One degree per frame around a fixed 65° x tilt, so the spin speed follows the frame
        // rate.
        delta++;
        transform.rotation = Quaternion.Euler(new Vector3(65, 0, delta));
    }
}
