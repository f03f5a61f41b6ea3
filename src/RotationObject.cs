using UnityEngine;

/// <summary>
/// Drives the Rigidbody2D spin each frame. Clearing isActive stops it outright.
/// </summary>
public class RotationObject : MonoBehaviour
{
    public bool isActive;
    public float speed;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (isActive)
        {
            GetComponent<Rigidbody2D>().angularVelocity = speed;
        }
        else
        {
            GetComponent<Rigidbody2D>().angularVelocity = 0;
        }
    }
}
