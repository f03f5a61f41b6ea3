/*
 * Copies the connected bone's local position, rotation and scale every LateUpdate, in the editor
 * as well as in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditModeObject : MonoBehaviour
{
    public Transform connectedBone;


    void LateUpdate()
    {
        if (connectedBone)
        {
            transform.localPosition = connectedBone.transform.localPosition;
            transform.localRotation = connectedBone.transform.localRotation;
            transform.localScale = connectedBone.transform.localScale;
        }
    }
}
