/*
 * Lets the player swap items between their inventory and a storage box on a grid. On enable it
 * collects the slot widgets, arranges them into four rows (the player's slots, then three rows of
 * eleven storage slots), fills them from GameController and takes control away from the player.
 * Update moves a cursor, and Submit swaps the slot's item with the one held by Selector, then
 * saves at once. The screen only closes while Selector holds the empty item.
 */
using System.Collections.Generic;
using UnityEngine;
using Luminosity.IO;
using UnityEngine.UI;

/// <summary>
/// Wrapper classes let the nested rows serialize in the inspector, because Unity cannot serialize a
/// list of lists directly.
/// </summary>
[System.Serializable]
public class RowList
{
	public List<Row> list;
}

[System.Serializable]
public class Row
{
	public List<InventoryItemUI> list;
}

public class StorageBoxUI : MonoBehaviour
{
	public RowList UIList = new RowList();
	private int selectedRow;
	private int selectedCol;
	public InventoryItemUI Selector;
	public AudioClip movesfx;
	public AudioClip selectsfx;
	public CanvasGroup ExitHolder;

	private Item emptyItem;

	private Vector3 selectorPos;

	public Transform playerInventoryHolder;
	public Transform storageInventoryHolder;

	public List<InventoryItemUI> playerInventory;
	public List<InventoryItemUI> storageInventory;

	private float timer;
	private float tapTimer = 0f;

	void Awake()
	{
		// Selector starts out holding the empty item, which is the condition Cancel needs before
		// it can close the screen.
		emptyItem = Resources.Load<Item>("Empty");
		Selector.UpdateItem(emptyItem);
	}

	private void OnEnable()
	{
		// Slots are collected from the holders only when the inspector left the lists empty.
		if (playerInventory.Count <= 0)
		{
			playerInventory = new List<InventoryItemUI>();
			for (int i = 0; i < playerInventoryHolder.childCount; i++)
			{
				playerInventory.Add(playerInventoryHolder.GetChild(i).GetComponent<InventoryItemUI>());
			}
		}

		if (storageInventory.Count <= 0)
		{
			storageInventory = new List<InventoryItemUI>();
			for (int i = 0; i < storageInventoryHolder.childCount; i++)
			{
				storageInventory.Add(storageInventoryHolder.GetChild(i).GetComponent<InventoryItemUI>());
			}
		}

		// The grid is built once, and it reads storage slots 0 to 32 directly, so storageInventory
		// needs at least 33 entries.
		if (UIList.list.Count <= 0)
		{
			for(int i = 0; i < 4; i++)
			{
				Row newRow = new Row();
				newRow.list = new List<InventoryItemUI>();
				UIList.list.Add(newRow);
			}

			foreach(InventoryItemUI inv in playerInventory)
			{
				UIList.list[0].list.Add(inv);
			}

			for (int i = 0; i < 11; i++)
			{
				UIList.list[1].list.Add(storageInventory[i]);
			}
			for (int i = 11; i < 22; i++)
			{
				UIList.list[2].list.Add(storageInventory[i]);
			}
			for (int i = 22; i < 33; i++)
			{
				UIList.list[3].list.Add(storageInventory[i]);
			}
		}


        if (playerInventory != null && playerInventory.Count > 0)
        {
            for (int i = 0; i < playerInventory.Count; i++)
            {
                // Player slots beyond the size of GameController's inventory are hidden, and
                // Submit skips them through activeInHierarchy.
                if (i >= GameController.instance.playerInventory.Count)
                {
                    playerInventory[i].gameObject.SetActive(false);
                    continue;
                }

                playerInventory[i].gameObject.SetActive(true);
                playerInventory[i].UpdateItem(GameController.instance.playerInventory[i]);
            }

            for (int i = 0; i < storageInventory.Count; i++)
            {
                storageInventory[i].UpdateItem(GameController.instance.StorageBox[i]);
            }
        }

        PlayerMother.instance.HasControl = false;
	}

	private void OnDisable()
	{
		PlayerMother.instance.HasControl = true;
	}

	public void Save()
	{
		// Storage slot i is saved as JSON under StorageBox + i, with its durability under
		// StorageBox + i + Durability; for example StorageBox5 and StorageBox5Durability.
		for (int i = 0; i < playerInventory.Count; i++)
		{
			if (i >= GameController.instance.playerInventory.Count)
				break;

			GameController.instance.playerInventory[i] = playerInventory[i].thisItem;
			GameController.instance.SavePlayerData();
		}

		for (int i = 0; i < storageInventory.Count; i++)
		{
			GameController.instance.StorageBox[i] = storageInventory[i].thisItem;
			SaveManager.instance.SetString("StorageBox" + i, JsonUtility.ToJson(storageInventory[i].thisItem));
			SaveManager.instance.SetInt("StorageBox" + i + "Durability", storageInventory[i].thisItem.currentDurability);
		}

		// The item at currentItem is equipped again, since a swap may have replaced it.
		PlayerMother.instance.equippedItem = GameController.instance.playerInventory[GameController.instance.currentItem];
		GameController.instance.playerInventory[GameController.instance.currentItem].ItemEquipped(PlayerMother.instance);
	}

