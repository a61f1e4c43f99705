/*
 * Reads keyboard input to move, jump and interact, and exposes setters for the speed, jump and
 * control debuffs. Holding Space while grounded freezes the player; after a second of holding it
 * raises PlayerInteract at the antenna point and starts the timer again. Grounded state comes from
 * collisions with Ground or Platform tags. Holding DownArrow on a platform turns its effector for
 * a second so the player drops through. Each frame the Animator's State integer is set to match
 * the current motion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// SlowSpeed restores speed to this value when the debuff is lifted.
    /// </summary>
    private const float maxSpeed = 20f;

    public bool halfSpeed = false;

    public bool isGrounded = false;
    public bool hitWallRight = false;
    public bool hitWallLeft = false;

    public bool isReversed = false;
    public Animator anim;
    public AudioClip Jump;
    public AudioClip Death;
    public AudioClip Action;
    public bool IsInteracting = false;

    [Header("Antenna Position")]
    public Vector2 InteractOffset;

    public event System.Action<Vector2> PlayerInteract;
    public bool Controllable = true;
    public float speed = 20f;
    public float jumpForce = 300f;
    public float m_MovementSmoothing = .05f;

    private Rigidbody2D m_Rigidbody2D;
    private Vector3 m_Velocity;
    private bool m_FacingRight;  // For determining which way the player is currently facing.

    /// <summary>
    /// Seconds Space must be held before an interaction fires; releasing Space resets it.
    /// </summary>
    float InteractionTimer = 1f;

    void Start()
    {
        m_Rigidbody2D = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();

        if (Controllable == false) return;

        if (Input.GetKey(KeyCode.Space) && isGrounded)
        {
            // Velocity is zeroed every frame while Space is held, so the player stands still while
            // charging.
            m_Rigidbody2D.velocity = Vector2.zero;
            if (InteractionTimer > 0)
            {
                InteractionTimer -= Time.deltaTime;
                anim.SetInteger("State", 6);
            }
            else
            {
                // The event gets the player position plus InteractOffset, from which the closest
                // button is chosen. Holding Space keeps firing it once a second, because the timer
                // goes back to 1 after each use.
                if (PlayerInteract != null) PlayerInteract.Invoke(new Vector2(transform.position.x, transform.position.y) + InteractOffset);
                GetComponent<AudioSource>().PlayOneShot(Action);
                anim.SetInteger("State", 7);
                InteractionTimer = 1f;
            }
        }
        else
        {

            InteractionTimer = 1f;
            jump();
            walk();


            // State values: 2 rising while moving, 3 rising straight up, 4 falling, 1 walking, 0
            // idle; 6 and 7 are set above for charging and for the interaction.
            if (m_Rigidbody2D.velocity.y != 0)
            {
                if (m_Rigidbody2D.velocity.y > 0f)
                {
                    if (m_Rigidbody2D.velocity.x != 0)
                        anim.SetInteger("State", 2);
                    else
                        anim.SetInteger("State", 3);
                }
                else
                { anim.SetInteger("State", 4); }
            }
            else
            {

                if (m_Rigidbody2D.velocity.x != 0)
                    anim.SetInteger("State", 1);

                else
                {

                    if (m_Rigidbody2D.velocity == Vector2.zero)
                        anim.SetInteger("State", 0);
                }
            }
        }

    }



    void walk()
    {
        // With speed 20, a full right input and fixedDeltaTime at 0.02, deltaX is 0.4 and the
        // velocity set below is 4 units per second.
        float deltaX = Input.GetAxisRaw("Horizontal") * Time.fixedDeltaTime * speed;
        // Reversal negates only the velocity; the facing check below goes by the input's sign.
        m_Rigidbody2D.velocity = isReversed ? new Vector2(deltaX * -1 * 10f, m_Rigidbody2D.velocity.y) : new Vector2(deltaX * 10f, m_Rigidbody2D.velocity.y);
        // The sprite's default art faces left, so the player turns to face the way it walks.
        if (deltaX > 0 && !m_FacingRight)
            Flip();
        else if (deltaX < 0 && m_FacingRight)
            Flip();


    }

    void jump()
    {
        // Also requires almost no vertical speed, so a jump cannot start while the player is still
        // rising or falling against a surface.
        if (Input.GetKeyDown(KeyCode.UpArrow) && isGrounded == true && Mathf.Abs(this.gameObject.GetComponent<Rigidbody2D>().velocity.y) < 0.015f)
        {
            // Uses ForceMode2D.Force for a single frame, so the jump needs a large jumpForce (300,
            // or 250 while the jump debuff is on).
            this.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, jumpForce), ForceMode2D.Force);
            GetComponent<AudioSource>().PlayOneShot(Jump);
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {

        if (collision.collider.tag == "Ground" || collision.collider.tag == "Platform")
        {
            isGrounded = true;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {

        if (collision.collider.tag == "Ground" || collision.collider.tag == "Platform")
        {
            isGrounded = false;
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {

        if (collision.collider.tag == "Ground" || collision.collider.tag == "Platform")
        {
            isGrounded = true;
        }



        // Every frame with DownArrow held on a platform starts another drop coroutine; the
        // platform needs a PlatformEffector2D.
        if (collision.collider.tag == "Platform" && Input.GetKey(KeyCode.DownArrow))
            StartCoroutine(OneWayDropTimer(1f, collision.collider.gameObject.GetComponent<PlatformEffector2D>()));
    }

    IEnumerator OneWayDropTimer(float secs, PlatformEffector2D effector)
    {
        // Turning the effector by 180 degrees lets the player fall through; the offset returns to
        // 0 after secs.
        effector.rotationalOffset = 180f;


        yield return new WaitForSeconds(secs);

        effector.rotationalOffset = 0;

    }

    void Flip()
    {
        // Switch the way the player is labelled as facing.
        m_FacingRight = !m_FacingRight;

        // Multiply the player's x local scale by -1.
        Vector3 theScale = transform.localScale;
        theScale.x *= -1;
        transform.localScale = theScale;
    }


    public void SlowSpeed(bool slow)
    {
        // The slowed speed of 10 is half of maxSpeed.
        speed = slow ? 10 : maxSpeed;
    }

    public void DecreaseJump(bool decrease)
    {
        jumpForce = decrease ? 250f : 300;
    }

    public void ReverseControl(bool reverse)
    {
        isReversed = reverse;
    }


    /// <summary>
    /// The Hit and Die triggers are picked up by the Animator's own transitions.
    /// </summary>
    public void PlayerOnHit()
    {
        anim.SetTrigger("Hit");
    }

    public void PlayerOnDead()
    {
        anim.SetTrigger("Die");
        GetComponent<AudioSource>().PlayOneShot(Death);
    }
}
