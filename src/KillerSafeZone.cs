/*
 * Turns off the player's sound object every physics step while the player's hitbox is in this
 * zone.
 */
using UnityEngine;

public class KillerSafeZone : MonoBehaviour
{
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "PlayerHitBox")
        {
            GameController.instance.playerSound.SetActive(false);
        }
    }
}
