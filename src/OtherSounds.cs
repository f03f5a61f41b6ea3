/*
 * Plays effect clips from sounds on the attached AudioSource; FixedUpdate copies the "Sound"
 * preference into isSoundActive each physics step, and that flag gates PlaySound.
 */
using UnityEngine;

public class OtherSounds : MonoBehaviour
{
    public AudioClip[] sounds;
  


    public bool isSoundActive;


    // Use this for initialization
    void Start()
    {
       
    }

   
    public void PlaySound(int soundId)
    {
        // A request that arrives while a clip is still playing is dropped rather than cutting the
        // clip off.
        if (isSoundActive && !GetComponent<AudioSource>().isPlaying)
        {
          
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
