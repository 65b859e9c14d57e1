/*
 * Marks the selected costume on the costume screen and keeps the choice in PlayerPrefs under
 * CostumeSelected. On start and on each enable it reapplies the saved name, defaulting to Claire
 * when none is stored. SetCostume moves the highlight only for unlocked costumes; for a locked one
 * it plays a sound instead.
 */
using UnityEngine;

public class UnlockableScreen : MonoBehaviour
{
    public SelectableCostume[] allCostumes;

    public AudioClip lockedSFX;
    // Start is called before the first frame update
    void Start()
    {
        FindLastSelectedCostume();
    }

    public void OnEnable()
    {
        FindLastSelectedCostume();
    }

    public void FindLastSelectedCostume()
    {
        if (PlayerPrefs.HasKey("CostumeSelected"))
        {
            foreach (SelectableCostume sc in allCostumes)
            {
                // If the saved costume is locked or is not in allCostumes, no highlight changes
                // and the saved name stays.
                if (sc.costumeName == PlayerPrefs.GetString("CostumeSelected"))
                {
                    SetCostume(sc);
                }
            }
        }
        else
        {
            PlayerPrefs.SetString("CostumeSelected", "Claire");
            foreach (SelectableCostume sc in allCostumes)
            {
                if (sc.costumeName == PlayerPrefs.GetString("CostumeSelected"))
                {
                    SetCostume(sc);
                }
            }
        }
    }

    public void TurnOffAllCostumes()
    {
        foreach (SelectableCostume sc in allCostumes)
        {
            sc.isOn.SetActive(false);
        }
    }

    public void SetCostume(SelectableCostume sc)
    {
        if (!sc.isLocked)
        {
            TurnOffAllCostumes();
            PlayerPrefs.SetString("CostumeSelected", sc.costumeName);
            sc.isOn.SetActive(true);
        }
        else
        {
            SFXManager.instance.PlaySFX(lockedSFX);
        }
    }
}
