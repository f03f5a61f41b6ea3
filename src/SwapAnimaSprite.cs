using UnityEngine;
using Anima2D;

public class SwapAnimaSprite : MonoBehaviour
{
    /// <summary>
    /// Both meshes are assigned in the Inspector.
    /// </summary>
    public SpriteMesh sMesh;
    public SpriteMesh otherMesh;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
