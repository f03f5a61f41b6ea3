/*
 * Fades a SpriteRenderer's alpha from its color at the moment StartFade is called to a target
 * value over a duration; Update advances the blend each frame until the alpha matches the target.
 */
using UnityEngine;

public class SpriteFade : MonoBehaviour
{
   
    bool startFading;
    float fadeValue;
    float duration;
    float t;
    Color startColor;

    void Update()
    {
        if (startFading )
        {
            if (t < 1)
            {
                     t += Time.deltaTime / duration;
            }
                    // The target keeps the current rgb and changes only alpha. Color.Lerp clamps
                    // t, so once t reaches 1 the result equals the target and the check below can
                    // pass.
                    GetComponent<SpriteRenderer>().color = Color.Lerp(startColor, new Color(GetComponent<SpriteRenderer>().color.r, GetComponent<SpriteRenderer>().color.g, GetComponent<SpriteRenderer>().color.b, fadeValue), t);
                    if (GetComponent<SpriteRenderer>().color.a == fadeValue)
                    {
                        startFading = false;
                    }
         
        }
    }

    /// <summary>
    /// speed is a duration in seconds, not a rate; e.g. 2 at 60 fps advances t by about 0.0083 per
    /// frame.
    /// </summary>
    public void StartFade(float value ,float speed)
    {
        startColor = GetComponent<SpriteRenderer>().color;
        t = 0;
        duration = speed;
       
            fadeValue = value;
            startFading = true;

        


    }
}
