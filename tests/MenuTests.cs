/*
 * Drives the title screen, its sub-menus (difficulty, options, costumes, controls), the in-game
 * pause menu, the ending display and the intro by loading scenes, feeding input through Host and
 * Common, and then reading back component state, PlayerPrefs, the audio mixer and Steam
 * achievements. Most tests start with Common.Boot or Common.BootGame and then reach a scene
 * through Title or Game, which run enough frames for the menus to accept input. Click moves a
 * MenuScript's selection straight to a named button and submits, so every menu action goes through
 * the same Submit handling a player uses. Prefs set between Boot and Title survive the scene load,
 * which is how each case sets up its save state. Private fields are read by name through
 * World.Get, so renaming those fields breaks the helpers.
 */
using System.Collections.Generic;
using Luminosity.IO;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Menus and settings (J1 to J9), driven through MenuScript and the input stand-in.
public class MenuTests
{
    // Loads the title and lets the menus' repeat delay pass.
    static MainMenuScript Title()
    {
        // Reloads the title even when it is already showing, so each call returns a fresh
        // MainMenuScript and discards any sub-menu left open.
        SceneManager.LoadScene("Test_TitleScreen");
        Host.RunFrames(30);
        // Returns the first MainMenuScript found in the loaded scene, or null if the scene has
        // none.
        return Object.FindObjectOfType<MainMenuScript>();
    }

    // Selects the named button of the menu and presses Submit, as a player would.
    static void Click(MenuScript menu, string name, int after = 2)
    {
        // Searches the columns in order and each column's buttons in order, so if two buttons
        // share a name the one in the lowest column wins.
        for (int c = 0; c < menu.colList.list.Count; c++)
        {
            for (int b = 0; b < menu.colList.list[c].buttonList.Count; b++)
            {
                if (menu.colList.list[c].buttonList[b].name == name)
                {
                    // Writes the selection fields directly instead of stepping with Up, Down, Left
                    // and Right, so the click does not depend on where the cursor was.
                    menu.selectedCol = c;
                    menu.selectedButton = b;
                    // The after count goes to Common.Tap; the Start and Continue clicks pass 0, so
                    // the seconds the tests count afterwards start at the press.
                    Common.Tap("Submit", after);
                    return;
                }
            }
        }
        // With no matching button the test fails here, instead of pressing Submit on whatever
        // happened to be selected.
        throw new System.ArgumentException(name);
    }

    static MenuScript Menu(GameObject screen)
    {
        // GetComponent returns null when the screen object has no MenuScript.
        return screen.GetComponent<MenuScript>();
    }

    static bool Playing(AudioClip clip)
    {
        // Reads SFXManager's private sfxSources list and reports true for the first source that is
        // playing the given clip right now.
        foreach (AudioSource source in World.Get<List<AudioSource>>(SFXManager.instance, "sfxSources"))
        {
            if (source.isPlaying && source.clip == clip)
            {
                return true;
            }
        }
        return false;
    }

    // A game scene past the pause button's start delay.
    static void Game()
    {
        Common.BootGame();
        Host.RunFrames(30);
    }

    static GameObject PauseScreen()
    {
        // The pause screen is reached through UIManager's private pauseHolder field, because the
        // tests need the GameObject itself to check whether it is active.
        return World.Get<GameObject>(UIManager.instance, "pauseHolder");
    }

    [Fact]
    public void J1_StartScreen()
    {
        Common.Boot();
        SceneManager.LoadScene("Test_TitleScreen");
        StartMenu start = Object.FindObjectOfType<StartMenu>();
        // The effect is switched off before any frame runs, so finding it enabled after two frames
        // shows that StartMenu turned it on itself.
        start.vhsEffect.enabled = false;
        Host.RunFrames(2);
        // Without a prior Boot setting them, the costume and control type come out as Claire and
        // Keyboard, so the start screen writes these defaults.
        Assert.Equal("Claire", PlayerPrefs.GetString("CostumeSelected"));
        Assert.Equal("Keyboard", PlayerPrefs.GetString("ControlType"));
        Assert.Equal("press 'Z' to start", start.startText.text);
        Assert.True(start.vhsEffect.enabled);

        Common.Boot();
        PlayerPrefs.SetString("ControlType", "Xbox");
        PlayerPrefs.SetString("CostumeSelected", "Morgan");
        Title();
        // Xbox changes the prompt from 'Z' to 'A', and an existing costume is kept rather than
        // being reset to the default.
        Assert.Equal("press 'A' to start", Object.FindObjectOfType<StartMenu>().startText.text);
        Assert.Equal("Morgan", PlayerPrefs.GetString("CostumeSelected"));

        Common.Boot();
        PlayerPrefs.SetString("CostumeSelected", "");
        Title();
        // An empty costume string counts as unset and is replaced with Claire.
        Assert.Equal("Claire", PlayerPrefs.GetString("CostumeSelected"));
    }

