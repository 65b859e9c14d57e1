/*
 * Drives the options menu. Each volume button steps one SFXManager channel by amount, then
 * SetSliders copies all four volumes into the sliders and percentage labels. ToggleGamepad cycles
 * through controllerOptions, stores the choice in PlayerPrefs, applies it as player one's control
 * scheme, and refreshes the UI controls when a UIManager exists. Start restores the saved scheme
 * only when the "ControlType" string is non-empty.
 */
using UnityEngine.UI;
using UnityEngine;

public class Options : MonoBehaviour
{
    public Slider masterVol, ambienceVol, musicVol, sfxVol;
    public Text masterText, ambienceText, musicText, sfxText, controlText;
    public string[] controllerOptions;
    public int controlType = 0;
    /// <summary>
    /// Step size in slider units for every Increase or Decrease button.
    /// </summary>
    float amount = 5;

    void Start()
    {
        SetSliders();
        // Presence is tested on the string key, but the index comes from "ControlTypeInt";
        // ToggleGamepad always writes both together.
        if(!string.IsNullOrEmpty(PlayerPrefs.GetString("ControlType")))
        {
            controlType = PlayerPrefs.GetInt("ControlTypeInt");
            controlText.text = controllerOptions[controlType];
            Luminosity.IO.InputManager.SetControlScheme(controllerOptions[controlType], Luminosity.IO.PlayerID.One);

        }
    }

    public void ToggleGamepad()
    {
        // The index wraps past the last entry, so with three options 2 goes back to 0.
        controlType++;
        if(controlType >= controllerOptions.Length)
        {
            controlType = 0;
        }
        string type = controllerOptions[controlType];

        PlayerPrefs.SetString("ControlType", type);
        PlayerPrefs.SetInt("ControlTypeInt", controlType);
        Luminosity.IO.InputManager.SetControlScheme(type, Luminosity.IO.PlayerID.One);
        if(UIManager.instance != null)
        {
            UIManager.instance.ChangeControls();
        }
      
        controlText.text = (controllerOptions[controlType]);
    }

    public void SetSliders()
    {
        masterVol.value = SFXManager.instance.masterVolume;
        ambienceVol.value = SFXManager.instance.ambienceVolume;
        musicVol.value = SFXManager.instance.musicVolume;
        sfxVol.value = SFXManager.instance.sfxVolume;
        // -80 counts as 0%. With a value of -20 and a maxValue of 0, (-20 + 80) / (0 + 80) × 100
        // gives 75.
        masterText.text = (Mathf.Round(((masterVol.value + 80) / (masterVol.maxValue + 80)) * 100).ToString());
        ambienceText.text = (Mathf.Round(((ambienceVol.value + 80) / (ambienceVol.maxValue + 80)) * 100).ToString());
        musicText.text = (Mathf.Round(((musicVol.value + 80) / (musicVol.maxValue + 80)) * 100).ToString());
        sfxText.text = (Mathf.Round(((sfxVol.value + 80) / (sfxVol.maxValue + 80)) * 100).ToString());
    }

    public void DecreaseSFX()
    {
        SFXManager.instance.UpdateSFXVolume(-amount);
        SetSliders();
    }
    public void IncreaseSFX()
    {
        SFXManager.instance.UpdateSFXVolume(amount);
        SetSliders();
    }
    public void Decreasemusic()
    {
        SFXManager.instance.UpdateMusicVolume(-amount);
        SetSliders();

    }
    public void Increasemusic()
    {
        SFXManager.instance.UpdateMusicVolume(amount);
        SetSliders();

    }
    public void DecreaseAmb()
    {
        SFXManager.instance.UpdateAmbienceVolume(-amount);
        SetSliders();

    }
    public void IncreaseAmb()
    {
        SFXManager.instance.UpdateAmbienceVolume(amount);
        SetSliders();

    }
    public void DecreaseMaster()
    {
        SFXManager.instance.UpdateMasterVolume(-amount);
        SetSliders();

    }
    public void IncreaseMaster()
    {
        SFXManager.instance.UpdateMasterVolume(amount);
        SetSliders();
    }
}
