/*
 * Save point: when the player is within 2 units and no cutscene is running, it shows a "Save Game"
 * prompt. On the interact input it plays saveSFX and commits all pending SaveManager values to
 * PlayerPrefs. Colliders tagged EnemyHitBox never trigger the prompt or the save.
 */
using Luminosity.IO;
using UnityEngine;

public class SavePoint : InteractiveObject
{
    public AudioClip saveSFX;

    public override void Interact(Collider2D collision)
    {
        base.Interact(collision);
        if (checkPlayer(collision) && Mathf.Abs(Vector3.Distance(transform.position, PlayerMother.instance.transform.position)) < 2)
        {
            if (collision.tag != "EnemyHitBox" && !UIManager.instance.InCutscene)
            {
                UIManager.instance.UpdateInteractUI(transform, "Save Game");

                if (hitInput() && collision.tag != "EnemyHitBox")
                {
                    SFXManager.instance.PlaySFX(saveSFX, transform);
                    SaveManager.instance.SaveGame();
                    timer = 0;
                }
            }
        }
    }
}