    [Fact]
    public void J2_NewGame()
    {
        // A game played before, with a change not yet saved, that New Game must not keep.
        Common.BootGame();
        // Set through SaveManager after BootGame, so the value exists in SaveManager but has not
        // been written out.
        SaveManager.instance.SetString("RubbleCleared", "true");
        MainMenuScript main = Title();
        MenuScript menu = main.menu;
        Assert.False(main.continueButton.activeSelf);
        // The hidden Continue button is not in the column list, so column 0 holds just these two
        // buttons and New Game is at index 0.
        Assert.Equal(new[] { "New Game", "Quit" }, menu.colList.list[0].buttonList.ConvertAll(b => b.name));
        Assert.Equal("TitleTheme", SFXManager.instance.mainMusic.clip.name);
        Assert.True(SFXManager.instance.mainMusic.isPlaying);

        // Up and Down wrap within the column, Left and Right wrap over the columns and keep the
        // selection within the shorter one.
        Common.Tap("Up");
        // Up from index 0 wraps to the last button of a two-button column.
        Assert.Equal(1, menu.selectedButton);
        Common.Tap("Down");
        Assert.Equal(0, menu.selectedButton);
        // Left from column 0 wraps to column 1, which makes column 1 the last column.
        Common.Tap("Left");
        Assert.Equal(1, menu.selectedCol);
        Common.Tap("Up");
        // After Up in column 1, Right goes back to column 0 and the selection lands on button 1.
        Common.Tap("Right");
        Assert.Equal(0, menu.selectedCol);
        Assert.Equal(1, menu.selectedButton);
        // Down from button 1 wraps back to New Game at index 0, which the Submit below relies on.
        Common.Tap("Down");

        // Pairs of key and value read two at a time: these prefs must survive New Game even though
        // it wipes the rest.
        string[] kept = { "ControlType", "XboxMac", "CostumeSelected", "Morgan", "clairefound", "true",
            "strangemanfound", "true", "lostchildfound", "true", "morganfound", "true", "deformedcopfound", "true",
            "HardUnlocked", "true" };
        for (int i = 0; i < kept.Length; i += 2)
        {
            PlayerPrefs.SetString(kept[i], kept[i + 1]);
        }
        PlayerPrefs.SetInt("ControlTypeInt", 2);
        string[] volumes = { "masterVol", "musicVol", "ambienceVol", "sfxVol" };
        for (int i = 0; i < volumes.Length; i++)
        {
            // Volumes stored as -10, -20, -30 and -40 for master, music, ambience and sfx, so each
            // key's kept value can be told apart.
            PlayerPrefs.SetFloat(volumes[i], -10 * (i + 1));
        }
        // A pref outside the kept set, so its absence after New Game shows that the wipe happened.
        PlayerPrefs.SetInt("PlayerCoins", 7);

        // No save: New Game goes straight to the difficulty screen.
        Common.Tap("Submit");
        Assert.True(main.difficutySelect.activeSelf);
        // Opening the difficulty screen hides the main menu object instead of stacking the two
        // screens.
        Assert.False(main.gameObject.activeSelf);
        Click(Menu(main.difficutySelect), "Easy");
        Click(Menu(main.difficutySelect), "Start", 0);
        // 0.9 s after Start the title is still loaded and PlayerCoins is still there, so the scene
        // change and the prefs wipe happen together, later.
        Host.RunSeconds(0.9f);
        Assert.EndsWith("TitleScreen", SceneManager.GetActiveScene().name);
        Assert.True(PlayerPrefs.HasKey("PlayerCoins"));

        // At 1.1 s in total the new scene is active and the wipe is done, so the change falls
        // between 0.9 and 1.1 s after the press.
        Host.RunSeconds(0.2f);
        Assert.EndsWith("NewArea", SceneManager.GetActiveScene().name);
        Assert.False(PlayerPrefs.HasKey("PlayerCoins"));
        // The unsaved RubbleCleared in SaveManager is gone too, not only the written prefs.
        Assert.False(SaveManager.instance.hasString("RubbleCleared"));
        for (int i = 0; i < kept.Length; i += 2)
        {
            Assert.Equal(kept[i + 1], PlayerPrefs.GetString(kept[i]));
        }
        Assert.Equal(2, PlayerPrefs.GetInt("ControlTypeInt"));
        for (int i = 0; i < volumes.Length; i++)
        {
            Assert.Equal(-10 * (i + 1), PlayerPrefs.GetFloat(volumes[i]));
        }
        Assert.Equal("Easy", PlayerPrefs.GetString("GameMode"));
        Assert.Equal("true", PlayerPrefs.GetString("StartedGame"));
        // New Game records the scene it loads as PlayerScene, which Continue later reads.
        Assert.Equal(PlayerPrefs.GetString("PlayerScene"), SceneManager.GetActiveScene().name);
        // Both position pairs, PlayerNewPositionX/Y and PlayerPositionX/Y, are set to the spawn
        // point.
        foreach (string key in new[] { "PlayerNewPosition", "PlayerPosition" })
        {
            Assert.Equal(World.Spawn.x, PlayerPrefs.GetFloat(key + "X"));
            Assert.Equal(World.Spawn.y, PlayerPrefs.GetFloat(key + "Y"));
        }
        Assert.False(SFXManager.instance.mainMusic.isPlaying);
        Assert.Equal(World.Spawn, PlayerMother.instance.transform.position);
    }

