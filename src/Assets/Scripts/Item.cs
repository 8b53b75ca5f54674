using UnityEngine;

/// <summary>
/// Base class for pickups. While it has a hold point, it follows that point every frame.
/// </summary>
public abstract class Item : MonoBehaviour {
    protected Color color;
    private Transform holdPoint;

    public abstract string GetName();

    void Start () {
	}

    //Update the position of item in player's hand
    protected void Update()
    {
        if (holdPoint != null)
        {
            Vector3 newPosition = holdPoint.position;
            // Keeps the item's own z so its draw order does not change.
            newPosition.z = transform.position.z;
            transform.position = newPosition;

            // Copies the hand's world scale, so flipping the player flips the held item.
            transform.localScale = holdPoint.lossyScale;
        }
    }

    //Set enabled collider or rigidbody
    public void SetEnabled(bool _enabled) {
        collider2D.enabled = _enabled;
        // Items without a rigidbody only toggle their collider.
        if (rigidbody2D)
            rigidbody2D.isKinematic = !_enabled;
    }

    //Set point in player's hand
    public virtual void SetHoldPoint(Transform point) {
        holdPoint = point;
    }

    //Remove item from player's hand
    public virtual void UnsetHoldPoint() {
        // Resets the rotation, since a spear is rotated while held.
        transform.rotation = Quaternion.identity;
        holdPoint = null;
    }

    //Highlight item
    public virtual void Highlight() {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        // Saves the colour for Unhighlight, so calls must alternate. A second Highlight would save
        // red.
        color = spriteRenderer.material.color;
        spriteRenderer.material.color = Color.red;
    }

    //Remove item highlight
    public virtual void Unhighlight() {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.material.color = color;
    }

    //Is item currently in player's hand
    public bool IsBeingHeld() {
        return holdPoint != null;
    }
}
