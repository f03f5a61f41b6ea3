/*
 * Makes the eyes blink: shows the first child and hides the second, then every 1.5 to 2 seconds
 * swaps them for 0.1 s, with SetAnim and Reset invoking each other.
 */
using UnityEngine;

public class Eyes : MonoBehaviour {

	// Use this for initialization
	void Start () {
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(false);
        Invoke("SetAnim", Random.Range(1.5f, 2));
	}
	
	void SetAnim()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(true);
        Invoke("Reset", 0.1f);
    }

    void Reset()
    {
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(false);
        Invoke("SetAnim", Random.Range(1.5f, 2));
    }

}
