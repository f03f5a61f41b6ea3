/*
 * Plays effect clips from sounds on the attached AudioSource, cutting off whatever is playing;
 * FixedUpdate mirrors the "Sound" preference into isSoundActive, which gates PlaySound.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioClip[] sounds;
  


    public bool isSoundActive;


    // Use this for initialization
    void Start()
    {
       
    }

   
    public void PlaySound(int soundId)
    {
        if (isSoundActive)
        {
            // Clip 1 plays at 0.3 volume; every other clip resets the volume to 1, so the quiet
            // setting doesn't carry over.
            if (soundId == 1)
            {
                GetComponent<AudioSource>().volume = 0.3f;
            }
            else { GetComponent<AudioSource>().volume = 1f; }
            GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().clip = sounds[soundId];
            GetComponent<AudioSource>().Play();


        }

    }
    void FixedUpdate()
    {

      
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            isSoundActive = true;
        }
        else
        {

            isSoundActive = false;
        }
    }
}
