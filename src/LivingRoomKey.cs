/*
 * Defines a key item that sets its names after the base setup, with durability 3 marked infinite
 * and no damage or knockback.
 */
using UnityEngine;

public class LivingRoomKey : KeyItem
{
    public override void Initialize()
    {
        base.Initialize();

        // Locks must contain "LivingRoom" in their required-item text, ignoring case, to accept
        // this key.
        itemName = "LivingRoom";
        displayName = "Living Room Key";

        animationName = string.Empty;
        maxDurability = 3;
        currentDurability = maxDurability;
        infiniteDurability = true;
        damage = 0;
        knockBack = 0;
    }
}
