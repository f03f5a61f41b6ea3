/*
 * Turns a held mouse drag into a trail of evenly spaced world-space dots and marks where the drag
 * turns. Update adds up the distance moved each frame, and each time that sum passes
 * thresholdDistance, CreateNewDot stores the point, spawns a dot and runs CheckVertex over the
 * newest points. PositionCheck classifies each step as left/right and up/down, counts runs of one
 * class in fields kept between calls, and spawns a marker when a run ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class MotionHandler : MonoBehaviour
{
    public float dotPositionThreshold;
    public List<Vector3> positionList;
    public float thresholdDistance;
    public float threshold;
    public GameObject dotObject;

    public GameObject vertexDotObject;
    public GameObject vertexDotObjectH;

    Vector3 touchLatePosition;
    public int checkedVertexDistance;
    [Header("Vertical")]
    public int motionTypeVertical;
    public int currentMotionTypeVertical;
    public int lateMotionTypeVertical;
    public int motionIndexVertical;

    [Header("Horizontal")]
    public int motionTypeHorizontal;
    public int currentMotionTypeHorizontal;
    public int lateMotionTypeHorizontal;
    public int motionIndexHorizontal;

    void Start()
    {
        // -2 matches none of the classes PositionCheck assigns, so the first comparison never
        // continues a run.
        motionTypeVertical = -2;
        motionTypeHorizontal = -2;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            positionList = new List<Vector3>();
            threshold = 0;
            // The depth passed is the negated camera z, which is the distance to the z=0 plane for
            // a camera at negative z looking along +z.
            Vector3 position = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -transform.position.z));
            GameObject dot = Instantiate(vertexDotObject);
            dot.transform.position = position;
        }
        else if (Input.GetMouseButton(0))
        {
            Vector3 position = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -transform.position.z));
            // Vector3.zero stands for "no previous point" and is restored on release, so the first
            // held frame adds no distance.
            if (touchLatePosition == Vector3.zero)
                touchLatePosition = position;

            // This accumulates path length since the last dot, not straight-line distance.
            threshold += (position - touchLatePosition).magnitude;
            if (threshold > thresholdDistance)
            {
                CreateNewDot(position);
                threshold = 0;
            }

            touchLatePosition = position;


        }
        else if (Input.GetMouseButtonUp(0))
        {
            positionList = new List<Vector3>();
            touchLatePosition = Vector3.zero;
        }


    }

    void CreateNewDot(Vector3 position)
    {
        positionList.Add(position);

        GameObject dot = Instantiate(dotObject);
        dot.transform.position = position;
        CheckVertex();
    }


    void CheckVertex()
    {
        if (positionList.Count > checkedVertexDistance )
        {

            // Example: with checkedVertexDistance 4 and 6 points, the window starts at index 2 and
            // checks pairs (2,3), (3,4) and (4,5). These pairs overlap with the ones checked for
            // earlier dots, so one step can feed the run counters several times.
            int position = positionList.Count - checkedVertexDistance;

            for (int a = 0; a < checkedVertexDistance - 1; a++)
            {
                PositionCheck(positionList[position + a], positionList[position + (a + 1)]);

            }
        }
    }

    void PositionCheck(Vector3 position1, Vector3 position2)
    {

        Vector3 position1X = new Vector3(position1.x, 0, 0);
        Vector3 position2X = new Vector3(position2.x, 0, 0);

        Vector3 position1Y = new Vector3(0, position1.y, 0);
        Vector3 position2Y = new Vector3(0, position2.y, 0);

        Vector3 offsetY = position1Y - position2Y;
        Vector3 offsetX = position1X - position2X;
        Debug.Log(offsetX);
        if (offsetX.magnitude > dotPositionThreshold)
        {
            // offsetX is the earlier x minus the later x, so a positive value means the drag moved
            // toward smaller x, which is logged as left.
            if (offsetX.x > 0)
            {
                motionTypeHorizontal = 0;
                Debug.Log("Left");

            }
            else
            {
                motionTypeHorizontal = 2;
                Debug.Log("Right");
            }
        }
        else
        {
            motionTypeHorizontal = -1;
        }

        // A step in the same class extends the run. When the class changes after at least one
        // match, a marker is placed at the step's earlier point and the count restarts.
        if (lateMotionTypeHorizontal == motionTypeHorizontal)
        {
            motionIndexHorizontal++;


        }
        else
        {
            if (motionIndexHorizontal > 0)
            {
                Debug.Log("Switch");
                GameObject dot = Instantiate(vertexDotObjectH);
                dot.transform.position = position1;
                motionIndexHorizontal = 0;
            }

        }

        lateMotionTypeHorizontal = motionTypeHorizontal;

        Debug.Log(offsetY);
        // Unlike the horizontal check, a vertical step within the threshold keeps the previous
        // class instead of becoming -1.
        if (offsetY.magnitude > dotPositionThreshold)
        {


            if (offsetY.y > 0)
            {
                motionTypeVertical = 0;
                Debug.Log("Up");
            }
            else
            {
                motionTypeVertical = 2;
                Debug.Log("Down");
            }



        }

        if (lateMotionTypeVertical == motionTypeVertical)
        {
            motionIndexVertical++;
        }
        else
        {
            if (motionIndexVertical > 0)
            {
                Debug.Log("Switch");
                GameObject dot = Instantiate(vertexDotObject);
                dot.transform.position = position1;
                // Restarting at -2 means three further matching steps are needed before the next
                // vertical change can place a marker.
                motionIndexVertical = -2;

            }

        }

        lateMotionTypeVertical = motionTypeVertical;

    }


}
