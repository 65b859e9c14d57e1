/*
 * Gives a one-time health upgrade and remembers in the save whether it was taken. Start hides a
 * collected upgrade on later loads. Interact raises max health, updates the UI, saves, hides the
 * pickup and spawns a Break effect.
 */
using UnityEngine;

public class HealthUpgrade : InteractiveObject
{
    public AudioClip sfx;

    void Start()
    {
        if (SaveManager.instance.hasString("HealthUpgrade", gameObject))
        {
            if (SaveManager.instance.GetString("HealthUpgrade", gameObject).Contains("true"))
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
            SaveManager.instance.SetString("HealthUpgrade", gameObject, "false");
        }
    }


    public override void Interact(Collider2D collision)
    {
        base.Interact(collision);

        // There is no hitInput check, so the upgrade is taken as soon as checkPlayer passes,
        // without a press.
        if (checkPlayer(collision))
        {
            SFXManager.instance.PlaySFX(sfx, transform);

            // Each pickup adds 25, so 100 becomes 125, and the new total is saved under
            // PlayerMaxHP.
            GameController.instance.maxHealth += 25;

            UIManager.instance.UpgradeHealth();

            SaveManager.instance.SetString("HealthUpgrade", gameObject, "true");
            SaveManager.instance.SetInt("PlayerMaxHP", GameController.instance.maxHealth);
            // Deactivating the object stops further Interact calls. The saved "true" keeps it
            // hidden on later loads.
            gameObject.SetActive(false);

            var pooledObject = ObjectPooler.sharedInstance.GetPooledObject("Break");
            pooledObject.transform.position = transform.position;
            pooledObject.transform.localScale = Vector3.one;
            pooledObject.gameObject.SetActive(true);

            timer = 0;
        }
    }
}
