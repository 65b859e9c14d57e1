/*
 * Drives the game through a simulated host in xUnit facts. It checks player movement and the look
 * mode, footsteps, the inventory, knife attacks, being hit and game over, healing, bear traps
 * across a save and reload, and pick-ups. Each fact boots the game, feeds input with
 * Host.PressButton and Host.SetAxis, and advances time with RunFrames or RunSeconds. It then reads
 * the live singletons, and private fields through World.Get. Items reach the inventory only
 * through Give and Interact, so every inventory test also runs the pick-up path.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs J10 to J15: the player's movement, inventory, melee, healing, traps and pick-ups.
/// </summary>
public class PlayerTests
{
    /// <summary>
    /// Read from the singleton on every use, so after a scene reload or reboot it returns the
    /// current player rather than one that is gone.
    /// </summary>
    static PlayerMother Player
    {
        get { return PlayerMother.instance; }
    }

    /// <summary>
    /// Suffix for each gift pick-up's name, so two gifts of the same item never share a name. Being
    /// static, it keeps counting across facts in one run; the names only need to differ.
    /// </summary>
    static int gifts;

    /// <summary>
    /// Holds Interact for 0.4 s, the same span J15_PickUpRules waits before reading the
    /// full-inventory prompt. The last frame after the release lets the game see the button go up.
    /// </summary>
    static void Interact()
    {
        Host.PressButton("Interact");
        Host.RunSeconds(0.4f);
        Host.ReleaseButton("Interact");
        Host.RunFrames(1);
    }

    // Puts the item in the inventory as the game does: a pick-up at the player, Interact held.
    static void Give(string itemName)
    {
        // The pick-up is made at the player's own position, so the player already stands in it
        // when Interact is held.
        Host.Build(() => World.NewPickUp(itemName, Player.transform.position).name = "Gift" + gifts++);
        Interact();
    }

    static List<Item> Inventory
    {
        // The live list from GameController, so reads after each step see the current slots. An
        // unused slot holds an item named "empty".
        get { return GameController.instance.playerInventory; }
    }

    static string Sprite(string part)
    {
        // Finds the named part under the player and returns its current sprite's name, to compare
        // with the sheet names such as "Claire_2".
        return World.Get<SpriteRenderer>(Player, part).sprite.name;
    }

    // Active pooled objects of the tag.
    static int Shown(string tag)
    {
        int n = 0;
        // Only active pooled objects count, so the result is the number of effects showing now and
        // not the pool's size.
        foreach (GameObject go in ObjectPooler.sharedInstance.poolList)
        {
            if (go.activeInHierarchy && go.tag == tag)
            {
                n++;
            }
        }
        return n;
    }

    // The damage numbers on screen.
    static List<Text> Numbers()
    {
        List<Text> shown = new List<Text>();
        // FindObjectsOfType returns only active objects, so numbers that have already gone are not
        // listed. A fact takes [0] only when a single hit has happened.
        foreach (DamNumber number in Object.FindObjectsOfType<DamNumber>())
        {
            shown.Add(number.text);
        }
        return shown;
    }

    static float Pitch()
    {
        float pitch;
        // Reads the mixer's exposed "masterPitch" value, which the look mode lowers together with
        // the time scale.
        SFXManager.instance.masterMixer.GetFloat("masterPitch", out pitch);
        return pitch;
    }

    [Fact]
    public void J10_Movement()
    {
        Common.BootGame();
        GameObject sound = GameController.instance.playerSound;
        Vector3 start = Player.transform.position;
        // Walking left for one second must move the player more than one unit and turn the head to
        // sheet index 2.
        Host.SetAxis("Horizontal", -1);
        Host.RunSeconds(1);
        // Sheet order: 4 heads (up, down, left, right), 2 bodies, 2 legs; sprite i is "Claire_i".
        Assert.True(Player.transform.position.x < start.x - 1);
        Assert.Equal("Claire_2", Sprite("Head"));
        Host.SetAxis("Horizontal", 0);
        Host.SetAxis("Vertical", -1);
        Host.RunSeconds(0.5f);
        Assert.Equal("Claire_0", Sprite("Head"));
        Assert.Equal("Claire_4", Sprite("Body"));
        Assert.Equal("Claire_6", Sprite("LegLeft"));
        Assert.Equal("Claire_7", Sprite("LegRight"));
        // Walking leaves playerSound off; it only turns on while running.
        Assert.False(sound.activeSelf);

        // The walking speed, kept so the sprint can be checked as more than twice as fast.
        float walk = Player.rb.velocity.magnitude;
        Host.PressButton("Sprint");
        Host.RunSeconds(1);
        // The private speed field reads 10, to two decimal places, while sprinting.
        Assert.Equal(10, World.Get<float>(Player, "speed"), 2);
        Assert.True(Player.rb.velocity.magnitude > 2 * walk);
        Assert.True(Player.fullAni.GetBool("Run"));
        Assert.True(sound.activeSelf);
        Assert.Equal(Player.transform.position, sound.transform.position);
        Assert.Equal(1, Shown("Dash"));
        // With Sprint still held, letting go of the axis stops the run and its sound within one
        // frame. Pressing a direction again starts a second run, which adds a second active Dash.
        Host.SetAxis("Vertical", 0);
        Host.RunFrames(1);
        Assert.False(sound.activeSelf);
        Assert.False(Player.fullAni.GetBool("Run"));
        Host.SetAxis("Vertical", 1);
        Host.RunFrames(5);
        Assert.Equal(2, Shown("Dash"));
        Host.ReleaseButton("Sprint");
        Host.RunFrames(1);
        Assert.False(sound.activeSelf);
        Host.SetAxis("Vertical", 0);
        Host.RunSeconds(2);

        // Looking around: slow motion, low pitch, the camera out to the player plus 12 times the axes.
        Host.SetAxis("Horizontal", 1);
        Host.SetAxis("Vertical", -0.5f);
        Host.PressButton("Look");
        Host.RunSeconds(3);
        // The look mode slows game time and pitch to a quarter.
        Assert.Equal(0.25f, Time.timeScale);
        Assert.Equal(0.25f, Pitch());
        // With the axes at (1, -0.5), 12 times them is (12, -6) from the player; the -10 on z is
        // the camera's depth. After 3 s the camera is within 0.1 of that point.
        Vector3 expect = Player.transform.position + new Vector3(12, -6, -10);
        Assert.Equal(expect, CameraController.instance.zoomPosition);
        Assert.True((Camera.main.transform.position - expect).magnitude < 0.1f);
        Host.ReleaseButton("Look");
        Host.RunFrames(1);
        // Releasing Look restores the time scale and pitch and clears zoomOut within one frame.
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, Pitch());
        Assert.False(CameraController.instance.zoomOut);
    }

    [Fact]
    public void J10_LookToggleAndEnding()
    {
        Common.BootGame();
        // With lookToggle set, one tap turns the look mode on and it stays on after the button is
        // released.
        GameController.instance.lookToggle = true;
        Host.RunFrames(15);
        Common.Tap("Look", 60);
        Assert.Equal(0.25f, Time.timeScale);
        Assert.True(CameraController.instance.zoomOut);
        // Held, it flips every 0.2 s of game time.
        Host.PressButton("Look");
        // Traced: one frame after the press it flips off, and by 13 frames later it is back on. It
        // is still on after 40 more frames and off after 10 beyond that. The on spell lasts more
        // frames because game time runs at a quarter speed then.
        Host.RunFrames(1);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, Pitch());
        Host.RunFrames(13);
        Assert.Equal(0.25f, Time.timeScale);
        Host.RunFrames(40);
        Assert.Equal(0.25f, Time.timeScale);
        Host.RunFrames(10);
        Assert.Equal(1, Time.timeScale);

        // In the ending scene a held Look changes nothing: the time scale stays 1 and there is no
        // zoom.
        Common.Boot();
        SceneManager.LoadScene("Ending_Outside");
        Host.RunFrames(2);
        Host.PressButton("Look");
        Host.RunFrames(10);
        Assert.Equal(1, Time.timeScale);
        Assert.False(CameraController.instance.zoomOut);
    }

    [Fact]
    public void J10_Footsteps()
    {
        Common.BootGame();
        // The private list of footstep sources; the assertions check whether any of them is
        // playing, and with which clip.
        List<AudioSource> steps = World.Get<List<AudioSource>>(SFXManager.instance, "footStepSources");
        Host.Build(() =>
        {
            // A Wood floor trigger two units right of the player, so one second of walking right
            // brings the player onto it.
            GameObject floor = World.NewObject("WoodFloor", null, Player.transform.position + new Vector3(2, 0, 0));
            World.Add<SetFootstepType>(floor).step = Footstep.Wood;
            World.Trigger(floor, 2, 4);
        });
        // The walk animation calls PlayFootstep; standing still it plays nothing.
        Player.PlayFootstep();
        Host.RunFrames(1);
        Assert.DoesNotContain(steps, s => s.isPlaying);
        Host.SetAxis("Horizontal", 1);
        Host.RunSeconds(1);
        Player.PlayFootstep();
        // Once on the floor and moving, a footstep plays the clip named "Wood".
        Assert.Contains(steps, s => s.isPlaying && s.clip.name == "Wood");
    }

    [Fact]
    public void J11_Inventory()
    {
        Common.BootGame();
        // Three gifts fill slots 0 to 2; slot 3 stays the empty item, so the list has four
        // entries.
        Give("Knife");
        Give("HealthyDrink");
        Give("AtticKey");
        UIManager hud = UIManager.instance;
        Transform selector = World.Get<Transform>(hud, "inventorySelector");
        Assert.Equal(new string[] { "Knife", "HealthyDrink", "AtticKey", "empty" }, Inventory.ConvertAll(item => item.itemName));
        InventoryItemUI knife = hud.inventoryUI[0];
        Assert.Equal("Knife", World.Get<Text>(knife, "itemName").text);
        Assert.Equal("Knife", World.Get<Image>(knife, "itemSprite").sprite.name);
        // Durability is shown as current/max and damage as a number. The key has neither, so both
        // fields are blank, and its display name "Attic Key" differs from its itemName.
        Assert.Equal("15/15", World.Get<Text>(knife, "itemInfo").text);
        Assert.Equal("20", World.Get<Text>(knife, "itemDam").text);
        Assert.Equal("Attic Key", World.Get<Text>(hud.inventoryUI[2], "itemName").text);
        Assert.Equal("", World.Get<Text>(hud.inventoryUI[2], "itemInfo").text);
        Assert.Equal("", World.Get<Text>(hud.inventoryUI[2], "itemDam").text);

        // One tap moves currentItem from 0 to 1 and equips that item; the held sprite and the
        // selector follow.
        Common.Tap("CycleItems");
        Assert.Equal(1, GameController.instance.currentItem);
        Assert.Same(Inventory[1], Player.equippedItem);
        Assert.Equal("HealthyDrink", Player.itemSpriteRenderer.sprite.name);
        Assert.Equal(hud.inventoryUI[1].transform.position, selector.position);
        // Held, it moves on every actionDelay (0.2 s) and wraps past the last slot.
        Host.PressButton("CycleItems");
        // Traced: the press moves it to 2 at once, 13 frames later to 3, and 13 frames after that
        // it wraps to 0. Twenty frames after the release it has not moved again.
        Host.RunFrames(1);
        Assert.Equal(2, GameController.instance.currentItem);
        Host.RunFrames(13);
        Assert.Equal(3, GameController.instance.currentItem);
        Host.RunFrames(13);
        Host.ReleaseButton("CycleItems");
        Host.RunFrames(20);
        Assert.Equal(0, GameController.instance.currentItem);
        Assert.Equal("Knife", Player.itemSpriteRenderer.sprite.name);
        Assert.Equal(hud.inventoryUI[0].transform.position, selector.position);
        // Going back from slot 0 wraps to the last slot, 3, and the next tap moves to 2.
        Common.Tap("CycleItemsNegative");
        Assert.Equal(3, GameController.instance.currentItem);
        Assert.Equal(hud.inventoryUI[3].transform.position, selector.position);
        Common.Tap("CycleItemsNegative");
        Assert.Equal(2, GameController.instance.currentItem);
    }

    [Fact]
    public void J12_Melee()
    {
        Common.BootGame();
        // Fixes Unity's random sequence, so whatever the attack draws from Random comes out the
        // same on every run.
        Random.InitState(1);
        Give("Knife");
        Item knife = Inventory[0];
        ChaseEnemyBehaviour enemy = null;
        // In front of the player, who faces up.
        Vector3 near = Player.transform.position + new Vector3(0, 0.6f, 0);
        Host.Build(() => enemy = World.NewEnemy<ChaseEnemyBehaviour>("Enemy", near, near));
        // A few frames for the new enemy to start before its HitBehaviour is read.
        Host.RunFrames(5);
        HitBehaviour hit = enemy.hitBehaviour;

        // The stab's events are called by hand in this order: the charge steps, build-up done, the
        // attack, the hit box on for three frames, and the end of the stab.
        ItemEvents events = Player.itemAni.GetComponent<ItemEvents>();
        Host.PressButton("UseItem");
        Host.RunFrames(2);
        Assert.True(Player.itemAni.GetBool("Stab"));
        // While an item is in use the player's speed drops to 3.
        Assert.Equal(3, World.Get<float>(Player, "speed"));
        events.ChargeMed();
        // Each charge event raises chargeTimer, here from 2 to 3.
        Assert.Equal(2, Player.chargeTimer);
        events.ChargeMax();
        Assert.Equal(3, Player.chargeTimer);
        // Released before the build-up is done, the use goes on until it is.
        Host.ReleaseButton("UseItem");
        Host.RunFrames(2);
        Assert.True(Player.itemAni.GetBool("Stab"));
        events.DoneBuildUp();
        Host.RunFrames(1);
        Assert.False(Player.itemAni.GetBool("Stab"));
        events.StabAttack();
        events.GetComponent<Collider2D>().enabled = true;
        Host.RunFrames(3);
        events.GetComponent<Collider2D>().enabled = false;
        events.EndStab();
        Host.RunFrames(1);
        // Damage 20 times critDam 3, an orange number; pushed away; one durability spent.
        Assert.Equal(40, hit.health);
        Text number = Numbers()[0];
        Assert.Equal("60", number.text);
        // The orange colour marks the charged, tripled hit; the plain stab further down shows a
        // white "20".
        Assert.Equal(new Color(1, 0.64f, 0, 1), number.color);
        Assert.True(enemy.rb.velocity.y > 3);
        Assert.Equal(14, knife.currentDurability);
        Assert.Equal("14/15", World.Get<Text>(UIManager.instance.inventoryUI[0], "itemInfo").text);
        Assert.False(Player.isUsingItem);
        // The build-up of 3.9 knocks it down; it gets up after its fall and wait.
        Assert.True(hit.isKnockedDown);
        Host.RunSeconds(2);
        Assert.True(hit.isKnockedDown);
        Host.RunSeconds(2);
        Assert.False(hit.isKnockedDown);

        // With durability at 2, the next stab leaves 1 and shows the "badly damaged" warning, and
        // the one after that reaches 0 and breaks the knife.
        knife.currentDurability = 2;
        // Placed in front of the player again, since the knockback moved it away.
        enemy.transform.position = Player.transform.position + new Vector3(0, 0.6f, 0);
        Common.Stab(false);
        Assert.Equal(20, hit.health);
        Assert.Contains(Numbers(), t => t.text == "20" && t.color.Equals(Color.white));
        Assert.Equal("Knife is badly damaged!", World.Get<Text>(UIManager.instance, "weaponDurabilityText").text);
        // An uncharged stab deals the base 20 (health 40 to 20) and does not knock the enemy down.
        Assert.False(hit.isKnockedDown);

        Host.RunSeconds(1);
        enemy.transform.position = Player.transform.position + new Vector3(0, 0.6f, 0);
        Common.Stab(false);
        Assert.Equal(0, hit.health);
        // At 0 health the enemy's collider is off and its dropItem shows within 0.5 of it.
        Assert.False(enemy.GetComponent<BoxCollider2D>().enabled);
        Assert.True(hit.dropItem.activeSelf);
        Assert.True((enemy.transform.position - hit.dropItem.transform.position).magnitude < 0.5f);
        // At 0 durability the knife breaks: message, break effect, the two pieces, an empty slot.
        Assert.Equal("Knife is broken!", World.Get<Text>(UIManager.instance, "weaponDurabilityText").text);
        Assert.Equal(1, Shown("Break"));
        Assert.Equal(2, Shown("BrokenItem"));
        Assert.Same(GameController.instance.emptyItem, Inventory[0]);
        Assert.Same(GameController.instance.emptyItem, Player.equippedItem);
        Assert.Same(GameController.instance.emptyItem, UIManager.instance.inventoryUI[0].thisItem);
    }

    [Fact]
    public void J12_PlayerHit()
    {
        Common.BootGame();
        // Saved first, so game over has a save to restore.
        SaveManager.instance.SaveGame();
        ChaseEnemyBehaviour enemy = null;
        Vector3 far = Player.transform.position + new Vector3(6, 0, 0);
        Host.Build(() => enemy = World.NewEnemy<ChaseEnemyBehaviour>("Enemy", far, far));
        Host.RunSeconds(2);
        HitBehaviour health = Player.hitBehaviour;
        Collider2D knife = enemy.itemAni.GetComponent<Collider2D>();
        // The enemy's stab animation turns its knife's hit box on; out of reach it misses.
        knife.enabled = true;
        Host.RunFrames(2);
        knife.enabled = false;
        Assert.Equal(100, health.health);
        enemy.transform.position = Player.transform.position + new Vector3(0, 0.6f, 0);
        Vector3 camera = Camera.main.transform.position;
        knife.enabled = true;
        Host.RunFrames(2);
        knife.enabled = false;
        // In reach, one hit takes 25 and shows a red "-25". The camera also moves more than 0.3
        // from where it was, as a shake.
        Assert.Equal(75, health.health);
        Text number = Numbers()[0];
        Assert.Equal("-25", number.text);
        Assert.Equal(Color.red, number.color);
        Assert.True((Camera.main.transform.position - camera).magnitude > 0.3f);

        Host.RunSeconds(1);
        health.health = 10;
        // Shifts the enemy by the gap between its knife and the player, so the knife's hit box
        // lands on the player. Health stops at 0 rather than going to -15.
        enemy.transform.position += Player.transform.position - knife.transform.position;
        knife.enabled = true;
        Host.RunFrames(2);
        knife.enabled = false;
        Assert.Equal(0, health.health);
        Host.RunSeconds(1);
        // After death the player is turned somewhere between 80 and 280 degrees, lying down.
        Assert.InRange(Player.transform.eulerAngles.z, 80, 280);
        // Game over: back to the last save, in its scene, with its health.
        Host.RunSeconds(2);
        // Unity's bool conversion makes a destroyed object false, so the reload has removed the
        // enemy.
        Assert.False(enemy);
        Assert.Equal(100, health.health);
        Host.RunSeconds(1);
        // Once restored, the player stands upright again, within one degree.
        Assert.Equal(0, Player.transform.eulerAngles.z, 1);
    }

    [Fact]
    public void J13_Healing()
    {
        Common.BootGame();
        Give("HealthyDrink");
        Item drink = Inventory[0];
        ItemEvents events = Player.itemAni.GetComponent<ItemEvents>();
        // At full health nothing is used.
        Common.Tap("UseItem");
        Assert.False(Player.itemAni.GetBool("Heal"));
        Assert.False(Player.isUsingItem);
        Assert.Equal(1, drink.currentDurability);

        Player.hitBehaviour.health = 50;
        Host.PressButton("UseItem");
        Host.RunFrames(2);
        Assert.True(Player.itemAni.GetBool("Heal"));
        events.Heal();
        // From 50, one heal adds 25 to reach 75 and shows "+25".
        Assert.Equal(75, Player.hitBehaviour.health);
        Assert.Contains(Numbers(), t => t.text == "+25");
        // After EndHeal the drink's one use is gone: its slot and the HUD hold the empty item, and
        // the durability text is cleared.
        events.EndHeal();
        Host.ReleaseButton("UseItem");
        Host.RunFrames(2);
        Assert.False(Player.isUsingItem);
        Assert.Same(GameController.instance.emptyItem, Inventory[0]);
        Assert.Same(GameController.instance.emptyItem, UIManager.instance.inventoryUI[0].thisItem);
        Assert.Equal("", World.Get<Text>(UIManager.instance, "weaponDurabilityText").text);
    }

    /// <summary>
    /// Where TrapScene puts the player and where J14_Traps places and checks the trap.
    /// </summary>
    static readonly Vector3 TrapSpot = new Vector3(3, 2, 0);

    // A scene with the core, the player (as saved) south of TrapSpot by the given distance and an
    // enemy that walks south through it.
    static void TrapScene(float south = 0)
    {
        // The saved position is written before the load, so the player appears south of TrapSpot
        // by the given distance. The enemy's two points, 6 above and 6 below TrapSpot, put its
        // walk straight through it.
        PlayerPrefs.SetFloat("PlayerPositionX", TrapSpot.x);
        PlayerPrefs.SetFloat("PlayerPositionY", TrapSpot.y - south);
        // The registered builder makes the core and the enemy; the scene is then loaded as
        // Test_TrapTest and given two frames to start.
        Host.RegisterScene("TrapTest", () =>
        {
            World.BuildCore();
            World.NewEnemy<ChaseEnemyBehaviour>("Enemy", TrapSpot + new Vector3(0, 6, 0), TrapSpot + new Vector3(0, -6, 0));
        });
        SceneManager.LoadScene("Test_TrapTest");
        Host.RunFrames(2);
    }

    [Fact]
    public void J14_Traps()
    {
        Common.Boot();
        TrapScene();
        Give("BearTrap");
        Vector3 at = TrapSpot;
        // The trap goes down at the player's feet. trapsPlaced becomes 1, the position is saved
        // under Trap_X1 and Trap_Y1, and the item is used up with a Break effect.
        Common.Tap("UseItem", 2);
        TrapPlaced trap = Object.FindObjectOfType<TrapPlaced>();
        Assert.Equal(at, trap.transform.position);
        Assert.Equal(1, GameController.instance.trapsPlaced);
        Assert.Equal(at.x, SaveManager.instance.GetFloat("Trap_X1"));
        Assert.Equal(at.y, SaveManager.instance.GetFloat("Trap_Y1"));
        Assert.Same(GameController.instance.emptyItem, Inventory[0]);
        Assert.Same(GameController.instance.emptyItem, UIManager.instance.inventoryUI[0].thisItem);
        Assert.Equal(1, Shown("Break"));
        Assert.Equal("", World.Get<Text>(UIManager.instance, "weaponDurabilityText").text);

        // The player steps back behind the trap: the enemy chasing them steps in.
        Common.MoveTo(at + new Vector3(0, -3, 0));
        ChaseEnemyBehaviour enemy = Object.FindObjectOfType<ChaseEnemyBehaviour>();
        // Waits up to 300 frames for the catch, so the fact fails instead of hanging if it never
        // comes.
        for (int i = 0; i < 300 && enemy.state != EnemyStates.Trapped; i++)
        {
            Host.RunFrames(1);
        }
        Assert.Equal(EnemyStates.Trapped, enemy.state);
        // The caught enemy's name is saved under EnemyTrapped1.
        Assert.Equal("Enemy", SaveManager.instance.GetString("EnemyTrapped1"));
        Assert.True(enemy.GetComponent<Collider2D>().enabled);
        // The collider is still on when caught; 1.1 s later the enemy is centred on the trap and
        // its collider is off.
        Host.RunSeconds(1.1f);
        Assert.True((enemy.transform.position - at).magnitude < 0.1f);
        Assert.False(enemy.GetComponent<Collider2D>().enabled);

        // After saving and reloading, the trapped state, the trap's position and the disabled
        // collider all come back from the save.
        SaveManager.instance.SaveGame();
        SceneManager.LoadScene("Test_TrapTest");
        Host.RunFrames(3);
        enemy = Object.FindObjectOfType<ChaseEnemyBehaviour>();
        trap = Object.FindObjectOfType<TrapPlaced>();
        Assert.Equal(EnemyStates.Trapped, enemy.state);
        Assert.Equal(at, trap.transform.position);
        Assert.True((enemy.transform.position - at).magnitude < 0.1f);
        Assert.False(enemy.GetComponent<Collider2D>().enabled);

        // Continued with the trap in view and the enemy's start out of it: the caught enemy stands
        // in the sprung trap.
        World.Boot(Host.PrefsPath);
        // TrapScene(3) starts the player 3 units south of TrapSpot.
        TrapScene(3);
        Host.RunFrames(3);
        enemy = Object.FindObjectOfType<ChaseEnemyBehaviour>();
        trap = Object.FindObjectOfType<TrapPlaced>();
        Assert.NotNull(enemy);
        Assert.Equal(EnemyStates.Trapped, enemy.state);
        Assert.True((enemy.transform.position - at).magnitude < 0.1f);
        // The trap shows its sprung sprite, trapActivated.
        Assert.Same(trap.trapActivated, trap.GetComponent<SpriteRenderer>().sprite);
    }

    static string Prompt()
    {
        // Returns the interact text only while the prompt group is more than half visible; a faded
        // prompt reads as an empty string.
        return World.Get<CanvasGroup>(UIManager.instance, "InteractUI").alpha > 0.5f ? World.Get<Text>(UIManager.instance, "InteractText").text : "";
    }

    [Fact]
    public void J15_PickUps()
    {
        // A game saved beside the level's knife.
        Common.Boot();
        // A saved position 3 units right of the spawn puts the player beside the level's knife.
        PlayerPrefs.SetFloat("PlayerPositionX", World.Spawn.x + 3);
        PlayerPrefs.SetFloat("PlayerPositionY", World.Spawn.y);
        SceneManager.LoadScene("Test_NewArea");
        Host.RunFrames(5);
        PickUp pickUp = GameObject.Find("PickUpKnife").GetComponent<PickUp>();
        // The pick-up's item is stored as JSON in the save, keyed to its game object, with full
        // durability 15.
        Assert.Equal(JsonUtility.ToJson(pickUp.item), SaveManager.instance.GetString("ItemInfo", pickUp.gameObject));
        Assert.Contains("\"currentDurability\":15", SaveManager.instance.GetString("ItemInfo", pickUp.gameObject));
        Assert.Equal("Knife", Prompt());

        Interact();
        // Once taken, the pick-up is hidden, slot 0 holds the knife, and the saved entry now holds
        // the empty item.
        Assert.False(pickUp.gameObject.activeSelf);
        Assert.Equal("Knife", Inventory[0].itemName);
        Assert.Contains("empty", SaveManager.instance.GetString("ItemInfo", pickUp.gameObject));

        // Saved with its empty item, it stays hidden when the scene loads again.
        SaveManager.instance.SaveGame();
        Common.Restart("Test_NewArea");
        // GameObject.Find skips inactive objects, so null here means the reloaded pick-up stayed
        // hidden; the knife is still in slot 0.
        Assert.Null(GameObject.Find("PickUpKnife"));
        Assert.Equal("Knife", Inventory[0].itemName);
    }

    [Fact]
    public void J15_PickUpRules()
    {
        Common.BootGame();
        // A saved pick-up comes back with its saved durability.
        Host.Build(() =>
        {
            PickUp saved = World.NewPickUp("Knife", Player.transform.position);
            // The save entry is written with durability 5 in place of 15, so taking the pick-up
            // gives a knife at 5/15.
            SaveManager.instance.SetString("ItemInfo", saved.gameObject, JsonUtility.ToJson(saved.item).Replace("\"currentDurability\":15", "\"currentDurability\":5"));
        });
        Interact();
        Assert.Equal(5, Inventory[0].currentDurability);
        Assert.Equal("5/15", World.Get<Text>(UIManager.instance.inventoryUI[0], "itemInfo").text);

        // With no empty slot the pick-up says so and stays.
        Give("Knife");
        Give("Knife");
        Give("Knife");
        PickUp extra = null;
        Host.Build(() => extra = World.NewPickUp("HealthyDrink", Player.transform.position));
        Host.PressButton("Interact");
        Host.RunSeconds(0.4f);
        // While Interact is held with all slots full, the prompt reads "INVENTORY FULL", and after
        // the release the drink is still there and not in the inventory.
        Assert.Equal("INVENTORY FULL", Prompt());
        Host.ReleaseButton("Interact");
        Host.RunFrames(1);
        Assert.True(extra.gameObject.activeSelf);
        Assert.DoesNotContain(Inventory, item => item.itemName == "HealthyDrink");

        // A key pick-up hands over a copy of its key.
        Common.BootGame();
        PickupKeyItem key = null;
        Host.Build(() =>
        {
            // A key pick-up built by hand: the AtticKey asset from Resources, a sprite renderer,
            // its private uiSpot set to its own transform, and a trigger.
            GameObject go = World.NewObject("KeyPickUp", null, Player.transform.position);
            key = World.Add<PickupKeyItem>(go);
            key.item = Resources.Load<KeyItem>("AtticKey");
            key.sr = World.Add<SpriteRenderer>(go);
            Host.SetField(key, "uiSpot", go.transform);
            World.Trigger(go, 1.5f, 1.5f);
        });
        Host.RunFrames(2);
        // The prompt shows the asset's name after "PICK UP:", while the inventory shows its
        // displayName, "Attic Key".
        Assert.Equal("PICK UP:\nAtticKey", Prompt());
        Interact();
        Assert.False(key.gameObject.activeSelf);
        Assert.Equal("Attic Key", Inventory[0].displayName);
        // The slot holds a different object from the loaded asset, so changing the inventory item
        // leaves the asset untouched.
        Assert.NotSame(key.item, Inventory[0]);
    }
}
