/*
 * Defines a key item that sets its names after the base setup, with durability 3, no damage and no
 * knockback, and it is the only key here not marked infinite.
 */
using UnityEngine;

public class RustyBoltCutters : KeyItem
{
    public override void Initialize()
    {
        base.Initialize();

        itemName = "RustyBoltCutters";
        displayName = "Rusty Bolt Cutters";

        animationName = string.Empty;
        maxDurability = 3;
        currentDurability = maxDurability;
        // With finite durability, InventoryItemUI shows its durability text, such as "3/3", and
        // its damage.
        infiniteDurability = false;
        damage = 0;
        knockBack = 0;
    }
}
