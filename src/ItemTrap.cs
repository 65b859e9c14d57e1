using UnityEngine;

public class ItemTrap : Item
{
    public override void UseItem(Actor user)
    {
        base.UseItem(user);
		// Places a pooled trap at the user's position and ends the use at once, spending one
		// durability.
		GameObject trap = ObjectPooler.sharedInstance.GetPooledObject("Trap");
		trap.transform.position = user.transform.position;
		trap.SetActive(true);
		trap.GetComponent<TrapPlaced>().AddNewTrap();
		user.isUsingItem = false;
		user.chargeTimer = 1;
		currentDurability--;
    }

	public override void UseItemCharge(Actor user)
	{
		base.UseItemCharge(user);

	}

	public override void ItemDone(Actor user)
	{
		// Don't call base method because if we want it to have durability it'll get the message
		// "You broke your --------" but if it had no durability it would get the message
		// "You used your ---------.

		if (ObjectPooler.sharedInstance != null)
		{
			// Only the break effect plays, with no broken pieces and no message.
			GameObject fx = ObjectPooler.sharedInstance.GetPooledObject("Break");
			fx.transform.position = user.transform.position;
			fx.SetActive(true);
		}
	}
}
