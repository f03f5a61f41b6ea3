/*
 * Every 0.2 seconds, unless its Animator's base layer is already in the "active" state, looks for
 * a collider named "Player" within 0.5 units and fires the "Anim" trigger if one is found.
 */
using UnityEngine;

public class PegController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        InvokeRepeating("Check", 0.2f, 0.2f);
    }

    void Check()
    {
        if (!GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("active"))
        {
            Collider2D[] checkers = Physics2D.OverlapCircleAll(transform.position, .5f);

            foreach (var checker in checkers)
            {
                if (checker.gameObject.name == "Player")
                {
                    GetComponent<Animator>().SetTrigger("Anim");
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
