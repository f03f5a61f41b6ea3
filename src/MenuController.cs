/*
 * Runs the main menu: it keeps the music and sound settings in PlayerPrefs, shows their on and off
 * icons, animates the settings panel in and out, and loads other scenes. Awake sets
 * CheckPointIndex to 0 and, on the first run, turns music and sound on. Start then copies the
 * stored flags into soundIsActive and musicIsActive before drawing the icons. The toggles write
 * the stored flag and the matching field together, so the two stay in step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{


    public GameObject logo;
    public bool soundIsActive;
    public bool musicIsActive;
    public GameObject soundPassiveObject;
    public GameObject musicPassiveObject;

    /// <summary>
    /// Guards OpenScene so that only one delayed scene load starts; it becomes true again only when
    /// Awake runs.
    /// </summary>
    public bool isActive;
    public GameObject restoreButton;
    public GameObject playButton;
    public GameObject customizeButton;
    public GameObject settingsButton;
    public GameObject settingsPanel;
    private Vector3 settingsPanelSize;
    public GameObject canvas;
    void Awake()
    {
        PlayerPrefs.SetInt("CheckPointIndex", 0);
        canvas = GameObject.Find("Canvas");
        isActive = true;
        // GetInt returns 0 for a missing key, so on the first run both settings are stored as 1
        // and First is set so this runs once.
        if (PlayerPrefs.GetInt("First") == 0)
        {
            PlayerPrefs.SetInt("Music", 1);
            PlayerPrefs.SetInt("Sound", 1);

            PlayerPrefs.SetInt("First", 1);
        }
    }
    void Start()
    {
       

        if (PlayerPrefs.GetInt("Music") == 1)
        {
            musicIsActive = true;
        }
        else
        {
            musicIsActive = false;
        }
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            soundIsActive = true;
        }
        else
        {
            soundIsActive = false;
        }
        CheckMusic();
        CheckSound();
      
        // Starts after 0.1 seconds and repeats every second, each time hiding the restore button's
        // image.
        InvokeRepeating("CheckRestoreButton", .1f, 1f);
    }
    void CheckRestoreButton()
    {
        restoreButton.GetComponent<Image>().enabled = false;
    }

    /// <summary>
    /// The parameter isActive hides the field of the same name, so this method does not touch the
    /// OpenScene guard.
    /// </summary>
    public void ActivateSettingsPanel(bool isActive)
    {
        if (isActive)
        {
            iTween.ScaleTo(playButton, iTween.Hash("scale", Vector3.zero, "time", .2f, "easetype", iTween.EaseType.linear));
            iTween.ScaleTo(customizeButton, iTween.Hash("scale", Vector3.zero, "time", .2f, "easetype", iTween.EaseType.linear));
            iTween.ScaleTo(settingsButton, iTween.Hash("scale", Vector3.zero, "time", .2f, "easetype", iTween.EaseType.linear));
            iTween.ScaleTo(restoreButton, iTween.Hash("scale", Vector3.zero, "time", .2f, "easetype", iTween.EaseType.linear));
            // The panel grows to 0.2 scale rather than 1 over 0.5 seconds with easeOutBack, while
            // the four buttons shrink to zero in 0.2 seconds.
            iTween.ScaleTo(settingsPanel, iTween.Hash("scale", Vector3.one * .2f, "time", .5f, "easetype", iTween.EaseType.easeOutBack));

            logo.SetActive(false);

        }
        else
        {
            iTween.ScaleTo(playButton, iTween.Hash("scale", Vector3.one, "time", .5f, "easetype", iTween.EaseType.easeOutBack));
            iTween.ScaleTo(customizeButton, iTween.Hash("scale", Vector3.one, "time", .5f, "easetype", iTween.EaseType.easeOutBack));
            iTween.ScaleTo(settingsButton, iTween.Hash("scale", Vector3.one, "time", .5f, "easetype", iTween.EaseType.easeOutBack));
            iTween.ScaleTo(restoreButton, iTween.Hash("scale", Vector3.one, "time", .5f, "easetype", iTween.EaseType.easeOutBack));

            logo.SetActive(true);
            iTween.ScaleTo(settingsPanel, iTween.Hash("scale", Vector3.zero, "time", .3f, "easetype", iTween.EaseType.linear));

        }
    }


    public void Back()
    {
        // Every child of the canvas is shown except the last one, which is hidden.
        for(int i=0;i<canvas.transform.childCount;i++){

            if(i==canvas.transform.childCount-1){
                canvas.transform.GetChild(i).gameObject.SetActive(false);

            }else{
                canvas.transform.GetChild(i).gameObject.SetActive(true);
            }
        }

      
    }


    public void OpenScene(string levelName)
    {

        if (levelName == "Gameplay")
        {
         // "Gameplay" loads the LevelPage scene at once and skips the isActive guard.
         Application.LoadLevel("LevelPage");
        }
        else
        {
            if (isActive == true)
            {
                // Other scenes load after a 0.1 second delay, and isActive is cleared so further
                // calls do nothing.
                StartCoroutine(LevelDelay(.1f, levelName));
                isActive = false;
            }
        }


    }
    IEnumerator LevelDelay(float delay, string sceneName)
    {

        yield return new WaitForSeconds(delay);
     Application.LoadLevel(sceneName);

    }

    void CheckMusic()
    {
        // When on, the parent's Image is shown and the overlay's is hidden; when off, the overlay
        // is shown and the parent's Image is hidden.
        if (musicIsActive)
        {

            musicPassiveObject.transform.parent.gameObject.GetComponent<Image>().enabled = true;
            musicPassiveObject.GetComponent<Image>().enabled = false;


        }
        else
        {
            musicPassiveObject.GetComponent<Image>().enabled = true;
            musicPassiveObject.transform.parent.gameObject.GetComponent<Image>().enabled = false;



        }
    }
    void CheckSound()
    {

        if (soundIsActive)
        {

            soundPassiveObject.transform.parent.gameObject.GetComponent<Image>().enabled = true;
            soundPassiveObject.GetComponent<Image>().enabled = false;

        }
        else
        {
            soundPassiveObject.transform.parent.gameObject.GetComponent<Image>().enabled = false;
            soundPassiveObject.GetComponent<Image>().enabled = true;


        }
    }


    public void ChangeMusicSetting()
    {

        // The stored flag, not musicIsActive, decides the new value, and both are then updated
        // together.
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            PlayerPrefs.SetInt("Music", 0);
            musicIsActive = false;

        }
        else
        {
            PlayerPrefs.SetInt("Music", 1);
            musicIsActive = true;

        }
        CheckMusic();
    }
    public void ChangeSoundSetting()
    {

        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            PlayerPrefs.SetInt("Sound", 0);
            soundIsActive = false;

        }
        else
        {
            PlayerPrefs.SetInt("Sound", 1);
            soundIsActive = true;

        }

        CheckSound();

    }
}
