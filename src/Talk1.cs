/*
 * Plays a one-time talk if the PlayerPrefs key Talk1 is 0, and otherwise deactivates the object at
 * once. Two clips play, and during each the Face object shows eye state 1 and mouth state 2,
 * returning to eye 0 and mouth 1 afterwards. talkFlag on the MusicManager under S&M stays set
 * while talking.
 */
using UnityEngine;
using System.Collections;

public class Talk1 : MonoBehaviour {
	// Use this for initialization
	void Start () {
        PlayerPrefs.SetInt("Sound", 1);
        if (PlayerPrefs.GetInt("Talk1") == 0)
        {
            Debug.Log("Message");
            StartCoroutine(Talk());
        }else{
            gameObject.SetActive(false);
        }
	}
	IEnumerator Talk(){
        Debug.Log("Message2");
        if (GameObject.Find("S&M"))
        {
            GameObject.Find("S&M").transform.GetChild(0).GetComponent<MusicManager>().talkFlag = true;
        }
		yield return new WaitForSeconds (0.5f);
		GetComponent<OtherSounds>().PlaySound (0);
		GameObject.Find ("Face").GetComponent<FaceController>().ChangeEyeState(1);
		GameObject.Find ("Face").GetComponent<FaceController>().ChangeMouthState(2);

		yield return new WaitForSeconds (GetComponent<OtherSounds>().sounds[0].length);
		GameObject.Find ("Face").GetComponent<FaceController>().ChangeEyeState(0);
		GameObject.Find ("Face").GetComponent<FaceController>().ChangeMouthState(1);
		yield return new WaitForSeconds (1f);
		GetComponent<OtherSounds>().PlaySound (1);
		GameObject.Find ("Face").GetComponent<FaceController>().ChangeEyeState(1);
		GameObject.Find ("Face").GetComponent<FaceController>().ChangeMouthState(2);
		yield return new WaitForSeconds (GetComponent<OtherSounds>().sounds[1].length);
		GameObject.Find ("Face").GetComponent<FaceController>().ChangeEyeState(0);
		GameObject.Find ("Face").GetComponent<FaceController>().ChangeMouthState(1);
		yield return new WaitForSeconds (1.5f);
        // The key is saved before deactivating, so later runs hide the object at once; the code
        // after SetActive still runs because no yield follows it.
        PlayerPrefs.SetInt("Talk1", 1);
        gameObject.SetActive(false);
        if (GameObject.Find("S&M"))
        {
            GameObject.Find("S&M").transform.GetChild(0).GetComponent<MusicManager>().talkFlag = false;
        }

	}
	// Update is called once per frame
	void Update () {
	
	}
}
