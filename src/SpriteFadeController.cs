/*
 * Cross-fades through spriteList using two layered renderers: this object shows the even indices
 * and a generated child shows the odd ones. Each layer fades over fadeSpeed seconds through its
 * SpriteFade, and an Invoke after the same delay calls its Check method. In Once mode that method
 * flips the layer's flag, advances its index by two after a fade-out, and starts the next fade.
 * Start must run first, since it creates the child and both SpriteFade components.
 */
using UnityEngine;

public class SpriteFadeController : MonoBehaviour
{
    public Sprite[] spriteList;

    public enum LoopType
    {
        Once, Loop, PingPong
    }

    public LoopType loopType; 
    public float fadeSpeed;
    public int firstSpriteIndex;
    public int secondSpriteIndex;
    /// <summary>
    /// True while this object's layer is fading in; secondFlag plays the same role for the child.
    /// </summary>
    public bool firstFlag;
    public bool secondFlag;
   


    void SetFirstSprite()
    {
        if (!firstFlag)
        {
            GetComponent<SpriteFade>().StartFade(0 ,fadeSpeed);
            Invoke("CheckFirstSprite", fadeSpeed);
        }
        else {
            GetComponent<SpriteFade>().StartFade(1 , fadeSpeed);
            // The sprite is swapped as the fade-in starts, while the renderer is still transparent
            // from the previous fade-out; the modulo keeps the index inside the array.
            GetComponent<SpriteRenderer>().sprite = spriteList[firstSpriteIndex % spriteList.Length];
            Invoke("CheckFirstSprite", fadeSpeed);
                  
        }
    }

    void SetSecondSprite()
    {
        if (secondFlag)
        {
            transform.GetChild(0).GetComponent<SpriteFade>().StartFade(1, fadeSpeed);
            transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = spriteList[secondSpriteIndex % spriteList.Length];             
            Invoke("CheckSecondSprite", fadeSpeed);
        }
        else
        {
            transform.GetChild(0).GetComponent<SpriteFade>().StartFade(0, fadeSpeed);
            Invoke("CheckSecondSprite", fadeSpeed);

        }
    }

    void CheckFirstSprite()
    {
        switch (loopType)
        {
            case LoopType.Loop:
                break;
            case LoopType.Once:
                // Continues while another even index remains; e.g. with 5 sprites, index 2 passes
                // (4 <= 4) and index 4 stops. The index rises only after a fade-out, so each
                // sprite fades in and then out.
                if (firstSpriteIndex < spriteList.Length && firstSpriteIndex + 2 <= spriteList.Length - 1)
                {
                    if (!firstFlag)
                    {
                        firstSpriteIndex += 2;
                    }
                    firstFlag = !firstFlag;
                    SetFirstSprite();
                }
                else if(spriteList.Length % 2 == 0)
                {         
                    // With an even count the final sprite has an odd index and sits on the child,
                    // so this layer fades out; e.g. with 4 sprites, sprite 2 fades out as the
                    // child fades in sprite 3.
                    GetComponent<SpriteFade>().StartFade(0 ,fadeSpeed);
                }
                break;
                
            case LoopType.PingPong:
                break;

        }
       
    }

    void CheckSecondSprite()
    {
        
        switch (loopType)
        {
            case LoopType.Loop:

                break;
            case LoopType.Once:

                if (secondSpriteIndex < spriteList.Length && secondSpriteIndex + 2 <= spriteList.Length -1)
                {
                    if (!secondFlag)
                    {
                        secondSpriteIndex += 2;
                    }
                    secondFlag = !secondFlag;
                    SetSecondSprite();
                }
                else if (spriteList.Length % 2 == 1)
                {                   
                    // With an odd count the final sprite has an even index and sits on this
                    // object, so the child fades out; e.g. with 5 sprites, sprite 3 fades out as
                    // sprite 4 fades in.
                    transform.GetChild(0).GetComponent<SpriteFade>().StartFade(0 , fadeSpeed);
                }
                break;
           
            case LoopType.PingPong:
                break;
                
        }

    }

    void Start()
    {
       
        firstFlag = false;
        // Opposite starting flags put the two layers in counter-phase: this sprite fades out while
        // the child fades in.
        secondFlag = true;

        firstSpriteIndex = 0;
        GetComponent<SpriteRenderer>().sprite = spriteList[firstSpriteIndex % spriteList.Length];

        secondSpriteIndex = 1;
        GameObject cloneObject = new GameObject();
        cloneObject.transform.SetParent(gameObject.transform);
        // Sibling index 0 makes the child GetChild(0), which SetSecondSprite and CheckSecondSprite
        // rely on.
        cloneObject.transform.SetSiblingIndex(0);
        cloneObject.transform.localScale = Vector3.one;
        cloneObject.transform.localPosition = Vector3.zero;
        cloneObject.AddComponent<SpriteRenderer>();


        // The child starts fully transparent, so its first fade-in begins from alpha 0.
        cloneObject.GetComponent<SpriteRenderer>().color = new Color(cloneObject.GetComponent<SpriteRenderer>().color.r, cloneObject.GetComponent<SpriteRenderer>().color.g, cloneObject.GetComponent<SpriteRenderer>().color.b, 0f);
       
        gameObject.AddComponent<SpriteFade>();
        cloneObject.AddComponent<SpriteFade>();

        // Both chains run on the same fadeSpeed period, which keeps the cross-fades in step.
        SetFirstSprite();
        SetSecondSprite();

    }

    // Update is called once per frame
    void Update()
    {

    }
}
