/// <summary>
/// Healing items raise their animator bool only with durability left, health below max and the bool
/// still false. At full health they show the health UI and end the use, and UseItemCharge lowers
/// the bool.
/// </summary>
public class ItemHeal : Item
{
	public override void UseItem(Actor user)
	{
		base.UseItem(user);
		if (currentDurability > 0 && user.GetComponent<HitBehaviour>().health < user.GetComponent<HitBehaviour>().maxHealth && !user.itemAni.GetBool(animationName))
		{
			user.itemAni.SetBool(animationName, true);
		}
		if (user.GetComponent<HitBehaviour>().health >= user.GetComponent<HitBehaviour>().maxHealth)
        {
			UIManager.instance.HealthActive();
			user.isUsingItem = false;
		} 
	}

	public override void UseItemCharge(Actor user)
	{
		base.UseItemCharge(user);
		user.itemAni.SetBool(animationName, false);
	}

}
