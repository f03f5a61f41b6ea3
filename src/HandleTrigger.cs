/*
 * Eases handleOrigin's rotation toward a fixed tilt every frame: positionIndex -1 leans it to +45
 * degrees about z, 1 to -45, and any other value leaves it where it is.
 */
using UnityEngine;

public class HandleTrigger : MonoBehaviour
{
    public int positionIndex;
    public Transform handleOrigin;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (positionIndex == -1)
        {
            // Slerp by deltaTime closes only a fraction of the remaining angle each frame, so the
            // handle approaches the tilt smoothly without landing on it exactly.
            handleOrigin.rotation = Quaternion.Slerp(handleOrigin.rotation, Quaternion.Euler(0, 0, 45), Time.deltaTime);
        }
        else if (positionIndex == 1)
        {
            handleOrigin.rotation = Quaternion.Slerp(handleOrigin.rotation, Quaternion.Euler(0, 0, -45), Time.deltaTime);
        }
    }
}
