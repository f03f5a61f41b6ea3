/*
 * Lifts a cloud toward targetPoint for a fixed time and lets it settle back. StartMovement, called
 * from BlockObject or the Space key, sets isMoving and a 5 s timer. While the timer runs, vertical
 * velocity is half the remaining distance and the second sibling sways. Afterwards the collider is
 * enabled only at or below the start height, and a falling body is pinned back at firstPosition.
 */
using UnityEngine;
public class WindMovement : MonoBehaviour {
    public float timer;
    public Transform targetPoint;
    public Vector3 firstPosition;
	// Use this for initialization
	void Start ()
    {
        // The timer counts only while isMoving, and StartMovement sets it to 5 before that.
        timer = 7;
		isMoving=false;
        firstPosition = transform.localPosition;
	}

    public void StartMovement()
    {
        isMoving = true;
        timer = 5;
    }

    // Update is called once per frame
    public bool isMoving;
	void Update ()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            StartMovement();
        }

        // The second sibling follows this object's local position every frame.
        transform.parent.GetChild(1).localPosition = transform.localPosition;
		if (isMoving)
        {
            // The last sibling is visible only while moving.
            transform.parent.GetChild(transform.parent.childCount-1).gameObject.SetActive(true);
            if (timer > 0)
            {
                GetComponent<PolygonCollider2D>().enabled = true;
                timer -= Time.deltaTime;
                // Velocity is proportional to the gap: target y 4 and current y 0 gives 2 per
                // second, easing off as the gap closes.
                GetComponent<Rigidbody2D>().velocity = new Vector2(0, (targetPoint.localPosition.y - transform.localPosition.y) * 0.5f);
                transform.parent.GetChild(1).rotation =  Quaternion.Euler(0, 0, Mathf.Sin(Time.realtimeSinceStartup * 5)*5);
            }
            else
            {
                if (transform.localPosition.y <= firstPosition.y)
                {
                    GetComponent<PolygonCollider2D>().enabled = true;
                }
                else
                {
                    GetComponent<PolygonCollider2D>().enabled = false;
                }
                isMoving = false;
                transform.parent.GetChild(1).rotation = Quaternion.identity;
            }
        }
		else
        {
            transform.parent.GetChild(transform.parent.childCount - 1).gameObject.SetActive(false);
            // Only a falling body is checked: once it reaches firstPosition.y it is pinned there
            // and stopped, and its collider stays off while it is still above.
            if (GetComponent<Rigidbody2D>().velocity.y < 0)
            {
                if (transform.localPosition.y <= firstPosition.y)
                {
                    transform.localPosition = firstPosition;
                    GetComponent<PolygonCollider2D>().enabled = true;
                    GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                }
                else
                {
                    GetComponent<PolygonCollider2D>().enabled = false;
                }
            }
        }
	}
}
