/// <summary>
/// Melee item shown as "Axe" that uses the Swing animator bool, with durability 15, damage 30 and
/// knockback 15.
/// </summary>
public class FireAxe : ItemMelee
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "FireAxe";
        displayName = "Axe";
        animationName = "Swing";
        maxDurability = 15;
        currentDurability = maxDurability;
        damage = 30;
        knockBack = 15;
    }
}
