/*
 * Handles the pause menu's resume and quit actions.
 */
using UnityEngine;

public class InGamePauseMenu : MonoBehaviour
{

    public void UnPauseGame()
    {
        Debug.Log("UNPAUSE GAME");
        if (gameObject.activeInHierarchy == true)
        {
            // Resuming acts only while the menu is shown. It restores time, clears the player's
            // paused flag and hides the UI.
            Time.timeScale = 1.0f;
            PlayerMother.instance.paused = false;
            UIManager.instance.AllUIDisappear();
        }

    }

    public void QuitGame()
    {
        // timeScale is global and lasts across scene loads, so it is restored before leaving a
        // paused game.
        Time.timeScale = 1.0f;
        UnityEngine.SceneManagement.SceneManager.LoadScene("PARANOIHELL_TitleScreen");
    }

}
