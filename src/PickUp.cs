/*
 * A world pickup that holds one Item and saves it per object through SaveManager as JSON under
 * "ItemInfo". On Start, saved data rebuilds the item from its Resources prefab and overwrites its
 * fields; with no save, a fresh copy of the assigned item is initialized and saved at once. While
 * the player stays in the trigger, Interact shows the item's name, or INVENTORY FULL. On input it
 * hands the pickup to GameController, saves the item again and hides the object.
 */
using UnityEngine;
using SimpleJSON;

public class PickUp : InteractiveObject
{


	#region Item Data
	public Item item;
	public int itemDurability;

	public void LoadItemData()
    {
		//Load the item.
		if (SaveManager.instance.hasString("ItemInfo", gameObject))
		{
			Debug.Log("Load Item");

			JSONNode data = JSONNode.Parse(SaveManager.instance.GetString("ItemInfo", gameObject));
			// The saved itemName must match an Item prefab path under Resources; Initialize runs
			// first so the saved values overwrite the defaults it sets.
			Item itemToLoad = Instantiate(Resources.Load<Item>(data["itemName"]));
			itemToLoad.Initialize();
			itemToLoad.displayName = data["displayName"];
			itemToLoad.animationName = data["animationName"];
			itemToLoad.currentDurability = data["currentDurability"].AsInt;
			itemToLoad.maxDurability = data["maxDurability"].AsInt;
			itemToLoad.infiniteDurability = data["infiniteDurability"].AsBool;
			itemToLoad.damage = data["damage"].AsInt;
			itemToLoad.knockBack = data["knockBack"].AsInt;
			item = itemToLoad;
			itemDurability = data["currentDurability"].AsInt;
		}
		else
		{

			// The assigned item supplies only its name; the stored item becomes a newly
			// instantiated and initialized copy.
			Item itemToAdd = Instantiate(Resources.Load<Item>(item.itemName));
			itemToAdd.Initialize();
			item = itemToAdd;
			itemDurability = item.currentDurability;
			SaveManager.instance.SetString("ItemInfo", gameObject, JsonUtility.ToJson(item));
			string itemInfo = JsonUtility.ToJson(item);
			Debug.Log("New Item" + itemInfo);
		}

		// Here the "empty" match ignores case and accepts a substring, unlike the exact comparison
		// in CheckIfInventoryFull; a matching placeholder pickup is hidden.
		if (item.itemName.ToLower().Contains("empty"))
        {
			gameObject.SetActive(false);
        }
	}

	#endregion

	public SpriteRenderer sr;
	[SerializeField]
	protected Transform uiSpot;

	protected bool playerInventoryFull;

	// Start is called before the first frame update
	void Start()
	{
		LoadItemData();
		sr.sprite = item.sprite;

	}
	private void OnTriggerStay2D(Collider2D collision)
	{
		Interact(collision);
	}

	public void CheckIfInventoryFull()
    {
		// The inventory counts as full unless some slot's itemName is exactly "empty"; an empty
		// inventory list also counts as full.
		playerInventoryFull = true;
		for (int i = 0; i < GameController.instance.playerInventory.Count; i++)
		{
			if (GameController.instance.playerInventory[i].itemName == "empty")
			{
				playerInventoryFull = false;
			}
		}
	}

	public override void Interact(Collider2D collision)
    {
		base.Interact(collision);
		if (checkPlayer(collision))
		{
			CheckIfInventoryFull();
			if (playerInventoryFull)
			{
				UIManager.instance.UpdateInteractUI(uiSpot, "INVENTORY FULL");
			}
			else
			{
				UIManager.instance.UpdateInteractUI(uiSpot, item.displayName);
			}
			if (hitInput() && !playerInventoryFull)
			{
				//Give the player a new item if they are empty.
				GameController.instance.PickUpItem(this);

				//Save the item.
				SaveManager.instance.SetString("ItemInfo", gameObject, JsonUtility.ToJson(item));

				//Make it no longer exist.
				this.gameObject.SetActive(false);
				// The object is already inactive here, so resetting the inherited timer affects
				// only later activations.
				timer = 0;

			}
		}

	}



}
