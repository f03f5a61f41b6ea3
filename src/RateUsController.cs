/*
 * Drives a rate-us popup that opens when a counted event reaches rateCountLimit or, with withTime,
 * when accumulated play time reaches rateTimeLimit. The counters and the "RateUs" done flag
 * persist in PlayerPrefs. Opening freezes time and scales panel child 1 in. Rate or Later records
 * the choice and scales the panel out, and the tween's completion restores time and hides the
 * canvas.
 */
using UnityEngine;

public class RateUsController : RateUsSingleton<RateUsController>
{
	[Header("App ID")]
	public  string appID_IOS;

	[Header("Event Type")]
    public  bool withTime;

	[Header("Event Limits")]

    public int rateCount;
    public int rateCountLimit;

    [Header("Time Limits")]

    public float rateTimer;
    public float rateTimeLimit;

    /// <summary>
    /// Gate for both triggers: set only in Start when "RateUs" is 0, and cleared when the popup
    /// opens or Later is chosen, so the triggers fire at most once until Start runs again.
    /// </summary>
    bool rateFlag;

    /// <summary>
    /// Defaults to 5, so pressing Rate without touching the stars counts as a high rating.
    /// </summary>
    int starValue;

    public Transform stars;

	bool isActive ;
	
    void Start()
    {
	
		starValue = 5;
        if (PlayerPrefs.GetInt("RateUs") == 0)
        {
            rateFlag = true;
        }
        else { rateFlag = false; }
        rateCount = PlayerPrefs.GetInt("RateUsCount");
        // The timer resumes from the value saved on quit or reset by Later.
        rateTimer = PlayerPrefs.GetFloat("RateUsTimer");

    }

    void OnApplicationQuit()
    {
        if (withTime)
            PlayerPrefs.SetFloat("RateUsTimer", rateTimer);
    }

    /// <summary>
    /// Stars up to and including index show their fill child and later ones hide it; e.g. index 2
    /// lights the first three stars.
    /// </summary>
    public void SetStarValues(int index)

    {
        starValue = index;
        for (int i = 0; i < stars.childCount; i++)
        {
            if (i > index)
            {
                stars.GetChild(i).GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                stars.GetChild(i).GetChild(0).gameObject.SetActive(true);

            }

        }
    }
    public void SetRateUsEvent()
    {
        if (rateFlag)
        {
            rateCount++;
            // The count is saved on every event, so progress survives restarts.
            PlayerPrefs.SetInt("RateUsCount", rateCount);
            if (rateCount >= rateCountLimit)
            {
                CallRateUsEvent();
            }
        }
    }

    void Update()
    {
		
        if (withTime && rateFlag)
        {
           
			
            if (rateTimer < rateTimeLimit)
            {
                rateTimer += Time.deltaTime;
            }
            else {
                // CallRateUsEvent clears rateFlag, so reaching the limit opens the popup once.
                CallRateUsEvent();
            }
        }
  
    }

    public void CallRateUsEvent()
    {
        // timeScale 0 pauses gameplay, and the tween uses ignoretimescale so the panel still
        // animates.
        Time.timeScale = 0;
        GetComponent<Canvas>().enabled = true;
        rateFlag = false;
        transform.GetChild(1).localScale = Vector3.zero;
         iTween.ScaleTo(transform.GetChild(1).gameObject, iTween.Hash("ignoretimescale", true, "scale", Vector3.one * 0.5f, "time", 1.2f, "easetype", iTween.EaseType.easeOutBack));
      

    }
    void CloseRateUsPanel()
    {
		
        // Vector3.zero * 0.5f is zero, so the panel shrinks away; when the tween completes it
        // calls InActive on this object.
        iTween.ScaleTo(transform.GetChild(1).gameObject, iTween.Hash("ignoretimescale", true, "oncomplete", "InActive", "oncompletetarget", gameObject, "scale", Vector3.zero * 0.5f, "time", 0.3f, "easetype", iTween.EaseType.linear));
        
    }
    void InActive()
    {
        Time.timeScale = 1;
        GetComponent<Canvas>().enabled = false;
    }

    public void Rate()
    {
        if (PlayerPrefs.GetInt("RateUs") == 0)
        {
            // Star index 3 and above opens the store page; lower ratings are still marked done, so
            // the popup won't return.
            if (starValue > 2)
            {
                PlayerPrefs.SetInt("RateUs", 1);
                OpenURL();
            }
            else { PlayerPrefs.SetInt("RateUs", 1); }
        }
        CloseRateUsPanel();
    }
    public void OpenURL()
    {
        Debug.Log("OpenURL");
        string url = "market://details?id=" + Application.identifier;
        Application.OpenURL(url);
    }
    public void Later()
    {
		
        // Both counters reset in memory and in storage, so the full limit has to be reached again
        // once Start re-enables the triggers.
        rateFlag = false;
        rateTimer = 0;
        PlayerPrefs.SetFloat("RateUsTimer", 0);
        rateCount = 0;
        PlayerPrefs.SetInt("RateUsCount", 0);
        CloseRateUsPanel();
    }
}
