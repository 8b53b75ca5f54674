/*
 * Drives a worm that homes under the player, breaks out of the ground, arcs over and dives back
 * down, repeating after a random delay. Update runs the state machine and picks a target point.
 * FixedUpdate steers the head's rigidbody toward that target while targetSet is true, and Update
 * drags the spawned segments behind the head at a fixed spacing. Rock and thrusting-spear hits
 * lower health; at zero, Kill hands each segment to SegmentRemains and the head fades itself out.
 */
using UnityEngine;
using System.Collections;

public enum StartPoint
{
    upper_left,
    upper_right,
    bottom_left,
    bottom_right
}

public class WormHead : MonoBehaviour {

    public GameObject segmentPrefab;
    public GameObject endPrefab;
    public GameObject insidesPrefab;
    public GameObject healthPrefab;

    public float speed = 1f;
    public float rotationSpeed = 1f;
    public float segmentLength = 1f;
    float changingDirectionSpeed = 0.02f;

	public float minDelayTime = 2f;
	public float maxDelayTime = 3f;
    /// <summary>
    /// Distance below the surface at which the camera shake starts.
    /// </summary>
    public float distToShake = 10f;

    public float health = 3f;
    public float damageDelay = 1f;
    public float highlightTime = 0.1f;

    /// <summary>
    /// How far below the point of leaving the Jumping state the dive aims.
    /// </summary>
    public float descendDepth = 10f;

    /// <summary>
    /// Compared against Random.Range(0, 1), so a value of 1 spawns health on every death.
    /// </summary>
    public float chanceOfHealth = 1f;
    public float chanceOfAmmo = 1f;

    public GameObject dirtBurstPrefab;

    public int numSegments = 10;

    public float delayBeforeFade = 2f;
    public int fadingSteps = 20;
    public float fadingTime = 1f;
	

    enum WormStates {
        Idle,
        Ascending,
        Jumping,
        Descending
    }

    public LayerMask castMask;

    WormStates state;

    Camera cam;
    CamShake shakeScript;

    Transform playerTransform;

    Transform tr;
    Rigidbody2D rigidBody;

    /// <summary>
    /// Index 0 is the head's own transform. Indices 1 to numSegments are spawned pieces, and the
    /// last of them comes from endPrefab.
    /// </summary>
    Transform[] segments;

    /// <summary>
    /// Set by RandomDelay; the next Update consumes it to begin a new ascent.
    /// </summary>
    bool startNewAscend = true;

    /// <summary>
    /// While true, FixedUpdate moves the head toward target. FixedUpdate clears it on arrival,
    /// except during Jumping.
    /// </summary>
    bool targetSet = false;
    Vector3 target;

    Vector3 initialDirection, desiredDirection;

    /// <summary>
    /// Blend weight from initialDirection to desiredDirection on the jump arc; reset to 0 at each
    /// breach.
    /// </summary>
    float fractionOfDirection;

    float lastHitTime;

    bool dead;

    void Start()
    {
        cam = Camera.main;
        tr = transform;
        rigidBody = rigidbody2D;
        shakeScript = cam.GetComponent<CamShake>();
        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;

        segments = new Transform[numSegments + 1];
        segments[0] = tr;
        for (int i = 0; i < numSegments; i++)
        {
            GameObject obj;
            if (i == numSegments - 1)
            {
                obj = Instantiate(endPrefab, tr.position + (Vector3)Random.insideUnitCircle, Quaternion.identity) as GameObject;
            }
            else
            {
                obj = Instantiate(segmentPrefab, tr.position + (Vector3)Random.insideUnitCircle, Quaternion.identity) as GameObject;
            }
            segments[i+1] = obj.transform;
            // The segments are siblings rather than children, so they don't inherit the head's
            // motion; Update places them itself.
            obj.transform.parent = tr.parent;
        }
    }

