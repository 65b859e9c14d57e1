/*
 * Key item pickup: while the player stays in its trigger, the prompt shows the item's name at
 * uiSpot, and on the interact input the item goes to GameController and the pickup deactivates.
 */
using Luminosity.IO;
using UnityEngine;

public class PickupKeyItem : InteractiveObject
{
    public KeyItem item;
    public SpriteRenderer sr;

    [SerializeField]
    private Transform uiSpot;


    private void OnTriggerStay2D(Collider2D collision)
    {
       Interact(collision);
    }
    public override void Interact(Collider2D collision)
    {
        base.Interact(collision);
        if (checkPlayer(collision))
        {
            UIManager.instance.UpdateInteractUI(uiSpot, "PICK UP:\n" + item.name);
            if (hitInput())
            {

                GameController.instance.PickUpKeyItem(item);
                gameObject.SetActive(false);
                timer = 0;
            }
        }
    }
}
