/*
 * Shows heldSprite while the spear is held and tints its child sprite red while highlighted.
 * WormHead only deals spear damage when thrusting is set on a spear that is being held.
 */
using UnityEngine;

public class SpearItem : Item {

    public bool thrusting;

    public Sprite heldSprite;

    Sprite tempSprite;
	// Use this for initialization
    void Start()
    {

    }

    public override string GetName()
    {
        return "Spear";
    }

    public override void Highlight()
    {
        SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
        // Unhighlight puts back the color saved here.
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
        // Saved so UnsetHoldPoint can put the original sprite back.
        tempSprite = sr.sprite;
        sr.sprite = heldSprite;
    }

    public override void UnsetHoldPoint()
    {
        base.UnsetHoldPoint();
        // Cleared on release so the next pickup starts without a thrust.
        thrusting = false;

        SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
        sr.sprite = tempSprite;
    }
}
