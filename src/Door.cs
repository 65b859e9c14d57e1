/*
 * Runs a door whose lock and open state are saved in SaveManager per game object under
 * "DoorLocked" and "DoorOpen", and restored in Start. While anything overlaps the trigger,
 * OnTriggerStay2D calls Interact each frame for player prompts and input. Enemy hitboxes open
 * unlocked doors, and they wear down locked ones until the lock is forced off. Interact supports
 * three kinds of lock: no lock (toggle), key lock (uses up key durability) and side lock (opens
 * only from the unlocked side). navMeshHitBox is enabled while the door is locked and disabled by
 * every unlock path.
 */
using UnityEngine;

public class Door : InteractiveObject
{
    public GameObject Open;
    public GameObject Closed;

    public bool isOpen;
    public string needsKey;
    public string needsAlternateKey;
    public string keyDisplayName;
    public bool locked;
    public Transform UISpot;
    public GameObject LockedObject;

    

    [Header("Locked From Otherside")]
    public bool lockedLeft;
    public bool lockedRight;
    public bool lockedBelow;
    public bool lockedAbove;

    /// <summary>
    /// Set by the side-lock checks in Interact and read by the input branch in the same call. It
    /// keeps its last value when no check matches, for example when the player's x equals the
    /// door's x.
    /// </summary>
    bool canOpen;

    public AudioClip unlocksfx;
    public AudioClip opensfx;
    public AudioClip lockedsfx;

    public NavMeshObstacle2D navMeshHitBox;

    public string EventTrigger;

    float enemystuck;

    void Start()
    {
        // A saved unlock also clears needsKey and every side flag, so Interact treats the door as
        // fully unlocked from then on.
        if (SaveManager.instance.hasString("DoorLocked", gameObject))
        {
            if (SaveManager.instance.GetString("DoorLocked", gameObject).Contains("false"))
            {
                needsKey = string.Empty;
                locked = false;
                lockedLeft = false;
                lockedRight = false;
                lockedAbove = false;
                lockedBelow = false;
                navMeshHitBox.enabled = false;
                if(LockedObject)
                {
                    LockedObject.SetActive(false);
                }
            }
            else
            {
                // Any saved value that does not contain "false" counts as locked.
                locked = true;
                navMeshHitBox.enabled = true;
            }
        }
        else
        {
            // On first load the inspector value is saved. bool.ToString gives "False" and ToLower
            // turns it into "false", which is what the Contains check above looks for.
            SaveManager.instance.SetString("DoorLocked", gameObject, locked.ToString().ToLower());
            navMeshHitBox.enabled = locked;
        }


        if (SaveManager.instance.hasString("DoorOpen", gameObject))
        {
            if (SaveManager.instance.GetString("DoorOpen", gameObject).Contains("false"))
            {
                isOpen = false;
            }
            else
            {
                isOpen = true;
                // An open door hides LockedObject even if it is still locked.
                if (LockedObject)
                {
                    LockedObject.SetActive(false);
                }
            }
        }
        else
        {
            SaveManager.instance.SetString("DoorOpen", gameObject, "false");
            isOpen = false;
        }

        // OpenClose decides by Open.activeInHierarchy, so these objects must stay in step with
        // isOpen.
        Closed.SetActive(!isOpen);
        Open.SetActive(isOpen);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Interact does nothing unless checkPlayer accepts the collider, so enemy colliders only
        // reach the checks below.
        Interact(collision);

        // This only opens the door. Once isOpen is true it no longer matches, so an enemy standing
        // in the doorway does not toggle it shut again.
        if(collision.tag == "EnemyHitBox" && !isOpen && !locked)
        {
            OpenClose();
        }

        // Seconds an enemy presses against the locked door. Break effects start once enemystuck
        // reaches 5 and the lock is forced off at 8, and enemystuck is reset only when an enemy
        // hitbox leaves.
        if (collision.tag == "EnemyHitBox" && locked)
        {
            enemystuck += Time.deltaTime;
        }
        // Needs an EnemyItem collider in the trigger after at least 5 seconds of locked contact,
        // and spawns a pooled "Break" effect on every frame this holds. At 60 fps, 5 seconds is
        // about 300 frames.
        if (collision.tag == "EnemyItem" && enemystuck >= 5f)
        {
            GameObject spawn = ObjectPooler.sharedInstance.GetPooledObject("Break");
            spawn.transform.position = transform.position;
            spawn.SetActive(true);

            if(enemystuck >= 8f)
            {
                // The forced unlock is saved but does not open the door. If an enemy hitbox is
                // still overlapping, the open check above opens it on a later stay call.
                locked = false;
                navMeshHitBox.enabled = false;
                SaveManager.instance.SetString("DoorLocked", gameObject, locked.ToString().ToLower());
                if (LockedObject)
                {
                    LockedObject.SetActive(false);
                }
            }
            
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "EnemyHitBox")
        {
            enemystuck = 0;
        }
    }

