/*
 * Spawns numObjects copies of prefab on a unit circle around this object when the scene starts,
 * and parents them all under one new empty GameObject; PointOnCircle turns each index's angle into
 * a position.
 */
using UnityEngine;

public class Example: MonoBehaviour {
    public GameObject prefab;

    int numObjects = 36;

    void Start() {

        GameObject cloneObject = new GameObject();
        // Take the object's position to use as the center of the circle.
        Vector3 center = transform.position;

        for (int i = 0; i < numObjects; i++) {
            // Angles step by 10 degrees, so 36 objects cover 0 to 350 degrees, one full turn; e.g.
            // i = 9 gives 90.
            int angle = i * 10;

            Vector3 pos = PointOnCircle(center, 1.0f , angle);

      
             
            GameObject newObject = Instantiate(prefab, pos, Quaternion.identity);
            newObject.transform.SetParent(cloneObject.transform);
        }
     }

    Vector3 PointOnCircle (Vector3 center ,  float radius , int angle) {
          Debug.Log(angle);
        Vector3 pos;
        // Sine drives x and cosine drives y, so angle 0 sits directly above center and angles run
        // clockwise; e.g. 90 gives center + (1, 0, 0).
        pos.x = center.x + radius * Mathf.Sin(angle * Mathf.Deg2Rad);
        pos.y = center.y + radius * Mathf.Cos(angle * Mathf.Deg2Rad);
        pos.z = center.z;
        return pos;
    }
}
