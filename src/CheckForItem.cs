using UnityEngine;

public class CheckForItem : GameObjectTrigger {
    public GameObject[] objectAppear;
    public GameObject[] objectDisappear;

    public bool HappenOnce;

    public string eventKey; //Name of the event in the save manager that would cause this man to happen
    public string itemName;

    // Use this for initialization
    void Start () {
        // CheckItem still runs if CheckEvent has already deactivated this object.
        CheckEvent();
        CheckItem();
	}

    //Set Objects to appear and disappear
    public void SetObjects()
    {
        foreach (GameObject g in objectAppear)
        {
            if (g)
            {
                g.SetActive(true);
            }
        }

        foreach (GameObject g in objectDisappear)
        {
            if (g)
            {
                g.SetActive(false);
            }
        }
    }

    public void CheckEvent()
    {
        // The per-object key applies only when HappenOnce is set. The shared eventKey below
        // applies regardless.
        if (SaveManager.instance.hasString("Event" + eventKey, gameObject))
        {
            if (SaveManager.instance.GetString("Event" + eventKey, gameObject).Contains("true") && HappenOnce == true)
            {
                SetObjects();
                this.gameObject.SetActive(false);
            }
        }
        else
        {
            // A missing key is seeded with "false", so later checks find it.
            SaveManager.instance.SetString("Event" + eventKey, this.gameObject, "false");
        }

        if (SaveManager.instance.hasString(eventKey))
        {
            if (SaveManager.instance.GetString(eventKey).Contains("true"))
            {
                SetObjects();
                this.gameObject.SetActive(false);
            }
        }
        else
        {
            SaveManager.instance.SetString(eventKey, "false");
        }
    }

    public override void Activate()
    {
        // Without an eventKey, objects are toggled but nothing is saved.
        if (!string.IsNullOrEmpty(eventKey))
        {
           
            SaveManager.instance.SetString(eventKey, "true");
            SaveManager.instance.SetString("Event" + eventKey, this.gameObject, "true");
            Debug.Log("EVENT SET TO: " + SaveManager.instance.GetString(eventKey));
        }

        SetObjects();
    }
    
    //Check the inventory to see if we have a certain item for an event
    public void CheckItem()
    {
        //Check every object int he inventory to see if its the name with the item
        foreach (Item i in GameController.instance.playerInventory)
        {
            // The match is a case-insensitive substring test: an itemName of "rusty key" matches
            // an item named "key".
            if(i != null && itemName.ToLower().Contains(i.itemName.ToLower()))
            {
                Activate();
                this.gameObject.SetActive(false);
                break;
            }
        }

        // break leaves only one loop, so a match in both lists calls Activate twice.
        foreach (Item i in GameController.instance.StorageBox)
        {
            if (i != null && itemName.ToLower().Contains(i.itemName.ToLower()))
            {
                Activate();
                this.gameObject.SetActive(false);
                break;
            }
        }
    }
}
