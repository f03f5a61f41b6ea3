/*
 * Moves the camera through the children of the CamPositions object, starting at the index saved as
 * CheckPointIndex and stepping forward on P, at lerpSpeed units per second while isActive is set.
 * The static lastPosition keeps the latest index across scene loads. OpenScene passes loads to the
 * LoadingBar on LoadingCanvas and reloads the current scene for Gameplay.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

using UnityEngine.UI;
public class SmoothCamera2D : MonoBehaviour
{
    public bool isActive;
    public Transform camPositions;

    public int positionIndex;
    [Range(0,20)]
    public float lerpSpeed;

    public static int lastPosition;

    private void Awake(){
        camPositions = GameObject.Find("CamPositions").transform;
        // An unsaved key gives 0, and an index beyond the children makes Init throw.
        positionIndex = PlayerPrefs.GetInt("CheckPointIndex");
        Debug.Log(positionIndex);
        isActive = true;
		Init ();
    }

    void ResizeCamera(){
        float defaultAspect = 0.75f;
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        float screenAspect = screenWidth / screenHeight;
        Debug.Log (screenAspect);
        float result = defaultAspect - screenAspect;

        // The size is 5 at aspect 0.75 and grows as the screen narrows, so 9:16 gives 0.1875 * 2 /
        // 0.1875 + 5 = 7.
        Camera.main.orthographicSize = result * 2 / 0.1875f + 5;
    }

	void Init()
	{
        transform.position = camPositions.GetChild(positionIndex).position;
    }
    public void OpenScene(string levelName){
        if(levelName == "Menu")
        {
            lastPosition = 0;
            GameObject.Find("LoadingCanvas").GetComponent<LoadingBar>().SetLoading(levelName);
        }else if(levelName == "Gameplay"){
            GameObject.Find("LoadingCanvas").GetComponent<LoadingBar>().SetLoading(Application.loadedLevelName);
        }else{
            GameObject.Find("LoadingCanvas").GetComponent<LoadingBar>().SetLoading(levelName);
        }
    }
    void ChangePos(){
        // Stops at the last camera position, so GetChild in Update stays within camPositions.
        if (positionIndex < camPositions.childCount - 1)
        {
            positionIndex++;
        }
        lastPosition = positionIndex;
    }
    void Update()
    {
        if (isActive)
        {
             transform.position = Vector3.MoveTowards(transform.position, camPositions.GetChild(positionIndex).position, lerpSpeed * Time.deltaTime);
        }

        if(Input.GetKeyDown(KeyCode.P)){
            ChangePos();
        }
    }
}
