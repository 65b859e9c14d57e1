/*
 * Gives a one-time inventory slot upgrade and remembers in the save whether it was taken. Start
 * hides a collected upgrade on later loads. Interact raises the inventory size, saves it, hides
 * the pickup, spawns a Break effect and redraws the inventory UI.
 */
using UnityEngine;

public class InventoryUpgrade : InteractiveObject
{
    public AudioClip sfx;

    void Start()
    {
        // A taken upgrade stays hidden on later loads, and the first load records "false".
        if (SaveManager.instance.hasString("InventoryUpgrade", gameObject))
        {
            if (SaveManager.instance.GetString("InventoryUpgrade", gameObject).Contains("true"))
            {
                gameObject.SetActive(false);
                Debug.Log("inventory is inactive");
            }
            else
            {
                gameObject.SetActive(true);
                Debug.Log("inventory is active");
            }
        }
        else
        {
            SaveManager.instance.SetString("InventoryUpgrade", gameObject, "false");
        }
    }


    public override void Interact(Collider2D collision)
    {
        base.Interact(collision);

        // The upgrade is taken on contact, with no press needed.
        if (checkPlayer(collision))
        {
            SFXManager.instance.PlaySFX(sfx, transform);

            // Each pickup adds one slot, and the total is saved under PlayerMaxInventory.
            GameController.instance.maxInventorySize+= 1;

            UIManager.instance.UpgradeInventory();

            SaveManager.instance.SetString("InventoryUpgrade", gameObject, "true");
            SaveManager.instance.SetInt("PlayerMaxInventory", GameController.instance.maxInventorySize);
            gameObject.SetActive(false);

            var pooledObject = ObjectPooler.sharedInstance.GetPooledObject("Break");
            pooledObject.transform.position = transform.position;
            pooledObject.transform.localScale = Vector3.one;
            pooledObject.gameObject.SetActive(true);

            // The inventory, its selector and its position are redrawn for the new size.
            UIManager.instance.UpdateInventory(GameController.instance.playerInventory);
            UIManager.instance.UpdateInventorySelector(GameController.instance.currentItem);
            UIManager.instance.UpdateInventoryPosition(transform);
            timer = 0;
        }
    }
}
