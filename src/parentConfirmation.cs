/*
 * Runs a swipe challenge that gates an action. init picks two or three fingers and an up or down
 * direction, writes the instruction and starts a fade-in. Update fades the panel out after an idle
 * period. While exactly the required number of fingers is down, it passes each finger's start and
 * current positions to Swipe, which marks that finger correct once it moves the requested way.
 * When every finger is marked, Successful opens the more-games panel or requests the purchase
 * through StoreEvents, and the panel fades out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class parentConfirmation : MonoBehaviour
{
    public int treshold = 10;
    public float appTime = 10;
    public bool moregames = false;
    /// <summary>
    /// Indexed by fingerCount, so 0 reads "two" and 1 reads "three", matching the fingerCount + 2
    /// touches required.
    /// </summary>
    string[] fingerInstructionText = new string[] { "two", "three" };
    string[] directionInstructionText = new string[] { "sağa", "sola", "up", "down" };

    int direction;
    int fingerCount;


    bool[] correctMoves;





    Vector2[] inputDirectionVectors;
    /// <summary>
    /// The order is right, left, up, down. direction indexes both this array and
    /// directionInstructionText, so the two must stay in the same order.
    /// </summary>
    Vector2[] directionVectors = new Vector2[] { new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1) };


    Vector2[] firstPressPos;
    Vector2[] secondPressPos;
    Vector3 currentSwipe;

    public GameObject moregamesPanel;

    bool runApp = false;

    bool fadeIn;
    bool fadeOut;

    float fadeValue;
    Color bgColor;
    Color txtColor;
    Color exitColor;

    float waitingTime = 0;

    public void init()
    {
        // Int Random.Range excludes the maximum, so direction is 2 or 3 (up or down) and
        // fingerCount is 0 or 1.
        direction = Random.Range(2, 4);
        fingerCount = Random.Range(0, 2);

        inputDirectionVectors = new Vector2[fingerCount + 2];
        firstPressPos = new Vector2[fingerCount + 2];
        secondPressPos = new Vector2[fingerCount + 2];

        correctMoves = new bool[fingerCount + 2];
        for (int a = 0; a < correctMoves.Length; a++)
        {
            correctMoves[a] = false;
        }

        transform.GetChild(0).gameObject.GetComponent<Text>().text = string.Format("Swipe {0} fingers {1} to access this feature", fingerInstructionText[fingerCount], directionInstructionText[direction]);

        // These base colors are kept so the fades can rebuild each element's color with only the
        // alpha changed.
        bgColor = GetComponent<Image>().color;
        txtColor = transform.GetChild(0).gameObject.GetComponent<Text>().color;
        exitColor = transform.GetChild(1).gameObject.GetComponent<Image>().color;

        transform.GetChild(1).gameObject.GetComponent<Button>().onClick.AddListener(() => { exit(); });

        runApp = true;
        fadeIn = true;
        fadeOut = false;

        // The parent's first child is shown with the panel and hidden on completion, exit or
        // fade-out. Its active state is what stops Successful from running more than once per
        // challenge.
        transform.parent.GetChild(0).gameObject.SetActive(true);
        GetComponent<Image>().raycastTarget = true;
        transform.GetChild(0).gameObject.GetComponent<Text>().raycastTarget = true;
        transform.GetChild(1).gameObject.GetComponent<Image>().raycastTarget = true;
        waitingTime += Time.deltaTime;


    }

    void Update()
    {
        if (runApp)
        {
            waitingTime += Time.deltaTime;

            // Any touch resets the timer below, so the panel fades out only after appTime seconds
            // with no finger on the screen.
            if (waitingTime > appTime)
            {
                fadeOut = true;
                waitingTime = 0;
            }



            if (Input.touchCount > 0)
            {
                waitingTime = 0;
            }
            if (fadeIn)
            {
                // Alpha moves toward 1 by a fraction of the remaining gap each frame. At 60 fps,
                // starting from 0, the step is about 5%, so alpha passes 0.99 after roughly 90
                // frames.
                fadeValue = Mathf.Lerp(fadeValue, 1f, Time.deltaTime * 3);

                GetComponent<Image>().color = new Color(bgColor.r, bgColor.g, bgColor.b, fadeValue);
                transform.GetChild(0).gameObject.GetComponent<Text>().color = new Color(txtColor.r, txtColor.g, txtColor.b, fadeValue);

                transform.GetChild(1).gameObject.GetComponent<Image>().color = new Color(exitColor.r, exitColor.g, exitColor.b, fadeValue);

                if (fadeValue > .99f)
                {
                    fadeIn = false;
                }
            }

            if (fadeOut)
            {
                fadeIn = false;

                fadeValue = Mathf.Lerp(fadeValue, 0f, Time.deltaTime * 3);

                GetComponent<Image>().color = new Color(bgColor.r, bgColor.g, bgColor.b, fadeValue);
                transform.GetChild(0).gameObject.GetComponent<Text>().color = new Color(txtColor.r, txtColor.g, txtColor.b, fadeValue);
                transform.GetChild(1).gameObject.GetComponent<Image>().color = new Color(exitColor.r, exitColor.g, exitColor.b, fadeValue);

                // The lerp never reaches zero on its own, so below 0.1 the alpha is snapped to 0
                // and the panel stops running and blocking raycasts.
                if (fadeValue < .1f)
                {
                    GetComponent<Image>().color = new Color(bgColor.r, bgColor.g, bgColor.b, 0f);
                    transform.GetChild(0).gameObject.GetComponent<Text>().color = new Color(txtColor.r, txtColor.g, txtColor.b, 0f);
                    transform.GetChild(1).gameObject.GetComponent<Image>().color = new Color(exitColor.r, exitColor.g, exitColor.b, 0f);

                    fadeOut = false;
                    runApp = false;

                    transform.parent.GetChild(0).gameObject.SetActive(false);
                    GetComponent<Image>().raycastTarget = false;
                    transform.GetChild(0).gameObject.GetComponent<Text>().raycastTarget = false;
                    transform.GetChild(1).gameObject.GetComponent<Image>().raycastTarget = false;
                }
            }

            // Touches are read only when exactly fingerCount + 2 fingers are down; any other count
            // is ignored.
            if (Input.touchCount == fingerCount + 2)
            {
                waitingTime = 0;
                for (int a = 0; a < Input.touchCount; a++)
                {
                    Touch touch = Input.GetTouch(a);

                    if (touch.phase == TouchPhase.Began)
                    {
                        if (a < firstPressPos.Length)
                            firstPressPos[a] = Input.GetTouch(a).position;
                    }

                    Touch touch2 = Input.GetTouch(a);
                    if (touch2.phase == TouchPhase.Moved)
                    {
                        if (a < secondPressPos.Length)
                        {
                            secondPressPos[a] = new Vector2(Input.GetTouch(a).position.x, Input.GetTouch(a).position.y);

                            // The swipe is measured from where the finger landed, not from its
                            // position in the previous frame.
                            Swipe(firstPressPos[a], secondPressPos[a], a);
                        }
                    }
                }

            }

            bool isComplete = true;


            for (int a = 0; a < correctMoves.Length; a++)
            {
                if (correctMoves[a] == false)
                {
                    isComplete = false;
                    break;

                }

            }

            if (isComplete)
            {
                // The sibling is hidden right after this, so on later frames, while every finger
                // is still marked, Successful is not called again.
                if (transform.parent.GetChild(0).gameObject.activeSelf)
                {
                    Successful();
                }

                transform.parent.GetChild(0).gameObject.SetActive(false);
                GetComponent<Image>().raycastTarget = false;
                transform.GetChild(0).gameObject.GetComponent<Text>().raycastTarget = false;
                transform.GetChild(1).gameObject.GetComponent<Image>().raycastTarget = false;
                waitingTime = 0;
                fadeOut = true;
                fadeIn = false;

            }

        }

        // Space takes the same completion path as a finished swipe, whether or not a challenge is
        // running.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (transform.parent.GetChild(0).gameObject.activeSelf)
            {
                Successful();
            }

            transform.parent.GetChild(0).gameObject.SetActive(false);
            GetComponent<Image>().raycastTarget = false;
            transform.GetChild(0).gameObject.GetComponent<Text>().raycastTarget = false;
            transform.GetChild(1).gameObject.GetComponent<Image>().raycastTarget = false;
            waitingTime = 0;
            fadeOut = true;
            fadeIn = false;
        }
    }

    public void Swipe(Vector2 first, Vector2 second, int i)
    {
        currentSwipe = new Vector2(second.x - first.x, second.y - first.y);


        // Example with treshold 10: a swipe of (5, 40) passes every test and reads as up. A swipe
        // of (-3, -30) fails the up test because y < x, then reads as down. Left and right are
        // never assigned here.
        if (currentSwipe.y >= currentSwipe.x && currentSwipe.y >= 0 && currentSwipe.y + currentSwipe.x > 0 && Mathf.Abs(currentSwipe.y) > treshold)
        {
            inputDirectionVectors[i] = new Vector2(0, 1);
            Debug.Log("up");
        }
        else if (currentSwipe.y <= currentSwipe.x && currentSwipe.y <= 0 && Mathf.Abs(currentSwipe.y) > treshold)
        {
            inputDirectionVectors[i] = new Vector2(0, -1);
            Debug.Log("down");
        }
        else
        {
            Debug.Log("bos");
        }


        // Once a finger is marked correct it stays marked, so the fingers need not finish in the
        // same frame.
        if (inputDirectionVectors[i] == directionVectors[direction])
        {
            correctMoves[i] = true;
        }
    }

    /// <summary>
    /// Performs the same teardown as a completed challenge, but without calling Successful.
    /// </summary>
    public void exit()
    {
        transform.parent.GetChild(0).gameObject.SetActive(false);
        GetComponent<Image>().raycastTarget = false;
        transform.GetChild(0).gameObject.GetComponent<Text>().raycastTarget = false;
        transform.GetChild(1).gameObject.GetComponent<Image>().raycastTarget = false;
        waitingTime = 0;
        fadeOut = true;
        fadeIn = false;

    }

    public void Successful()
    {
        if (moregames)
        {
            moregamesPanel.SetActive(true);
        }
        else
        {
            // StoreEvents is looked up on this same GameObject, so both components must be
            // attached together.
            GetComponent<StoreEvents>().BuyNonConsumable();
        }

    }
}
