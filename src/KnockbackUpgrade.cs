/*
 * Gives a one-time knockback upgrade and remembers in the save whether it was taken. Start hides a
 * collected upgrade. Interact raises the bonus, shows upgrade text, saves, hides the pickup and
 * spawns a Break effect.
 */
using UnityEngine;

public class KnockbackUpgrade : InteractiveObject
{
    public AudioClip sfx;

    void Start()
    {
        if (SaveManager.instance.hasString("KnockBackUpgrade", gameObject))
        {
            if (SaveManager.instance.GetString("KnockBackUpgrade", gameObject).Contains("true"))
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
        else
        {
            SaveManager.instance.SetString("KnockBackUpgrade", gameObject, "false");
        }
    }

    public override void Interact(Collider2D collision)
    {
        base.Interact(collision);

        // The upgrade is taken on contact, with no press needed.
        if (checkPlayer(collision))
        {
            SFXManager.instance.PlaySFX(sfx, transform);

            // Each pickup adds 15 knockback, saved as a float under knockBackBonus.
            GameController.instance.knockBackBonus += 15;
            UIManager.instance.SpawnUpgradeText(transform, "Knockback");

            SaveManager.instance.SetString("KnockBackUpgrade", gameObject, "true");
            SaveManager.instance.SetFloat("knockBackBonus", GameController.instance.knockBackBonus);
            gameObject.SetActive(false);

            var pooledObject = ObjectPooler.sharedInstance.GetPooledObject("Break");
            pooledObject.transform.position = transform.position;
            pooledObject.transform.localScale = Vector3.one;
            pooledObject.gameObject.SetActive(true);

            timer = 0;
        }
    }
}
