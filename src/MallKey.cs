public class MallKey : KeyItem
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "MallKey";
        displayName = "Mall Key";
        animationName = string.Empty;
        maxDurability = 3;
        currentDurability = maxDurability;
        // With infinite durability, Item.ItemDone skips the broken-weapon message for this key.
        infiniteDurability = true;
        damage = 0;
        knockBack = 0;
    }
}
