/*
 * A costume entry in the selection UI. Awake writes displayName and costumeSprite into every
 * linked Text and Image and shows the lock overlay when isLocked is set. A PlayerPrefs string
 * under LockedCriteria that contains "true" unlocks the entry whatever the inspector flag says.
 * PlayerPrefs is read directly, so unlocks still pending in SaveManager count only after a save.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectableCostume : MonoBehaviour
{
    public bool isLocked;
    public GameObject locked;
    public string LockedCriteria;
    public string howToUnlock;
    public string costumeName;
    public string displayName;
    public Sprite costumeSprite;
    public Text[] nameText;
    public Image[] spriteDisplay;
    public GameObject isOn;

    public void Awake()
    {
        SetInfo();
    }
    public void SetInfo()
    {
        foreach(Text t in nameText)
        {
            t.text = displayName;
        }
        foreach (Image t in spriteDisplay)
        {
            t.sprite = costumeSprite;
        }
        if (isLocked)
        {
            locked.SetActive(true);
        }
        if (PlayerPrefs.GetString(LockedCriteria).Contains("true"))
        {
            isLocked = false;
            locked.SetActive(false);
        }
    }
}
