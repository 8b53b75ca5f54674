/*
 * Shows swordHeldSprite while the sword is held and tints its child sprite red while highlighted.
 * WormHead.TakeDamage only acts on the names "Rock" and "Spear", so this item's "Sword" name deals
 * no worm damage there.
 */
using UnityEngine;

public class SwordItem : Item {

    public bool hitWorm;

    public Sprite swordHeldSprite;

    Sprite tempSprite;
	// Use this for initialization
    void Start()
    {

    }

    public override string GetName()
    {
        return "Sword";
    }

    public override void Highlight()
    {
        SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
        // Saved so Unhighlight can restore it.
        color = sr.material.color;
        sr.material.color = Color.red;
    }

    public override void Unhighlight()
    {
        SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
        sr.material.color = color;
    }

    public override void SetHoldPoint(Transform point)
    {
        base.SetHoldPoint(point);
        SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
        // Original sprite, restored by UnsetHoldPoint.
        tempSprite = sr.sprite;
        sr.sprite = swordHeldSprite;
    }

    public override void UnsetHoldPoint()
    {
        base.UnsetHoldPoint();
        SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
        sr.sprite = tempSprite;
    }
}
