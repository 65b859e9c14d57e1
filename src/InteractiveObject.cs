/*
 * Provides the shared trigger logic for interactive objects. Interact accumulates timer while the
 * player stays inside, checkPlayer accepts only an able player, and hitInput accepts a press only
 * after actionDelay.
 */
using UnityEngine;

public class InteractiveObject : MonoBehaviour
{
    /// <summary>
    /// timer counts seconds of contact since the last reset. Subclasses set it to 0 after acting,
    /// which debounces held input.
    /// </summary>
    protected float timer;

	private void OnTriggerStay2D(Collider2D collision)
	{
        Interact(collision);
	}

    public virtual void Interact(Collider2D collision)
    {
        timer += Time.deltaTime;
    }
    public bool checkPlayer(Collider2D collision)
    {
        // checkPlayer fails while the player is using an item, has no health left or is pulling an
        // object.
        if (collision.GetComponent<PlayerMother>() && !collision.GetComponent<PlayerMother>().isUsingItem && collision.GetComponent<PlayerMother>().hitBehaviour.health > 0 
            && PlayerMother.instance.pullObject == null)
        {
            return true;
        }

        return false;
    }

    public bool hitInput()
    {
        // Interact must be held and timer must exceed actionDelay, so a held button acts once per
        // delay when callers reset timer.
        if (Luminosity.IO.InputManager.GetButton("Interact", Luminosity.IO.PlayerID.One) && timer > GameController.instance.actionDelay 
            && PlayerMother.instance.pullObject == null)
        {
            return true;
        }

        return false;
    }
}
