/// <summary>
/// Melee items raise their animator bool on use when durability remains and the bool is still
/// false; UseItemCharge lowers it.
/// </summary>
public class ItemMelee : Item
{
    public override void UseItem(Actor user)
    {
        base.UseItem(user);
        if (currentDurability > 0 && !user.itemAni.GetBool(animationName))
        {
            user.itemAni.SetBool(animationName, true);
        }
    }

	public override void UseItemCharge(Actor user)
	{
		base.UseItemCharge(user);
		user.itemAni.SetBool(animationName, false);
	}
}
