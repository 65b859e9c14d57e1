using Luminosity.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial prompt images; each shows the sprite of the same index from the keyboard or the gamepad
/// list.
/// </summary>
public class ButtonPrompts : MonoBehaviour
{
    public Image[] prompts;
    public Sprite[] keyboardSprites;
    public Sprite[] gamepadSprites;

    /// <summary>
    /// Chooses as UIManager.ChangeControls does: the saved control type, unless the active scheme is
    /// the keyboard or an Xbox one.
    /// </summary>
    public void ChangeTutorial()
    {
        int controlType = 0;

        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("ControlType")))
        {
            controlType = PlayerPrefs.GetInt("ControlTypeInt");
        }

        string scheme = InputManager.GetControlScheme(PlayerID.One).Name;
        if (scheme == "Keyboard")
        {
            controlType = 0;
        }
        else if (scheme == "Xbox" || scheme == "XboxMac")
        {
            controlType = 1;
        }

        for (int i = 0; i < prompts.Length; i++)
        {
            if (controlType == 0)
            {
                prompts[i].sprite = keyboardSprites[i];
            }
            else
            {
                prompts[i].sprite = gamepadSprites[i];
            }
        }
    }
}