    [Fact]
    public void J2_ContinueAndQuit()
    {
        Common.Boot();
        PlayerPrefs.SetString("StartedGame", "true");
        PlayerPrefs.SetString("PlayerScene", "Test_Outside");
        MainMenuScript main = Title();
        Assert.True(main.continueButton.activeSelf);
        // With a save the Continue button shows and takes index 0 of column 0, ahead of New Game.
        Assert.Equal(main.continueButton, main.menu.colList.list[0].buttonList[0].gameObject);

        // A save: New Game warns first.
        Click(main.menu, "New Game");
        Assert.True(main.NewGameWarning.activeSelf);
        // Answering No closes the warning and leaves the save alone, so Continue still works
        // below.
        Click(Menu(main.NewGameWarning), "No");

        Click(main.menu, "Continue", 0);
        // Continue follows the same timing as New Game: still on the title at 0.9 s and on the
        // saved scene at 1.1 s.
        Host.RunSeconds(0.9f);
        Assert.EndsWith("TitleScreen", SceneManager.GetActiveScene().name);
        Host.RunSeconds(0.2f);
        Assert.Equal("Test_Outside", SceneManager.GetActiveScene().name);
        Assert.False(SFXManager.instance.mainMusic.isPlaying);

        main = Title();
        Assert.False(Host.QuitRequested);
        Click(main.menu, "Quit");
        // Quit goes through Host, which records the request instead of closing the program.
        Assert.True(Host.QuitRequested);
    }

    // K in a menu (here the pause menu, the title has no loading screen) wipes the prefs and loads
    // the title, which drops the game left over from before.
    [Fact]
    public void J2_EmergencyReset()
    {
        Game();
        PlayerPrefs.SetString("StartedGame", "true");
        PlayerPrefs.SetString("morganfound", "true");
        // Two frames after Pause the pause screen is up and time is stopped, which is the menu
        // state K acts in.
        Common.Tap("Pause", 2);
        Host.Press(KeyCode.K);
        // K is held for one frame only, so a single press is enough.
        Host.RunFrames(1);
        Host.Release(KeyCode.K);
        Host.RunFrames(10);
        Assert.EndsWith("TitleScreen", SceneManager.GetActiveScene().name);
        // Time scale is back at 1 although the game was paused when K was pressed.
        Assert.Equal(1, Time.timeScale);
        Assert.False(PlayerPrefs.HasKey("StartedGame"));
        Assert.False(PlayerPrefs.HasKey("morganfound"));
        Assert.Null(GameObject.Find("GameController"));
        // Assert.False on a Unity object passes when the object has been destroyed, so the player
        // from the old game no longer exists.
        Assert.False(PlayerMother.instance);
        Assert.Equal("TitleTheme", SFXManager.instance.mainMusic.clip.name);
        Assert.True(SFXManager.instance.mainMusic.isPlaying);
    }

