/*
 * A one-time pickup that raises the global critDam by one and labels it "Charge Attack".
 * Collection is remembered per object through SaveManager, keeping it hidden on later loads.
 */
using UnityEngine;

public class CriticalDamageUpgrade : InteractiveObject
{
    public AudioClip sfx;

    // Start is called before the first frame update
    void Start()
    {
        // The flag is created as "false" on the first load; a stored value containing "true" hides
        // the pickup.
        if (SaveManager.instance.hasString("CriticalDamageUpgrade", gameObject))
        {
            if (SaveManager.instance.GetString("CriticalDamageUpgrade", gameObject).Contains("true"))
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
            SaveManager.instance.SetString("CriticalDamageUpgrade", gameObject, "false");
        }
    }

    public override void Interact(Collider2D collision)
    {
        base.Interact(collision);

        if (checkPlayer(collision))
        {
            SFXManager.instance.PlaySFX(sfx, transform);
            // Each pickup adds exactly one, and the total is saved as the float "critDam".
            GameController.instance.critDam++;
            UIManager.instance.SpawnUpgradeText(this.transform, "Charge Attack");
            SaveManager.instance.SetFloat("critDam", GameController.instance.critDam);
            SaveManager.instance.SetString("CriticalDamageUpgrade", gameObject, "true");
            // Deactivated before the pooled "Break" effect is placed at its position.
            gameObject.SetActive(false);

            GameObject visClone = ObjectPooler.sharedInstance.GetPooledObject("Break");
            visClone.transform.position = transform.position;
            visClone.transform.localScale = Vector3.one;
            visClone.gameObject.SetActive(true);
            timer = 0;
        }
    }
}
