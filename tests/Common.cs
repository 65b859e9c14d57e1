using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What every test starts from: a fresh world with its own PlayerPrefs file, and the input the
/// tests play.
/// </summary>
public static class Common
{
    /// <summary>
    /// A fresh world with empty PlayerPrefs and Random seeded.
    /// </summary>
    public static void Boot()
    {
        string prefs = Path.Combine(Path.GetTempPath(), "tests-prefs-" + System.Guid.NewGuid() + ".txt");
        World.Boot(prefs);
        // Each test draws the same numbers, whatever ran before it.
        Random.InitState(0);
    }

    /// <summary>
    /// A fresh world in a game scene that holds the core (player, HUD, managers) and nothing else.
    /// </summary>
    public static void BootGame()
    {
        Boot();
        SceneManager.LoadScene("Test_Outside");
        Host.RunFrames(2);
    }

    /// <summary>
    /// The game started again on the same PlayerPrefs file: what was not saved is gone.
    /// </summary>
    public static void Restart(string scene)
    {
        World.Boot(Host.PrefsPath);
        SceneManager.LoadScene(scene);
        Host.RunFrames(2);
    }

    /// <summary>
    /// The player put at a place, with the camera and so the player's view on them.
    /// </summary>
    public static void MoveTo(Vector3 at)
    {
        PlayerMother.instance.transform.position = at;
        Camera.main.transform.position = at + new Vector3(0, 0, -10);
    }

    public static void Tap(string button, int after = 30)
    {
        Host.PressButton(button);
        Host.RunFrames(1);
        Host.ReleaseButton(button);
        Host.RunFrames(after);
    }
}
