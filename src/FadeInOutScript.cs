/*
 * Moves the alpha of a UI Image on the same object toward a target at a fixed rate each frame,
 * once StartFade is called. If there is no Image, it uses the SpriteRenderer instead. Fading stops
 * when alpha equals the target exactly, which MoveTowards reaches on arrival.
 */
using UnityEngine;

public class FadeInOutScript : MonoBehaviour
{
    bool startFading;

    float fadeValue;
    float fadeSpeed;

    // Update is called once per frame
    void Update()
    {
        if (startFading)
        {
            if (GetComponent<UnityEngine.UI.Image>())
            {
                GetComponent<UnityEngine.UI.Image>().color = new Color(GetComponent<UnityEngine.UI.Image>().color.r, GetComponent<UnityEngine.UI.Image>().color.g, GetComponent<UnityEngine.UI.Image>().color.b, Mathf.MoveTowards(GetComponent<UnityEngine.UI.Image>().color.a, fadeValue, fadeSpeed * Time.deltaTime));
                if (GetComponent<UnityEngine.UI.Image>().color.a == fadeValue)
                {
                    startFading = false;
                }
            }
            else
            {
                GetComponent<SpriteRenderer>().color = new Color(GetComponent<SpriteRenderer>().color.r, GetComponent<SpriteRenderer>().color.g, GetComponent<SpriteRenderer>().color.b, Mathf.MoveTowards(GetComponent<SpriteRenderer>().color.a, fadeValue, fadeSpeed * Time.deltaTime));
                if (GetComponent<SpriteRenderer>().color.a == fadeValue)
                {
                    startFading = false;
                }
            }
        }
    }

    /// <summary>
    /// A call during a fade retargets from the current alpha. Speed is alpha per second, so speed 2
    /// from 1 to 0 takes 0.5 s.
    /// </summary>
    public void StartFade(float value, float speed)
    {
        fadeValue = value;
        fadeSpeed = speed;

        startFading = true;
    }


}
