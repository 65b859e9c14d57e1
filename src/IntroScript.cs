/*
 * Loads the first gameplay scene when the game starts.
 */
using UnityEngine;

public class IntroScript : MonoBehaviour
{
    public void StartGame()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("SEARCHPARTY_Outside");
    }
}
