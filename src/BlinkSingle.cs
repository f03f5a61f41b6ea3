/*
 * Blinks every child by hiding its sprite and showing its first child for 0.1 seconds; Blink and
 * ResetBlink then reschedule each other through Invoke.
 */
using UnityEngine;

public class BlinkSingle : MonoBehaviour {
	public Sprite firstSprite;
	public Sprite secondSprite;


	void Blink()
	{
		for(int i = 0; i < transform.childCount; i++){
            transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = false;
   			transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
	    }
    	
    	Invoke("ResetBlink", 0.1f);
	}
    void ResetBlink()
    {
		for(int i = 0; i < transform.childCount; i++){
            transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = true;
   			transform.GetChild(i).GetChild(0).gameObject.SetActive(false);
	    }
    	// The full cycle lasts 1.6 to 2.6 seconds, counting the blink itself.
    	Invoke("Blink", Random.Range(1.5f,2.5f));
    }


    void Start()
	{
		Invoke("Blink", Random.Range(1f,2f));
	}
}
