/*
 * A one-time pickup that enables HP recovery. Start reads this object's saved flag. If the flag is
 * "true", it turns recoverHp back on, mirrors it into the plain keys and hides the pickup; if no
 * flag exists, it seeds "false". Interact with the player enables recovery, records it under both
 * key kinds, hides the pickup and spawns a pooled Break effect.
 */
using UnityEngine;

public class RecoverHpUpgrade : InteractiveObject
{
    public AudioClip sfx;
    // Start is called before the first frame update
    void Start()
    {
        if (SaveManager.instance.hasString("RecoverHPUpgrade", gameObject))
        {
            // Contains("true") is the test, so any saved string containing "true" counts as taken.
            if (SaveManager.instance.GetString("RecoverHPUpgrade", gameObject).Contains("true"))
            {
                GameController.instance.recoverHp = true;
                SaveManager.instance.SetString("RecoverHPUpgrade", "true");
                SaveManager.instance.SetString("recoverHp", "true");
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
        else
        {
            // Seeding makes hasString true on later loads, so the check above decides from then
            // on.
            SaveManager.instance.SetString("RecoverHPUpgrade", gameObject, "false");
        }
    }

    public override void Interact(Collider2D collision)
    {
        base.Interact(collision);
        if (checkPlayer(collision))
        { 
            SFXManager.instance.PlaySFX(sfx, transform);
            GameController.instance.recoverHp = true;
            UIManager.instance.SpawnUpgradeText(transform, "HP Recover");
            // The per-object keys include the scene, name and position that this pickup's Start
            // reads back; the plain keys below are not tied to this object.
            SaveManager.instance.SetString("RecoverHPUpgrade", gameObject, "true");
            SaveManager.instance.SetString("recoverHp", gameObject, "true");

            SaveManager.instance.SetString("RecoverHPUpgrade", "true");
            SaveManager.instance.SetString("recoverHp", "true");
            gameObject.SetActive(false);
            GameObject fx = ObjectPooler.sharedInstance.GetPooledObject("Break");
            fx.transform.position = transform.position;
            fx.transform.localScale = Vector3.one;

            fx.gameObject.SetActive(true);
            timer = 0;
        }
    }
}   