    void Update()
    {
        // TakeDamage only lowers health; death is handled here once, guarded by dead.
        if (!dead && health <= 0.0f)
        {
            dead = true;
            Kill();
        }
        if (dead)
            return;

        if (startNewAscend)
        {
            startNewAscend = false;
            state = WormStates.Ascending;
            shakeScript.StartShake();
            targetSet = true;
        }

        switch(state)
        {
            case WormStates.Ascending:
                // A castMask hit above means the head is still covered, so it keeps homing on the
                // player's column.
                RaycastHit2D hit = Physics2D.Raycast(tr.position, Vector2.up, float.PositiveInfinity, castMask);

                if (hit)
                {
                    SetTargetToPlayer();

                    // Shake scales with nearness: with distToShake 10, 4 units left gives an
                    // amount of 0.6. At 10 or more the amount is not updated.
                    float distF = hit.point.y - tr.position.y;
                    if (distF < distToShake)
                    {
                        float amount = 1f - (distF / distToShake);
                        shakeScript.SetAmount(amount);
                    }
                }
                else
                {
                    // Nothing is above the head, so a dirt burst is placed on ground up to 10
                    // units below and the jump arc begins.
                    if (dirtBurstPrefab != null) {
                        hit = Physics2D.Raycast(tr.position, -Vector2.up, 10f, castMask);
                        if (hit)
                        {
                            Vector3 point = hit.point;
                            point.z = -1f;
                            Instantiate(dirtBurstPrefab, point, Quaternion.identity);
                        }
                    }

                    initialDirection = tr.up;
                    // Mirrors the vertical part of the heading, so an upward (0.6, 0.8) bends
                    // toward a downward (0.6, -0.8).
                    desiredDirection = new Vector3(tr.up.x, -tr.up.y, 0f);

                    fractionOfDirection = 0f;
                    state = WormStates.Jumping;
                    shakeScript.StopShake();
                }
                break;
            case WormStates.Jumping:
                hit = Physics2D.Raycast(tr.position, -Vector2.up, float.PositiveInfinity, castMask);

                targetSet = true;
                // When the downward cast finds nothing, a burst is marked above and the worm dives
                // descendDepth straight down. The next ascent is scheduled here.
                if (hit.transform == null)
                {
                    if (dirtBurstPrefab != null) {
                        RaycastHit2D hit2 = Physics2D.Raycast(tr.position, Vector2.up, 10f, castMask);
                        if (hit2)
                        {
                            Vector3 point = hit2.point;
                            point.z = -1f;
                            Instantiate(dirtBurstPrefab, point, Quaternion.identity);
                        }
                    }
                    state = WormStates.Descending;
                    StartCoroutine(RandomDelay());
                    target = tr.position - Vector3.up * descendDepth;
                    target.z = 0f;
                }
                else
                {
                    // Eases the weight toward 1 by 2% of the remaining gap each frame; after 35
                    // frames it is about 0.5.
                    fractionOfDirection = Mathf.Lerp(fractionOfDirection, 1f, changingDirectionSpeed);
                    Vector3 direction = Vector3.Lerp(initialDirection, desiredDirection, fractionOfDirection);
                    target = tr.position + direction * 10;
                }
                break;
            case WormStates.Descending:
                // targetSet goes false once FixedUpdate finds the head within 1 unit of the dive
                // target. The worm then idles until RandomDelay sets startNewAscend.
                if (!targetSet)
                {
                    state = WormStates.Idle;
                }
                break;
        }

        // Pulls each segment to exactly segmentLength from the one in front of it and turns its up
        // axis toward that neighbour. For example, with the head at (0,0), the next segment at
        // (0,3) and a length of 1, the segment moves to (0,1). The outer loop repeats the pass
        // from each later segment onward.
        for (int i = 0; i < segments.Length; i++)
        {
            for (int j = i; j < segments.Length - 1; j++)
            {
                Vector3 dir = (segments[j + 1].position - segments[j].position).normalized;
                Vector3 pos = segments[j].position + dir * segmentLength;
                segments[j+1].position = pos;
                segments[j+1].rotation = Quaternion.FromToRotation(Vector3.up, -dir);
            }
        }
    }

    void FixedUpdate()
    {
        if (dead)
            return;

        // set the state to idle
        if (Vector3.Distance(target, tr.position) < 1f && state != WormStates.Jumping)
        {
            // Arrival within 1 unit stops movement, except mid-jump, where the target keeps
            // running ahead.
            targetSet = false;
        }
        
        if (targetSet)
        {
            Vector3 dir = target - tr.position;
            dir.z = 0f;
            Quaternion lookDir = Quaternion.FromToRotation(Vector3.up, dir);
            // rotationSpeed is the Slerp fraction per physics step, so a value of 1 snaps to the
            // heading. The velocity then follows the current heading, so the path curves.
            tr.rotation = Quaternion.Slerp(tr.rotation, lookDir, rotationSpeed);
            rigidBody.velocity = tr.up * speed;
        }
        else
        {
            rigidBody.velocity = Vector3.zero;
        }
    }

    IEnumerator RandomDelay()
    {
        float delay = Random.Range(minDelayTime, maxDelayTime);
        yield return new WaitForSeconds(delay);
        startNewAscend = true;
    }

    void SetTargetToPlayer()
    {
        float x = playerTransform.position.x;
        // Casts upward from y = -100 below the player, so the first castMask hit is the lowest
        // surface under them.
        Vector2 origin = new Vector2(x, -100f);
        RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.up, float.PositiveInfinity, castMask);

