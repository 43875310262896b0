/*
 * Fades its sprite to transparent white by moving 2.5% of the remaining way each frame. Once alpha
 * reaches 0.01 or lower, it snaps the sprite to fully clear and disables itself.
 */
using UnityEngine;

public class MaskFadeOut : MonoBehaviour
{
    public SpriteRenderer selfSR;
    
    void Start()
    {
        
    }

    void Update()
    {
        selfSR.color = Vector4.Lerp(selfSR.color, new Vector4(1, 1, 1, 0), 0.025f);

        if(selfSR.color.a<=0.01f)
        {
            selfSR.color = new Vector4(1, 1, 1, 0);
            this.enabled = false;
        }
    }
}
