/// <summary>
/// Key item given fixed values in Initialize: named "Alley Key", no animation, infinite durability,
/// and no damage or knockback.
/// </summary>
public class AlleyKey : KeyItem
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "AlleyKey";
        displayName = "Alley Key";
        animationName = string.Empty;
        maxDurability = 3;
        currentDurability = maxDurability;
        infiniteDurability = true;
        damage = 0;
        knockBack = 0;
    }
}
