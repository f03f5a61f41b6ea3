using UnityEngine;

public class Scroll : MonoBehaviour
{
    /// <summary>
    /// Horizontal limits set in the Inspector.
    /// </summary>
    public float xMax;
    public float xMin;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
