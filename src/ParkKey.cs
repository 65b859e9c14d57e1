public class ParkKey : KeyItem
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "ParkKey";
        displayName = "Park Key";
        animationName = string.Empty;
        maxDurability = 3;
        currentDurability = maxDurability;
        // Infinite durability means Item.ItemDone never shows a broken message for this key.
        infiniteDurability = true;
        damage = 0;
        knockBack = 0;
    }

}
