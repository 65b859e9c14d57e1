using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: plays the game with the input stand-in and prints each change of what the screen
/// shows. The first run starts a new game and saves it; a run with a save continues it.
/// PlayerPrefs live in the file named by the first argument, else ./example-prefs.txt.
/// </summary>
public static class Program
{
    static Dictionary<string, string> shown = new Dictionary<string, string>();

    public static void Main(string[] args)
    {
        World.Boot(System.IO.Path.GetFullPath(args.Length > 0 ? args[0] : "example-prefs.txt"));
        SceneManager.LoadScene("TitleScreen");
        Run(30);

        if (PlayerPrefs.HasKey("StartedGame"))
        {
            // Continue is the first button.
            Tap("Submit");
            Run(120);
        }
        else
        {
            Tap("Submit");              // New Game: no save, so straight to the difficulty
            Tap("Down");
            Tap("Submit");              // Normal
            Tap("Down");
            Tap("Down");
            Tap("Submit");              // Start
            Run(120);

            WalkTo(3);                  // the knife
            Interact();
            WalkTo(6);                  // the attic key
            Interact();
            WalkTo(9);                  // the door: unlock, then open
            Interact();
            Interact();
            WalkTo(12);                 // the coin behind it
            WalkTo(15);                 // the save point
            Interact();
            Run(60);
        }
    }

    // Press and release a button, then let the menus' repeat delay pass.
    static void Tap(string button)
    {
        Host.PressButton(button);
        Run(1);
        Host.ReleaseButton(button);
        Run(30);
    }

    static void Interact()
    {
        Host.PressButton("Interact");
        Run(6);
        Host.ReleaseButton("Interact");
        Run(30);
    }

    // Walks east and lets go where the player, slowed by drag 2, comes to rest dx past the spawn.
    static void WalkTo(float dx)
    {
        Host.SetAxis("Horizontal", 1);
        for (int i = 0; i < 600 && PlayerMother.instance.transform.position.x + PlayerMother.instance.rb.velocity.x / 2 < World.Spawn.x + dx; i++)
        {
            Run(1);
        }
        Host.SetAxis("Horizontal", 0);
        Run(30);
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.Frame();
            Poll();
        }
    }

    static void Poll()
    {
        string scene = SceneManager.GetActiveScene().name;
        Show("scene", scene.Substring(scene.LastIndexOf('_') + 1));

        StartMenu start = UnityEngine.Object.FindObjectOfType<StartMenu>();
        if (start)
        {
            Show("title", start.startText.text);
        }
        MenuScript menu = UnityEngine.Object.FindObjectOfType<MenuScript>();
        if (menu)
        {
            Show("menu", menu.name + " > " + menu.colList.list[menu.selectedCol].buttonList[menu.selectedButton].name);
        }

        UIManager hud = UIManager.instance;
        if (!hud || !GameController.instance)
        {
            return;
        }
        Show("prompt", World.Get<CanvasGroup>(hud, "InteractUI").alpha > 0.5f ? World.Get<Text>(hud, "InteractText").text.Replace("\n", " ") : "-");
        Show("dialogue", World.Get<GameObject>(hud, "dialogueEnd").activeInHierarchy && World.Get<CanvasGroup>(hud, "dialogueHolder").alpha > 0
            ? World.Get<Text>(hud, "dialogueSpeaker").text + ": " + World.Get<Text>(hud, "dialogueText").text : "-");
        Show("health", World.Get<Text>(hud, "HealthText").text);
        Show("coins", World.Get<Text>(hud, "CoinText").text);
        List<string> items = new List<string>();
        foreach (InventoryItemUI slot in hud.inventoryUI)
        {
            if (slot.thisItem != null)
            {
                items.Add(slot.thisItem.displayName == "" ? "-" : slot.thisItem.displayName);
            }
        }
        Show("inventory", string.Join(" | ", items));
        Show("save icon", World.Get<CanvasGroup>(hud, "SaveIcon").alpha > 0.5f ? "shown" : "-");
    }

    // Prints a line when what is shown changes; nothing for what is blank from the start.
    static void Show(string what, string value)
    {
        string old;
        if (!shown.TryGetValue(what, out old))
        {
            old = "-";
        }
        if (value == "")
        {
            value = "-";
        }
        if (value != old)
        {
            shown[what] = value;
            Console.WriteLine(what + ": " + value);
        }
    }
}
