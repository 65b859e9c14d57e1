/*
 * Records a story event by writing eventValue under eventKey and setting the per-object flag
 * "Event"+eventKey to "true". It fires on manual input, automatically on player entry, or as an
 * autosave, and with HappenOnce it hides itself once the flag is set. A difficulty value limits it
 * to one game mode.
 */
using UnityEngine;

public class EventTrigger : InteractiveObject
{
    public bool isAutoSave;
    public bool Auto;
    public bool HappenOnce;
    public string difficulty;

    public string eventKey;
    public string eventValue;

    // Start is called before the first frame update
    void Start()
    {
        // Destroy takes effect at the end of the frame, so CheckEvent below still runs.
        if(!string.IsNullOrEmpty(difficulty) && SaveManager.instance.GetString("GameMode") != difficulty)
        {

            Destroy(gameObject);
        }
        CheckEvent();
    }

    public void CheckEvent()
    {
        if (SaveManager.instance.hasString("Event" + eventKey, gameObject))
        {
            // A triggered event hides the object only when HappenOnce is set. Otherwise it can
            // fire again.
            if (SaveManager.instance.GetString("Event" + eventKey, gameObject).Contains("true") && HappenOnce)
            {

                gameObject.SetActive(false);
            }

        }
        else
        {
            SaveManager.instance.SetString("Event" + eventKey, gameObject, "false");
        }
    }

    /// <summary>
    /// Performs the same writes as the manual branch, so other code can fire the event directly.
    /// </summary>
    public void TriggerEvent()
    {
        SaveManager.instance.SetString(eventKey, eventValue);
        SaveManager.instance.SetString("Event" + eventKey, gameObject, "true");
        Debug.Log("EVENT SET TO: " + SaveManager.instance.GetString(eventKey));
        timer = 0;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Input is only checked in the frame the player enters, since this class has no stay
        // handler.
        if (!Auto && !isAutoSave)
        {
            Debug.Log("NOT AUTO OR AUTOSAVE");
            Interact(collision);

            if (checkPlayer(collision) && hitInput())
            {

                SaveManager.instance.SetString(eventKey, eventValue);
                SaveManager.instance.SetString("Event" + eventKey, gameObject, "true");
                Debug.Log("EVENT SET TO: " + SaveManager.instance.GetString(eventKey));
                timer = 0;


            }
        }
        else if(Auto && !isAutoSave)
        {
            if (collision.GetComponent<PlayerMother>() != null)
            {

                SaveManager.instance.SetString(eventKey, eventValue);
                SaveManager.instance.SetString("Event" + eventKey, gameObject, "true");
                Debug.Log("EVENT SET TO: " + SaveManager.instance.GetString(eventKey));
            }
        }
        else if(isAutoSave)
        {
            // isAutoSave takes priority over Auto. It sets only the flag and saves the game,
            // without writing eventValue.
            if (collision.GetComponent<PlayerMother>() != null)
            {
                SaveManager.instance.SetString("Event" + eventKey, gameObject, "true");
                SaveManager.instance.SaveGame();
                Debug.Log("AUTO SAVE");
            }
        }

        // Runs after every mode so a HappenOnce trigger hides in the same frame it fires.
        CheckEvent();

    }






}
