/*
 * Ending screen that reads RecentEnding from SaveManager and shows its title. It unlocks
 * achievements through SteamScript when an instance exists, and it sets PlayerPrefs flags,
 * HardUnlocked among them.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayRecentEnding : MonoBehaviour
{
    public Text endingText;
    public string ending;
    // Start is called before the first frame update
    void Start()
    {
        ending = SaveManager.instance.GetString("RecentEnding");

        // The name is lowercased and checked for C, then B, then A; anything else shows
        // "'UNKNOWN'".
        if (ending.ToLower().Contains("endingc"))
        {
            endingText.text = "ENDING: 'HOME'"; PlayerPrefs.SetString("clairefound", "true");
            if (SteamScript.instance != null) SteamScript.instance.UnlockAchievement("ENDING_C");
        }
        else if (ending.ToLower().Contains("endingb"))
        {
            endingText.text = "ENDING: 'SURVIVAL'";
            if (SteamScript.instance != null) SteamScript.instance.UnlockAchievement("ENDING_B");
        }
        else if (ending.ToLower().Contains("endinga"))
        {
            endingText.text = "ENDING: 'TRANSFORMATION'";
            if (SteamScript.instance != null) SteamScript.instance.UnlockAchievement("ENDING_A");
        }
        else 
            {  endingText.text = "'UNKNOWN'"; }

        // Set on every finish, so DifficultySelection offers hard after any ending.
        PlayerPrefs.SetString("HardUnlocked", "true"); PlayerPrefs.SetString("morganfound", "true");

        // GameMode is compared with case-sensitive Contains. Hard also grants the Easy and Normal
        // finishes, and every other value, Normal included, grants both Easy and Normal.
        if (SaveManager.instance.GetString("GameMode").Contains("Easy"))
        {
            if (SteamScript.instance != null) SteamScript.instance.UnlockAchievement("FINISH_EASY");
        }
        else if (SaveManager.instance.GetString("GameMode").Contains("Hard"))
        {
            // Only a Hard finish sets these two extra flags.
            PlayerPrefs.SetString("strangemanfound", "true"); PlayerPrefs.SetString("deformedcopfound", "true");
            if (SteamScript.instance != null) SteamScript.instance.UnlockAchievement("FINISH_HARD");
            if (SteamScript.instance != null)
            {
                SteamScript.instance.UnlockAchievement("FINISH_EASY");
                SteamScript.instance.UnlockAchievement("FINISH_NORMAL");
            }
        }
        else
        {
            if (SteamScript.instance != null)
            {
                SteamScript.instance.UnlockAchievement("FINISH_EASY");
                SteamScript.instance.UnlockAchievement("FINISH_NORMAL");
            }
        }
    }
}
