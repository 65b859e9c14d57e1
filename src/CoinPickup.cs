/*
 * A one-time coin that adds amount to the global coin total on player contact. Each coin remembers
 * through SaveManager whether it was taken, and it stays hidden in later loads.
 */
using UnityEngine;

public class CoinPickup : InteractiveObject
{
    public AudioClip pickup;

    public int amount = 1;

    // Start is called before the first frame update
    void Start()
    {
        // On the first load the flag is created as "false"; a stored value containing "true" hides
        // the coin.
        if (SaveManager.instance.hasString("Coin", gameObject))
        {
            if (SaveManager.instance.GetString("Coin", gameObject).Contains("true"))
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
            SaveManager.instance.SetString("Coin", gameObject, "false");
        }
    }

    public override void Interact(Collider2D collision)
    {
        base.Interact(collision);

        if (checkPlayer(collision))
        {
            UIManager.instance.SpawnCoinsText(this.transform, "+" + amount.ToString());
            GameController.instance.coins += amount;
            UIManager.instance.CoinsActive();

            // Both the coin's flag and the new total are saved, so a reload neither respawns the
            // coin nor loses the coins.
            SaveManager.instance.SetString("Coin", gameObject, "true");
            SaveManager.instance.SetInt("PlayerCoins", GameController.instance.coins);
            SFXManager.instance.PlaySFX(pickup, transform);
            gameObject.SetActive(false);

            // Plays a pooled "Break" effect at the coin's position with its scale reset to one.
            GameObject visClone = ObjectPooler.sharedInstance.GetPooledObject("Break");
            visClone.transform.position = transform.position;
            visClone.transform.localScale = Vector3.one;
            visClone.gameObject.SetActive(true);
            timer = 0;
        }
    }
}
