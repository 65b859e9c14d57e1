/*
 * At scene start, opens the blue door and stops the credits animation if the player carries a
 * matching key.
 */
using UnityEngine;

public class CheckIfHaveBlueKey : MonoBehaviour
{
    public GameObject blueDoor;
    public Animator creditsAni;

    string needsKey = "BlueKey";

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < GameController.instance.playerInventory.Count; i++)
        {
            if (GameController.instance.playerInventory[i] != null)
            {
                // The test is whether the item name appears inside "bluekey", ignoring case, so
                // "BlueKey" and "Key" both match.
                if (needsKey.ToLower().Contains(GameController.instance.playerInventory[i].itemName.ToLower()))
                {
                    blueDoor.SetActive(true);
                    creditsAni.enabled = false;
                    break;
                }
            }
        }
    }
}
