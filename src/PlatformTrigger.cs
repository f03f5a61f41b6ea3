/*
 * A pressure plate that drives targetObject while a Player- or Block-tagged collider stands on it,
 * or while Space is held. A plain plate advances its effect only on calls made while it is
 * pressed. A one-shot plate fires once, after which FixedUpdate carries the motion on. A toggle
 * plate moves toward the end state while onTrigger is true and back toward the start while it is
 * false. onTrigger is set by the trigger callbacks and Update and read by FixedUpdate. lerp only
 * grows; nothing in this class resets it. Start gives the plate a particle child and a pulsing
 * scale tween.
 */
using UnityEngine;

public class PlatformTrigger : MonoBehaviour
{
    #region Settings:
    public GameObject handleObject, targetObject;
    /// <summary>
    /// oneShotActive marks a one-shot plate as fired. Once it is true, the stay callback and Update
    /// stop calling EventListener.
    /// </summary>
    public bool isOneShot, oneShotActive;

    public enum eventTypes
    {
        Rotation,
        Move,
        Open
    }
    public eventTypes currentEvent;
    /// <summary>
    /// isToggle routes all motion through FixedUpdate. onTrigger means the plate is pressed right
    /// now.
    /// </summary>
    public bool isToggle, onTrigger;

    [Header("Rotation")]
    public GameObject thisRotationObject, targetRotationObject;
    /// <summary>
    /// Captured from thisRotationObject in Start. Toggle plates slerp targetObject back to this
    /// rotation when released.
    /// </summary>
    public Quaternion firstRotation;
    public float rotationSpeed;

    [Header("Move")]
    public Vector3 firstPos, lastPos;
    /// <summary>
    /// Seconds for lerp to climb from 0 to 1, counted only over the calls that advance it.
    /// </summary>
    public float duration;
    public float lerp;
    #endregion

    public bool soundFlag;