    [Fact]
    public void J3_Difficulty()
    {
        Common.Boot();
        MainMenuScript main = Title();
        Click(main.menu, "New Game");
        DifficultySelection select = main.difficutySelect.GetComponent<DifficultySelection>();
        MenuScript menu = Menu(main.difficutySelect);
        // Opening the screen resets the mode to Normal and shows its description, whatever was
        // selected before.
        Assert.StartsWith("STANDARD: ", select.diffInfo.text);
        Assert.Equal("Normal", PlayerPrefs.GetString("GameMode"));
        // Without HardUnlocked the locked marker on Hard is shown.
        Assert.True(select.hardLocked.activeSelf);

        Click(menu, "Easy");
        Assert.Equal("Easy", PlayerPrefs.GetString("GameMode"));
        Assert.StartsWith("RELAXED: ", select.diffInfo.text);
        Assert.True(select.easyOn.activeSelf);
        Assert.False(select.normalOn.activeSelf);

        // Locked hard: only the sound.
        Click(menu, "Hard");
        // Pressing a locked Hard plays LockedSFX and changes neither GameMode nor the highlighted
        // toggle.
        Assert.True(Playing(select.LockedSFX));
        Assert.Equal("Easy", PlayerPrefs.GetString("GameMode"));
        Assert.True(select.easyOn.activeSelf);
        Assert.False(select.hardOn.activeSelf);

        // Opened again: back on normal.
        Click(menu, "Back");
        Click(main.menu, "New Game");
        // The same DifficultySelection instance is reused when the screen reopens, and it resets
        // to Normal again.
        Assert.StartsWith("STANDARD: ", select.diffInfo.text);
        Assert.Equal("Normal", PlayerPrefs.GetString("GameMode"));
        Assert.True(select.normalOn.activeSelf);
        Assert.False(select.easyOn.activeSelf);

        // After an ending.
        PlayerPrefs.SetString("HardUnlocked", "true");
        // The title is reloaded so the screen reads HardUnlocked when it is built.
        main = Title();
        Click(main.menu, "New Game");
        select = main.difficutySelect.GetComponent<DifficultySelection>();
        Assert.False(select.hardLocked.activeSelf);
        Click(Menu(main.difficutySelect), "Hard");
        Assert.Equal("Hard", PlayerPrefs.GetString("GameMode"));
        Assert.StartsWith("MADNESS: ", select.diffInfo.text);
        Assert.True(select.hardOn.activeSelf);
    }

    [Fact]
    public void J3_EnemyHealthPerMode()
    {
        // Pairs modes with the health the first ChaseEnemyBehaviour gets: Easy 60, Hard 150,
        // Normal 100, and an empty mode also 100.
        string[] modes = { "Easy", "Hard", "Normal", "" };
        int[] health = { 60, 150, 100, 100 };
        for (int i = 0; i < modes.Length; i++)
        {
            Common.Boot();
            PlayerPrefs.SetString("GameMode", modes[i]);
            SceneManager.LoadScene("Test_NewArea");
            Host.RunFrames(2);
            // Passing true to FindObjectsOfType includes inactive enemies, so the check still
            // finds one that has not been activated yet.
            Assert.Equal(health[i], Object.FindObjectsOfType<ChaseEnemyBehaviour>(true)[0].hitBehaviour.health);
        }
    }

