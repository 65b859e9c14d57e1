public class MysteriousKey : KeyItem
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "MysteriousKey";
        displayName = "Mysterious Key";
        animationName = string.Empty;
        maxDurability = 3;
        currentDurability = maxDurability;
        // Infinite durability keeps Item.ItemDone from showing a broken message here.
        infiniteDurability = true;
        damage = 0;
        knockBack = 0;
    }
}
