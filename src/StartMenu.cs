/*
 * Prepares the start screen: it caps the frame rate at 60, turns on the VHS effect, fills in
 * default preferences and picks the start prompt.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using RetroLook;
using TMPro;
using UnityEngine.UI;

public class StartMenu : MonoBehaviour
{
    public Text startText;
    public RetroLookPro vhsEffect;

    void Start()
    {
        Application.targetFrameRate = 60;
        vhsEffect.enabled = true;

        // A costume preference that is missing or empty is reset to the default costume.
        if (!PlayerPrefs.HasKey("CostumeSelected"))
        {
            PlayerPrefs.SetString("CostumeSelected", "Claire");
        }
        else if (PlayerPrefs.GetString("CostumeSelected") == string.Empty)
        {
            PlayerPrefs.SetString("CostumeSelected", "Claire");
        }

        if (startText)
        {
            if (!PlayerPrefs.HasKey("ControlType"))
            {
                PlayerPrefs.SetString("ControlType", "Keyboard");
            }

            // Any control type containing "Xbox" shows the A prompt; every other type, including
            // the Keyboard default, shows Z.
            if (PlayerPrefs.GetString("ControlType").Contains("Xbox"))
            {
                startText.text = "press 'A' to start";
            }
            else
            {
                startText.text = "press 'Z' to start";
            }
        }
    }
}