    // Use this for initialization
    void Start()
    {
        soundFlag = false;

        oneShotActive = false;

        onTrigger = false;

        if (thisRotationObject)
        {
            firstRotation = thisRotationObject.transform.rotation;
        }

        // After parenting, copies the prefab's own local position, local scale and rotation so the
        // effect keeps its authored offset on the plate.
        GameObject effect = Instantiate(Resources.Load<GameObject>("Particle"));
        effect.transform.SetParent(this.transform);
        effect.transform.localPosition = Resources.Load<GameObject>("Particle").transform.localPosition;
        effect.transform.localScale= Resources.Load<GameObject>("Particle").transform.localScale;
        effect.transform.eulerAngles = Resources.Load<GameObject>("Particle").transform.eulerAngles;

        // Ping-pongs the plate between its current scale and 1.2 times that, 2 seconds each way. A
        // one-shot plate stops this with iTween.Stop when it fires.
        Vector3 nextVec = transform.localScale * 1.2f;

        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", nextVec,
                "time", 2f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear));
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        Debug.Log("STAY");

        // Trigger messages also reach disabled scripts, so this check makes a disabled plate
        // ignore them.
        if (GetComponent<PlatformTrigger>().isActiveAndEnabled)
        {
            if (other.gameObject.tag == "Player" || other.gameObject.tag == "Block")
            {
                onTrigger = true;

                GetComponent<Animator>().SetBool("Push", true);

                // Toggle plates, and one-shots once fired, are driven from FixedUpdate, not here.
                if (targetObject != null && !isToggle && !oneShotActive)
                {
                    // Advances the effect by one step for each stay callback.
                    EventListener();

                    if (isOneShot && !oneShotActive)
                    {
                        iTween.Stop(this.gameObject);

                        if (handleObject)
                        {
                            Vector3 otherPos = other.transform.position;

                            // Tilts the handle away from the presser. A presser to the right of
                            // the handle sets -1 (HandleTrigger leans to +45). Left or level sets
                            // 1 (-45).
                            if (otherPos.x > handleObject.transform.position.x)
                            {
                                handleObject.transform.Find("HandleOrigin").GetComponent<HandleTrigger>().positionIndex = -1;
                            }
                            else
                            {
                                handleObject.transform.Find("HandleOrigin").GetComponent<HandleTrigger>().positionIndex = 1;
                            }
                        }

                        // From the next physics step onward, FixedUpdate keeps driving the target.
                        oneShotActive = true;

                        // Stops the particle system on the first child if it has one, such as the
                        // effect added in Start.
                        if (transform.childCount > 0)
                        {
                            if (transform.GetChild(0).GetComponent<ParticleSystem>())
                            {
                                transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
                            }
                        }

                        // Spawns a Shine effect at the target's position.
                        GameObject burstEffect = Instantiate(Resources.Load<GameObject>("Shine"));
                        burstEffect.transform.position = targetObject.transform.position;
                    }

                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (GetComponent<PlatformTrigger>().isActiveAndEnabled)
        {
            if (other.gameObject.tag == "Player" || other.gameObject.tag == "Block")
            {
                onTrigger = false;

                GetComponent<Animator>().SetBool("Push", false);
            }
        }
    }

    void EventListener()
    {
        if (currentEvent == eventTypes.Rotation)
        {
            // Closes a rotationSpeed * deltaTime fraction of the remaining angle per call.
            targetObject.transform.rotation = Quaternion.Slerp(targetObject.transform.rotation, targetRotationObject.transform.rotation, Time.deltaTime * rotationSpeed);
        }
        else if (currentEvent == eventTypes.Move)
        {
            // A target with a Rigidbody2D is not placed here. A target without one is set lerp of
            // the way from firstPos to lastPos.
            if (targetObject.GetComponent<Rigidbody2D>() != null)
            {
            }
            else
            {
                targetObject.transform.localPosition = Vector3.Lerp(firstPos, lastPos, lerp);
            }

            // lerp rises by deltaTime/duration per call, e.g. 100 calls for duration 2 at
            // 0.02-second steps. It may pass 1 by one step, but Vector3.Lerp clamps, so the
            // position stops at lastPos.
            if (lerp < 1)
            {
                lerp += Time.deltaTime / duration;
            }
        }
        else if (currentEvent == eventTypes.Open)
        {

        }

    }

    // Update is called once per frame
    void Update()
    {
        // Holding Space acts like standing on the plate. A one-shot fired this way skips the
        // handle tilt, particle stop and Shine effect.
        if (Input.GetKey(KeyCode.Space))
        {
            onTrigger = true;

            GetComponent<Animator>().SetBool("Push", true);

            if (targetObject != null && !isToggle && !oneShotActive)
            {
                EventListener();

                if (isOneShot)
                {
                    oneShotActive = true;
                }
            }
        }
        else if (Input.GetKeyUp(KeyCode.Space))
        {
            // Releases the keyboard press. A collider still on the plate sets onTrigger again on
            // its next stay callback.
            onTrigger = false;

            GetComponent<Animator>().SetBool("Push", false);
        }
    }

    private void FixedUpdate()
    {
        // A fired one-shot keeps moving every physics step, whether or not the plate is still
        // pressed.
        if (isOneShot && oneShotActive)
        {
            if (currentEvent == eventTypes.Rotation)
            {
                targetObject.transform.rotation = Quaternion.Slerp(targetObject.transform.rotation, targetRotationObject.transform.rotation, Time.deltaTime * rotationSpeed);
            }
            else if (currentEvent == eventTypes.Move)
            {
                if (targetObject.GetComponent<Rigidbody2D>() != null)
                {
                    // Offset of the body from lastPos. A velocity of -offset/10 pulls it toward
                    // lastPos and slows as it nears, e.g. 5 units away gives 0.5 units/s.
                    Vector2 targetPos = new Vector2(targetObject.transform.localPosition.x, targetObject.transform.localPosition.y) - new Vector2(lastPos.x, lastPos.y);

                    Debug.Log("Other" + targetPos);

                    targetObject.GetComponent<Rigidbody2D>().velocity = new Vector2(targetPos.x / -10, targetPos.y / -10);
                }
                else
                {
                    targetObject.transform.localPosition = Vector3.Lerp(firstPos, lastPos, lerp);
                }

                if (lerp < 1)
                {
                    lerp += Time.deltaTime / duration;
                }
            }
            else if (currentEvent == eventTypes.Open)
            {

            }
        }

        // Toggle plates steer every physics step: toward the end state while pressed, back toward
        // the start while released.
        if (isToggle && onTrigger)
        {
            if (currentEvent == eventTypes.Rotation)
            {
                targetObject.transform.rotation = Quaternion.Slerp(thisRotationObject.transform.rotation, targetRotationObject.transform.rotation, Time.deltaTime * rotationSpeed);
            }
            else if (currentEvent == eventTypes.Move)
            {
                if (targetObject.GetComponent<Rigidbody2D>() != null)
                {

                    Vector2 targetPos = new Vector2(targetObject.transform.localPosition.x, targetObject.transform.localPosition.y) - new Vector2(lastPos.x, lastPos.y);

                    // Velocity is half the offset, pointed at lastPos, e.g. 4 units away gives 2
                    // units/s.
                    targetObject.GetComponent<Rigidbody2D>().velocity = -targetPos * 0.5f;
                }
                else
                {
                    // Closes a deltaTime fraction of the gap each step, so the target approaches
                    // lastPos without landing on it exactly.
                    targetObject.transform.localPosition = Vector3.Lerp(targetObject.transform.localPosition, lastPos, Time.deltaTime);
                }
            }
            else if (currentEvent == eventTypes.Open)
            {

            }
        }
        else if (isToggle && !onTrigger)
        {
            if (currentEvent == eventTypes.Rotation)
            {
                targetObject.transform.rotation = Quaternion.Slerp(targetObject.transform.rotation, firstRotation, Time.deltaTime * rotationSpeed);
            }
            else if (currentEvent == eventTypes.Move)
            {
                if (targetObject.GetComponent<Rigidbody2D>() != null)
                {
                    // Same approach as the pressed branch, but pulling toward firstPos instead.
                    Vector2 targetPos = new Vector2(targetObject.transform.localPosition.x, targetObject.transform.localPosition.y) - new Vector2(firstPos.x, firstPos.y);

                    targetObject.GetComponent<Rigidbody2D>().velocity = -targetPos * .5f;
                }
                else
                {
                    targetObject.transform.localPosition = Vector3.Lerp(targetObject.transform.localPosition, firstPos, Time.deltaTime);
                }
            }
            else if (currentEvent == eventTypes.Open)
            {

            }
        }
    }
}