    [Fact]
    public void J4_Volumes()
    {
        Common.Boot();
        MainMenuScript main = Title();
        Click(main.menu, "Options");
        Options options = Object.FindObjectOfType<Options>();
        MenuScript menu = Menu(options.gameObject);
        Text[] texts = { options.masterText, options.musicText, options.ambienceText, options.sfxText };
        foreach (Text text in texts)
        {
            Assert.Equal("100", text.text);
        }

        Click(menu, "SFX+");
        // At the top, SFX+ keeps the display at 100 and the stored value at 0, so 100 maps to 0.
        Assert.Equal("100", options.sfxText.text);
        Assert.Equal(0, PlayerPrefs.GetFloat("sfxVol"));

        // Each channel its own number of steps down: 1, 2, 3 and 17 (one past the bottom).
        string[] channels = { "Master", "Music", "Ambience", "SFX" };
        // Each press lowers the stored value by 5: one press -5, two -10, three -15; sixteen would
        // reach -80, and the seventeenth stays clamped there and shows 0.
        int[] steps = { 1, 2, 3, 17 };
        string[] shown = { "94", "88", "81", "0" };
        float[] stored = { -5, -10, -15, -80 };
        for (int i = 0; i < channels.Length; i++)
        {
            for (int s = 0; s < steps[i]; s++)
            {
                // One frame after each press is enough for the next press to register.
                Click(menu, channels[i] + "-", 1);
            }
        }
        for (int i = 0; i < channels.Length; i++)
        {
            float mixed;
            // Lowercasing the channel gives the key shared by the mixer and PlayerPrefs, for
            // example "SFX" becomes "sfxVol".
            string key = channels[i].ToLower() + "Vol";
            SFXManager.instance.masterMixer.GetFloat(key, out mixed);
            Assert.Equal(shown[i], texts[i].text);
            // The mixer and PlayerPrefs hold the same value, so each press writes to both.
            Assert.Equal(stored[i], mixed);
            Assert.Equal(stored[i], PlayerPrefs.GetFloat(key));
        }
    }

    [Fact]
    public void J4_ControlScheme()
    {
        Game();
        ButtonPrompts tutorial = null;
        // Builds a ButtonPrompts with one prompt image and one sprite per input type, so the
        // prompt's sprite name shows which set was chosen.
        Host.Build(() =>
        {
            tutorial = World.Add<ButtonPrompts>(World.NewObject("Tutorial"));
            tutorial.prompts = new Image[] { World.Add<Image>(World.NewUI("Prompt", tutorial.transform)) };
            tutorial.keyboardSprites = new Sprite[] { World.NewSprite("TutorialKey") };
            tutorial.gamepadSprites = new Sprite[] { World.NewSprite("TutorialPad") };
        });
        UIManager hud = UIManager.instance;
        Common.Tap("Pause", 2);
        Click(Menu(PauseScreen()), "Options");
        Options options = Object.FindObjectOfType<Options>();

        // Starting from Keyboard, each Controls press steps Xbox, XboxMac, Keyboard and back to
        // Xbox.
        string[] schemes = { "Xbox", "XboxMac", "Keyboard", "Xbox" };
        for (int i = 0; i < schemes.Length; i++)
        {
            Click(Menu(options.gameObject), "Controls");
            // Both Xbox schemes use the pad sprites; only Keyboard uses the key ones.
            string pad = schemes[i] == "Keyboard" ? "Key" : "Pad";
            Assert.Equal(schemes[i], options.controlText.text);
            Assert.Equal(schemes[i], PlayerPrefs.GetString("ControlType"));
            // The stored index follows the cycle: Xbox 1, XboxMac 2, Keyboard 0.
            Assert.Equal((i + 1) % 3, PlayerPrefs.GetInt("ControlTypeInt"));
            // The active Luminosity control scheme for player one is switched by name as well.
            Assert.Equal(schemes[i], InputManager.GetControlScheme(PlayerID.One).Name);
            Assert.Equal("Interact" + pad, hud.interactButton[0].sprite.name);
            Assert.Equal("CycleLeft" + pad, hud.cycleLeftButton.sprite.name);
            Assert.Equal("Tutorial" + pad, tutorial.prompts[0].sprite.name);
        }

        // The title's options, opened later, show the saved scheme.
        Click(Menu(options.gameObject), "Back");
        Click(Menu(PauseScreen()), "Quit");
        MainMenuScript main = Title();
        Click(main.menu, "Options");
        // The title's Options reads the scheme saved from the pause menu, Xbox after the last
        // step.
        Assert.Equal("Xbox", Object.FindObjectOfType<Options>().controlText.text);
    }

