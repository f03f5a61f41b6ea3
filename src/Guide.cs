/*
 * Runs a tutorial panel in which a hand traces one of guideShapes and then the matching image pops
 * up. OpenGuideCanvas freezes time and scales the panel in. SetGuideWithDelay then enables the
 * trail, and SetGuideHand starts SetMovement, which walks the hand through each child point by
 * chained iTween callbacks and finishes at the first point with CreateShapeImage. Left, Right and
 * Replay reset the images and hand, then restart the trace after a 0.1 s real-time wait. Tweens
 * ignore time scale so they run while Time.timeScale is 0.
 */
using UnityEngine;
using System.Collections;

public class Guide : MonoBehaviour
{

    /// <summary>
    /// Each shape's children are waypoints, and child 0 is both the start and the final point;
    /// guideIndex also selects the matching child of ShapeImages.
    /// </summary>
    public Transform[] guideShapes;
    public Transform guideHand;
    public Transform currentShape;
    /// <summary>
    /// Index of the next waypoint; SetGuideHand resets it to 1 because the hand already stands on
    /// child 0.
    /// </summary>
    public int movementIndex;
    Transform guideOrigin;
    /// <summary>
    /// Hand speed passed to iTween: 6 for the first shape and 4 for the others.
    /// </summary>
    float speed;

    public GameObject guideCanvas;
    GameObject guidePanel;
    Transform shapeImages;


    public int guideIndex;

    GameObject leftButton;
    GameObject rightButton;

    public GameObject blueMask;


    void Start()
    {
        blueMask.SetActive(false);
        guidePanel = guideCanvas.transform.Find("GuidePanel").gameObject;
        shapeImages = guidePanel.transform.Find("ShapeImages");
        leftButton = guidePanel.transform.Find("Left").gameObject;
        rightButton = guidePanel.transform.Find("Right").gameObject;


        // The panel starts at zero scale so OpenGuideCanvas can grow it in.
        guidePanel.transform.localScale = Vector3.zero;
        guideOrigin = guideHand.GetChild(0).GetChild(0);

        CheckButtons();
        guideIndex = 0;
    }

    private void SetMask(bool isActive)
    {
        if (isActive)
        {
        }
    }

    public void Replay()
    {
        ResetGuideImages();

        // Trail time 0 plus Clear removes the old line, so the jump back to the start point leaves
        // no streak.
        guideOrigin.GetComponent<TrailRenderer>().time = 0;
        guideOrigin.GetComponent<TrailRenderer>().Clear();

        iTween.Stop(guideHand.gameObject);
        guideHand.gameObject.SetActive(true);
        currentShape = guideShapes[guideIndex];
        guideHand.GetComponent<RectTransform>().anchoredPosition = currentShape.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition;
        guideOrigin.GetComponent<TrailRenderer>().Clear();
        // Uses a real-time coroutine because Time.timeScale is 0 while the guide is open.
        StartCoroutine(WaitForRealTime(0.1f));
    }


    public void OpenGuideCanvas()
    {
        blueMask.SetActive(true);
        guideOrigin.GetComponent<TrailRenderer>().time = 0;
        guideOrigin.GetComponent<TrailRenderer>().Clear();
        ResetGuideImages();

        guideHand.gameObject.SetActive(true);
        currentShape = guideShapes[guideIndex];
        iTween.Stop(guideHand.gameObject);
        currentShape.transform.GetChild(0).gameObject.name = "FIRST";
        guideHand.GetComponent<RectTransform>().anchoredPosition = currentShape.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition;
        // ignoretimescale lets the panel grow while time is frozen; SetGuideWithDelay starts the
        // trace when the 1 s scale ends.
        iTween.ScaleTo(guidePanel, iTween.Hash("oncomplete", "SetGuideWithDelay", "oncompletetarget", gameObject, "ignoretimescale", true, "scale", Vector3.one, "time", 1, "easetype", iTween.EaseType.easeOutBack));


        guideOrigin.GetComponent<TrailRenderer>().Clear();
        Time.timeScale = 0;
    }

    public IEnumerator WaitForRealTime(float delay)
    {
        // realtimeSinceStartup ignores timeScale, so the wait lasts 0.1 real seconds even while
        // paused; yield return 0 resumes on the next frame.
        float pauseEndTime = Time.realtimeSinceStartup + delay;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            Debug.Log("Wait");
            yield return 0;
        }

