/*
 * Turns a worm body segment into a falling, fading corpse. WormHead.Kill calls Kill, which makes
 * the body dynamic, spawns an insides effect and starts HandleRemains. HandleRemains waits, lowers
 * alpha in steps, then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class SegmentRemains : MonoBehaviour {
    public GameObject insidesPrefab;

    public float delayBeforeFade = 2f;
    public int fadingSteps = 20;
    public float fadingTime = 1f;
	
	void Start () {
	
	}

    void Update()
    {
    }

    public void Kill(Vector3 inertion)
    {
        // Turning kinematic off hands the body to physics, so the given velocity and the gravity
        // take effect.
        rigidbody2D.isKinematic = false;
        rigidbody2D.velocity = inertion;
        rigidbody2D.gravityScale = 2f;

        GameObject bigChunks = Instantiate(insidesPrefab, transform.position, Quaternion.identity) as GameObject;
        bigChunks.particleSystem.renderer.sortingLayerName = "Worms";
        StartCoroutine(HandleRemains());
    }

    IEnumerator HandleRemains()
    {
        yield return new WaitForSeconds(delayBeforeFade);
        // With the defaults this gives 20 steps over 1 second: alpha drops by 0.05 every 0.05 s.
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

}
