/*
 * Defines a key item that sets its names after the base setup, with durability 3 marked infinite
 * and no damage or knockback.
 */
using UnityEngine;

public class ThirdFloorKey : KeyItem
{
    public override void Initialize()
    {
        base.Initialize();

        // Locks must contain "House" in their required-item text, ignoring case, to accept this
        // key.
        itemName = "House";
        displayName = "House Key";

        animationName = string.Empty;
        maxDurability = 3;
        currentDurability = maxDurability;
        infiniteDurability = true;
        damage = 0;
        knockBack = 0;
    }
}
