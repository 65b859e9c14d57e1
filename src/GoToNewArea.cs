/*
 * Exits to another scene, and the exit can be locked behind an inventory item. Start loads the
 * lock state from the save under "AreaLocked", or records it on the first visit. While the player
 * stays in the trigger, Interact either shows a LOCKED prompt and opens the lock when a matching
 * item is carried, or shows the exit prompt and calls GoToArea on a press. An unlocked exit may
 * also fire EventTrigger. Auto exits leave as soon as the player is inside.
 */
using UnityEngine;

public class GoToNewArea : InteractiveObject
{
    public string sceneName;

    public Vector3 position;
    public Vector3 enemyWanderPosition;
    public Vector3 enemySpawnPosition;

    public string requiresItem;
    public string itemDisplayName;
    public GameObject LockedObject;
    public bool Auto;
    public string EventTrigger;
    public string interactDisplay;
    /// <summary>
    /// Set after the first automatic transition, so an Auto exit calls GoToArea once per instance.
    /// </summary>
    bool hasGone;

    private void Start()
    {
        if (string.IsNullOrEmpty(interactDisplay))
        {
            interactDisplay = "Exit";
        }

        // A saved "false" means the lock was already opened, so the requirement is cleared and the
        // blocking object hidden. A saved "true" keeps the configured requirement.
        if (SaveManager.instance.hasString("AreaLocked", gameObject))
        {
            if (SaveManager.instance.GetString("AreaLocked", gameObject).Contains("false"))
            {
                requiresItem = string.Empty;

                if (LockedObject)
                {
                    LockedObject.SetActive(false);
                }
            }
        }
        else
        {
            // On the first visit, the lock state is recorded from whether an item is required.
            if (string.IsNullOrEmpty(requiresItem))
            {
                SaveManager.instance.SetString("AreaLocked", gameObject, "false");
            }
            else
            {
                SaveManager.instance.SetString("AreaLocked", gameObject, "true");
            }
        }
    }


    public void GoToArea()
    {
        GameController.instance.playerNewPosition = position;
        UIManager.instance.LoadingActive(sceneName);
        GameController.instance.SavePlayerData();
        // Resetting timer makes hitInput wait for actionDelay again before another press counts.
        timer = 0;
        return;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        Interact(collision);
    }

    public override void Interact(Collider2D collision)
    {
        base.Interact(collision);

        if (checkPlayer(collision))
        {
            // An Auto exit still falls through to the lock and prompt checks below in the same
            // call.
            if (Auto)
            {
                if (!hasGone)
                {
                    GoToArea();
                    hasGone = true;
                }
            }
            if (!string.IsNullOrEmpty(requiresItem))
            {
                UIManager.instance.UpdateInteractUI(transform, "LOCKED: " + itemDisplayName);

                if (hitInput())
                {
                    for (int i = 0; i < GameController.instance.playerInventory.Count; i++)
                    {
                        // This is a case-insensitive substring match. A requiresItem of
                        // "RustyBoltCutters" also accepts an item named "BoltCutters". The item
                        // stays in the inventory.
                        if (GameController.instance.playerInventory[i] != null 
                            && requiresItem.ToLower().Contains(GameController.instance.playerInventory[i].itemName.ToLower()))
                        {
                            // Clearing requiresItem means the exit prompt and scene change take
                            // over from the next call.
                            SaveManager.instance.SetString("AreaLocked", gameObject, "false");
                            requiresItem = string.Empty;
                            if (!string.IsNullOrEmpty(this.EventTrigger))
                            {
                                RefreshManager.TriggerEvent(this.EventTrigger);
                            }

                            if (LockedObject != null)
                            {
                                var pooledObject = ObjectPooler.sharedInstance.GetPooledObject("Break");

                                pooledObject.transform.position = transform.position;
                                pooledObject.SetActive(true);

                                LockedObject.SetActive(false);
                            }

                            break;

                        }
                    }

                    timer = 0;
                }
            }
            else
            {
                UIManager.instance.UpdateInteractUI(transform, interactDisplay);

                if (hitInput())
                {
                    // With no sceneName, the press only fires EventTrigger.
                    if (!string.IsNullOrEmpty(sceneName))
                    {
                        GoToArea();
                    }

                    if (!string.IsNullOrEmpty(this.EventTrigger))
                    {
                        RefreshManager.TriggerEvent(this.EventTrigger);
                    }

                    timer = 0;
                }

                return;
            }


        }
    }
}