    [Fact]
    public void J5_Costumes()
    {
        Common.Boot();
        MainMenuScript main = Title();
        Click(main.menu, "Costumes");
        UnlockableScreen screen = Object.FindObjectOfType<UnlockableScreen>();
        // Costumes are picked by list position: index 0 is Claire and index 3 is Morgan.
        SelectableCostume claire = screen.allCostumes[0];
        SelectableCostume morgan = screen.allCostumes[3];
        Assert.True(claire.isOn.activeSelf);
        Assert.True(morgan.locked.activeSelf);
        Click(Menu(screen.gameObject), "Morgan");
        // A locked costume only plays lockedSFX; the highlight and the saved costume stay on
        // Claire.
        Assert.True(Playing(screen.lockedSFX));
        Assert.False(morgan.isOn.activeSelf);
        Assert.True(claire.isOn.activeSelf);
        Assert.Equal("Claire", PlayerPrefs.GetString("CostumeSelected"));

        // Found: unlocked and chosen.
        PlayerPrefs.SetString("morganfound", "true");
        // The title is reloaded so the costume screen reads morganfound when it is built.
        main = Title();
        Click(main.menu, "Costumes");
        screen = Object.FindObjectOfType<UnlockableScreen>();
        claire = screen.allCostumes[0];
        morgan = screen.allCostumes[3];
        Assert.False(morgan.locked.activeSelf);
        Click(Menu(screen.gameObject), "Morgan");
        Assert.True(morgan.isOn.activeSelf);
        Assert.False(claire.isOn.activeSelf);
        Assert.Equal("Morgan", PlayerPrefs.GetString("CostumeSelected"));

        // Opened again: the saved one is highlighted.
        main = Title();
        Click(main.menu, "Costumes");
        screen = Object.FindObjectOfType<UnlockableScreen>();
        Assert.True(screen.allCostumes[3].isOn.activeSelf);
        Assert.False(screen.allCostumes[0].isOn.activeSelf);

        // A new game keeps it and the player wears it.
        Click(Menu(screen.gameObject), "Back");
        Click(main.menu, "New Game");
        // Start uses the difficulty the screen opened with, since no difficulty is clicked first.
        Click(Menu(main.difficutySelect), "Start");
        // Waiting 1.1 s covers the scene change timed in J2_NewGame.
        Host.RunSeconds(1.1f);
        Assert.Equal("Morgan", PlayerPrefs.GetString("CostumeSelected"));
        // The player's private Head renderer shows a sprite whose name starts with the chosen
        // costume.
        Assert.StartsWith("Morgan_", World.Get<SpriteRenderer>(PlayerMother.instance, "Head").sprite.name);
    }

    [Fact]
    public void J6_ControlsScreen()
    {
        string[] types = { "Keyboard", "Xbox", "XboxMac", "Pad" };
        // Index of the only category shown for each type: Keyboard 0, both Xbox types 1, Pad 2.
        int[] shown = { 0, 1, 1, 2 };
        for (int i = 0; i < types.Length; i++)
        {
            Common.Boot();
            PlayerPrefs.SetString("ControlType", types[i]);
            Click(Title().menu, "Controls");
            ViewControls view = Object.FindObjectOfType<ViewControls>();
            // Checks all three indexes, so any extra active category or display fails as well.
            for (int c = 0; c < 3; c++)
            {
                Assert.Equal(c == shown[i], view.catergoryOn[c].activeSelf);
                Assert.Equal(c == shown[i], view.controlDisplay[c].activeSelf);
            }
        }

        // Options turns Keyboard to Xbox on the same title: the screen shows it when opened again.
        Common.Boot();
        MainMenuScript main = Title();
        Click(main.menu, "Controls");
        // The reference is kept across Back, so the later check reads the same ViewControls
        // instance after it is reopened.
        ViewControls controls = Object.FindObjectOfType<ViewControls>();
        Click(Menu(controls.gameObject), "Back");
        Click(main.menu, "Options");
        MenuScript options = Menu(Object.FindObjectOfType<Options>().gameObject);
        // One Controls press in Options turns Keyboard into Xbox, by the cycle shown in
        // J4_ControlScheme.
        Click(options, "Controls");
        Click(options, "Back");
        Click(main.menu, "Controls");
        Assert.True(controls.catergoryOn[1].activeSelf);
    }

