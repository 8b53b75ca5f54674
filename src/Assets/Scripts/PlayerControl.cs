using UnityEngine;

public class PlayerControl : MonoBehaviour
{
    public static PlayerControl singleton;

	[HideInInspector]
	public bool facingRight = true;			// For determining which way the player is currently facing.
	[HideInInspector]
	public bool jump = false;				// Condition for whether the player should jump.
    public bool walk = false;

	
	public float velIncreaseSpeed = 1f;		// How fast the speed of the player increases when delta x is positive
	public float velDecreaseSpeed = 1f;		// How fast the speed of the player decreases when delta x is zero

	public float maxRunSpeed = 7f;			// The fastest the player can travel in the x axis when running.
    public float maxWalkSpeed = 2.2f;       // The fastest the player can travel in the x axis when walking.
    public float jumpForce = 400f;			// Amount of force added when the player jumps.
    public LayerMask mask;

    [HideInInspector]
    public bool canMove = true;

    public float currentXSpeed;

    public float delayBetweenSteps = 0.2f;

    public bool grounded = false;
    Transform groundCheck;							// A position marking where to check if the player is grounded.
    Transform raycastOrigin;
	Animator anim;									// Reference to the player's animator component.

    public Transform[] raycastOrigins;
    public Transform[] raycastEnds;

    float lastPlayedStep;
	
	void Awake()
	{
        singleton = this;
		anim = GetComponent<Animator>();
	}
	
	
	void Update()
	{

        // While movement is disabled, grounded, jump and walk keep their last values.
        if (!canMove)
            return;

        // The player is grounded if any of the raycast hits a ground.
        RaycastHit2D hit;
		// Stops at the first pair that hits, so grounded is false only if every pair misses.
		// raycastEnds needs at least as many entries as raycastOrigins.
		for (int i = 0; i < raycastOrigins.Length; i++)
        {
            hit = Physics2D.Linecast(raycastOrigins[i].position, raycastEnds[i].position, mask);
            grounded = hit;
            if (hit)
            {
                break;
            }
        }

        // If the jump button is pressed and the player is grounded then the player should jump.
		if (Input.GetButtonDown("Jump") && grounded)
			jump = true;

        // Read here every frame and used by FixedUpdate on the next physics step.
        if (Input.GetButton("Walk"))
            walk = true;
        else
            walk = false;

    }

	void FixedUpdate()
	{
		float h;
		if (canMove)
			h = Input.GetAxis("Horizontal");
		else
			h = 0F;
		
		// Squares the input but keeps its sign, so 0.5 becomes 0.25 and -0.5 becomes -0.25. This
		// gives finer control near the centre of the stick.
		h = h * Mathf.Abs (h);
		float maxSpeed;
		if (walk)
		    maxSpeed = maxWalkSpeed;
		else
			maxSpeed = maxRunSpeed;
        
        anim.SetFloat("Speed", Mathf.Abs(h));

        // Only the walk animation slows to half speed when walking. Every other state plays at
        // normal speed.
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.character_walk"))
        {
            if (walk)
                anim.speed = 0.5f;
            else
                anim.speed = 1f;
        }
        else
            anim.speed = 1f;
		
		// To change the speed gradually instead of instantaneously
		float newSpeed;
		// Below 0.1 input, horizontal velocity drops to zero at once. Above it, each step closes
		// velIncreaseSpeed times deltaTime of the gap. With a speed of 1 and a step of 0.02, that
		// is 2% of the gap.
		if (Mathf.Abs(h) > 0.1f)
			newSpeed = Mathf.Lerp(rigidbody2D.velocity.x, maxSpeed * h, velIncreaseSpeed * Time.deltaTime);
		else 
			newSpeed = 0f;
		
		// The Speed animator parameter is set to the absolute value of the horizontal input.
		// The movement speed is the percentage of the horizontal input multiplied by the max speed.
		rigidbody2D.velocity = new Vector2(newSpeed, rigidbody2D.velocity.y);
		
		// If the input is moving the player right and the player is facing left...
		if(h > 0 && !facingRight)
			// ... flip the player.
			Flip();
		// Otherwise if the input is moving the player left and the player is facing right...
		else if(h < 0 && facingRight)
			// ... flip the player.
			Flip();
		
		// If the player should jump...
		if(jump)
		{
			// Add a vertical force to the player.
			rigidbody2D.AddForce(new Vector2(0f, jumpForce));
			
			// Make sure the player can't jump again until the jump conditions from Update are satisfied.
			jump = false;
		}

        currentXSpeed = rigidbody2D.velocity.x;

        if (Mathf.Abs(h) > 0.1f)
        {
            // Restarts the footstep clip at most once per delayBetweenSteps seconds while moving,
            // and stops it as soon as input drops.
            if (Time.time > lastPlayedStep + delayBetweenSteps)
            {
                audio.Stop();
                audio.Play();
                lastPlayedStep = Time.time;
            }
        }
        else
            audio.Stop();
    }
	

	public void Flip()
	{
		// Switch the way the player is labelled as facing.
		facingRight = !facingRight;
		
		// Multiply the player's x local scale by -1.
		Vector3 theScale = transform.localScale;
		// Negating x scale mirrors the sprite and every child, including the ground-check origins.
		theScale.x *= -1;
		transform.localScale = theScale;
	}

    public bool IsGrounded() { return grounded; }

    /// <summary>
    /// Two flips leave facingRight and scale exactly as they were.
    /// </summary>
    void UpdateCollisions()
    {
        Flip();
        Flip();
    }

    public void Die()
    {
        canMove = false;
        GetComponent<SpriteRenderer>().material.color = Color.red;
    }

    public void Reset()
    {
        GetComponent<SpriteRenderer>().material.color = Color.white;
        canMove = true;
        // Reset only restores colour, control and position; velocity is left unchanged.
        transform.position = new Vector3(0f, -1.5f, 0f);
    }

}
