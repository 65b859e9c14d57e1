/// <summary>
/// Melee item shown as "Old Axe" that swings through the Swing animator bool, with 15 durability,
/// damage and knockback.
/// </summary>
public class BrokenFireAxe : ItemMelee
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "BrokenFireAxe";
        displayName = "Old Axe";
        animationName = "Swing";
        maxDurability = 15;
        currentDurability = maxDurability;
        damage = 15;
        knockBack = 15;
    }
}
