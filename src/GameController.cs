using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SimpleJSON;

/// <summary>
/// The run's state. Its GameObject, with the player, camera, HUD and pool under it, is kept across
/// scene loads; the copy that a newly loaded scene brings destroys its own GameObject.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController instance;

    [Header("Inventory")]
    public List<Item> playerInventory = new List<Item>();
    public List<Item> StorageBox = new List<Item>();
    public int currentItem;
    public int maxInventorySize = 4;
    public Item emptyItem;

    [Header("Player")]
    public int maxHealth = 100;
    public int coins;
    public int trapsPlaced;
    public float critChance;
    public float critDam = 3f;
    public float knockBackBonus = 10f;
    public float actionDelay = 0.2f;
    public bool recoverHp;
    public bool lookToggle;
    public GameObject playerSound;
    public Vector3 playerNewPosition;

    float recoverTimer;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        emptyItem = Resources.Load<Item>("Empty");
    }

    private void Start()
    {
        // A copy about to be destroyed may still get Start; only the kept one loads.
        if (instance != this)
        {
            return;
        }

        LoadPlayerData();

        // The first scene is handled here; later ones when they have loaded.
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneArrived();
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void Update()
    {
        HitBehaviour player = PlayerMother.instance.hitBehaviour;

        // One point a second while the upgrade is taken and the player lives.
        if (recoverHp && player.health > 0 && player.health < player.maxHealth)
        {
            recoverTimer += Time.deltaTime;
            if (recoverTimer >= 1f)
            {
                recoverTimer = 0f;
                player.Heal(1);
            }
        }
    }

    #region Saving

    /// <summary>
    /// Reads what SavePlayerData, the upgrades and the storage box write; a missing key keeps the
    /// current value.
    /// </summary>
    void LoadPlayerData()
    {
        SaveManager save = SaveManager.instance;

        if (save.hasInt("PlayerMaxHP"))
            maxHealth = save.GetInt("PlayerMaxHP");
        if (save.hasInt("PlayerMaxInventory"))
            maxInventorySize = save.GetInt("PlayerMaxInventory");
        if (save.hasInt("PlayerCoins"))
            coins = save.GetInt("PlayerCoins");
        if (save.hasInt("TrapsPlaced"))
            trapsPlaced = save.GetInt("TrapsPlaced");
        if (save.hasFloat("critChance"))
            critChance = save.GetFloat("critChance");
        if (save.hasFloat("critDam"))
            critDam = save.GetFloat("critDam");
        if (save.hasFloat("knockBackBonus"))
            knockBackBonus = save.GetFloat("knockBackBonus");
        if (save.hasString("recoverHp"))
            recoverHp = save.GetString("recoverHp").Contains("true");
        if (save.hasFloat("PlayerPositionX"))
            playerNewPosition = new Vector3(save.GetFloat("PlayerPositionX"), save.GetFloat("PlayerPositionY"), 0);

        UpgradeInventory();
        for (int i = 0; i < playerInventory.Count; i++)
        {
            if (save.hasString("PlayerInventory" + i))
                playerInventory[i] = LoadItem(save.GetString("PlayerInventory" + i));
        }

        // StorageBoxUI reads 33 slots.
        while (StorageBox.Count < 33)
        {
            StorageBox.Add(emptyItem);
        }
        for (int i = 0; i < StorageBox.Count; i++)
        {
            if (save.hasString("StorageBox" + i))
                StorageBox[i] = LoadItem(save.GetString("StorageBox" + i));
        }
    }

    /// <summary>
    /// Rebuilds a saved item from its Resources prefab as PickUp.LoadItemData does. The copy is put
    /// under this object so it survives scene loads.
    /// </summary>
    Item LoadItem(string json)
    {
        JSONNode data = JSONNode.Parse(json);
        string itemName = data["itemName"];
        if (itemName == "empty")
        {
            return emptyItem;
        }

        Item item = Instantiate(Resources.Load<Item>(itemName));
        item.Initialize();
        item.displayName = data["displayName"];
        item.animationName = data["animationName"];
        item.currentDurability = data["currentDurability"].AsInt;
        item.maxDurability = data["maxDurability"].AsInt;
        item.infiniteDurability = data["infiniteDurability"].AsBool;
        item.damage = data["damage"].AsInt;
        item.knockBack = data["knockBack"].AsInt;
        item.transform.SetParent(transform);
        return item;
    }

    /// <summary>
    /// Writes the player's data into SaveManager's buffer, with the scene and the place, and the
    /// scene's enemies' data; SaveManager.SaveGame commits it.
    /// </summary>
    public void SavePlayerData()
    {
        SaveManager save = SaveManager.instance;

        save.SetInt("PlayerMaxHP", maxHealth);
        save.SetInt("PlayerMaxInventory", maxInventorySize);
        save.SetInt("PlayerCoins", coins);
        save.SetInt("TrapsPlaced", trapsPlaced);
        save.SetFloat("critChance", critChance);
        save.SetFloat("critDam", critDam);
        save.SetFloat("knockBackBonus", knockBackBonus);
        save.SetString("recoverHp", recoverHp ? "true" : "false");

        for (int i = 0; i < playerInventory.Count; i++)
        {
            save.SetString("PlayerInventory" + i, JsonUtility.ToJson(playerInventory[i]));
        }

        save.SetString("PlayerScene", SceneManager.GetActiveScene().name);
        save.SetFloat("PlayerPositionX", PlayerMother.instance.transform.position.x);
        save.SetFloat("PlayerPositionY", PlayerMother.instance.transform.position.y);

        foreach (ChaseEnemyBehaviour enemy in FindObjectsOfType<ChaseEnemyBehaviour>())
        {
            enemy.SaveEnemyData();
        }
    }

    #endregion

    #region Scenes

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SceneArrived();
    }

    /// <summary>
    /// Puts the player and the camera where GoToNewArea or the save said, clears the traps left
    /// from the last scene and closes the loading screen; the items and the saved catches follow a
    /// frame later.
    /// </summary>
    void SceneArrived()
    {
        PlayerMother.instance.transform.position = playerNewPosition;
        Camera.main.transform.position = playerNewPosition + new Vector3(0, 0, -10f);

        foreach (TrapPlaced trap in FindObjectsOfType<TrapPlaced>())
        {
            trap.gameObject.SetActive(false);
        }
        StartCoroutine(AfterArrival());

        UIManager.instance.LoadingDone();
    }

    IEnumerator AfterArrival()
    {
        // Waits a frame: the HUD and the pool kept under this object fill themselves in their first
        // Start, and a new scene's enemies set themselves up in theirs.
        yield return null;

        ItemsChanged();

        SaveManager save = SaveManager.instance;
        for (int i = 1; i <= trapsPlaced; i++)
        {
            if (!save.hasString("EnemyTrapped" + i))
            {
                continue;
            }

            // The enemy may be turned off already while out of the player's view.
            foreach (ChaseEnemyBehaviour enemy in FindObjectsOfType<ChaseEnemyBehaviour>(true))
            {
                if (enemy.name == save.GetString("EnemyTrapped" + i))
                {
                    TrapPlaced trap = ObjectPooler.sharedInstance.GetPooledObject("Trap").GetComponent<TrapPlaced>();
                    trap.trapNum = i;
                    trap.trappedEnemy = enemy;
                    trap.transform.position = new Vector3(save.GetFloat("Trap_X" + i), save.GetFloat("Trap_Y" + i), 0);
                    // The enemy, and so its EnemyTurnOff helper, stands at the trap; the trap has
                    // its Start before LoadTrap shows it sprung.
                    enemy.transform.position = trap.transform.position;
                    trap.gameObject.SetActive(true);
                    yield return null;
                    trap.LoadTrap();
                }
            }
        }
    }

    /// <summary>
    /// Goes back to the last save: unsaved changes are dropped, the player gets up with the saved
    /// health and the saved scene loads, where SceneArrived puts the player at the saved place.
    /// </summary>
    public void GameOver()
    {
        SaveManager.instance.RevertToLastSave();
        LoadPlayerData();

        HitBehaviour player = PlayerMother.instance.hitBehaviour;
        player.maxHealth = maxHealth;
        player.LoadData();
        // Death turned the collider off.
        if (player.GetComponent<BoxCollider2D>())
        {
            player.GetComponent<BoxCollider2D>().enabled = true;
        }
        player.StartGettingUp();

        UIManager.instance.LoadingActive(SaveManager.instance.GetString("PlayerScene"));
    }

    #endregion

    #region Items

    /// <summary>
    /// Swaps the pick-up's item with an empty slot's, the current slot first; PickUp then saves the
    /// empty item it holds.
    /// </summary>
    public void PickUpItem(PickUp pickUp)
    {
        int slot = EmptySlot();
        Item item = pickUp.item;

        pickUp.item = playerInventory[slot];
        playerInventory[slot] = item;
        item.transform.SetParent(transform);

        ItemsChanged();
    }

    /// <summary>
    /// A fresh copy of the key goes into an empty slot; with none free nothing is taken.
    /// </summary>
    public void PickUpKeyItem(KeyItem item)
    {
        int slot = EmptySlot();
        if (slot < 0)
        {
            return;
        }

        Item key = Instantiate(item);
        key.Initialize();
        key.transform.SetParent(transform);
        playerInventory[slot] = key;

        ItemsChanged();
    }

    /// <summary>
    /// Empties the first slot whose item name the given name contains, ignoring case, as the
    /// callers match keys.
    /// </summary>
    public void RemoveItem(string name)
    {
        for (int i = 0; i < playerInventory.Count; i++)
        {
            if (name.ToLower().Contains(playerInventory[i].itemName.ToLower()))
            {
                playerInventory[i] = emptyItem;
                ItemsChanged();
                return;
            }
        }
    }

    /// <summary>
    /// Adds empty slots until there are maxInventorySize.
    /// </summary>
    public void UpgradeInventory()
    {
        while (playerInventory.Count < maxInventorySize)
        {
            playerInventory.Add(emptyItem);
        }
    }

    int EmptySlot()
    {
        if (playerInventory[currentItem].itemName == "empty")
        {
            return currentItem;
        }

        for (int i = 0; i < playerInventory.Count; i++)
        {
            if (playerInventory[i].itemName == "empty")
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// The player holds the current slot's item and the HUD shows the inventory.
    /// </summary>
    void ItemsChanged()
    {
        playerInventory[currentItem].ItemEquipped(PlayerMother.instance);
        PlayerMother.instance.equippedItem = playerInventory[currentItem];

        UIManager.instance.UpdateInventory(playerInventory);
        UIManager.instance.UpdateInventorySelector(currentItem);
        UIManager.instance.UpdateInventoryPosition(PlayerMother.instance.transform);
    }

    #endregion
}
