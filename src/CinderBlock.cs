/// <summary>
/// Melee item using the Swing animator bool, with only 3 durability, explicitly finite, damage 50
/// and knockback 20.
/// </summary>
public class CinderBlock : ItemMelee
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "CinderBlock";
        displayName = "Cinder Block";
        animationName = "Swing";
        maxDurability = 3;
        currentDurability = maxDurability;
        infiniteDurability = false;
        damage = 50;
        knockBack = 20;
    }
}