    [Fact]
    public void J7_EndingScreen()
    {
        // Each ending runs with its own mode; the empty ending shows 'UNKNOWN' without the ENDING
        // prefix.
        string[] endings = { "EndingC", "EndingB", "EndingA", "" };
        string[] modes = { "Easy", "Normal", "Hard", "Normal" };
        string[] texts = { "ENDING: 'HOME'", "ENDING: 'SURVIVAL'", "ENDING: 'TRANSFORMATION'", "'UNKNOWN'" };
        string[] all = { "ENDING_C", "ENDING_B", "ENDING_A", "FINISH_EASY", "FINISH_NORMAL", "FINISH_HARD" };
        // Ids expected to be held after each case: the ending's own id, when there is one, plus a
        // finish id for the mode played and every easier mode.
        string[] held =
        {
            "ENDING_C FINISH_EASY",
            "ENDING_B FINISH_EASY FINISH_NORMAL",
            "ENDING_A FINISH_EASY FINISH_NORMAL FINISH_HARD",
            "FINISH_EASY FINISH_NORMAL"
        };
        for (int i = 0; i < endings.Length; i++)
        {
            Common.BootGame();
            PlayerPrefs.SetString("RecentEnding", endings[i]);
            PlayerPrefs.SetString("GameMode", modes[i]);
            // One already held: not stored again.
            SteamUserStats.SetAchievement("FINISH_EASY");
            DisplayRecentEnding ending = null;
            Host.Build(() =>
            {
                ending = World.Add<DisplayRecentEnding>(World.NewObject("Ending"));
                // DisplayRecentEnding is built with a text object to write into, and one frame
                // lets it run.
                ending.endingText = World.NewText("Text", ending.transform);
            });
            Host.RunFrames(1);

            Assert.Equal(texts[i], ending.endingText.text);
            // Every case, the empty ending included, unlocks Hard and Morgan.
            Assert.Equal("true", PlayerPrefs.GetString("HardUnlocked"));
            Assert.Equal("true", PlayerPrefs.GetString("morganfound"));
            // Claire is unlocked only by EndingC, Strange Man and Deformed Cop only by EndingA.
            Assert.Equal(i == 0, PlayerPrefs.GetString("clairefound") == "true");
            Assert.Equal(i == 2, PlayerPrefs.GetString("strangemanfound") == "true");
            Assert.Equal(i == 2, PlayerPrefs.GetString("deformedcopfound") == "true");
            foreach (string id in all)
            {
                bool achieved;
                SteamUserStats.GetAchievement(id, out achieved);
                // The id is passed as the failure message, so a failure names the achievement that
                // was wrong.
                Assert.True(achieved == held[i].Contains(id), id);
            }
            // Stores are expected once per held id except the preset FINISH_EASY; for EndingA on
            // Hard, four ids give three.
            Assert.Equal(held[i].Split(' ').Length - 1, SteamUserStats.HostStores);
        }
    }

    [Fact]
    public void J8_Pause()
    {
        Game();
        UIManager hud = UIManager.instance;
        // Health and inventoryPosition are private CanvasGroups read by name; Coins is public.
        CanvasGroup[] shown = { World.Get<CanvasGroup>(hud, "Health"), hud.Coins, World.Get<CanvasGroup>(hud, "inventoryPosition") };
        // Fifteen frames after Pause gives the HUD groups time to reach full alpha.
        Common.Tap("Pause", 15);
        Assert.Equal(0, Time.timeScale);
        Assert.True(PauseScreen().activeSelf);
        foreach (CanvasGroup group in shown)
        {
            Assert.Equal(1, group.alpha);
        }

        Common.Tap("Pause", 2);
        Assert.Equal(1, Time.timeScale);
        Assert.False(PauseScreen().activeSelf);
        foreach (CanvasGroup group in shown)
        {
            // Unpausing hides the HUD groups again, down to alpha 0.
            Assert.Equal(0, group.alpha);
        }
    }

    [Fact]
    public void J8_PauseBlocked()
    {
        Game();
        PlayerMother player = PlayerMother.instance;
        // While an item is in use, Pause neither stops time nor opens the pause screen.
        player.isUsingItem = true;
        Common.Tap("Pause", 2);
        Assert.Equal(1, Time.timeScale);
        Assert.False(PauseScreen().activeSelf);
        player.isUsingItem = false;

        UIManager.instance.OpenStorageBox();
        Common.Tap("Pause", 2);
        // With the storage box open, Pause leaves time stopped at 0 but does not show the pause
        // screen.
        Assert.Equal(0, Time.timeScale);
        Assert.False(PauseScreen().activeSelf);
        UIManager.instance.StorageBoxUIHolder.SetActive(false);
        // Time scale is reset by hand here, because closing the holder does not restore it.
        Time.timeScale = 1;

        // With zero health, Pause does not open the pause screen.
        player.hitBehaviour.health = 0;
        Common.Tap("Pause", 2);
        Assert.False(PauseScreen().activeSelf);
    }

