using UnityEngine;

public class RockItem : Item {

    /// <summary>
    /// WormHead ignores this rock while true, so it damages only once.
    /// </summary>
    public bool hitWorm;
	// Use this for initialization
    void Start()
    {

    }

    public override string GetName()
    {
        return "Rock";
    }
}
