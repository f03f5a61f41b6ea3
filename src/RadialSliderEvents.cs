/*
 * Lets a cell drag its parent ScrollRect sideways and track hover and click state. While isButton
 * is set, Update shifts the content's anchored x by the pointer's world-space movement on each
 * frame the button is held with the pointer over this cell. mouseLatePos holds the last sampled
 * point. canClick is set to true by a click and cleared by a press while the scroll view still has
 * velocity.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RadialSliderEvents : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IPointerDownHandler
{
    public bool mouseOver;

    public bool canClick;

    public ScrollRect parentScrollRect;

    public Vector3 mouseLatePos;

    public bool isButton;

    void Update()
    {
        if (isButton)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A fresh press resets the reference point, so the first drag frame moves nothing.
                mouseLatePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));
            }
            else if (Input.GetMouseButton(0) && mouseOver)
            {
                Vector3 currentMousePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));

                Vector3 diff = currentMousePos - mouseLatePos;

                // Adds the world-unit delta directly to the anchored x and leaves y unchanged.
                parentScrollRect.content.anchoredPosition = new Vector2 (parentScrollRect.content.anchoredPosition.x + diff.x, parentScrollRect.content.anchoredPosition.y);

                mouseLatePos = currentMousePos;
            }
        }
       
    }

    private void highlightCell(bool state)
    {
        Debug.Log(state);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        Debug.Log(this.gameObject.name);

        mouseOver = true;
        // A drag that left the cell and comes back measures from here, not from where it left.
        mouseLatePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));

        highlightCell(true);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        mouseOver = false;

        highlightCell(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A press while the list is still moving clears canClick.
        if (parentScrollRect.velocity.magnitude > 0)
        {
            canClick = false;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if(parentScrollRect.velocity.magnitude > 0)
        {
            canClick = false;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Sets canClick to true on every click, whatever the press handler set.
        canClick = true;
    }
}