	void Update()
	{
		// Unscaled time keeps the cursor moving while Time.timeScale is 0; Cancel later sets it
		// back to 1.
		timer += Time.unscaledDeltaTime;
		tapTimer += Time.unscaledDeltaTime;

		// Vertical and horizontal moves share one 0.35 s repeat timer. Moving up from row 0 wraps
		// to the last row, and the column is clamped to the length of the new row.
		if (InputManager.GetAxis("Vertical") > 0f && timer > 0.35f)
		{
			selectedRow--;
			timer = 0;
			SFXManager.instance.PlaySFX(movesfx, PlayerMother.instance.transform, false);
			if (selectedRow < 0)
			{
				selectedRow = UIList.list.Count - 1;
			}

			if(selectedCol >= UIList.list[selectedRow].list.Count)
			{
				selectedCol = UIList.list[selectedRow].list.Count - 1;
			}
		}

		if (InputManager.GetAxis("Vertical") < 0f && timer > 0.35f)
		{
			selectedRow++;
			timer = 0;
			SFXManager.instance.PlaySFX(movesfx, PlayerMother.instance.transform, false);
			if (selectedRow >= UIList.list.Count)
			{
				selectedRow = 0;
			}

			if (selectedCol >= UIList.list[selectedRow].list.Count)
			{
				selectedCol = UIList.list[selectedRow].list.Count - 1;
			}
		}

		if (InputManager.GetAxis("Horizontal") > 0f && timer > 0.35f)
		{
			selectedCol++;
			timer = 0;
			SFXManager.instance.PlaySFX(movesfx, PlayerMother.instance.transform, false);
		}

		if (InputManager.GetAxis("Horizontal") < 0f && timer > 0.35f)
		{
			selectedCol--;
			timer = 0;
			SFXManager.instance.PlaySFX(movesfx, PlayerMother.instance.transform, false);
		}

		// A column that runs past either end wraps around: in an 11-slot row, column 11 becomes 0
		// and column -1 becomes 10.
		if (selectedCol >= UIList.list[selectedRow].list.Count)
		{
			selectedCol = 0;
		}

		if (selectedCol < 0)
		{
			selectedCol = UIList.list[selectedRow].list.Count - 1;
		}

		// On a swap the selector takes the slot's item and the slot takes whatever the selector
		// held; tapTimer spaces presses at least 0.2 s apart.
		if (InputManager.GetButtonDown("Submit") && tapTimer > 0.2f && UIList.list[selectedRow].list[selectedCol].gameObject.activeInHierarchy)
		{
			SFXManager.instance.PlaySFX(selectsfx, PlayerMother.instance.transform, false);
			Item originalItem = Selector.thisItem;
			Selector.UpdateItem(UIList.list[selectedRow].list[selectedCol].thisItem);
			Selector.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			UIList.list[selectedRow].list[selectedCol].UpdateItem(originalItem);
			Save();
			tapTimer = 0;
		}

		// Closing sets time and pause back, resets userItemTimer to -1, shows the screen-space
		// canvas and disables this object, which returns control through OnDisable.
		if (InputManager.GetButtonDown("Cancel") && tapTimer > 0.2f && Selector.thisItem.itemName.ToLower().Contains("empty"))
		{
			tapTimer = 0f;
			Time.timeScale = 1;
			PlayerMother.instance.paused = false;
			SFXManager.instance.PlaySFX(selectsfx, PlayerMother.instance.transform, false);
			PlayerMother.instance.userItemTimer = -1f;
			UIManager.instance.screenSpaceCanvas.gameObject.SetActive(true);
			this.gameObject.SetActive(false);
		}

		// The exit hint dims to 0.3 while an item is held.
		if (Selector.thisItem.itemName.ToLower().Contains("empty"))
		{
			ExitHolder.alpha = 1;
		}
		else
		{
			ExitHolder.alpha = 0.3f;
		}

		// The selector eases toward the chosen slot at 20 times the unscaled delta, and its 1.2
		// press scale shrinks back to 1 at 15 times.
		selectorPos = Vector3.Lerp(Selector.transform.position, UIList.list[selectedRow].list[selectedCol].transform.position, Time.unscaledDeltaTime * 20f);
		Selector.transform.localScale = Vector3.Lerp(Selector.transform.localScale, Vector3.one, Time.unscaledDeltaTime * 15f);
		Selector.transform.position = selectorPos;
	}
}
