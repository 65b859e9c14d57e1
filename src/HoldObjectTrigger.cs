/*
 * Runs a hold-to-activate interaction. Holding Interact fills a UI slider, and when it is full,
 * Activate saves the event, may remove the key and calls SetObjects. SetObjects enables one set of
 * objects and disables another. A needed key, matched by substring of needsKey, must be carried
 * before holding counts. While held, periodic particles, a camera shift and sound play, and
 * spriteDisappear fades out. CheckEvent on Start applies the objects and disables this trigger
 * when the save says the event already happened.
 */
using UnityEngine;

public class HoldObjectTrigger : InteractiveObject
{
    public AudioClip sfx;
    public bool HappenOnce;
    public string eventKey;
    public string needsKey;
    public string keyDisplayName;
    public string interactDisplay;
    public string interactDisplayHold;
    public bool isPlunger;
    public SpriteRenderer spriteDisappear;
    public bool removeItem;
    public GameObject[] objectAppear;
    public GameObject[] objectDisappear;

    /// <summary>
    /// holdTime only resets in Activate, so releasing the button or leaving keeps the progress
    /// made.
    /// </summary>
    public float holdTime;
    float particleTime;

    bool hasItem;

    public string particle;
    public float holdWaitTimeMax = 1.0f;


    private void Start()
    {
        CheckEvent();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (checkPlayer(collision))
        {
            timer = 99;

            // A needed key counts once found in the inventory, until the player leaves.
            if (!string.IsNullOrEmpty(needsKey) && !hasItem)
            {
                foreach (Item item in GameController.instance.playerInventory)
                {
                    if (item != null && needsKey.ToLower().Contains(item.itemName.ToLower()))
                    {
                        hasItem = true;
                    }
                }
            }

            // Before holding starts, a lock shows the key's display name. While held, or when no
            // key is needed, the hold prompt is shown instead.
            if (!string.IsNullOrEmpty(needsKey) && !Luminosity.IO.InputManager.GetButton("Interact", Luminosity.IO.PlayerID.One))
            {
                UIManager.instance.UpdateInteractUI(transform, interactDisplay + ":\n" + keyDisplayName);
            }
            else if (!string.IsNullOrEmpty(interactDisplay))
            {
                UIManager.instance.UpdateInteractHoldUI(transform, interactDisplay, isPlunger);
            }

            // The slider gets holdTime before this frame's increment, and its max is reset on
            // every call.
            UIManager.instance.UpdateInteractHoldSlider(holdTime);
            UIManager.instance.InteractHoldSlider.maxValue = holdWaitTimeMax;

            if (Luminosity.IO.InputManager.GetButton("Interact", Luminosity.IO.PlayerID.One) && (string.IsNullOrEmpty(needsKey) || hasItem))
            {
                // Each 0.5 s of holding gives a particle burst, a small camera shift and the
                // optional sound, which is about every 30 frames at 60 fps.
                particleTime += Time.deltaTime;

                if (particleTime >= 0.5f && !string.IsNullOrEmpty(particle))
                {
                    var pooledObject = ObjectPooler.sharedInstance.GetPooledObject(particle);
                    pooledObject.transform.position = transform.position;
                    pooledObject.gameObject.SetActive(true);


                    particleTime = 0;
                    GameplayFeedback.instance.OnCameraShiftSmall();

                    if (sfx)
                    {
                        SFXManager.instance.PlaySFX(sfx, transform);
                    }
                }

                UIManager.instance.UpdateInteractHoldUI(transform, interactDisplay, isPlunger);
                holdTime += Time.deltaTime;

                if (spriteDisappear != null)
                {
                    // The sprite fades with progress: with holdWaitTimeMax 1.0 and 0.25 s held,
                    // alpha is 0.75.
                    spriteDisappear.color = new Color(spriteDisappear.color.r, spriteDisappear.color.g, spriteDisappear.color.b, 1 - (holdTime / holdWaitTimeMax));
                }
            }
            else
            {
                particleTime = 0;
            }

            // Completion is read from the slider, not from holdTime directly.
            if (UIManager.instance.InteractHoldSlider.value >= UIManager.instance.InteractHoldSlider.maxValue)
            {
                Activate();
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (checkPlayer(collision))
        {
            hasItem = false;
        }
    }


    public void CheckEvent()
    {
        // This per-object flag disables the trigger only when it is "true" and HappenOnce is set.
        if (SaveManager.instance.hasString("Event" + eventKey, gameObject))
        {
            if (SaveManager.instance.GetString("Event" + eventKey, gameObject).Contains("true") && HappenOnce == true)
            {
                SetObjects();

                gameObject.SetActive(false);
            }


        }
        else
        {
            SaveManager.instance.SetString("Event" + eventKey, gameObject, "false");
        }

        // This key is shared across objects. A saved "true" applies the objects and disables this
        // trigger whatever HappenOnce is.
        if (SaveManager.instance.hasString(eventKey))
        {
            if (SaveManager.instance.GetString(eventKey).Contains("true"))
            {
                SetObjects();

                gameObject.SetActive(false);
            }


        }
        else
        {
            SaveManager.instance.SetString(eventKey, "false");
        }
    }


    public void Activate()
    {
        if (!string.IsNullOrEmpty(eventKey))
        {
            // Both keys are written so CheckEvent sees the event as done on a later load. This
            // instance stays active until then.
            SaveManager.instance.SetString(eventKey, "true");
            SaveManager.instance.SetString("Event" + eventKey, gameObject, "true");
            Debug.Log("EVENT SET TO: " + SaveManager.instance.GetString(eventKey));
        }

        // The item is removed only if the key was found during this visit.
        if (removeItem && hasItem)
        {
            GameController.instance.RemoveItem(needsKey);
            hasItem = false;
        }

        SetObjects();

        // Another activation needs another full hold.
        timer = 0;
        holdTime = 0;
    }

    /// <summary>
    /// Null entries in either array are skipped.
    /// </summary>
    public void SetObjects()
    {
        foreach (GameObject go in objectAppear)
        {
            if (go)
            {
                go.SetActive(true);
            }
        }

        foreach (GameObject go in objectDisappear)
        {
            if (go)
            {
                go.SetActive(false);

            }
        }
    }
}
