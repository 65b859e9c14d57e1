/*
 * Runs a tiered shop in which each level costs coins and unlocks one reward object. Start hides
 * every reward, then re-shows the levels already bought, using the saved ShopLevel count. While
 * the player stands in the trigger, Interact shows the price and, on input with enough coins,
 * deducts and saves the coins and raises the animator's Grab flag. GrabEnd then advances and saves
 * the level.
 */
using TMPro;
using UnityEngine;

[System.Serializable]
public class ShopLevel
{
    public int coinsNeeded;
    public GameObject reward;
}
public class ShopBehaviour : InteractiveObject
{
    public ShopLevel[] shopLevel;
    public int currentShopLevel;

    [SerializeField]
    Animator ani;
    [SerializeField]
    Transform UISpot;

    // Start is called before the first frame update
    void Start()
    {
        // Every reward is hidden first, so only the bought ones below are visible.
        foreach (var level in shopLevel)
        {
            level.reward.SetActive(false);
        }
        if (SaveManager.instance.hasInt("ShopLevel"))
        {
            Debug.Log("Has Shop Level");
            currentShopLevel = SaveManager.instance.GetInt("ShopLevel");
            // A saved level of 2 re-shows the rewards at indices 0 and 1.
            for (int i = 0; i < currentShopLevel; i++)
            {
                if (currentShopLevel > 0)
                {
                    shopLevel[i].reward.SetActive(true);
                }
            }
        }
        else
        {
            Debug.Log("No Shop Level");
            SaveManager.instance.SetInt("ShopLevel", 0);
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        Interact(collision);
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (checkPlayer(collision))
        {
            ani.SetBool("Appear", false);
        }
    }
    public override void Interact(Collider2D collision)
    {
        base.Interact(collision);
        if (checkPlayer(collision))
        {
            // While Grab is set, no new prompt or payment happens, so one purchase is taken per
            // level until GrabEnd clears it.
            if (!ani.GetBool("Grab") && currentShopLevel < shopLevel.Length)
            {
                UIManager.instance.UpdateInteractUI(UISpot, "Give " + shopLevel[currentShopLevel].coinsNeeded + " coins?");
                UIManager.instance.CoinsActive();
                ani.SetBool("Appear", true);
                if (hitInput())
                {
                    if (GameController.instance.coins >= shopLevel[currentShopLevel].coinsNeeded)
                    {
                        Debug.Log("GRAB!!!");
                        // Example: levels costing 10 and 25 with 30 coins. The first purchase
                        // leaves 20, and the 25 level can then not be bought.
                        GameController.instance.coins -= shopLevel[currentShopLevel].coinsNeeded; ;
                        SaveManager.instance.SetInt("PlayerCoins", GameController.instance.coins);
                        ani.SetBool("Grab", true);                       
                    }
                }
            }
        }
        // Once every level is bought, the shop keeps its prompt animation hidden.
        if(currentShopLevel >= shopLevel.Length)
        {
            ani.SetBool("Appear", false);
        }
    }
    public void GrabEnd()
    {
        ani.SetBool("Grab", false);
        currentShopLevel++;
        SaveManager.instance.SetInt("ShopLevel", currentShopLevel);
        timer = 0;
    }
    /// <summary>
    /// This reads currentShopLevel, so it must run before GrabEnd increments it, or it shows the
    /// next level's reward or indexes past the array.
    /// </summary>
    public void SpawnReward()
    {
        shopLevel[currentShopLevel].reward.SetActive(true);
        GameObject obj = ObjectPooler.sharedInstance.GetPooledObject("Break");
        obj.transform.position = shopLevel[currentShopLevel].reward.transform.position;
        obj.SetActive(true);
    }
}
