/// <summary>
/// Trap item set up as a single-use "Bear Trap" with damage 50, no animation name and no knockback.
/// </summary>
public class BearTrap : ItemTrap
{
    public override void Initialize()
    {
        base.Initialize();

        itemName = "BearTrap";
        displayName = "Bear Trap";
        animationName = string.Empty;
        maxDurability = 1;
        currentDurability = maxDurability;
        damage = 50;
        knockBack = 0;
    }
}
