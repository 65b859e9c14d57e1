/*
 * Drives a button menu from the keyboard or gamepad as a grid of columns of buttons. Update steps
 * the selected column and row with held directions, wrapping at each end, fires the selected
 * button's onClick on Submit, and eases a selector graphic over that button. Start and OnEnable
 * read the saved control scheme from PlayerPrefs to set the input scheme and the prompt sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Luminosity.IO;

/// <summary>
/// Wrapper classes let Unity serialize the nested button lists, which it cannot do for a list of
/// lists directly.
/// </summary>
[System.Serializable]
public class Col {
    public List<Button> buttonList;
}

[System.Serializable]
public class ColList {
    public List<Col> list;
}

public class MenuScript : MonoBehaviour
{
    public ColList colList;

    public int selectedButton = 0;
    public int selectedCol = 0;

    public GameObject selector;
    public Image[] selectorButton;
    public Sprite[] buttonSprites;
    Vector3 selectorPos;

    public AudioClip moveSFX;
    public AudioClip confirmSFX;
    public AudioClip cancelSFX;

    float timer = 0;

    private void Start()
    {
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("ControlType")))
        {
            InputManager.SetControlScheme(PlayerPrefs.GetString("ControlType"), PlayerID.One);
        }
    }

    private void OnEnable()
    {
        if (selectorButton.Length > 0)
        {
            int spriteIndex = 0;
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("ControlType")))
            {
                // The saved control type number indexes buttonSprites, so the array needs an entry
                // for every control type; with no saved scheme the first sprite is used.
                spriteIndex = PlayerPrefs.GetInt("ControlTypeInt");
            }
            
            foreach (Image image in selectorButton)
            {
                image.sprite = buttonSprites[spriteIndex];
            }
        }
    }

    public void Update() 
    {
        //EMERGENCY RESET
        if(Input.GetKeyDown(KeyCode.K))
        {
            // Time.timeScale carries across scene loads; from the pause menu it would stay 0.
            Time.timeScale = 1.0f;
            PlayerPrefs.DeleteAll();
            // Wipes all saved data and reloads the title screen through the UIManager.
            UIManager.instance.LoadingActive("PARANOIHELL_TitleScreen");
        }

        // Unscaled time keeps navigation working while the time scale is 0.
        timer += Time.unscaledDeltaTime;
        //UP
        if (InputManager.GetButton("Up", PlayerID.One) && timer > 0.4f) 
        {
            // A held direction repeats once the timer passes 0.4 seconds; each move resets the
            // timer, so when two directions are held in one frame only the first in the order Up,
            // Down, Left, Right moves.
            if(moveSFX) SFXManager.instance.PlaySFX(moveSFX, this.transform, false);
            selectedButton--;
            timer = 0;
            // Moving up from the top row wraps to the column's last button, e.g. index 0 in a
            // 4-button column becomes 3.
            if (selectedButton < 0) selectedButton = colList.list[selectedCol].buttonList.Count - 1;
        }
        //DOWN
        if (InputManager.GetButton("Down", PlayerID.One) && timer > 0.4f) 
        {
            if (moveSFX) SFXManager.instance.PlaySFX(moveSFX, this.transform, false);
            selectedButton++;
            timer = 0;
            if (selectedButton >= colList.list[selectedCol].buttonList.Count) selectedButton = 0;
        }
        //LEFT
        if (InputManager.GetButton("Left", PlayerID.One) && timer > 0.4f && colList.list.Count > 1) 
        {
            // Column changes need at least two columns; moving left from the first column wraps to
            // the last.
            if (moveSFX) SFXManager.instance.PlaySFX(moveSFX, this.transform, false);
            selectedCol--;
            timer = 0;
            if (selectedCol < 0) selectedCol = colList.list.Count - 1;
        }
        //RIGHT
        if (InputManager.GetButton("Right", PlayerID.One) && timer > 0.4f && colList.list.Count > 1) 
        {
            if (moveSFX) SFXManager.instance.PlaySFX(moveSFX, this.transform, false);
            selectedCol++;
            timer = 0;
            if (selectedCol >= colList.list.Count) selectedCol = 0;
        }
        // A shorter column moved to keeps the selection on its last button.
        if (selectedButton >= colList.list[selectedCol].buttonList.Count) selectedButton = colList.list[selectedCol].buttonList.Count - 1;
        
        //SELECT
        if (InputManager.GetButtonDown("Submit", PlayerID.One))
        {
            // Submit acts on the press frame only, unlike the held-direction moves that repeat.
            colList.list[selectedCol].buttonList[selectedButton].onClick.Invoke();
            if (confirmSFX) SFXManager.instance.PlaySFX(confirmSFX, this.transform, false);
        }

        if (colList.list[selectedCol].buttonList != null)
        {
            if (colList.list[selectedCol].buttonList.Count > 0)
            {
                // The selector covers a fixed share of the remaining distance each frame: at 60
                // frames per second, 1/60 × 12 = 0.2, so 20% of the gap.
                selectorPos = Vector3.Lerp(selector.transform.position, colList.list[selectedCol].buttonList[selectedButton].transform.position, Time.unscaledDeltaTime * 12);
                selector.transform.position = selectorPos;
                // The selector also takes the selected button's size.
                selector.GetComponent<RectTransform>().sizeDelta = colList.list[selectedCol].buttonList[selectedButton].GetComponent<RectTransform>().sizeDelta;
            }
        }
    }
}
