/*
 * Asset type holding a sprite array, created from the "SpriteList" asset menu entry.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "Data", menuName = "SpriteList", order = 1)]
public class Sprites : ScriptableObject {
    public Sprite[] spriteList;
}
