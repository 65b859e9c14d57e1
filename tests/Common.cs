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

    /// <summary>
    /// A stab with the item in hand as its animation runs it: the build-up done (at full charge
    /// when charged), the button released, then the hit box on for a few steps.
    /// </summary>
    public static void Stab(bool charged)
    {
        ItemEvents events = PlayerMother.instance.itemAni.GetComponent<ItemEvents>();
        Host.PressButton("UseItem");
        Host.RunFrames(2);
        if (charged)
        {
            events.ChargeMax();
        }
        events.DoneBuildUp();
        Host.ReleaseButton("UseItem");
        Host.RunFrames(2);
        events.StabAttack();
        events.GetComponent<Collider2D>().enabled = true;
        Host.RunFrames(3);
        events.GetComponent<Collider2D>().enabled = false;
        events.EndStab();
        Host.RunFrames(2);
    }

    public static void Tap(string button, int after = 30)
    {
        Host.PressButton(button);
        Host.RunFrames(1);
        Host.ReleaseButton(button);
        Host.RunFrames(after);
    }
}
