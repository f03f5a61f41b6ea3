/*
 * Runs a scripted camera sequence in which a coroutine plays two sounds, then visits points 0 to 4
 * in turn. Before each later visit it sets one of faceControllers 0 to 3 to eye and mouth state 1.
 * LateUpdate eases the camera toward the target held in pointIndex, where -1 means the wide view.
 * The keys Q to T and Space override pointIndex at any time.
 */
using UnityEngine;
using System.Collections;


public class LittlesMeeting : MonoBehaviour {
	public int pointIndex;
	public float moveSpeed;
	public float zoomSpeed;
	public Transform points;
	public FaceController[] faceControllers;

	// Use this for initialization
	void Start () {
		// This keeps the camera wide until the first clip has ended and one more second has
		// passed.
		pointIndex = -1;
		StartCoroutine (Movements ());
	}

	IEnumerator Movements(){
		yield return new WaitForSeconds(0.4f);
		GetComponent<OtherSounds> ().PlaySound (0);
		yield return new WaitForSeconds(GetComponent<OtherSounds> ().sounds [0].length + 1f);
		pointIndex = 0;
		GetComponent<OtherSounds> ().PlaySound (1);
		yield return new WaitForSeconds (3);
		pointIndex = -1; // zoom away
		yield return new WaitForSeconds(2);
		faceControllers[0].ChangeEyeState(1);
		faceControllers[0].ChangeMouthState(1);
		pointIndex = 1;
		yield return new WaitForSeconds (3);
		pointIndex = -1; // zoom away
		yield return new WaitForSeconds(2);
		faceControllers[1].ChangeEyeState(1);
		faceControllers[1].ChangeMouthState(1);
		pointIndex = 2;
		yield return new WaitForSeconds (3);
		pointIndex = -1; // zoom away
		yield return new WaitForSeconds(2);
		faceControllers[2].ChangeEyeState(1);
		faceControllers[2].ChangeMouthState(1);
		pointIndex = 3;
		yield return new WaitForSeconds (3);
		pointIndex = -1; // zoom away
		yield return new WaitForSeconds(2);
		faceControllers[3].ChangeEyeState(1);
		faceControllers[3].ChangeMouthState(1);
		pointIndex = 4;
		yield return new WaitForSeconds (3);
		pointIndex = -1; // zoom away
	}
	// Update is called once per frame
	void LateUpdate () {
		if(Input.GetKeyDown(KeyCode.Q)){
			pointIndex = 0;
		}
		if(Input.GetKeyDown(KeyCode.W)){
			pointIndex = 1;
		}
		if(Input.GetKeyDown(KeyCode.E)){
			pointIndex = 2;
		}
		if(Input.GetKeyDown(KeyCode.R)){
			pointIndex = 3;
		}
		if(Input.GetKeyDown(KeyCode.T)){
			pointIndex = 4;
		}
		if(Input.GetKeyDown(KeyCode.Space)){
			pointIndex = -1;
		}
		if (pointIndex > -1) {
			// Each frame closes the fraction Time.deltaTime * moveSpeed of the remaining gap, for
			// example 0.02 * 5 = 10 percent at 50 fps, so the motion slows near the point; points
			// needs at least five children.
			transform.position = Vector3.Lerp (transform.position, points.GetChild (pointIndex).position, Time.deltaTime * moveSpeed);
			GetComponent<Camera> ().orthographicSize = Mathf.Lerp (GetComponent<Camera> ().orthographicSize, 5.5f, Time.deltaTime * zoomSpeed);
		} else {
			// The wide view returns to (0, 0, -10) at orthographic size 7.68, while close views
			// use 5.5.
			transform.position = Vector3.Lerp (transform.position, new Vector3 (0, 0, -10), Time.deltaTime * moveSpeed);
			GetComponent<Camera> ().orthographicSize = Mathf.Lerp (GetComponent<Camera> ().orthographicSize, 7.68f, Time.deltaTime * zoomSpeed);
		}
	}
}
