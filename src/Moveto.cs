/*
 * Fades the SpriteRenderer's alpha up toward full each frame. SetDestination resets the step
 * counter and sets the duration, while the stored positions play no part in the fade.
 */
using UnityEngine;

public class Moveto : MonoBehaviour
{
    float t;
    Vector3 startPosition;
    Vector3 target;
    float timeToReachTarget;
    int value;
    // Use this for initialization
    void Start()
    {
        startPosition = target = transform.position;
        SetDestination(Vector3.one, 3);
    }

    // Update is called once per frame

    void Update()
    {
        t += Time.deltaTime / timeToReachTarget;
        // t grows every frame and is the maximum step, so the alpha steps speed up. The int cast
        // drops steps below 1; e.g. with time 3, value stays 0 until about 3 seconds have passed.
        value = (int)Mathf.MoveTowards(value, 255, t);
        Debug.Log(value);
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value / 255f);
    }

    public void SetDestination(Vector3 destination, float time)
    {
        t = 0;
        startPosition = transform.position;
        timeToReachTarget = time;
        target = destination;
    }
}
