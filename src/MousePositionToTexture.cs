/*
 * Records a finger or mouse stroke as world points and hands its normalised copy to the
 * PathRecognizer. While the button is held, a trail marker follows the pointer, and a point is
 * sampled each time the distance travelled passes thresholdDistance. On release, a stroke of more
 * than 10 points is turned into a "Finger" object of dots, scaled to a fixed size and placed at
 * controller.checkPosition. controller.Comparison is then called. When no stroke is active, the
 * trail's colour fades out.
 */
using UnityEngine;
using System.Collections.Generic;

public class MousePositionToTexture : MonoBehaviour
{
    public PathRecognizer controller;
    public bool isActive;
    public GameObject marker;
    public GameObject dot;
    public List<Vector3> positionList;
    /// <summary>
    /// World distance the pointer must cover between two sampled points.
    /// </summary>
    public float thresholdDistance;
    /// <summary>
    /// Distance covered since the last sampled point; it is reset to 0 each time a point is taken.
    /// </summary>
    public float threshold;
    private Vector3 touchLatePosition;
    public GameObject cube;
    public SpriteRenderer plane;
    public Transform spritePack;
    public bool markerFade;
    private Material markerMaterial;
    private Color markerColor;
    void Start()
    {
        markerMaterial = marker.GetComponent<TrailRenderer>().materials[0];
        markerColor = markerMaterial.color;

    }
    void LateUpdate()
    {

        if (markerFade)
        {
            markerMaterial.color = markerColor;
        }
        else
        {
            // Alpha moves toward 0 by a factor of deltaTime * 4 per frame, so the trail fades out
            // over several frames after release.
            markerMaterial.color = Color.Lerp(markerMaterial.color, new Color(markerMaterial.color.r, markerMaterial.color.g, markerMaterial.color.b, 0), Time.deltaTime * 4);
        }
        // Input is ignored while the game is paused with timeScale 0.
        if (isActive && Time.timeScale != 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                positionList = new List<Vector3>();

                markerFade = true;
                // A depth of -transform.position.z places the point on the z = 0 plane for a
                // camera looking along +z.
                Vector3 position = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -transform.position.z));
                marker.transform.position = position;
                // A trail time of 0 clears the old trail at the start of a stroke, and 300 keeps
                // the new one visible while dragging.
                marker.GetComponent<TrailRenderer>().time = 0;
                touchLatePosition = position;

            }
            else if (Input.GetMouseButton(0))
            {
                Vector3 position = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -transform.position.z));

                // Vector3.zero is treated as "no previous point"; a press sets it, so a new stroke
                // measures from where it starts.
                if (touchLatePosition == Vector3.zero)
                {
                    touchLatePosition = position;
                }
                marker.transform.position = position;
                marker.GetComponent<TrailRenderer>().time = 300;
                Vector3 movement = position - touchLatePosition;

                threshold += movement.magnitude;
                if (threshold > thresholdDistance)
                {
                    positionList.Add(position);
                    threshold = 0;

                }

                touchLatePosition = position;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // A stroke needs at least 11 sampled points before it is compared.
                if (positionList.Count > 10)
                {
                    CreateTexture();
                }
                markerFade = false;
            }
        }
    }
     
    /// <summary>
    /// Finds the stroke's bounding box. This assumes all points lie within ±1000.
    /// </summary>
    void FindBounds()
    {
        float maxX = -1000;
        float minX = 1000;
        for (int i = 0; i < positionList.Count; i++)
        {

            if (positionList[i].x > maxX)
            {
                maxX = positionList[i].x;

            }
            if (positionList[i].x < minX)
            {
                minX = positionList[i].x;

            }

        }
        float maxY = -1000;
        float minY = 1000;
        for (int i = 0; i < positionList.Count; i++)
        {

            if (positionList[i].y > maxY)
            {
                maxY = positionList[i].y;

            }
            if (positionList[i].y < minY)
            {
                minY = positionList[i].y;

            }

        }
        // The four children of spritePack mark the box corners in this order: (minX, maxY), (minX,
        // minY), (maxX, maxY), (maxX, minY).
        spritePack.GetChild(0).transform.position = new Vector3(minX, maxY, 0);
        spritePack.GetChild(1).transform.position = new Vector3(minX, minY, 0);
        spritePack.GetChild(2).transform.position = new Vector3(maxX, maxY, 0);
        spritePack.GetChild(3).transform.position = new Vector3(maxX, minY, 0);
        Vector3 total = Vector3.zero;
        for (int i = 0; i < positionList.Count; i++)
        {

            total += positionList[i];
        }
        float centerPointX = (total / positionList.Count).x;
        float centerPointY = (total / positionList.Count).y;
        // The centre used is the midpoint of the bounding box.
        centerPointX = (minX + maxX) / 2;
        centerPointY = (minY + maxY) / 2;
        // An earlier Finger object is destroyed so that its dots do not mix with the new stroke.
        if (GameObject.Find("Finger"))
        {
            Destroy(GameObject.Find("Finger").gameObject);
        }
        GameObject finger = new GameObject("Finger");
        finger.transform.position = new Vector3(centerPointX, centerPointY, 0);
        float width = maxX - minX;
        float height = maxY - minY;
        float scaleUnit = 0;
        if (width > height)
        {

            Debug.Log("Horizontal");
            // The longer side sets the unit: a box 2 wide and 1 high gives scaleUnit 0.4, so the
            // finger is scaled by 2.5 and ends up 5 units wide.
            scaleUnit = width / 5;


        }
        else
        {
            Debug.Log("Vertical");

            scaleUnit = height / 5;
        }
        for (int i = 0; i < positionList.Count; i++)
        {

            GameObject g = Instantiate(dot, new Vector2(positionList[i].x, positionList[i].y), Quaternion.identity);
            g.transform.SetParent(finger.transform);
        }
        // Distance from the first sampled point to the last, handed to the recognizer as
        // dotDistance.
        float distance = Vector3.Distance(new Vector2(positionList[0].x, positionList[0].y), new Vector2(positionList[positionList.Count - 1].x, positionList[positionList.Count - 1].y));
        Debug.Log("Distance: " + distance);
        GetComponent<PathRecognizer>().dotDistance = distance;
        finger.transform.position = controller.checkPosition.position;
        finger.transform.localScale /= scaleUnit;
        float currentScale = finger.transform.GetChild(0).localScale.x * (finger.transform.localScale.x);
        for (int i = 0; i < finger.transform.childCount; i++)
        {
            // Each dot comes from the same prefab, so dividing by currentScale / 3 gives every dot
            // a world x scale of 3, whatever the stroke size.
            finger.transform.GetChild(i).transform.localScale /= (currentScale / 3);

        }
        GetComponent<PathRecognizer>().origin = finger;


    }
    void CreateTexture()
    {
        // FindBounds runs first, so origin and dotDistance are set on this object's PathRecognizer
        // before controller.Comparison is called.
        FindBounds();
        controller.Comparison();

    }
}
