/*
 * Lets the player hide in a spot and come back out, using PlayerMother's state. While the player
 * is in the trigger, Interact shows an open or closed sprite and a Hide, Stop Hiding or CAN'T HIDE
 * prompt. A press calls StartedHiding or StopHiding, gated by timer. StartedHiding stores the
 * player's position, and StopHiding returns the player to it.
 */
using UnityEngine;

public class HidingSpot : InteractiveObject
{
    public Transform uiSpot;
    public Sprite open;
    public Sprite closed;
    /// <summary>
    /// This is the position before hiding. StopHiding moves the player back here, so it relies on
    /// StartedHiding having run on this same spot.
    /// </summary>
    Vector3 playerPreviousPos;
    /// <summary>
    /// This class never changes detectEnemy. While it is true, an active player sees "CAN'T HIDE"
    /// and cannot enter.
    /// </summary>
    public bool detectEnemy;
    public AudioClip enterSFX;

    private void OnTriggerStay2D(Collider2D collision)
    {
        Interact(collision);
    }

    /// <summary>
    /// Leaving the trigger turns the open sprite shown to a nearby player back to closed.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (checkPlayer(collision))
        {
            GetComponent<SpriteRenderer>().sprite = closed;
        }
    }

    public override void Interact(Collider2D collision)
    {
        base.Interact(collision);

        if (checkPlayer(collision))
        {
            if (PlayerMother.instance.state == PlayerStates.Active && detectEnemy == false)
            {
                GetComponent<SpriteRenderer>().sprite = open;
                UIManager.instance.UpdateInteractUI(uiSpot, "Hide");
            }
            else if (PlayerMother.instance.state == PlayerStates.Hiding && detectEnemy == false)
            {
                GetComponent<SpriteRenderer>().sprite = closed;
                UIManager.instance.UpdateInteractUI(uiSpot, "Stop Hiding");

                // While the player is hiding, every stay call pins them to the spot's center.
                PlayerMother.instance.transform.position = this.transform.position;
            }
            else if (detectEnemy == true && PlayerMother.instance.state == PlayerStates.Active)
            {
                GetComponent<SpriteRenderer>().sprite = closed;
                UIManager.instance.UpdateInteractUI(uiSpot, "CAN'T HIDE");
            }
        }
        // Entering needs more than 1 s in the trigger and no detected enemy. Leaving needs more
        // than 2 s after the reset on entry, so a held Interact can't pop the player straight
        // back out.
        if (checkPlayer(collision) && hitInput() && timer > 1.0f && detectEnemy == false && PlayerMother.instance.state == PlayerStates.Active)
        {
            // Hide sets Hiding at once; the timer reset keeps the exit check below from firing in
            // the same call.
            PlayerMother.instance.state = PlayerStates.EnterHiding;
            StartedHiding();
            timer = 0;
        }
        if (checkPlayer(collision) && hitInput() && timer > 2.0f && PlayerMother.instance.state == PlayerStates.Hiding)
        {
            StopHiding();

            timer = 0;
        }
    }

    public void StartedHiding()
    {
        playerPreviousPos = PlayerMother.instance.transform.position;
        // lastKnownPosition gets the player's position before entering, not the spot's position.
        PlayerMother.instance.lastKnownPosition = playerPreviousPos;
        PlayerMother.instance.Hide();
        PlayerMother.instance.hidePosition = transform.position;
        SFXManager.instance.PlaySFX(enterSFX, transform);
    }

    public void StopHiding()
    {
        PlayerMother.instance.StopHiding();

        PlayerMother.instance.transform.position = playerPreviousPos;
        SFXManager.instance.PlaySFX(enterSFX, transform);
    }
}
