/*
 * Turns a press and release into a button click only when both hit the same Button collider and
 * the pointer travelled less than 0.5 world units in between, so drags do not click. Update
 * separately rotates Origin about z by the slider's frame-to-frame x movement, up to 3 degrees per
 * frame. It stops turning once the angle passes Scroll's xMax or xMin.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadialScreenController : MonoBehaviour
{
    public Transform Origin;

    public Transform cardSets;
    private GameObject activeCardSet;

    public GameObject slider;

    public Vector3 sliderLatePosition;

    /// <summary>
    /// Only x is used, as the total drag distance since the press. Release resets it to zero.
    /// </summary>
    public Vector3 threshHold;

    GameObject currentButton;

    public Vector3 mouseLatePos;

    void Start()
    {
    }

    void LateUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            mouseLatePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));
            currentButton = null;

            // A zero-length ray returns the 2D collider under the pointer, if any.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

            if (hit)
            {
                Debug.Log("MUZ");

                if (hit.collider.gameObject.GetComponent<Button>())
                {
                    currentButton = hit.collider.gameObject;
                }
            }
        }
        else if (Input.GetMouseButton(0))
        {
            Vector3 currentMousePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));

            Vector3 diff = currentMousePos - mouseLatePos;

            // Adds up path length, not net displacement. Moving 0.3 away and 0.3 back totals 0.6
            // and blocks the click.
            threshHold.x += diff.magnitude;

            mouseLatePos = currentMousePos;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

            if (hit)
            {
                if (hit.collider.gameObject.GetComponent<Button>())
                {
                    // Clicks only if released on the same button that was pressed and the total
                    // travel is below 0.5.
                    if (hit.collider.gameObject == currentButton && threshHold.magnitude < .5f)
                    {
                        hit.collider.gameObject.GetComponent<Button>().onClick.Invoke();
                    }
                }
            }

            threshHold = Vector3.zero;
        }
    }

    void Update()
    {
        if (Origin)
        {
            // Zero doubles as "not recorded yet". A slider resting exactly at the local origin is
            // re-sampled every frame and reads as no movement.
            if (sliderLatePosition == Vector3.zero)
            {
                sliderLatePosition = slider.transform.localPosition;
            }

            Vector3 diff = slider.transform.localPosition - sliderLatePosition;

            // Caps the rotation at 3 degrees per frame.
            float axis = Mathf.Clamp(diff.x, -3, 3);

            // Rotate by back * axis turns z by -axis. Moving left by 2 raises z by 2, which is
            // allowed while z is below xMax. Moving right lowers z and is checked against xMin.
            // The checks run before the turn, so the last step can overshoot.
            if (diff.x < 0)
            {
                Vector3 angles = Origin.transform.eulerAngles;
                if (angles.z < Origin.GetComponent<Scroll>().xMax)
                {
                    Origin.transform.Rotate(Vector3.back * axis);
                }
            }
            else
            {
                if (Origin.transform.eulerAngles.z > Origin.GetComponent<Scroll>().xMin)
                {
                    Origin.transform.Rotate(Vector3.back * axis);
                }
            }

            // Stored for the next frame's difference.
            sliderLatePosition = slider.transform.localPosition;
        }
    }
}
