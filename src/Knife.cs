public class Knife : ItemMelee
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "Knife";
        displayName = "Knife";
        // Animator bool set on use, cleared by ItemEvents.StabAttack and EndStab.
        animationName = "Stab";
        maxDurability = 15;
        currentDurability = maxDurability;
        damage = 20;
        knockBack = 15;
    }
}
