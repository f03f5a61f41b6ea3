/*
 * Every 0.4 seconds, checks whether the object named "Player" is below this one and within 2.5
 * units horizontally. The first time it is, a Rigidbody2D is added so this object starts to fall
 * under physics, and isActive keeps a second body from being added.
 */
using UnityEngine;

public class Sarkit : MonoBehaviour
{
    public bool isActive;
    public GameObject player;
    public float distanceX;
    // Use this for initialization
    void Start()
    
    {
        isActive = false;
        // Looked up once by name, so the player must exist when Start runs.
        player = GameObject.Find("Player");
        InvokeRepeating("CheckTarget", 0.4f, 0.4f);
    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {

            
        }
    }

    void CheckTarget()
    {
        Debug.Log(Mathf.Abs(transform.position.x - player.transform.position.x));
        if (transform.position.y > player.transform.position.y && Mathf.Abs(transform.position.x - player.transform.position.x) < 2.5f  && !isActive )
        {
            
            isActive = true;
            gameObject.AddComponent<Rigidbody2D>();
           
        }
    }
}
