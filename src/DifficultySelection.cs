/*
 * Difficulty menu that writes GameMode to PlayerPrefs and lights one of three markers. It falls
 * back to normal on start and on every enable. Hard can be selected only once HardUnlocked
 * contains "true", which DisplayRecentEnding sets.
 */
using UnityEngine;

public class DifficultySelection : MonoBehaviour
{
    public GameObject easyOn, normalOn, hardOn;
    public UnityEngine.UI.Text diffInfo;
    public GameObject hardLocked;
    public AudioClip LockedSFX;
 
    public void Start()
    {
        easyOn.SetActive(false);
        normalOn.SetActive(false);
        hardOn.SetActive(false);

        SelectDifficulty("normal");

        // The lock overlay shows unless HardUnlocked contains "true".
        if (PlayerPrefs.GetString("HardUnlocked").Contains("true") == false)
        {
            hardLocked.SetActive(true);
        }
        else
        {
            hardLocked.SetActive(false);
        }
    }
    public void OnEnable()
    {
        easyOn.SetActive(false);
        normalOn.SetActive(false);
        hardOn.SetActive(false);
        SelectDifficulty("normal");
    }

    /// <summary>
    /// Matching uses case-sensitive Contains checked in the order easy, normal, hard, so "Easy"
    /// matches nothing and changes nothing.
    /// </summary>
    public void SelectDifficulty(string diff)
    {
        Debug.Log("Select Difficulty?" + diff);
        if (diff.Contains("easy"))
        {
            Debug.Log("EASY");
            PlayerPrefs.SetString("GameMode", "Easy");
            easyOn.SetActive(true);
            normalOn.SetActive(false);
            hardOn.SetActive(false);
            diffInfo.text = "RELAXED: a more forgiving experience.";
        }
        else if (diff.Contains("normal"))
        {
            Debug.Log("NORMAL");
            PlayerPrefs.SetString("GameMode", "Normal");
            easyOn.SetActive(false);
            normalOn.SetActive(true);
            hardOn.SetActive(false);
            diffInfo.text = "STANDARD: a challenging experience.";
        }
        else if (diff.Contains("hard"))
        {
            if (PlayerPrefs.GetString("HardUnlocked").Contains("true"))
            {
                Debug.Log("HARD");
                PlayerPrefs.SetString("GameMode", "Hard");
                easyOn.SetActive(false);
                normalOn.SetActive(false);
                hardOn.SetActive(true);
                diffInfo.text = "MADNESS: a difficult experience, with some surprises.";
            }
            else
            {
                // A locked hard choice only plays the sound; the previous marker and GameMode stay
                // as they were.
                SFXManager.instance.PlaySFX(LockedSFX);
            }
        }
    }

}
