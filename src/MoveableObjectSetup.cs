/*
 * Lets the player drag this object while holding Interact inside its trigger. Start attaches a
 * pooled "ObjectTurnOnOff" helper to the object. OnTriggerStay2D runs a small cycle on
 * PlayerMother.pullObject: hovering records the offset and shows "Grab", holding claims the
 * object, holding on keeps it at that offset from the player, and releasing or leaving the trigger
 * frees it.
 */
using UnityEngine;
using Luminosity.IO;

public class MoveableObjectSetup : MonoBehaviour
{
    public ObjectTurnOff objTurnOff;
    Vector3 offset;

    void Start()
    {
        GameObject turnOffHelper = ObjectPooler.sharedInstance.GetPooledObject("ObjectTurnOnOff");
        turnOffHelper.GetComponent<ObjectTurnOff>().obj = this.gameObject;
        turnOffHelper.gameObject.SetActive(true);
        objTurnOff = turnOffHelper.GetComponent<ObjectTurnOff>();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "PlayerHitBox")
        {
            //GRAB
            if (InputManager.GetButton("Interact", PlayerID.One) && PlayerMother.instance.pullObject == null)
            {
                // Grabbing needs no other object pulled, so the player drags one object at a time;
                // the object does not move on this frame.
                PlayerMother.instance.pullObject = this.gameObject;
            }
            //LET GO
            else if (InputManager.GetButton("Interact", PlayerID.One) && PlayerMother.instance.pullObject == this.gameObject)
            {
                UIManager.instance.UpdateInteractUI(this.transform, "Let Go");
                // The offset is the one recorded on the last frame before Interact was pressed, so
                // the object keeps its spacing from the player.
                this.transform.position = offset + PlayerMother.instance.transform.position;
            }
            //STOP
            else if (InputManager.GetButton("Interact", PlayerID.One) == false && PlayerMother.instance.pullObject == this.gameObject)
            {
                PlayerMother.instance.pullObject = null;
            }
            else if (InputManager.GetButton("Interact", PlayerID.One) == false && PlayerMother.instance.pullObject == null)
            {
                // Recomputed every frame while hovering, so it reflects the positions just before
                // the grab.
                offset = transform.position - PlayerMother.instance.transform.position;

                UIManager.instance.UpdateInteractUI(this.transform, "Grab");
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "PlayerHitBox")
        {
            if (PlayerMother.instance.pullObject == this.gameObject)
            {
                PlayerMother.instance.pullObject = null;
            }
        }
    }
}
