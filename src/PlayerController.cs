using UnityEngine;

/// <summary>
/// Walks the Player to the right at speed through its Rigidbody2D while enabled; Effector turns it off
/// and on. The Animator follows: "speed" is the walking speed, "Ground" holds while there is no
/// vertical motion and "Fall" while moving down.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public float speed;

    void FixedUpdate()
    {
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        body.velocity = new Vector2(speed, body.velocity.y);

        Animator animator = GetComponent<Animator>();
        animator.SetFloat("speed", Mathf.Abs(body.velocity.x));
        animator.SetBool("Ground", Mathf.Abs(body.velocity.y) < 0.01f);
        animator.SetBool("Fall", body.velocity.y < -0.01f);
    }
}
