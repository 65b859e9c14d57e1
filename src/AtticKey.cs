/*
 * Defines a key item that sets its names after the base setup, with durability 1 marked infinite
 * and no damage or knockback.
 */
using UnityEngine;

public class AtticKey : KeyItem
{
    public override void Initialize()
    {
        base.Initialize();

        // Locks look for itemName inside their required-item text, ignoring case.
        itemName = "AtticKey";
        displayName = "Attic Key";

        animationName = string.Empty;
        maxDurability = 1;
        currentDurability = maxDurability;
        infiniteDurability = true;
        damage = 0;
        knockBack = 0;
    }
}
