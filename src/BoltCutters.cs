/*
 * Defines a key item that sets its names after the base setup, with durability 3 marked infinite
 * and no damage or knockback.
 */
using UnityEngine;

public class BoltCutters : KeyItem
{
    public override void Initialize()
    {
        base.Initialize();

        // Locks look for this name inside their required-item text, ignoring case.
        itemName = "BoltCutters";
        displayName = "Bolt Cutters";

        animationName = string.Empty;
        maxDurability = 3;
        currentDurability = maxDurability;
        infiniteDurability = true;
        damage = 0;
        knockBack = 0;
    }
}
