/*
 * Tags a draggable element with the block type it can activate.
 */
using UnityEngine;

public class Element : MonoBehaviour
{
    public ElementType elementType;
    public enum ElementType
    {
        Cloud,
        Ice,
        Rock,
        Water,
        Soil,
        Fire
    };
}
