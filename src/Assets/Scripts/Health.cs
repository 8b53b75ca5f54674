using UnityEngine;
using System.Collections;

/// <summary>
/// Player health. A worm trigger removes damageAmount at most once per damageDelay.
/// </summary>
public class Health : MonoBehaviour {
    public float max_health = 4f;
    public float health = 4f;
    public float damageDelay = 1f;          //Delay between hits
    public float damageAmount = 1f;         //Amount of health to remove when hit
    public float highlightTime = 0.1f;      //For how long player will blink when hit
    private float lastHitTime = 0f;

	void Start () {
	}
	
	void Update () {
	
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        //Worm collided with player
        if (other.tag == "Worm" && Time.time > lastHitTime + damageDelay && health > 0f)
        {
            // The health > 0 check means a dead player takes no further hits and Die runs only
            // once.
            health -= damageAmount;
            if (health <= 0f)
            {
                Die();
            }
            else
            {
                StartCoroutine(HighlightRed());
            }

            // Set on every hit, including the fatal one.
            lastHitTime = Time.time;
        }
    }
    
    //Highlights player to red when hit
    private IEnumerator HighlightRed()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        // The current colour is restored after the blink. With the defaults (1 s delay, 0.1 s
        // blink) two blinks never overlap.
        Color curColor = spriteRenderer.material.color;
        spriteRenderer.material.color = Color.red;
        yield return new WaitForSeconds(highlightTime);
        spriteRenderer.material.color = curColor;
    }

    //Dies
    private void Die() {
        // Tells both the level flow and player movement about the death.
        GameController.singleton.Die();
        PlayerControl.singleton.Die();
    }
}
