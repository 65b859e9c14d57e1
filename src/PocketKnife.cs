/// <summary>
/// Melee item shown as "Pocket Knife" that uses the Stab animator bool, with durability 5, damage
/// 10 and knockback 10.
/// </summary>
public class PocketKnife : ItemMelee
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "PocketKnife";
        displayName = "Pocket Knife";
        animationName = "Stab";
        maxDurability = 5;
        currentDurability = maxDurability;
        damage = 10;
        knockBack = 10;
    }
}
