/// <summary>
/// Single-use healing item; its damage of 50 is the amount ItemEvents.Heal restores, and it plays
/// the Heal bool.
/// </summary>
public class HealingGauze : ItemHeal
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "HealingGauze";
        displayName = "Healing Gauze";
        animationName = "Heal";
        maxDurability = 1;
        currentDurability = maxDurability;
        damage = 50;
        knockBack = 15;
    }
}
