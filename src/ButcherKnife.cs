/// <summary>
/// Melee item shown as "Cleaver" that uses the Swing animator bool, with durability 20, damage 25
/// and knockback 10.
/// </summary>
public class ButcherKnife : ItemMelee
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "ButcherKnife";
        displayName = "Cleaver";
        animationName = "Swing";
        maxDurability = 20;
        currentDurability = maxDurability;
        damage = 25;
        knockBack = 10;
    }
}
