/*
 * Swaps a character's body-part art at runtime: W, E, R and T pick a random name from 0 to 9 and
 * pass it with a part label to SetSpriteMesh, which loads the asset from that part's Resources
 * folder and hands it to the cached BodyParts component.
 */
using UnityEngine;
using Anima2D;

public class BodyPartController : MonoBehaviour
{
    BodyParts bodyParts;

    public SpriteMesh dummyMesh;
    public SpriteMesh armMesh;
    public SpriteMesh legMesh;
    public Sprite footMesh;
    public SpriteMesh bodyMesh;
    // Start is called before the first frame update
    void Start()
    {
        bodyParts = GetComponent<BodyParts>();
        
    }
            

    /// <summary>
    /// The label must match one of the four cases exactly; any other label changes nothing.
    /// </summary>
    void SetSpriteMesh(string bodyPart, string spriteMeshName)
    {
        switch (bodyPart)
        {
            case "Arm":
                bodyParts.ChangeArmMesh(Resources.Load<SpriteMesh>("SpriteMeshes/Arms/" + spriteMeshName));
                break;
            case "Leg":
                bodyParts.ChangeLegMesh(Resources.Load<SpriteMesh>("SpriteMeshes/Legs/" + spriteMeshName));
                break;
            case "Foot":
                // Feet are chosen by position, not by name: the text is parsed as an index into
                // all sprites under the Shoes folder, so "3" picks the fourth sprite loaded.
                int index = int.Parse(spriteMeshName);

                Sprite[] footSprites = Resources.LoadAll<Sprite>("SpriteMeshes/Feet/Shoes");
                bodyParts.ChangeFootMesh(footSprites[index]);
                break;
            case "Body":
                bodyParts.ChangeBodyMesh(Resources.Load<SpriteMesh>("SpriteMeshes/Bodies/" + spriteMeshName));
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.W))
        {
            // Random.Range with int bounds excludes the upper bound, so names run from "0" to "9".
            SetSpriteMesh("Arm", Random.Range(0, 10).ToString());
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            SetSpriteMesh("Leg", Random.Range(0,10).ToString());
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            SetSpriteMesh("Foot", Random.Range(0, 10).ToString());
        }

        if (Input.GetKeyDown(KeyCode.T))
        {
            SetSpriteMesh("Body", Random.Range(0, 10).ToString());
        }
    }
}
