/*
 * Bounces the player on trigger contact: Hit sets the player's upward speed to the size of its
 * vertical velocity, capped at 13.1, and adds an extra upward force. On real impacts it also swaps
 * to otherSprite, and HitDelay restores the original half a second later.
 */
using UnityEngine;
using System.Collections;

public class Trambolin : MonoBehaviour
{

    Sprite currentSprite;

    public Sprite otherSprite;
    // Use this for initialization


    void Start()
    {
        // Cached once so HitDelay can restore it.
        currentSprite = GetComponent<SpriteRenderer>().sprite;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
       
        Debug.Log("STAY");
        if (GameObject.Find("S&M") != null)
        {
           

        }
        if (other.gameObject.tag == "Player")
        {
            Hit(other.gameObject);
        }
    }

    public void Hit(GameObject player)
    {
        float vel;
        Vector2 v = player.GetComponent<Rigidbody2D>().velocity; 
            // The absolute value turns a downward landing speed into an upward launch; e.g.
            // falling at -8 gives vel 8 and an added force of 16.
            vel = Mathf.Abs(v.y);

        vel = Mathf.Clamp(vel , 0 , 13.1f) ;
        // The sprite swaps only for impacts above 0.1, but the velocity change below always
        // applies.
        if (vel > 0.1f)
        {
            GetComponent<SpriteRenderer>().sprite = otherSprite;
            StartCoroutine(HitDelay());
        }

        player.GetComponent<Rigidbody2D>().velocity = new Vector2(player.GetComponent<Rigidbody2D>().velocity.x, vel);
        player.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, vel * 2));
        
    }

    public IEnumerator HitDelay()
    {
        yield return new WaitForSeconds(0.5f);

        GetComponent<SpriteRenderer>().sprite = currentSprite;
    }
    // Update is called once per frame
    void Update()
    {

    }
}
