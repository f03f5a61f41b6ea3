/*
 * Declares an empty component type that has no fields or behaviour.
 */
using UnityEngine;

public class CameraPositions : MonoBehaviour {
}
