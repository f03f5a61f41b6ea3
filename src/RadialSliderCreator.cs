/*
 * When isActive, Start saves LevelDegree to PlayerPrefs and spawns that many Spawner copies on an
 * arc of radius Range, parented to Origin.
 */
using UnityEngine;

public class RadialSliderCreator : MonoBehaviour
{
    public Transform Spawner;

    public float Margin;

    public Transform Origin;

    public float Range;

    public bool isActive;

    public int LevelDegree = 20;

    void Start()
    {
        if (isActive)
        {
            SetNewDegree();
        }
    }

    public void SetNewDegree()
    {
        PlayerPrefs.SetInt("LevelDegree", LevelDegree);

        int totalRange = 165;
        // Integer division: 165 / 20 = 8, so 20 cells sit at 8 to 160 degrees. Each cell's local
        // up points outward. LevelDegree 0 throws on division.
        int degreeRange = totalRange / LevelDegree;

        for (int i = 1; i <= LevelDegree; i++)
        {
            var cell = Instantiate(Spawner, new Vector3(Range * Mathf.Cos(degreeRange * i * Mathf.Deg2Rad), Range * Mathf.Sin(degreeRange * i * Mathf.Deg2Rad), 0), Quaternion.Euler(0, 0, degreeRange * i - 90));

            cell.transform.SetParent(Origin.transform);
        }
    }
}
