/*
 * Plays the attached audio source the first time an object named "Player" enters the trigger;
 * isActive blocks repeats.
 */
using UnityEngine;

public class TutorialPoint : MonoBehaviour
{

    public bool isActive;
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.name == "Player" && !isActive)
        {
            isActive = true;
            // The audio source is optional; without one the point is only marked active.
            if (GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().Play();
            }
        }
    }
 
}
