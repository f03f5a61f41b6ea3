/*
 * Lets the player drag an element with the mouse and drop it on an obstacle. A press over
 * elementalMask picks the hit collider's parent, fades the BlackMask out and shrinks the element.
 * Holding the button moves the element with the pointer. Releasing checks for a matching
 * BlockObject, then shrinks the element to zero. When that tween ends, DeleteElement destroys it
 * and hands input back to MousePositionToTexture by disabling this component.
 */
using UnityEngine;

public class ElementalTouchController : MonoBehaviour
{
    public LayerMask objectMask;
    public LayerMask elementalMask;
    public LayerMask obstacleMask;

    GameObject tempElement;
    public GameObject currentElement;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            // A zero direction makes the raycast a point test at the pointer's world position.
            RaycastHit2D ray = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 100.0f, elementalMask);
            if (ray)
            {
                // The element taken is the hit collider's parent, not the collider object itself.
                currentElement = ray.transform.parent.gameObject;
                    GameObject.Find("BlackMask").GetComponent<FadeInOutScript>().StartFade(0, 1);
                    iTween.ScaleTo(currentElement, iTween.Hash("scale", new Vector3(0.25f, 0.25f, 0.25f), "time", 0.5f));
            }
        }
        else if (Input.GetMouseButton(0))
        {
            // Using the near clip plane as z places the dragged element just in front of the
            // camera.
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));

            if (currentElement)
            {
                currentElement.transform.position = mousePosition;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (currentElement)
            {
                    CheckElement(currentElement);
                    // DeleteElement receives the element through oncompleteparams, so clearing
                    // currentElement right after does not lose it.
                    iTween.ScaleTo(currentElement, iTween.Hash("oncomplete", "DeleteElement", "oncompletetarget", gameObject, "oncompleteparams", currentElement, "scale",Vector3.zero,"time",0.5f));

                    currentElement = null;
                
            }
        }
    }

    /// <summary>
    /// Looks for an obstacle within radius 1 of the drop point and activates it only when the two
    /// type names match, for example Fire on Fire; any other pairing does nothing.
    /// </summary>
    void CheckElement(GameObject targetElement)
    {
        Collider2D obstacle = Physics2D.OverlapCircle(targetElement.transform.position, 1, obstacleMask);

        if (obstacle && obstacle.gameObject && obstacle.gameObject.GetComponent<BlockObject>())
        {
            Debug.Log(obstacle.name);
            if(obstacle.gameObject.GetComponent<BlockObject>().blockObjectType.ToString() == targetElement.GetComponent<Element>().elementType.ToString())
            {
                if (obstacle.gameObject.GetComponent<BlockObject>())
                {
                    obstacle.gameObject.GetComponent<BlockObject>().Activate();
                }
            }
        }
    }

    void DeleteElement(GameObject targetElement)
    {
        Destroy(targetElement);
        GetComponent<MousePositionToTexture>().isActive = true;
        GetComponent<ElementalTouchController>().enabled = false;
    }
}
