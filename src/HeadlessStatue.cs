/*
 * Shows a locked statue until the player uses a matching key. Using the key empties that inventory
 * slot, hides ObjectDisappear and swaps the statue's sprite. Start restores the opened state from
 * the "HeadlessStatue" save flag or records "false" on the first load. Interact spawns two Break
 * effects, replaces the key's slot with the Empty item, calls Unlock, then saves the player data
 * and sets the flag to "true".
 */
using UnityEngine;

public class HeadlessStatue : InteractiveObject
{
    public string needsKey;
    public string displayKeyName;
    public Sprite unlockedSpirte;
    /// <summary>
    /// This Empty asset is placed into the inventory slot the key came from.
    /// </summary>
    Item emptyItem;

    public GameObject ObjectDisappear;

    private SpriteRenderer sr;

    /// <summary>
    /// sr is fetched in Awake so that Unlock, which Start may call on load, can already use it.
    /// </summary>
    private void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        emptyItem = Resources.Load<Item>("Empty");

        // A saved "true" restores the opened look, and with no entry the first load records
        // "false".
        if (SaveManager.instance.hasString("HeadlessStatue", gameObject))
        {
            if (SaveManager.instance.GetString("HeadlessStatue", gameObject).Contains("true"))
            {
                Unlock();
            }
        }
        else
        {
            SaveManager.instance.SetString("HeadlessStatue", gameObject, "false");
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        Interact(collision);
    }

    public override void Interact(Collider2D collision)
    {
        base.Interact(collision);

        // Once ObjectDisappear is hidden, the statue stops prompting and reacting.
        if (checkPlayer(collision) && ObjectDisappear.activeInHierarchy)
        {
            UIManager.instance.UpdateInteractUI(transform, "LOCKED: " + displayKeyName);

            if (hitInput())
            {
                for (int i = 0; i < GameController.instance.playerInventory.Count; i++)
                {
                    // needsKey must contain the item name, here and for the slot cleared below.
                    if (GameController.instance.playerInventory[i] != null && needsKey.ToLower().Contains(GameController.instance.playerInventory[i].itemName.ToLower()))
                    {
                        // This is the first of two Break effects, placed at the statue. The second
                        // is placed at the object that vanishes.
                        var pooledObject = ObjectPooler.sharedInstance.GetPooledObject("Break");
                        pooledObject.transform.position = transform.position;
                        pooledObject.SetActive(true);

                        var pooledObject2 = ObjectPooler.sharedInstance.GetPooledObject("Break");
                        pooledObject2.transform.position = ObjectDisappear.transform.position;
                        pooledObject2.SetActive(true);

                        for (int j = 0; j < GameController.instance.playerInventory.Count; j++)
                        {
                            // Unlock hides ObjectDisappear, so this check keeps a second matching
                            // slot from being emptied.
                            if (ObjectDisappear.activeInHierarchy)
                            {
                                if (GameController.instance.playerInventory[j] != null && needsKey.ToLower().Contains(GameController.instance.playerInventory[j].itemName.ToLower()))
                                {
                                    // The slot gets the loaded Empty asset, which is then
                                    // reinitialized.
                                    GameController.instance.playerInventory[j] = emptyItem;
                                    GameController.instance.playerInventory[j].Initialize();

                                    timer = 0;

                                    Unlock();


                                    break;

                                }
                            }
                        }

                        // The changed inventory is saved, then the statue's flag is set to "true"
                        // for later loads.
                        GameController.instance.SavePlayerData();

                        SaveManager.instance.SetString("HeadlessStatue", gameObject, "true");
                    }
                }
            }

        }
    }

    public void Unlock()
    {
        ObjectDisappear.SetActive(false);
        sr.sprite = unlockedSpirte;
    }
}
