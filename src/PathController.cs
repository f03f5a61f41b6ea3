/*
 * Takes per-shape match scores and ranks them. When the best score is clear enough, it spawns that
 * shape at the camera's x and y and grows it in with iTween. SetAllRatios sorts the list so the
 * winner sits at index 0 before FindTrueShape reads it. A win also enables
 * ElementalTouchController, sets MousePositionToTexture.isActive to false, and starts a fade on
 * the BlackMask object. CreateShape destroys the current shape before it spawns the next one.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathController : MonoBehaviour
{
    public float thresholdLimitH;
    public float thresholdLimitM;
    public List<Ratio> allRatios;
    public GameObject currentShape;
    public GameObject circle;
    public GameObject diamond;
    public GameObject pentagon;
    public GameObject rectangle;
    public GameObject square;
    public GameObject triangle;

    public void SetAllRatios(List<Ratio> ratioList)
    {
        allRatios = new List<Ratio>();

        for (int i = 0; i < ratioList.Count; i++)
        {
            allRatios.Add(ratioList[i]);
        }

        // Sorts in descending order so index 0 is the best match, e.g. 72, 65, 10.
        allRatios.Sort((a, b) => b.value.CompareTo(a.value));

        FindTrueShape();
    }

    public void FindTrueShape()
    {
        // Needs at least two ratios. A win needs the top score above thresholdLimitH and a lead of
        // more than 5 over the runner-up. With a limit of 60, 72 against 65 passes (lead 7), but
        // 72 against 68 does not (lead 4).
        if (allRatios[0].value > thresholdLimitH && allRatios[0].value - allRatios[1].value > 5)
        {
            CreateShape(allRatios[0].Name);
            GetComponent<ElementalTouchController>().enabled = true;
            GetComponent<MousePositionToTexture>().isActive = false;

            GameObject.Find("BlackMask").GetComponent<FadeInOutScript>().StartFade(0.5f, 1);
        }
    }

    public void CreateShape(string shapeName)
    {
        if(currentShape != null)
        {
            ShapeDestroy(currentShape);
        }

        currentShape = null;

        switch (shapeName)
        {
            case "Circle":
                currentShape = Instantiate(circle);
                break;
            case "Diamond":
                currentShape = Instantiate(diamond);
                break;
            case "Rectangle":
                currentShape = Instantiate(rectangle);
                break;
            case "Square":
                currentShape = Instantiate(square);
                break;
            case "Triangle":
                currentShape = Instantiate(triangle);
                break;
            case "Pentagon":
                currentShape = Instantiate(pentagon);
                break;
        }

        // z is set to 0 so the shape sits on the world plane under the camera's position.
        currentShape.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
        // Starts at zero scale so the tween below grows it from nothing.
        currentShape.transform.localScale = Vector3.zero;

        // Grows the shape to half scale over 2 seconds with an overshoot ease. When the tween
        // finishes, iTween calls FadeOut on this object and passes the shape.
        iTween.ScaleTo(currentShape, iTween.Hash("oncompletetarget", this.gameObject , "oncomplete", "FadeOut", "oncompleteparams", currentShape,"scale", Vector3.one * .5f, "time", 2f, "easetype", iTween.EaseType.easeOutBack));
    }

    public void FadeOut(GameObject thisShape)
    {
        Debug.Log("OUT");
    }

    public void ShapeDestroy(GameObject thisShape)
    {
        Destroy(thisShape.gameObject);
    }

    // Use this for initialization
    void Start()
    {
        // Overwrites any inspector value, so the win threshold is 60 once the scene starts.
        thresholdLimitH = 60;
    }

    private void OnDrawGizmos()
    {
    }

    public void CheckAllDots()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
