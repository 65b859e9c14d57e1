/// <summary>
/// Melee item shown as "Fire Ext." that uses the Swing bool, with durability 20, damage 30 and
/// knockback 18.
/// </summary>
public class FireExtinguisher : ItemMelee
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "FireExtinguisher";
        displayName = "Fire Ext.";
        animationName = "Swing";
        maxDurability = 20;
        currentDurability = maxDurability;
        damage = 30;
        knockBack = 18;
    }
}
