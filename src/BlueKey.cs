/// <summary>
/// Key item set up as "Blue Key": no animation name, durability marked infinite, and zero damage
/// and knockback.
/// </summary>
public class BlueKey : KeyItem
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "BlueKey";
        displayName = "Blue Key";
        animationName = string.Empty;
        maxDurability = 3;
        currentDurability = maxDurability;
        infiniteDurability = true;
        damage = 0;
        knockBack = 0;
    }
}
