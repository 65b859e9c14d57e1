/*
 * CutsceneInfo holds one serialized dialogue step: speaker, text, camera, start and end triggers,
 * and an image. CutsceneBehaviour hands a list of these steps to UIManager.DisplayCurrentDialogue
 * at startup, when the player enters the trigger (AutoTrigger), or on an interact press while the
 * player stays inside. A save flag keyed by "Cutscene" plus the object's name records a finished
 * run, and with HappenOnce it keeps the object switched off on later loads. An optional needsItem
 * gates the main sequence and shows sequenceNoItem instead.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CutsceneInfo
{
    public string speakerName;
    [TextArea(2, 20)]
    public string dialogue;
    public CameraSetter cameraSet;

    public string triggerAtStart; //Marked for triggering at beginning of cutscene
    public string triggerAtEnd; //Marked for triggering at end of cutscene
    public GameObjectTrigger objectTriggerAtStart;
    public GameObjectTrigger objectTriggerAtEnd;
    public Sprite displayImage;
}
public class CutsceneBehaviour : InteractiveObject
{
    public List<CutsceneInfo> sequence;
    public bool AutoTrigger;
    public bool HappenOnce;
    public bool HappenOnStartup;
    public bool inActive;

    [Header("Needs Item")]
    public List<CutsceneInfo> sequenceNoItem;
    public string needsItem; public bool removeItem;

    public string interactText = string.Empty;

    private void Awake()
    {
        // A HappenOnce cutscene whose flag already contains "true" is switched off here, before it
        // can trigger.
        if (SaveManager.instance.hasString("Cutscene" + transform.name, gameObject))
        {
            if (SaveManager.instance.GetString("Cutscene" + transform.name, gameObject).Contains("true") && HappenOnce == true)
            {
                Debug.Log("Cutscene Found, and already happened: Cutscene" + transform.name);
                inActive = true;
                this.gameObject.SetActive(false);
            }
        }
        else
        {
            Debug.Log("Cutscene Not Found: Cutscene" + transform.name);
            SaveManager.instance.SetString("Cutscene" + transform.name, gameObject, "false");
        }

        // Startup playback happens only if the object survived the check above.
        if (HappenOnStartup == true && gameObject.activeInHierarchy)
        {
            UIManager.instance.DisplayCurrentDialogue(sequence);
            CheckIfHappenOnce();
        }
    }

    /// <summary>
    /// Marks the cutscene played and deactivates it, but only for HappenOnce; other cutscenes stay
    /// active and replayable.
    /// </summary>
    public void CheckIfHappenOnce()
    {
        if (HappenOnce == true)
        {
            SaveManager.instance.SetString("Cutscene" + transform.name, gameObject, "true");
            Debug.Log("HAPPEN ONCE TRIGGERED: Cutscene" + transform.name);
            inActive = true;
            this.gameObject.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (AutoTrigger == true)
        {
            if (collision.GetComponent<PlayerMother>())
            {
                if (!UIManager.instance.InCutscene && inActive == false)
                {
                    UIManager.instance.DisplayCurrentDialogue(sequence);
                    CheckIfHappenOnce();
                }
            }
        }
    }

    /// <summary>
    /// While any cutscene runs, the inherited timer is held at zero.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (UIManager.instance.InCutscene)
        {
            timer = 0;
        }
        if (!AutoTrigger)
        {
            if (checkPlayer(collision))
            {
                if (UIManager.instance.InCutscene == false && inActive == false)
                {
                    // Interact and the prompt run every frame the player is inside and no cutscene
                    // is showing.
                    Interact(collision);
                    UIManager.instance.UpdateInteractUI(transform, interactText);
                    if (hitInput())
                    {
                        if (string.IsNullOrEmpty(needsItem) == false)
                        {
                            bool hasItem = false;
                            for (int i = 0; i < GameController.instance.playerInventory.Count; i++)
                            {
                                if (GameController.instance.playerInventory[i] != null)
                                {
                                    // The match test is whether the item name appears inside
                                    // needsItem, ignoring case.
                                    if (needsItem.ToLower().Contains(GameController.instance.playerInventory[i].itemName.ToLower()))
                                    {
                                        // The item path writes "true" and deactivates the object
                                        // even without HappenOnce, but Awake hides it on reload
                                        // only when HappenOnce is set.
                                        SaveManager.instance.SetString("Cutscene" + transform.name, gameObject, "true");
                                        gameObject.SetActive(false);
                                        UIManager.instance.DisplayCurrentDialogue(sequence);
                                        hasItem = true;

                                        if (removeItem)
                                        {
                                            // Removal passes the needsItem string, not the matched
                                            // item's own name.
                                            GameController.instance.RemoveItem(needsItem);
                                        }
                                        break;
                                    }
                                }
                            }

                            if (!hasItem)
                            {
                                UIManager.instance.DisplayCurrentDialogue(sequenceNoItem);
                                return;
                            }
                        }
                        else if (string.IsNullOrEmpty(needsItem))
                        {
                            UIManager.instance.DisplayCurrentDialogue(sequence);
                        }
                 
                        // Only the sequence itself uses up a HappenOnce cutscene; the no-item
                        // dialogue returned above.
                        CheckIfHappenOnce();
                    }
                }
            }
        }
    }
}
