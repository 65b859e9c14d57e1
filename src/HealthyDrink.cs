/// <summary>
/// Single-use healing item; ItemEvents.Heal restores its damage value of 25, and it plays the Heal
/// animator bool.
/// </summary>
public class HealthyDrink : ItemHeal
{
    public override void Initialize()
    {
        base.Initialize();
        itemName = "HealthyDrink";
        displayName = "Healthy Drink";
        animationName = "Heal";
        maxDurability = 1;
        currentDurability = maxDurability;
        damage = 25;
        knockBack = 15;
    }
}
