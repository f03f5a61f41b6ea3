/*
 * Plays background music from musics on the attached AudioSource and follows the "Music"
 * preference every physics step, starting clip 0 when the preference is on and nothing is playing,
 * and stopping playback when it is off. talkFlag ducks the volume, and CheckFadeFlag, run every
 * 0.1 seconds, sets fadeOutFlag whenever the loaded level is not "Menu".
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public AudioClip[] musics;

    public bool isMusicActive;
    public bool fadeOutFlag;
    public bool talkFlag;

    // Use this for initialization
    void Start()
    {
        InvokeRepeating("CheckFadeFlag",0.1f,0.1f);

    }

    void NotificationCheck()
    {


    }

    void CheckFadeFlag()
    {
        if (Application.loadedLevelName != "Menu")
        {
            fadeOutFlag = true;
        }
        else
        {
            fadeOutFlag = false;
        }
    }

    /// <summary>
    /// Does nothing unless an earlier FixedUpdate saw the preference as on; otherwise it restarts
    /// the source with the chosen clip.
    /// </summary>
    public void PlaySound(int soundId)
    {
        if (isMusicActive)
        {

            GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().clip = musics[soundId];
            GetComponent<AudioSource>().Play();

        }
    }
    void FixedUpdate()
    {

        if (talkFlag)
        {
            // Volume eases toward 0.05 while talkFlag is set and toward 0.7 otherwise, closing a
            // deltaTime fraction of the remaining gap each step.
            GetComponent<AudioSource>().volume = Mathf.Lerp(GetComponent<AudioSource>().volume, 0.05f, Time.deltaTime);
        }

        else
        {
            GetComponent<AudioSource>().volume = Mathf.Lerp(GetComponent<AudioSource>().volume, 0.7f, Time.deltaTime);

        }

        // Only the value 1 means on; a missing key reads as 0 and counts as off.
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            if (!GetComponent<AudioSource>().isPlaying)
            {
                // isMusicActive still holds the previous step's value here, so right after the
                // preference turns on PlaySound skips and playback starts one step later.
                PlaySound(0);
            }
            isMusicActive = true;
        }
        else
        {
            isMusicActive = false;
            if (GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Stop();
            }
        }
    }
}
