/*
 * Sells a single item whose purchase is saved per object under "ShopItem" plus its name. A bought
 * item has its collider enabled, its price hidden and this component disabled. An unbought item
 * keeps its collider off until the player buys it with enough coins.
 */
using TMPro;
using UnityEngine;

public class ShopItem : InteractiveObject
{
    public int coins;
    public BoxCollider2D itemCollider;
    public string itemName;
    bool bought;
    public TextMeshPro priceDisplay;
    
    private void Start()
    {
        priceDisplay.text = coins.ToString();
        // A missing entry is written as "false" below, so later loads take this branch.
        if (SaveManager.instance.hasString("ShopItem" + this.transform.name, gameObject))
        {
            if (SaveManager.instance.GetString("ShopItem" + this.transform.name, gameObject).Contains("true"))
            {
                itemCollider.enabled = true;
                // Disabling the component does not stop trigger messages in Unity, so the bought
                // flag is what blocks a second purchase.
                this.enabled = false;
                bought = true;
                priceDisplay.gameObject.SetActive(false);
            }
            else
            {
                itemCollider.enabled = false;
            }
        }
        else
        {
            itemCollider.enabled = false;
            bought = false;
            SaveManager.instance.SetString("ShopItem" + this.transform.name, gameObject, "false");
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (checkPlayer(collision) && !bought)
        {
           
            timer += Time.deltaTime;
            UIManager.instance.UpdateInteractUI(transform, "Buy " + itemName + "?");
            UIManager.instance.CoinsActive();
            UIManager.instance.HealthActive();
            // With too few coins, the input only replaces the prompt with a warning, and nothing
            // is deducted.
            if (hitInput() && GameController.instance.coins >= coins)
            {
                GameController.instance.coins -= coins;
                itemCollider.enabled = true;
                this.enabled = false;
                bought = true;
                priceDisplay.gameObject.SetActive(false);
                SaveManager.instance.SetString("ShopItem" + this.transform.name, gameObject, "true");
                timer = 0;
            }
            else if (hitInput() && GameController.instance.coins < coins)
            {
                UIManager.instance.UpdateInteractUI(transform, "Not enough coins!");
            }
        }
       
    }
}
