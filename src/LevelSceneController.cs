/*
 * Drives a level-select screen of vertically stacked packs, one of which sits in the middle at a
 * time. On Awake it restores the pack index saved as LastSubmittedSet, snaps every pack, title and
 * background into place, then unlocks level buttons up to LastSubmittedPart. A vertical drag or
 * the arrow keys move the index by one, and the packs, titles and backgrounds then tween to their
 * new places. Clicking an unlocked level stores its position as CheckPointIndex and loads that
 * pack's scene, unless the pack is locked behind the Purchased flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSceneController : MonoBehaviour
{
    public int index;
    public Sprite selectedImage;

    public Transform packageTopPos;
    public Transform packageDownPos;
    public Transform packageMiddlePos;
    public Transform[] packages;
    public Transform titleTopPos;
    public Transform titleDownPos;
    public Transform[] titles;
    public GameObject[] backgrounds;
    public float deltaPos;
    /// <summary>
    /// Mouse position from the previous frame of the current drag, used to measure vertical
    /// movement.
    /// </summary>
    public Vector3 latePosMouse;
    /// <summary>
    /// True once a drag has triggered a swipe; it blocks further swipes until the button is
    /// released, so one drag moves at most one pack.
    /// </summary>
    public bool slideFlag;
    void Awake()
    {

        index = PlayerPrefs.GetInt("LastSubmittedSet");
        Debug.Log("LastSubmittedPart: " + PlayerPrefs.GetInt("LastSubmittedPart"));
        SetValues();
        SetLevelStates();
    }
    void LateUpdate()
    {

        if (Input.GetMouseButtonDown(0))
        {
            latePosMouse = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0) && !slideFlag)
        {

            // Movement adds up across frames: three frames of +40 pixels give 120, which passes
            // 100, and because it is positive SwipeDown runs.
            deltaPos += (Input.mousePosition - latePosMouse).y;
            latePosMouse = Input.mousePosition;
            if (Mathf.Abs(deltaPos) > 100)
            {
                if (deltaPos > 0)
                {
                    SwipeDown();
                }
                else
                {
                    SwipeUp();
                }
                slideFlag = true;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            slideFlag = false;
            // Release clears the accumulated movement so the next drag starts from zero.
            deltaPos = 0;
        }


    }

    public void Back()
    {
        Application.LoadLevel("Menu");
    }

    void SetLevelStates()
    {
        // Levels are numbered pack * 10 + child, which assumes at most 10 children per pack. With
        // LastSubmittedPart 12, unlockedCount is 13: levels 0 to 12 are unlocked, level 12 is
        // highlighted, and level 13 shows child 1 of its button.
        int unlockedCount = PlayerPrefs.GetInt("LastSubmittedPart") + 1;
        for (int i = 0; i < packages.Length; i++)
        {

            for (int j = 0; j < packages[i].childCount; j++)
            {

                if (unlockedCount > i * 10 + j)
                {
                    packages[i].GetChild(j).transform.GetChild(1).gameObject.SetActive(false);
                    Button b = packages[i].GetChild(j).GetComponent<Button>();
                    // Listeners are added only to unlocked levels, so locked buttons have no click
                    // handler.
                    AddClick(b, i, j);


                    if (unlockedCount - 1 == i * 10 + j)
                    {
                        packages[i].GetChild(j).GetComponent<Image>().sprite = selectedImage;
                        packages[i].GetChild(j).GetChild(0).GetComponent<Text>().color = Color.white;



                    }



                }
                else if (unlockedCount == i * 10 + j)
                {

                    packages[i].GetChild(j).transform.GetChild(1).gameObject.SetActive(true);

                }

            }
        }
    }

    /// <summary>
    /// index here is the level's child position within its pack, not the field. Pack 0 is always
    /// playable; other packs need Purchased set to 1, otherwise the confirmation found under
    /// ParentConf is opened.
    /// </summary>
    void OnClickEventCheck(int level, int index)
    {
        if (PlayerPrefs.GetInt("Purchased") == 1)
        {

            OnClickEvent(level, index);
        }
        else
        {
            if (level == 0)
            {
                OnClickEvent(level, index);
            }
            else
            {
                GameObject.Find("ParentConf").transform.GetChild(1).GetComponent<parentConfirmation>().init();

            }

        }
    }
    void OnClickEvent(int level, int index)
    {
        PlayerPrefs.SetInt("CheckPointIndex", index);
        // Pack numbers start at 0 and scene names at 1: pack 0, child 3 loads "Level1" with
        // CheckPointIndex 3.
        Application.LoadLevel("Level" + (level + 1));
    }
    void AddClick(Button b, int level, int index)
    {
        // level and index are parameters, so each button's listener keeps the values it was added
        // with.
        b.onClick.AddListener(delegate { OnClickEventCheck(level, index); });

    }
    void ChangeTitle(string currentTitleName)
    {
        for (int i = 0; i < titles.Length; i++)
        {
            if (titles[i].name == currentTitleName)
            {
                // Only the title whose name matches the current pack goes to the lower slot; all
                // others go to the top slot.
                titles[i].position = titleDownPos.position;
            }
            else
            {
                titles[i].position = titleTopPos.position;
            }

        }
    }
    void ChangeTitleWithTween(string currentTitleName)
    {
        for (int i = 0; i < titles.Length; i++)
        {
            if (titles[i].name == currentTitleName)
            {

                iTween.MoveTo(titles[i].gameObject, iTween.Hash("position", titleDownPos.position, "time", 0.5f, "easetype", "linear"));

            }
            else
            {

                iTween.MoveTo(titles[i].gameObject, iTween.Hash("position", titleTopPos.position, "time", 0.5f, "easetype", "linear"));
            }

        }
    }
    void ChangeBackGround(string currentTitleName, float speed)
    {

        for (int i = 0; i < backgrounds.Length; i++)
        {

            if (backgrounds[i].name == currentTitleName)
            {

                // Backgrounds are matched by name to the current pack: the match fades toward 1
                // and every other one toward 0 at the given speed.
                backgrounds[i].GetComponent<FadeInOutScript>().StartFade(1, speed);

            }
            else
            {

                backgrounds[i].GetComponent<FadeInOutScript>().StartFade(0, speed);

            }


        }

    }
    void SwipeDown()
    {
        // index stays within 0 to packages.Length - 1, so swipes at either end do nothing.
        if (index < packages.Length - 1)
        {
            index++;
            SetValuesWithTween();
        }
    }
    void SwipeUp()
    {
        if (index > 0)
        {
            index--;
            SetValuesWithTween();
        }
    }
    void SetValuesWithTween()
    {
        // Packs before index move to the top slot, packs after it to the bottom slot, and the
        // current one to the middle, each over 0.5 seconds.
        for (int i = 0; i < packages.Length; i++)
        {

            if (i == index)
            {
                Debug.Log(i + "--Middle");
                iTween.MoveTo(packages[i].gameObject, iTween.Hash("position", packageMiddlePos.position, "time", 0.5f, "easetype", "linear"));
                ChangeTitleWithTween(packages[i].name);
                ChangeBackGround(packages[i].name, 1);
            }
            else if (i > index)
            {
                Debug.Log(i + "--Down");
                iTween.MoveTo(packages[i].gameObject, iTween.Hash("position", packageDownPos.position, "time", 0.5f, "easetype", "linear"));

            }
            else
            {
                Debug.Log(i + "--Up");
                iTween.MoveTo(packages[i].gameObject, iTween.Hash("position", packageTopPos.position, "time", 0.5f, "easetype", "linear"));

            }
        }
    }
    void Start()
    {
      
    }
    /// <summary>
    /// Same layout as SetValuesWithTween but placed at once, with a fast background fade of speed
    /// 100 instead of 1, for the first frame of the scene.
    /// </summary>
    void SetValues()
    {
        for (int i = 0; i < packages.Length; i++)
        {

            if (i == index)
            {
                Debug.Log(i + "--Middle");
                packages[i].transform.position = packageMiddlePos.position;
                ChangeTitle(packages[i].name);
                ChangeBackGround(packages[i].name, 100);
            }
            else if (i > index)
            {
                Debug.Log(i + "--Down");
                packages[i].transform.position = packageDownPos.position;
            }
            else
            {
                Debug.Log(i + "--Up");
                packages[i].transform.position = packageTopPos.position;
            }
        }
    }

    void Update()
    {

        // The up arrow calls SwipeDown, like an upward drag, and so moves to the next pack.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            SwipeDown();
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            SwipeUp();
        }


    }
}
