/// <summary>
/// Key item set up in Initialize as "Apartment Key": no animation name, infinite durability, zero
/// damage and zero knockback.
/// </summary>
public class ApartmentKey : KeyItem
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "ApartmentKey";
        displayName = "Apartment Key";
        animationName = string.Empty;
        maxDurability = 3;
        currentDurability = maxDurability;
        infiniteDurability = true;
        damage = 0;
        knockBack = 0;
    }
}