    public override void Interact(Collider2D collision)
    {
        if (checkPlayer(collision))
        {
            // Runs the inherited interaction before the door chooses its prompt.
            base.Interact(collision);

            // The prompt is chosen in this order: unlocked shows OPEN or CLOSE, a key lock shows
            // the key's display name, and a lock with no key falls through to the side checks.
            if (!locked)
            {
                if (isOpen)
                {
                    UIManager.instance.UpdateInteractUI(UISpot, "CLOSE");
                }
                else
                {
                    UIManager.instance.UpdateInteractUI(UISpot, "OPEN");
                }
            }
            else if (locked && !string.IsNullOrEmpty(needsKey))
            {
                UIManager.instance.UpdateInteractUI(UISpot, "LOCKED:\n" + keyDisplayName);

            }
            else if(locked && string.IsNullOrEmpty(needsKey))
            {
                // Each side flag has a pair of checks. The locked side gets a refusal and canOpen
                // false, and the opposite side gets UNLOCK and canOpen true. For lockedLeft with
                // the door at x=0, a player at x=-1 is refused and a player at x=2 may unlock.
                // When several flags are set, later checks overwrite the prompt and canOpen.
                if (lockedLeft && checkPlayer(collision))
                {
                    if (collision.transform.position.x < transform.position.x)
                    {
                        UIManager.instance.UpdateInteractUI(UISpot, "Locked from the other side");
                        canOpen = false;

                    }
                }
                if (lockedLeft && checkPlayer(collision))
                {
                    if (collision.transform.position.x > transform.position.x)
                    {
                        UIManager.instance.UpdateInteractUI(UISpot, "UNLOCK");
                        canOpen = true;
                    }
                }
                if (lockedRight && checkPlayer(collision))
                {
                    if (collision.transform.position.x > transform.position.x)
                    {
                        UIManager.instance.UpdateInteractUI(UISpot, "Locked from the other side");
                        canOpen = false;

                    }
                }
                if (lockedRight && checkPlayer(collision))
                {
                    if (collision.transform.position.x < transform.position.x)
                    {
                        UIManager.instance.UpdateInteractUI(UISpot, "UNLOCK");
                        canOpen = true;
                    }
                }
                if (lockedAbove && checkPlayer(collision))
                {
                    // The above/below test here compares with UISpot's y, whereas lockedBelow
                    // compares with the door's own y.
                    if (collision.transform.position.y > UISpot.transform.position.y)
                    {
                        UIManager.instance.UpdateInteractUI(UISpot, "Locked from the other side");
                        canOpen = false;

                    }
                }
                if (lockedAbove && checkPlayer(collision))
                {
                    if (collision.transform.position.y < UISpot.transform.position.y)
                    {
                        UIManager.instance.UpdateInteractUI(UISpot, "UNLOCK");
                        canOpen = true;
                    }
                }
                if (lockedBelow && checkPlayer(collision))
                {
                    if (collision.transform.position.y < transform.position.y)
                    {
                        UIManager.instance.UpdateInteractUI(UISpot, "Locked from the other side");
                        canOpen = false;

                    }
                }
                if (lockedBelow && checkPlayer(collision))
                {
                    if (collision.transform.position.y > transform.position.y)
                    {
                        UIManager.instance.UpdateInteractUI(UISpot, "UNLOCK");
                        canOpen = true;
                    }
                }

            }
    

            if (hitInput())
            {
                if(!locked)
                {
                    OpenClose();
                    timer = 0;
                    SFXManager.instance.PlaySFX(opensfx, transform);
                }
                else if(locked && !string.IsNullOrEmpty(needsKey))
                {
                    // A match is a case-insensitive substring test of the item name inside
                    // needsKey or needsAlternateKey. For example, needsKey "Red Key" matches an
                    // item named "key".
                    foreach(Item item in GameController.instance.playerInventory)
                    {
                        if (item != null)
                        {
                            Debug.Log("COMPARE: " + needsKey + " ~ " + item.itemName);
                            if (needsKey.ToLower().Contains(item.itemName.ToLower()) || !string.IsNullOrEmpty(needsAlternateKey) && needsAlternateKey.ToLower().Contains(item.itemName.ToLower()))
                            {

                                // Only the first matching item is used, because the break below
                                // ends the loop.
                                locked = false;

                                // Each unlock costs one durability. At 0 or below the item is
                                // finished, removed by name and the inventory UI is refreshed.
                                if(!item.infiniteDurability)
                                {
                                    item.currentDurability--;
                                    if (item.currentDurability <= 0)
                                    {
                                        item.ItemDone(PlayerMother.instance);
                                        GameController.instance.RemoveItem(item.itemName);
                                        UIManager.instance.UpdateInventory(GameController.instance.playerInventory);
                                        UIManager.instance.UpdateInventorySelector(GameController.instance.currentItem);
                                        UIManager.instance.UpdateInventoryPosition(transform);


                                    }
                                }
                                

                                // A key unlock does not call OpenClose, so the door stays closed
                                // until the next press takes the unlocked branch.
                                navMeshHitBox.enabled = false;
                                SaveManager.instance.SetString("DoorLocked", gameObject, locked.ToString().ToLower());

                                SFXManager.instance.PlaySFX(unlocksfx, transform);

                                if(!string.IsNullOrEmpty(EventTrigger))
                                {
                                    RefreshManager.TriggerEvent(EventTrigger);
                                }

                                if(LockedObject != null)
                                {
                                    GameObject spawn = ObjectPooler.sharedInstance.GetPooledObject("Break");
                                    spawn.transform.position = transform.position;
                                    spawn.SetActive(true);

                                    LockedObject.SetActive(false);
                                }
                            break;
                      

                                

                            }
                        }

                    }
                    // Still locked here means no inventory item matched.
                    if(locked)
                    {
                        SFXManager.instance.PlaySFX(lockedsfx, transform);

                    }
                    timer = 0;
                }
                else if(locked && string.IsNullOrEmpty(needsKey) && canOpen)
                {
                    SFXManager.instance.PlaySFX(opensfx, transform);
                    locked = false;
                    SaveManager.instance.SetString("DoorLocked", gameObject, locked.ToString().ToLower());
                    navMeshHitBox.enabled = false;
                    OpenClose();
                    if (!string.IsNullOrEmpty(EventTrigger))
                    {
                        RefreshManager.TriggerEvent(EventTrigger);
                    }
                    timer = 0;

                }
            }
        }
    }

    public void OpenClose()
    {
        // Toggles according to which visual is active, not according to isOpen.
        if(Open.activeInHierarchy)
        {
            isOpen = false;
        }
        else
        {
            isOpen = true;
        }
        Closed.SetActive(!isOpen);
        Open.SetActive(isOpen);
        timer = 0;
        // Saved lower-case so Start's Contains("false") check reads it back correctly.
        SaveManager.instance.SetString("DoorOpen", gameObject, isOpen.ToString().ToLower());
    }

}
