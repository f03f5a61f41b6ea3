/*
 * Plays the reaction of a level obstacle when it is activated, picking the effect from
 * blockObjectType and from whether innerObject is assigned. Blocks with an innerObject fade that
 * object in and enable its collider. Ice and Soil blocks also switch off their own colliders.
 * Blocks without one run a type-specific sequence on their children: bomb blast, burning away,
 * cloud lift, water reveal or rock bridge drop. Later stages are chained through Invoke by method
 * name, so BridgeActivation then RockFadeOut, or BombDestroy then BombDestroyObject, run only
 * after the delays set in Activate. Start must run first so that innerObject carries the
 * FadeInOutScript that Activate fetches.
 */
using UnityEngine;

public class BlockObject : MonoBehaviour
{
    public BlockObjectTypes blockObjectType;
    public GameObject innerObject;
    public bool isActive;
    /// <summary>
    /// Member names mirror Element.ElementType, and ElementalTouchController matches the two by
    /// ToString, so renaming a member on one side only stops that pairing from activating.
    /// </summary>
    public enum BlockObjectTypes
    {
        Cloud,
        Ice,
        Rock,
        Water,
        Soil,
        Fire,
    };

    /// <summary>
    /// Runs 0.6 s after Activate through Invoke. If innerObject has any child, its first child
    /// fades toward full alpha at 1.5 per second, and a new FadeInOutScript is added on each run.
    /// </summary>
    private void SoilFade()
    {
        if (innerObject.transform.childCount > 0)
            innerObject.transform.GetChild(0).gameObject.AddComponent<FadeInOutScript>().StartFade(1, 1.5f);
    }

    public void Activate()
    {
        if (innerObject)
        {
            // Uses the FadeInOutScript and the zero alpha set up in Start; target 1 at speed 1.5
            // gives a full fade-in in about 0.67 s.
            innerObject.GetComponent<FadeInOutScript>().StartFade(1, 1.5f);
            Invoke("SoilFade", 0.6f);
            if (innerObject.GetComponent<Collider2D>())
            {
                innerObject.GetComponent<Collider2D>().enabled = true;
            }
           

            // Ice and Soil differ only in sound index (2 for Ice, 4 for Soil); both then turn off
            // the block's CircleCollider2D and any EdgeCollider2D on its second child.
            if (blockObjectType == BlockObjectTypes.Ice || blockObjectType == BlockObjectTypes.Soil)
            {
                if(blockObjectType == BlockObjectTypes.Ice)
                {
                    // The sound is skipped when no object with that name is in the scene; the
                    // SoundManager is read from its second child.
                    if (GameObject.Find("S&M"))
                        GameObject.Find("S&M").transform.GetChild(1).GetComponent<SoundManager>().PlaySound(2);
                }
                else
                {
                    if (GameObject.Find("S&M"))
                        GameObject.Find("S&M").transform.GetChild(1).GetComponent<SoundManager>().PlaySound(4);
                }

                GetComponent<CircleCollider2D>().enabled = false;
                if (transform.GetChild(1).gameObject.GetComponent<EdgeCollider2D>())
                {
                    transform.GetChild(1).gameObject.GetComponent<EdgeCollider2D>().enabled = false;
                }
            }
        }
        else
        {
            if (blockObjectType == BlockObjectTypes.Fire)
            {
               
                // Fire branches on the object name: a Bomb reveals every child of its third child
                // and explodes 2.5 s later, and anything else burns away.
                if (gameObject.name == "Bomb")
                {
                    int count = transform.GetChild(2).childCount;

                    for(int i=0; i<count; i++)
                    {
                        transform.GetChild(2).GetChild(i).gameObject.SetActive(true);
                    }

                    Invoke("BombDestroy", 2.5f);
                }
                else
                {
                 

                    if (GameObject.Find("S&M"))
                        GameObject.Find("S&M").transform.GetChild(1).GetComponent<SoundManager>().PlaySound(1);
                    transform.GetChild(1).gameObject.SetActive(true);
                    ParticleSystem particle = transform.GetChild(1).gameObject.GetComponent<ParticleSystem>();
                    particle.Play();
                    // From full alpha, fading to 0 at 0.6 per second takes about 1.7 s, so the
                    // Destroy 2 s later comes after the block is invisible.
                    gameObject.AddComponent<FadeInOutScript>().StartFade(0, 0.6f);
                    Invoke("ActivationDestroy", 2);
                }
            }
            else if (blockObjectType == BlockObjectTypes.Cloud)
            {
                // The cloud lift itself is handled by the WindMovement on the first child.
                transform.GetChild(0).gameObject.GetComponent<WindMovement>().StartMovement();
            }
            else if (blockObjectType == BlockObjectTypes.Water)
            {
                GetComponent<SpriteFadeController>().enabled = true;
                transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = true;
                if (GameObject.Find("S&M"))
                    GameObject.Find("S&M").transform.GetChild(1).GetComponent<SoundManager>().PlaySound(5);
            }
            else if (blockObjectType == BlockObjectTypes.Rock)
            {
                // Rock grows its second child from zero to its authored scale over 0.5 s; size
                // must be read before zeroing, or the tween would target zero.
                GameObject block = transform.GetChild(1).gameObject;
                Vector3 size = block.transform.localScale;
                block.transform.localScale = Vector3.zero;
                block.gameObject.SetActive(true);
                iTween.ScaleTo(block, iTween.Hash("scale", size, "time", 0.5f));
                // The drop stage starts 1 s later, after the 0.5 s grow has ended.
                Invoke("BridgeActivation", 1);
            }
        }
    }

