/*
 * Runs the title menu: it decides which buttons exist, plays the title theme, and moves from the
 * main panel to the new-game warning, the difficulty panel or a scene load. Awake checks the
 * "StartedGame" key to decide whether Continue is shown, and CheckNewGame later reads that
 * button's active state to decide whether to warn first. NewGame and ContinueGame show the
 * transition object and call their Go methods one second later through Invoke; those methods wipe
 * or read PlayerPrefs and load the game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuScript : MonoBehaviour
{
    public GameObject continueButton;
    public GameObject transition;
    public GameObject NewGameWarning;
    public GameObject difficutySelect;

    public AudioClip titleTheme;

    public MenuScript menu;

    public bool isDemo = false;

    /// <summary>
    /// Runs before any Start or Update, so the menu's navigation list is trimmed before
    /// MenuScript's Update indexes into it.
    /// </summary>
    void Awake()
    {
        if (continueButton)
        {
            if (PlayerPrefs.HasKey("StartedGame"))
            {
                continueButton.SetActive(true);
            }
            else
            {
                continueButton.SetActive(false);
                // With no started game, the first button of the menu's first column is dropped
                // from keyboard navigation along with hiding Continue, so Up and Down cycle over
                // the remaining buttons only.
                menu.colList.list[0].buttonList.RemoveAt(0);
            }
        }
    }

    private void Start()
    {
        // Removes a GameController object left from gameplay, if one exists, before the title
        // music starts.
        if (GameObject.Find("GameController")) Destroy(GameObject.Find("GameController"));

        SFXManager.instance.PlayMainMusic(titleTheme);
    }

    public void GoToDifficulty()
    {
        difficutySelect.SetActive(true);
        this.gameObject.SetActive(false);
    }

    public void CheckNewGame()
    {
        // An active Continue button stands for an existing game, so starting over goes through the
        // warning panel first.
        if (continueButton.activeInHierarchy) 
        {
            NewGameWarning.SetActive(true);
            this.gameObject.SetActive(false);
        }
        else
        {
            GoToDifficulty();
        }
    }

    public void NewGame() {
        // GoToNewGame runs one second later while the transition object is showing.
        Invoke("GoToNewGame", 1);
        transition.SetActive(true);
    }

    public void GoToNewGame()
    {
        // Settings and unlocks are read here because DeleteAll below wipes every key; a key that
        // was never set comes back as the default of its type and is written back that way.
        string controlSchemeType = PlayerPrefs.GetString("ControlType");
        int controlTypeInt = PlayerPrefs.GetInt("ControlTypeInt");
        string costumeType = PlayerPrefs.GetString("CostumeSelected");
        string gameModeString = PlayerPrefs.GetString("GameMode");
        string claire = PlayerPrefs.GetString("clairefound");
        string strangeMan = PlayerPrefs.GetString("strangemanfound");
        string lostChild = PlayerPrefs.GetString("lostchildfound");
        string morgan = PlayerPrefs.GetString("morganfound");
        string copFound = PlayerPrefs.GetString("deformedcopfound");

        float masterVol = PlayerPrefs.GetFloat("masterVol");
        float musicVol = PlayerPrefs.GetFloat("musicVol");
        float ambienceVol = PlayerPrefs.GetFloat("ambienceVol");
        float sfxVol = PlayerPrefs.GetFloat("sfxVol");

        string hardUnlocked = PlayerPrefs.GetString("HardUnlocked");

        PlayerPrefs.DeleteAll();
        // The SaveManager kept from a game played before still holds that game's pending changes.
        if (SaveManager.instance) SaveManager.instance.RevertToLastSave();

        // LoadScene finishes on a later frame, so the keys written after it are in place before
        // the new scene's scripts run.
        if (isDemo) 
        {
            SceneManager.LoadScene("PARANOIHELL_Demo");
            PlayerPrefs.SetString("PlayerScene", "PARANOIHELL_Demo");
        }
        else 
        {
            SceneManager.LoadScene("PARANOIHELL_NewArea");
            PlayerPrefs.SetString("PlayerScene", "PARANOIHELL_NewArea");
        }

        PlayerPrefs.SetString("clairefound", claire);
        PlayerPrefs.SetString("strangemanfound", strangeMan);
        PlayerPrefs.SetString("lostchildfound", lostChild);
        PlayerPrefs.SetString("morganfound", morgan);
        PlayerPrefs.SetString("deformedcopfound", copFound);
        PlayerPrefs.SetString("HardUnlocked", hardUnlocked);
        PlayerPrefs.SetString("StartedGame", "true");
        // A fresh game starts the player at (4.78, -19.54); both the new and the current position
        // keys get the same point.
        PlayerPrefs.SetFloat("PlayerNewPositionX", 4.78f);
        PlayerPrefs.SetFloat("PlayerNewPositionY", -19.54f);
        PlayerPrefs.SetFloat("PlayerPositionX", 4.78f);
        PlayerPrefs.SetFloat("PlayerPositionY", -19.54f);

        PlayerPrefs.SetString("CostumeSelected", costumeType);

        PlayerPrefs.SetString("GameMode", gameModeString);

        PlayerPrefs.SetString("ControlType", controlSchemeType);
        PlayerPrefs.SetInt("ControlTypeInt", controlTypeInt);

        //audio stuff
        PlayerPrefs.SetFloat("masterVol", masterVol);
        PlayerPrefs.SetFloat("musicVol", musicVol);
        PlayerPrefs.SetFloat("ambienceVol", ambienceVol);
        PlayerPrefs.SetFloat("sfxVol", sfxVol);
        // The volume keys are restored first so the SFXManager rereads the kept levels.
        SFXManager.instance.LoadVolumeLevels();

        SFXManager.instance.StopMainMusic();
    }

    public void ContinueGame()
    {
        Debug.Log("CONTINUE");
        // Same one-second delay as NewGame, giving the transition time to show.
        Invoke("GoToContinueGame", 1);
        transition.SetActive(true);
    }

    public void GoToContinueGame()
    {
        // Loads whichever scene name the last game stored under "PlayerScene".
        SceneManager.LoadScene(PlayerPrefs.GetString("PlayerScene"));
        SFXManager.instance.StopMainMusic();
    }

    public void Quit() {
        Application.Quit();
    }
}
