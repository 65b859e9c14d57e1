/*
 * Fills one inventory slot's UI from an Item, showing its name, sprite and durability slider, plus
 * durability and damage text only when durability is finite.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemUI : MonoBehaviour
{
    public Item thisItem;

    [SerializeField] private Text itemName;
    [SerializeField] private Text itemInfo;
    [SerializeField] private Image itemSprite;
    [SerializeField] private Slider itemDurability;
    [SerializeField] private Text itemDam;

    public void UpdateItem(Item item)
    {
        itemName.text = item.displayName;
        itemSprite.sprite = item.sprite;

        // The slider is set for every item, infinite ones included.
        itemDurability.maxValue = item.maxDurability;
        itemDurability.value = item.currentDurability;

        // The text shows only for finite items with a positive max, such as "2/3". Otherwise both
        // fields are blank.
        if (!item.infiniteDurability && item.maxDurability > 0)
        {
            itemInfo.text = item.currentDurability + "/" + item.maxDurability;
            itemDam.text = item.damage.ToString();
        }
        else
        {
            itemInfo.text = string.Empty;
            itemDam.text = string.Empty;
        }
        
        thisItem = item;
    }
}
