/*
 * Tracks items inside the player's trigger and highlights the closest one in the facing direction.
 * While grounded, the player picks it up or drops it with "Pick". Trigger callbacks fill
 * nearbyItems. Update then runs in one of two modes: choosing and picking when empty-handed, or
 * dropping onto the floor found by the player's raycasts when holding. Health items are used on
 * contact instead of being listed. RemoveItem is public so other scripts can clear the held item,
 * for example after a throw.
 */
using UnityEngine;
using System.Collections.Generic;

public class Inventory : MonoBehaviour {

    public Item currentItem;
    public Item highlightedItem;
    public Transform player;
    public Transform holdPoint;
    private PlayerControl playerControl;
    public Health healthScript;

    private List<Item> nearbyItems; //Items that are nearby
    private LayerMask mask; //What to not collide with
	
	void Start () {
        currentItem = null;
        highlightedItem = null;

        nearbyItems = new List<Item>();

        playerControl = player.GetComponent<PlayerControl>();
        // Uses the same layer mask as PlayerControl for the floor linecasts that place dropped
        // items.
        mask = playerControl.mask;

	}

    
	void Update () {
	    //Not holding anything
        if (currentItem == null)
        {
            //Check if any items nearby are not nearby anymore
            if(highlightedItem != null)
            {
                //Check if highlighted item is still nearby
                int itemIndex = nearbyItems.IndexOf(highlightedItem);
                // The highlight is cleared once the item leaves the trigger or falls behind the
                // player; the parent's x scale sign gives the facing direction.
                if (itemIndex == -1)
                    UnhighlightItem(highlightedItem);
                else
                {
                    //See if highlighted item is in character's facing direction
                    float deltaVector = highlightedItem.transform.position.x - transform.position.x;
                    if (deltaVector * transform.parent.localScale.x < 0)
                        UnhighlightItem(highlightedItem);
                }
            }

            //Find closest nearby item
            if (highlightedItem == null && nearbyItems.Count > 0)
            {
                // Starting at 10 ignores items 10 or more units away; if none qualify, closestItem
                // stays null and HighlightItem does nothing.
                float closestDistance = 10f;
                Item closestItem = null;
                foreach (Item item in nearbyItems)
                {
                    float deltaVector = item.transform.position.x - transform.position.x;
                    // A positive product means the item is in front; an item at exactly the same x
                    // is skipped.
                    if (deltaVector * transform.parent.localScale.x > 0)
                    {
                        float itemDistance = Vector2.Distance(item.transform.position, transform.position);
                        if (itemDistance < closestDistance)
                        {
                            closestItem = item;
                            closestDistance = itemDistance;
                        }
                    }
                }
                HighlightItem(closestItem);
            }

            //Check if picking
            if (highlightedItem != null && Input.GetButtonDown("Pick") && playerControl.IsGrounded())
            {
                //Set current to highlighted
                currentItem = highlightedItem;

                //Pick up
                highlightedItem.SetHoldPoint(holdPoint);
                // Turns off the collider and makes the rigidbody kinematic, so the held item
                // neither collides nor falls while Item.Update moves it to holdPoint.
                highlightedItem.SetEnabled(false);
                UnhighlightItem(highlightedItem);
            }
        }
        else
        {
            //Currently holding an item
            if (Input.GetButtonDown("Pick") && playerControl.IsGrounded())
            {
                // The depth is kept so the dropped item stays on its own z layer.
                float currentZValue = currentItem.transform.position.z;
                Vector3 dropPosition = transform.position;

                //Search for closest floor
                RaycastHit2D hit = new RaycastHit2D();

                //Check four raycasts to see if hit floor
                for (int i = 0; i < playerControl.raycastOrigins.Length && !hit; i++)
                {
                    // Stops at the first hit; raycastEnds needs at least as many entries as
                    // raycastOrigins.
                    hit = Physics2D.Linecast(playerControl.raycastOrigins[i].position, playerControl.raycastEnds[i].position, mask);
                }

                //Found hit point
                if (hit)
                {
                    BoxCollider2D boxCollider = currentItem.GetComponent<BoxCollider2D>();
                    // Lifts the item by half its collider height to rest it on the floor; with no
                    // hit, it drops at the inventory's position.
                    dropPosition = hit.point + Vector2.up * boxCollider.size.y * 0.5f;
                }
                currentItem.UnsetHoldPoint();
                dropPosition.z = currentZValue;
                currentItem.transform.position = dropPosition;

                RemoveItem();
            }
        }
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        Item script = other.transform.GetComponent<Item>();

        //Check health item
        if (script != null && script.enabled && script.GetName() == "Health")
        {
            // The health item is used only below max health; either way, the return keeps it out
            // of nearbyItems.
            if (healthScript.health < healthScript.max_health) {
                healthScript.health++;
                Destroy(script.gameObject);
            }
            return;
        }

        // Nothing new is listed while an item is held.
        if (currentItem == null)
        {
            //Don`t put items from out of bounds
            if (other.rigidbody2D != null)
            {
                // Items moving faster than 0.1 when they enter, such as a thrown rock, are not
                // listed until they enter again.
                if (other.rigidbody2D.velocity.magnitude > 0.1f)
                {
                    return;
                }
            }


            //Add item to nearby items
            if (script != null && script.enabled && nearbyItems.IndexOf(script) == -1)
            {
                nearbyItems.Add(script);
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        Item script = other.transform.GetComponent<Item>();

        //Remove item from nearby items
        if (script != null)
        {
            int itemIndex = nearbyItems.IndexOf(script);
            if (itemIndex != -1)
            {
                nearbyItems.RemoveAt(itemIndex);
            }
        }
    }

    //Highlights item by script link
    private void HighlightItem(Item item) {
        if (item != null)
        {
            item.Highlight();
            highlightedItem = item;
        }
    }

    //Unhouglights item by script link
    private void UnhighlightItem(Item item)
    {
        if (item != null)
        {
            item.Unhighlight();
            highlightedItem = null;
        }
    }

    //Removes the current item
    public void RemoveItem()
    {
        //Erase from nearby items
        int itemIndex = nearbyItems.IndexOf(currentItem);
        if (itemIndex != -1)
            nearbyItems.RemoveAt(itemIndex);

        // Turns the collider and physics back on; currentItem must not be null when this is
        // called.
        currentItem.SetEnabled(true);
        currentItem = null;
    }

}
