/*
 * Restores a saved checkpoint: the checkpoint whose index matches the stored CheckPointIndex moves
 * the Player and the camera to itself. Every checkpoint then hides its children.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour {

    public int checkPointIndex;
    GameObject playerObject;

    void SetValues()
    {
        if (PlayerPrefs.GetInt("CheckPointIndex") == checkPointIndex)
        {
            init();
            // Camera spots are children of camPositions in checkpoint order, so checkpoint 3 uses
            // child 3.
            Camera.main.transform.position = Camera.main.GetComponent<SmoothCamera2D>().camPositions.GetChild(checkPointIndex).position;
            Camera.main.GetComponent<SmoothCamera2D>().positionIndex = checkPointIndex;
        }
        
    }
    void Start()
    {
        SetValues();
        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(false);
        }   
    }

    void init()
    {
        GameObject.Find("Player").transform.position = this.transform.position;
    }
    void Update () {
        
    }
}
