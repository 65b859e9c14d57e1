/*
 * Unlocks the configured Steam achievement when the player stands in this trigger, then
 * deactivates itself.
 */
using UnityEngine;

public class UnlockAchievement : MonoBehaviour
{
    public string AchievementID;

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.GetComponent<PlayerMother>() != null && SteamScript.instance != null)
        {
            SteamScript.instance.UnlockAchievement(AchievementID);
            gameObject.SetActive(false);
        }
    }
}
