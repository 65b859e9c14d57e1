/*
 * A one-time pickup that raises the global critical chance by amount. Whether it was taken is
 * stored per object in SaveManager, so it stays hidden after collection.
 */
using UnityEngine;

public class CriticalChanceUpgrade : InteractiveObject
{
    public AudioClip sfx;

    public float amount;

    // Start is called before the first frame update
    void Start()
    {
        // The flag is created as "false" on the first load; a stored value containing "true" hides
        // the pickup.
        if (SaveManager.instance.hasString("CriticalChanceUpgrade", gameObject))
        {
            if (SaveManager.instance.GetString("CriticalChanceUpgrade", gameObject).Contains("true"))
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
            SaveManager.instance.SetString("CriticalChanceUpgrade", gameObject, "false");
        }
    }

    public override void Interact(Collider2D collision)
    {
        base.Interact(collision);

        if (checkPlayer(collision))
        {
            SFXManager.instance.PlaySFX(sfx, transform);
            // The chance is raised, not set: with critChance at 0.1 and amount at 0.05, the saved
            // value becomes 0.15.
            GameController.instance.critChance += amount;
            UIManager.instance.SpawnUpgradeText(this.transform, "Critical Chance"); 
            SaveManager.instance.SetString("CriticalChanceUpgrade", gameObject, "true");
            SaveManager.instance.SetFloat("critChance", GameController.instance.critChance);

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
