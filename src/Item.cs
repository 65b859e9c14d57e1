/*
 * Base component for every held item: it stores the sprite, break pieces, names, durability and
 * combat stats that subclasses fill in Initialize, and offers virtual hooks for equipping, using,
 * charging and finishing. ItemEquipped shows the item's sprite on the user's item renderer.
 * ItemDone spawns a pooled break effect and one debris object per broken sprite at the user's
 * position, then posts a broken-weapon notice.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
	public Sprite sprite;
	public Sprite[] broken;
	public string itemName;
	public string displayName;
	public string animationName;
	public int currentDurability;
	public int maxDurability;
	public bool infiniteDurability;
	public int damage;
	public int knockBack;

	public virtual void Initialize()
	{

	}

	public virtual void ItemEquipped(Actor user)
	{
		if (user)
		{
			user.itemSpriteRenderer.sprite = sprite;
		}
	}

	public virtual void UseItem(Actor user)
	{

	}

	public virtual void UseItemCharge(Actor user)
	{

	}

	public virtual void ItemDone(Actor user)
	{
		// Broken holds the pieces scattered on breaking; a null or empty array, or no pool, skips
		// every effect.
		if (broken != null)
        {
			if (broken.Length > 0 && ObjectPooler.sharedInstance != null)
			{
				//Play an effect.
				GameObject fx = ObjectPooler.sharedInstance.GetPooledObject("Break");
				fx.transform.position = user.transform.position;
				fx.SetActive(true);

				// Each debris object has its bleeding flag cleared before activation, because
				// objects drawn from the pool are reused.
				foreach (Sprite piece in broken)
				{
					GameObject brokenWeapon = ObjectPooler.sharedInstance.GetPooledObject("BrokenItem");
					brokenWeapon.GetComponent<BrokenItem>().isBleeding = false;
					brokenWeapon.GetComponent<SpriteRenderer>().sprite = piece;
					brokenWeapon.transform.position = user.transform.position;
					brokenWeapon.gameObject.SetActive(true);
				}
			}
		}
		// The notice is skipped for infinite items, for "empty" slot placeholders (matched by
		// substring, case-sensitive) and for items whose animation is "Heal".
		if (!infiniteDurability && !itemName.Contains("empty") && animationName != "Heal")
        {
			UIManager.instance.weaponBroke(displayName);
		}
	}

}