    [Fact]
    public void J8_PauseMenu()
    {
        Game();
        InGamePauseMenu menu = PauseScreen().GetComponent<InGamePauseMenu>();
        // Hidden: slow motion stays.
        Time.timeScale = 0.25f;
        // UnPauseGame on a hidden pause screen leaves a scale other than 1 in place, so it does
        // not undo slow motion.
        menu.UnPauseGame();
        Assert.Equal(0.25f, Time.timeScale);
        Time.timeScale = 1;

        Common.Tap("Pause", 15);
        Click(Menu(PauseScreen()), "Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(PauseScreen().activeSelf);
        // Looking slows time again.
        Host.PressButton("Look");
        Host.RunFrames(2);
        // After Resume, holding Look brings the 0.25 scale back within two frames, so Resume does
        // not block it.
        Assert.Equal(0.25f, Time.timeScale);
        Host.ReleaseButton("Look");
        Host.RunFrames(2);

        Common.Tap("Pause", 2);
        Click(Menu(PauseScreen()), "Quit");
        Assert.Equal(1, Time.timeScale);
        Assert.EndsWith("TitleScreen", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J8_SteamOverlay()
    {
        Game();
        // An overlay-closed event with no pause open changes nothing.
        Callback<GameOverlayActivated_t>.HostRaise(new GameOverlayActivated_t { m_bActive = 0 });
        Assert.Equal(1, Time.timeScale);
        Assert.False(PauseScreen().activeSelf);

        // Opened during a hit-stop: the pause outlasts it.
        GameplayFeedback.instance.OnFreezeFrameLong();
        Callback<GameOverlayActivated_t>.HostRaise(new GameOverlayActivated_t { m_bActive = 1 });
        // 0.2 s later the hit-stop has not restored time; the pause keeps it at 0 and marks the
        // player paused.
        Host.RunSeconds(0.2f);
        Assert.Equal(0, Time.timeScale);
        Assert.True(PauseScreen().activeSelf);
        Assert.True(PlayerMother.instance.paused);

        Callback<GameOverlayActivated_t>.HostRaise(new GameOverlayActivated_t { m_bActive = 0 });
        Host.RunFrames(1);
        // Closing the overlay does not unpause; only the Pause input does.
        Assert.Equal(0, Time.timeScale);
        Assert.True(PauseScreen().activeSelf);

        Common.Tap("Pause", 2);
        Assert.Equal(1, Time.timeScale);
        Assert.False(PauseScreen().activeSelf);

        // Opened during a dialogue: after Resume the line types again and Interact ends it.
        UIManager.instance.DisplayCurrentDialogue(new List<CutsceneInfo> { new CutsceneInfo { speakerName = "Mom", dialogue = "Hi." } });
        Host.RunFrames(2);
        Callback<GameOverlayActivated_t>.HostRaise(new GameOverlayActivated_t { m_bActive = 1 });
        Host.RunFrames(2);
        Click(Menu(PauseScreen()), "Resume");
        // Half a second lets the dialogue line type out again before Interact closes it.
        Host.RunSeconds(0.5f);
        Common.Tap("Interact");
        Assert.False(UIManager.instance.InCutscene);
    }

    [Fact]
    public void J9_Intro()
    {
        Common.Boot();
        IntroScript intro = null;
        Host.Build(() => intro = World.Add<IntroScript>(World.NewObject("Intro")));
        Host.RunFrames(1);
        // StartGame is called a frame after the object is built, so the intro has already run its
        // first frame.
        intro.StartGame();
        Host.RunFrames(1);
        Assert.EndsWith("Outside", SceneManager.GetActiveScene().name);
        // The player exists once the Outside scene is loaded, by the Unity object's bool
        // conversion.
        Assert.True(PlayerMother.instance);
    }
}
