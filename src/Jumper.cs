/*
 * Bounces the object named Player when it enters this trigger, and squashes then stretches the
 * parent flower.
 */
using UnityEngine;

public class Jumper : MonoBehaviour
{
	void Start ()
    {
        flower = transform.parent.gameObject;
        firstScale = flower.transform.localScale;
	}

    public Vector3 firstScale;
    public GameObject flower;
	void OnTriggerEnter2D(Collider2D other)
    {
        if(other.name == "Player")
        {
            // Zeroing vertical velocity first gives every bounce the same height whatever the fall
            // speed; then a force of 200 is added upward.
            other.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(other.gameObject.GetComponent<Rigidbody2D>().velocity.x, 0);
            other.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 200));
            if (GameObject.Find("S&M"))
            {
                GameObject.Find("S&M").transform.GetChild(2).GetComponent<OtherSounds>().PlaySound(0);
            }

            // Stopping earlier tweens lets rapid bounces restart from firstScale: 80% over 0.1 s,
            // 110% over 0.7 s, then back to 100% from 1 s.
            iTween.Stop(flower);
            iTween.ScaleTo(flower, iTween.Hash("scale", firstScale*0.8f, "time", 0.1f));
            iTween.ScaleTo(flower, iTween.Hash("delay",0.1f,"scale", firstScale*1.1f, "time", 0.7f));
            iTween.ScaleTo(flower, iTween.Hash("delay",1.0f, "scale", firstScale, "time", 1.0f,"easetype","linear"));
        }
    }


	void Update () {
		
	}
}
