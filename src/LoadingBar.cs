/*
 * Shows a loading screen with a fill bar, waits in real time and then loads the named level.
 * SetLoading picks one of six panel children from a persisted counter, freezes the game with
 * timeScale 0 and starts WaitForRealSeconds. That coroutine fills the bar, plays a punch
 * animation, waits again, then loads the level and restores timeScale.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LoadingBar : MonoBehaviour
{
    public Image bgImage;
    public Image filledImage;
    public GameObject cloneImage;
    public bool isActive;
    float loadingTimer;

    // Use this for initialization
    void Start()
    {

    }

    public void SetLoading(string levelName)
    {
        Debug.Log("Loading");
		GetComponent<Canvas>().enabled = true;
        loadingTimer = 0;
        filledImage.fillAmount = 0;
          int number = PlayerPrefs.GetInt("LoadingCount");
          // Cycles through six panels across calls; e.g. a stored count of 7 gives index 1, so
          // child 2 is used, and the +1 offset means child 0 is never picked.
          int index = number % 6;
          

            bgImage = transform.GetChild(index +1).GetComponent<Image>();
            bgImage.gameObject.SetActive(true);
            // The fill image must be the first child of the chosen panel.
            filledImage = transform.GetChild(index + 1).GetChild(0).GetComponent<Image>();
   

        bgImage.SetNativeSize();
        filledImage.SetNativeSize();

        PlayerPrefs.SetInt("LoadingCount", number + 1);
        isActive = true;
        StartCoroutine(WaitForRealSeconds(1.5f, levelName));
        // The coroutine times itself with realtimeSinceStartup, so it keeps running while game
        // time is frozen here.
        Time.timeScale = 0;
    }

    IEnumerator WaitForRealSeconds(float time , string levelName )
    {

        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
			loadingTimer =  ((start + time) - Time.realtimeSinceStartup);
            // Fill rises from 0 to 1 over time seconds; e.g. with time 1.5 and 0.5 seconds left,
            // fill is 1 - 0.5/1.5 ≈ 0.67.
            filledImage.fillAmount = 1f - (loadingTimer / time);
            yield return null;
        }
        // ignoretimescale lets the punch play while timeScale is 0; a second wait of the same
        // length follows before loading.
        iTween.PunchScale(bgImage.gameObject , iTween.Hash("ignoretimescale", true, "amount", new Vector3(0.05f , 0.05f , 0f),  "time", 2f));
        start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {

            yield return null;
        }
        Application.LoadLevel(levelName);
        Time.timeScale = 1;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