        Debug.Log("Message");
        SetGuideWithDelay();
    }

    public void ChangeGuideIndex()
    {
        ResetGuideImages();
        guideOrigin.GetComponent<TrailRenderer>().Clear();
        iTween.Stop(guideHand.gameObject);
        guideHand.gameObject.SetActive(true);
        currentShape = guideShapes[guideIndex];
        guideHand.GetComponent<RectTransform>().anchoredPosition = currentShape.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition;

        StartCoroutine(WaitForRealTime(0.1f));
    }

    void SetGuideWithDelay()
    {
        guideOrigin.GetComponent<TrailRenderer>().enabled = true;
        guideOrigin.GetComponent<TrailRenderer>().Clear();
        // A long trail time keeps the whole traced path visible while the hand moves.
        guideOrigin.GetComponent<TrailRenderer>().time = 100;
        SetGuideHand(guideIndex);
    }

    public void Left()
    {
        if (guideIndex > 0)
        {
            guideIndex--;
            ChangeGuideIndex();
        }
        CheckButtons();
    }

    public void Right()
    {
        // The bound 5 allows indices 0 to 5, so guideShapes and ShapeImages need at least six
        // entries.
        if (guideIndex < 5)
        {
            guideIndex++;
            ChangeGuideIndex();
        }
        CheckButtons();
    }


    /// <summary>
    /// Hides Left at index 0 and Right at index 5 or higher.
    /// </summary>
    public void CheckButtons()
    {
        if (guideIndex == 0)
        {
            leftButton.SetActive(false);
        }
        else
        {
            leftButton.SetActive(true);
        }

        if (guideIndex < 5)
        {
            rightButton.SetActive(true);
        }
        else
        {
            rightButton.SetActive(false);
        }
    }

    public void CloseGuideCanvas()
    {
        blueMask.SetActive(false);
        guideOrigin.GetComponent<TrailRenderer>().enabled = false;
        // Restores normal time; the closing tween still ignores time scale.
        Time.timeScale = 1;
        guideOrigin.GetComponent<TrailRenderer>().time = 0;
        guideOrigin.GetComponent<TrailRenderer>().Clear();
        guideCanvas.SetActive(true);
        iTween.ScaleTo(guidePanel, iTween.Hash("ignoretimescale", true, "scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.linear));
        guideOrigin.GetComponent<TrailRenderer>().Clear();
        iTween.Stop(guideHand.gameObject);
    }

    public void CreateCurrentShape()
    {
    }

    public void SetGuideHand(int index)
    {
        ResetGuideImages();
        guideOrigin.GetComponent<TrailRenderer>().time = 0;
        guideCanvas.SetActive(true);
        guideHand.gameObject.SetActive(true);
        currentShape = guideShapes[index];
        movementIndex = 1;

        guideOrigin.gameObject.SetActive(true);
        if (index == 0)
        {
            speed = 6;
        }
        else
        {
            speed = 4;
        }

        SetMovement();
    }

    /// <summary>
    /// Stops and zeroes every shape image so only the one for the current trace can appear.
    /// </summary>
    void ResetGuideImages()
    {
        for (int i = 0; i < shapeImages.childCount; i++)
        {
            iTween.Stop(shapeImages.GetChild(i).gameObject);
            shapeImages.GetChild(i).localScale = Vector3.zero;
        }
    }

    void SetMovement()
    {
        // Example for a shape with four children: successive calls move to children 1, 2 and 3,
        // movementIndex then reaches 4, and the last move returns to child 0 and ends in
        // CreateShapeImage.
        if (movementIndex < currentShape.transform.childCount)
        {
            guideOrigin.GetComponent<TrailRenderer>().time = 100;
            // The oncomplete callback re-enters SetMovement, turning the waypoints into a chain of
            // tweens.
            iTween.MoveTo(guideHand.gameObject, iTween.Hash("oncomplete", "SetMovement", "oncompletetarget", gameObject, "position", currentShape.transform.GetChild(movementIndex).position, "speed", speed, "easetype", "linear", "ignoretimescale", true));
            movementIndex++;
        }

        else
        {
            iTween.MoveTo(guideHand.gameObject, iTween.Hash("oncomplete", "CreateShapeImage", "oncompletetarget", gameObject, "position",
                currentShape.transform.GetChild(0).position, "speed", speed, "easetype", "linear", "ignoretimescale", true));
        }
    }

    /// <summary>
    /// Hides the hand and pops in the image whose sibling index equals guideIndex.
    /// </summary>
    void CreateShapeImage()
    {
        guideHand.gameObject.SetActive(false);
        iTween.ScaleTo(shapeImages.GetChild(guideIndex).gameObject, iTween.Hash("scale", Vector3.one, "time", 1, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true));
    }
    // Update is called once per frame
    void Update()
    {
                   
    }
}