    private void BridgeActivation()
    {
        if (GameObject.Find("S&M"))
            GameObject.Find("S&M").transform.GetChild(1).GetComponent<SoundManager>().PlaySound(0);
        transform.GetChild(0).gameObject.GetComponent<SpriteFadeController>().enabled = true;
        transform.GetChild(2).GetComponent<ParticleSystem>().Play();
        GameObject block = transform.GetChild(1).gameObject;
        transform.GetChild(0).gameObject.GetComponent<EdgeCollider2D>().enabled = false;
        // Drops the block 7 local units, for example from y 2 to y -5, over 1 s after a 0.2 s
        // delay; RockFadeOut starts at 0.8 s, so the fade overlaps the fall.
        Vector3 targetPosition = block.transform.localPosition + Vector3.down * 7;
        iTween.MoveTo(block, iTween.Hash("delay", 0.2f, "position", targetPosition, "time", 1, "easetype", "linear", "islocal", true));
        Invoke("RockFadeOut", 0.8f);
    }

    private void RockFadeOut()
    {
        GameObject block = transform.GetChild(1).gameObject;
        block.AddComponent<FadeInOutScript>().StartFade(0, 2);
    }

    private void ActivationDestroy()
    {
        Destroy(gameObject);
    }

    private void BombDestroy()
    {
        if (GameObject.Find("S&M"))
            GameObject.Find("S&M").transform.GetChild(1).GetComponent<SoundManager>().PlaySound(3);
        // Shakes the camera one unit upward over 1 s.
        iTween.PunchPosition(Camera.main.gameObject, iTween.Hash("amount", Vector3.up, "time", 1));
        transform.GetChild(0).gameObject.GetComponent<ParticleSystem>().Play();
        // Once the first child is detached, sibling indices shift, so the GetChild(0) calls below
        // address what was the second child. The detached child is no longer destroyed with this
        // object.
        transform.GetChild(0).SetParent(null);
        transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = transform.GetChild(0).GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite;

        transform.GetChild(0).gameObject.AddComponent<FadeInOutScript>().StartFade(0, 3);
        Invoke("BombDestroyObject", 0.5f);
    }

    private void BombDestroyObject()
    {
        Destroy(gameObject);
    }

    private void Start()
    {
        isActive = false;

        if (innerObject)
        {
            innerObject.AddComponent<FadeInOutScript>();
            // Keeps the sprite's RGB and sets alpha to 0, so the fade in Activate starts from
            // fully transparent.
            innerObject.GetComponent<SpriteRenderer>().color = new Color(innerObject.GetComponent<SpriteRenderer>().color.r, innerObject.GetComponent<SpriteRenderer>().color.g, innerObject.GetComponent<SpriteRenderer>().color.b, 0);
        }
    }

    private void Update()
    {
        // Escape calls Activate directly, but only on objects with one of the listed names; every
        // listed name takes the same call.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(gameObject.name == "Bomb")
            {
                Activate();
            }
            else if (gameObject.name == "BridgeBlock")
            {
                Activate();
            }
            else if (gameObject.name == "Jumper")
            {
                Activate();
            }
            else if (gameObject.name == "Soil2")
            {
                Activate();
            }
            else if (gameObject.name == "Ice2")
            {
                Activate();
            }
            else if (gameObject.name == "Ice")
            {
                Activate();
            }
            else if (gameObject.name == "Soil")
            {
                Activate();
            }
        }
    }
}