        if (hit.transform != null)
        {
            state = WormStates.Ascending;
            targetSet = true;
            target = hit.point + Vector2.up;
            target.z = 0f;
        }
        else
        {
            // With no surface under the player, the worm waits a random delay and tries again.
            state = WormStates.Idle;
            StartCoroutine(RandomDelay());
            targetSet = false;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Contacts within damageDelay of the last counted hit, or after death, are ignored.
        if (Time.time > lastHitTime + damageDelay && health > 0.0f) {
            if (other.tag == "Item") {
                Item script = other.GetComponent<Item>();
                TakeDamage(script);
            } else if (other.tag == "Spear") {
                // The spear's trigger sits on a child and its Item on the parent. Only a held,
                // thrusting spear deals damage.
                Item script = other.transform.parent.GetComponent<Item>();
                if (script.IsBeingHeld() && ((SpearItem)script).thrusting)
                    TakeDamage(script);
            }
        }
    }

    void Kill() {
        for (int i = 1; i < segments.Length; i++)
        {
            // Each segment is sent toward the head's position at the worm's speed.
            Vector3 inertion = tr.position - segments[i].position;
            inertion.Normalize();
            segments[i].GetComponent<SegmentRemains>().Kill(inertion * speed);
        }

        GameController.singleton.numOfWorms--;

        // The dead head changes layer, falls under gravity and gets a solid collider.
        gameObject.layer = LayerMask.NameToLayer(GameSettings.singleton.deadWormLayer);
        rigidBody.gravityScale = 2f;
        collider2D.isTrigger = false;

        GameObject bigChunks = Instantiate(insidesPrefab, tr.position, Quaternion.identity) as GameObject;
        bigChunks.particleSystem.renderer.sortingLayerName = "Worms";

        // Spawn health in the place of dead worm
        if (Random.Range(0f, 1f) <= chanceOfHealth) {
            Instantiate(healthPrefab, tr.position + Vector3.up * 2f, Quaternion.identity);
        }

        shakeScript.StopShake();

        StartCoroutine(HandleRemains());
    }

    IEnumerator HandleRemains()
    {
        // Same fade as SegmentRemains: fadingSteps alpha steps spread over fadingTime, then the
        // head is destroyed.
        yield return new WaitForSeconds(delayBeforeFade);
        float deltaStep = 1f / fadingSteps;
        float deltaTime = fadingTime / fadingSteps;
        for (float i = 1f; i > 0f; i -= deltaStep)
        {
            Color c = GetComponent<SpriteRenderer>().material.color;
            c.a = i;
            GetComponent<SpriteRenderer>().material.color = c;
            yield return new WaitForSeconds(deltaTime);
        }
        Destroy(gameObject);
    }

    IEnumerator HighlightRed()
    {
        // Each piece's color is remembered so the flash can restore it.
        Color[] colors = new Color[segments.Length];
        for (int i = 0; i < segments.Length; i++)
        {
            SpriteRenderer r = segments[i].GetComponent<SpriteRenderer>();
            colors[i] = r.material.color;
            r.material.color = Color.red;
        }
        yield return new WaitForSeconds(highlightTime);
        for (int i = 0; i < segments.Length; i++)
        {
            SpriteRenderer r = segments[i].GetComponent<SpriteRenderer>();
            r.material.color = colors[i];
        }
    }

    void TakeDamage(Item itemScript)
    {
        // Damage is chosen by GetName; any name other than "Rock" or "Spear" does nothing.
        if (itemScript.GetName() == "Rock") {
            // A rock counts only once, and only while it moves faster than 0.1.
            if (!((RockItem)itemScript).hitWorm) {
                if (itemScript.rigidbody2D.velocity.magnitude > 0.1f)
                {
                    lastHitTime = Time.time;

                    // The rock bounces halfway between the worm's velocity and its own reversed
                    // velocity, at 1.3 times the worm's speed. For example, a worm at (2,0) and a
                    // rock at (0,-4) give (1,2), which normalizes and scales by 2.6 to about
                    // (1.16, 2.33).
                    Vector3 newVelocity = Vector2.Lerp(rigidBody.velocity, -itemScript.rigidbody2D.velocity, 0.5f);
                    itemScript.rigidbody2D.velocity = (newVelocity.normalized) * rigidBody.velocity.magnitude * 1.3f;


                    ((RockItem)itemScript).hitWorm = true;
                    audio.Play();
                    health --;
                    // At zero or below there is no flash; the next Update runs Kill instead.
                    if (health > 0)
                        StartCoroutine(HighlightRed());
                }
            }
        } else if (itemScript.GetName() == "Spear") {
            lastHitTime = Time.time;

            audio.Play();
            // A spear hit costs 2 health and has no once-only or speed check.
            health -= 2f;
            if (health > 0)
                StartCoroutine(HighlightRed());
        }
    }
}
