/*
 * Switches a face between eye and mouth sets by fading the chosen child in and all the others out
 * through FadeInOutScript. A coroutine that restarts itself blinks by swapping the eye sets for
 * the blink object. The V, M, H and L keys pick states by hand.
 */
using UnityEngine;
using System.Collections;

public class FaceController : MonoBehaviour {
	public Transform eyeSets;
	public GameObject blink;
	public Transform mouthSets;
	// Use this for initialization
	void Start () {
		StartCoroutine (Blink ());
	}

	/// <summary>
	/// An index outside the child range fades every mouth set out, and each mouth child needs a
	/// FadeInOutScript.
	/// </summary>
	public void ChangeMouthState(int index){
		for(int i = 0; i < mouthSets.transform.childCount; i++){
			if(i == index){
				mouthSets.transform.GetChild(i).gameObject.GetComponent<FadeInOutScript>().StartFade(1, 2);
			}else{
				mouthSets.transform.GetChild(i).gameObject.GetComponent<FadeInOutScript>().StartFade(0, 2);
			}
		}
	}
	/// <summary>
	/// Eye sets also fade each of their own children, so every set and every nested child needs a
	/// FadeInOutScript.
	/// </summary>
	public void ChangeEyeState(int index){
		for(int i = 0; i < eyeSets.childCount; i++){
			if(i == index){
				Transform spriteSet = eyeSets.GetChild(i);
				spriteSet.gameObject.GetComponent<FadeInOutScript>().StartFade(1, 2);
				for(int j = 0; j < spriteSet.transform.childCount; j++){
					spriteSet.GetChild(j).gameObject.GetComponent<FadeInOutScript>().StartFade(1,2);
				}
			}else{
				Transform spriteSet = eyeSets.GetChild(i);
				spriteSet.gameObject.GetComponent<FadeInOutScript>().StartFade(0, 2);
				for(int j = 0; j < spriteSet.transform.childCount; j++){
					spriteSet.GetChild(j).gameObject.GetComponent<FadeInOutScript>().StartFade(0,2);
				}
			}
		}
	}
	IEnumerator Blink(){
		
		yield return new WaitForSeconds(Random.Range(1.5f,2.5f));
		eyeSets.gameObject.SetActive (false);
		blink.SetActive (true);
		yield return new WaitForSeconds(0.1f);
		eyeSets.gameObject.SetActive (true);
		blink.SetActive (false);
		// Starting a fresh coroutine keeps the blink going while the object stays active.
		StartCoroutine (Blink ());
	}
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.V)){
			ChangeEyeState(0);
		}
		if(Input.GetKeyDown(KeyCode.M)){
			ChangeEyeState(1);
		}
		if(Input.GetKeyDown(KeyCode.H)){
			ChangeMouthState(0);
		}
		if(Input.GetKeyDown(KeyCode.L)){
			ChangeMouthState(1);
		}
	}
}
