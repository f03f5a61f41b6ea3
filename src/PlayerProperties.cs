/*
 * Serializable holder for a character's look: part indices for head, eyes, hair, accessory, body
 * and feet, a skin colour as separate R, G and B floats, and a skin colour index. The full
 * constructor sets every field except skinColorIndex, which stays 0 until SkinColorIndex is
 * assigned. Every property reads and writes its field directly with no range checks.
 */
using UnityEngine;

[System.Serializable]
public class PlayerProperties {
    private int headType, eyeType, hairType, accessoryType, bodyType, footType, skinColorIndex;
    private float skinColorR, skinColorG, skinColorB;

    public PlayerProperties (int headType, int eyeType, int hairType,
        int accessoryType, int bodyType, int footType,
        float skinColorR, float skinColorG, float skinColorB)
    {
        this.headType = headType;
        this.eyeType = eyeType;
        this.hairType = hairType;
        this.accessoryType = accessoryType;
        this.bodyType = bodyType;
        this.footType = footType;
        this.skinColorR = skinColorR;
        this.skinColorG = skinColorG;
        this.skinColorB = skinColorB;
    }

    /// <summary>
    /// Leaves every field at zero so a caller can fill them through the setters.
    /// </summary>
    public PlayerProperties() { }

    /// <summary>
    /// Independent of SkinColorR, G and B; changing one does not update the others.
    /// </summary>
    public int SkinColorIndex
    {
        get { return skinColorIndex; }
        set { skinColorIndex = value; }
    }

    public int HeadType
    {
        get { return headType; }
        set { headType = value; }
    }

    public int EyeType
    {
        get { return eyeType; }
        set { eyeType = value; }
    }

    public int HairType
    {
        get { return hairType; }
        set { hairType = value; }
    }

    public int AccessoryType
    {
        get { return accessoryType; }
        set { accessoryType = value; }
    }

    public int BodyType
    {
        get { return bodyType; }
        set { bodyType = value; }
    }

    public int FootType
    {
        get { return footType; }
        set { footType = value; }
    }

    public float SkinColorR
    {
        get { return skinColorR; }
        set { skinColorR = value; }
    }

    public float SkinColorG
    {
        get { return skinColorG; }
        set { skinColorG = value; }
    }

    public float SkinColorB
    {
        get { return skinColorB; }
        set { skinColorB = value; }
    }
}
