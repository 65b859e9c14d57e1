/// <summary>
/// Key item named and shown as "Quarter", with no animation name, infinite durability, and no
/// damage or knockback.
/// </summary>
public class Quarter : KeyItem
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "Quarter";
        displayName = "Quarter";
        animationName = string.Empty;
        maxDurability = 3;
        currentDurability = maxDurability;
        infiniteDurability = true;
        damage = 0;
        knockBack = 0;
    }
}
