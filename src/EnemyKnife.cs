/// <summary>
/// Melee item driven by the EnemyStab animator bool, with durability 15, damage 25 and knockback
/// 15.
/// </summary>
public class EnemyKnife : ItemMelee
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "EnemyKnife";
        displayName = "Enemy Knife";
        animationName = "EnemyStab";
        maxDurability = 15;
        currentDurability = maxDurability;
        damage = 25;
        knockBack = 15;
    }
}
