public class KnifeBloody : ItemMelee
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "KnifeBloody";
        displayName = "Bloody Knife";
        // Uses the EnemySwing bool, cleared by EnemyAttack and EndEnemyAttack.
        animationName = "EnemySwing";
        maxDurability = 9999;
        currentDurability = maxDurability;
        damage = 20;
        knockBack = 1;
    }
}
