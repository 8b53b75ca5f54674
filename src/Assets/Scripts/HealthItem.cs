/*
 * Item named "Health" whose highlight calls do nothing, so its color stays unchanged.
 */
using UnityEngine;

public class HealthItem : Item
{

    void Start()
    {
    }

    public override string GetName()
    {
        return "Health";
    }

    public override void Highlight()
    {
    }

    public override void Unhighlight()
    {
    }
}
