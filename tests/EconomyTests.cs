/*
 * Coins, shops, upgrades, the storage box, hiding, push puzzles, switches with shutters and
 * breakable props are tested here. They are built near the player's spawn in the core scene and
 * driven by button and axis input frame by frame. Builder helpers create each level object with
 * its trigger and the fields it needs. Other helpers read the interact prompt, count playing clips
 * and collect popup texts. Several tests hand their build action to Reload, which saves, restarts
 * and runs it again, so the asserts after it check what the save brought back. The fields captured
 * by those lambdas are reassigned on each run and point at the new objects afterwards.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs J23 to J29: coins, shop, upgrades, storage, hiding, puzzles, switches, props.
/// </summary>
public class EconomyTests
{
    /// <summary>
    /// Three units right of the spawn, near enough that most objects are built from here.
    /// </summary>
    static readonly Vector3 Near = World.Spawn + new Vector3(3, 0, 0);

    static PlayerMother Player
    {
        get { return PlayerMother.instance; }
    }

    static SaveManager Save
    {
        get { return SaveManager.instance; }
    }

    /// <summary>
    /// The prompt is read from UIManager's InteractText field and compared with exact strings such
    /// as "Hide" or "Give 2 coins?".
    /// </summary>
    static string Prompt()
    {
        return World.Get<Text>(UIManager.instance, "InteractText").text;
    }

    /// <summary>
    /// The button is pressed, held for the given frames, released, and then two more frames run so
    /// the release takes effect before the next check. The tests use 20 frames to complete an
    /// interaction.
    /// </summary>
    static void Hold(string button, int frames)
    {
        Host.PressButton(button);
        Host.RunFrames(frames);
        Host.ReleaseButton(button);
        Host.RunFrames(2);
    }

    // Holds Interact until done, then lets go.
    static void InteractUntil(Func<bool> done)
    {
        Host.PressButton("Interact");
        // The 180-frame cap ends the hold even if done never becomes true, so the test fails on
        // its assert instead of hanging.
        for (int i = 0; i < 180 && !done(); i++)
        {
            Host.Frame();
        }
        Host.ReleaseButton("Interact");
        Host.RunFrames(2);
    }

    // Saves, then Continue: the saved scene on the same prefs, its objects built again.
    static void Reload(Action build)
    {
        // The save comes before the restart, so the restarted scene begins from the current state.
        // build then recreates the hand-built objects, and five frames let them start up before
        // the asserts.
        Save.SaveGame();
        Common.Restart("Test_Outside");
        Host.Build(build);
        Host.RunFrames(5);
    }

    static int Playing(string clip)
    {
        // The count covers only sources that are playing, so 1 means exactly one copy of the clip
        // is sounding.
        return Array.FindAll(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name == clip).Length;
    }

    static string[] Popups()
    {
        // The texts of all DamNumber objects present are collected, so a popup such as "+2" or
        // "60" can be looked for.
        return Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<DamNumber>(), n => n.text.text);
    }

    // A level object of kind T with a trigger box.
    static T Thing<T>(Vector3 at, float size = 1) where T : Component
    {
        // size is the side of the square trigger, 1 unless given.
        GameObject go = World.NewObject(typeof(T).Name, null, at);
        T thing = World.Add<T>(go);
        World.Trigger(go, size, size);
        return thing;
    }

    /// <summary>
    /// Level i costs prices[i] and has its own fresh Reward object. The animator and UI spot are
    /// set by name, and the spot is the shop's own transform.
    /// </summary>
    static ShopBehaviour NewShop(Vector3 at, params int[] prices)
    {
        ShopBehaviour shop = Thing<ShopBehaviour>(at, 2);
        Host.SetField(shop, "ani", World.Add<Animator>(shop.gameObject));
        Host.SetField(shop, "UISpot", shop.transform);
        shop.shopLevel = new ShopLevel[prices.Length];
        for (int i = 0; i < prices.Length; i++)
        {
            shop.shopLevel[i] = new ShopLevel { coinsNeeded = prices[i], reward = World.NewObject("Reward" + i) };
        }
        return shop;
    }

    [Fact]
    public void J23_CoinsAndShop()
    {
        Common.BootGame();
        CoinPickup coin = null;
        ShopBehaviour shop = null;
        Vector3 shopAt = Near + new Vector3(10, 0, 0);
        // The build action is kept so that Reload can run it again, rebinding coin and shop to the
        // new objects.
        Action build = () => { coin = World.NewCoin(Near); coin.amount = 2; shop = NewShop(shopAt, 2, 5); };
        Host.Build(build);
        Common.MoveTo(Near);
        Host.RunFrames(5);
        // Five frames on the coin collect it. The coin hides, "+2" pops up, and the HUD shows 2 at
        // full alpha. The total is saved as PlayerCoins.
        Assert.False(coin.gameObject.activeSelf);
        Assert.Contains("+2", Popups());
        Assert.Equal("2", World.Get<Text>(UIManager.instance, "CoinText").text);
        Assert.Equal(1, UIManager.instance.Coins.alpha);
        Assert.Equal(2, Save.GetInt("PlayerCoins"));

        Common.MoveTo(shopAt);
        Host.RunFrames(3);
        Assert.Equal("Give 2 coins?", Prompt());
        Hold("Interact", 20);
        Animator ani = World.Get<Animator>(shop, "ani");
        // Holding Interact pays the first price, taking coins from 2 to 0, and sets the shop
        // animator's Grab flag.
        Assert.Equal(0, GameController.instance.coins);
        Assert.True(ani.GetBool("Grab"));
        // These two are called by hand where the grab animation's events would call them.
        // Afterwards the first reward shows and ShopLevel is saved as 1.
        shop.SpawnReward();
        shop.GrabEnd();
        Assert.True(shop.shopLevel[0].reward.activeSelf);
        Assert.Equal(1, Save.GetInt("ShopLevel"));
        // With no coins left, a second hold leaves the shop offering the next price, 5, with Grab
        // off.
        Hold("Interact", 20);
        Assert.Equal("Give 5 coins?", Prompt());
        Assert.False(ani.GetBool("Grab"));

        Reload(build);
        // After Reload the coin stays gone and the coins stay 0, and only the bought level's
        // reward is shown.
        Assert.False(coin.gameObject.activeSelf);
        Assert.Equal(0, GameController.instance.coins);
        Assert.True(shop.shopLevel[0].reward.activeSelf);
        Assert.False(shop.shopLevel[1].reward.activeSelf);
    }

    [Fact]
    public void J23_LastLevelAndShopItem()
    {
        Common.BootGame();
        ShopBehaviour shop = null;
        ShopItem item = null;
        Action build = () =>
        {
            // The shop has a single level costing 3, so buying it uses up the shop.
            shop = NewShop(Near, 3);
            item = Thing<ShopItem>(Near + new Vector3(6, 0, 0), 2);
            item.coins = 2;
            item.itemName = "Bat";
            item.priceDisplay = World.Add<TextMeshPro>(World.NewObject("Price", item.transform));
            // The collider is on a separate child, and the purchase has to enable it.
            item.itemCollider = World.NewObject("Item", item.transform).AddComponent<BoxCollider2D>();
        };
        Host.Build(build);
        Host.RunFrames(1);
        // Saved unbought, it is still out of reach after Continue.
        Reload(build);
        Assert.False(item.itemCollider.enabled);
        GameController game = GameController.instance;
        // With 3 coins the single level is bought. Thirty frames later the interact UI has faded
        // below 0.1 and Appear is off, with no further level to offer.
        game.coins = 3;
        Common.MoveTo(Near);
        Hold("Interact", 20);
        shop.SpawnReward();
        shop.GrabEnd();
        Host.RunFrames(30);
        Assert.True(World.Get<CanvasGroup>(UIManager.instance, "InteractUI").alpha < 0.1f);
        Assert.False(World.Get<Animator>(shop, "ani").GetBool("Appear"));

        Common.MoveTo(item.transform.position);
        Host.RunFrames(3);
        Assert.Equal("Buy Bat?", Prompt());
        // Holding with 0 coins gives the refusal prompt and keeps the collider off. The button is
        // released by hand because it was pressed without Hold.
        Host.PressButton("Interact");
        Host.RunFrames(20);
        Assert.Equal("Not enough coins!", Prompt());
        Assert.False(item.itemCollider.enabled);
        Host.ReleaseButton("Interact");
        // Exactly the price, 2, is enough. The purchase leaves 0 coins, enables the collider,
        // hides the price and saves "true" for this object.
        game.coins = 2;
        Hold("Interact", 20);
        Assert.Equal(0, game.coins);
        Assert.True(item.itemCollider.enabled);
        Assert.False(item.priceDisplay.gameObject.activeSelf);
        Assert.Equal("true", Save.GetString("ShopItemShopItem", item.gameObject));
    }

    static InteractiveObject[] NewUpgrades()
    {
        Vector3 x = new Vector3(3, 0, 0);
        // The six upgrades stand 3 units apart from Near, so each is stepped on separately.
        InteractiveObject[] ups = { Thing<HealthUpgrade>(Near), Thing<InventoryUpgrade>(Near + x), Thing<CriticalChanceUpgrade>(Near + 2 * x),
            Thing<CriticalDamageUpgrade>(Near + 3 * x), Thing<KnockbackUpgrade>(Near + 4 * x), Thing<RecoverHpUpgrade>(Near + 5 * x) };
        ((CriticalChanceUpgrade)ups[2]).amount = 10;
        return ups;
    }

    // Maximum health, HUD slots, crit chance and damage, knockback, recovery.
    static float[] Raised()
    {
        GameController game = GameController.instance;
        // recoverHp is turned into 1 or 0, so all six values fit one float array for a single
        // Assert.Equal.
        return new float[] { Player.hitBehaviour.maxHealth, UIManager.instance.inventoryUI.Count, game.critChance, game.critDam, game.knockBackBonus, game.recoverHp ? 1 : 0 };
    }

    [Fact]
    public void J24_Upgrades()
    {
        Common.BootGame();
        InteractiveObject[] ups = null;
        Host.Build(() => ups = NewUpgrades());
        Host.RunFrames(2);
        // Health starts at 60, below the maximum, so after the pickups it must read 125, the new
        // maximum.
        Player.hitBehaviour.health = 60;
        foreach (InteractiveObject up in ups)
        {
            Common.MoveTo(up.transform.position);
            Host.RunFrames(4);
            Assert.False(up.gameObject.activeSelf);
        }
        // After all six pickups the expected values are max HP 125, 5 slots, crit chance 10, crit
        // damage 4, knockback 25 and recovery on.
        Assert.Equal(new float[] { 125, 5, 10, 4, 25, 1 }, Raised());
        Assert.Equal(125, Player.hitBehaviour.health);
        Assert.Equal(125, Save.GetInt("PlayerMaxHP"));
        Assert.Equal(5, Save.GetInt("PlayerMaxInventory"));
        Assert.Contains("Inventory+", Popups());
        Assert.Contains("Charge Attack+", Popups());

        // With recovery on, 120 must rise by exactly 2 in 2.5 s and then stop at 125, the maximum,
        // instead of passing it.
        Player.hitBehaviour.health = 120;
        Host.RunSeconds(2.5f);
        Assert.Equal(122, Player.hitBehaviour.health);
        Host.RunSeconds(5);
        Assert.Equal(125, Player.hitBehaviour.health);

        Reload(() => ups = NewUpgrades());
        Assert.DoesNotContain(ups, up => up.gameObject.activeSelf);
        Assert.Equal(new float[] { 125, 5, 10, 4, 25, 1 }, Raised());
    }

    [Fact]
    public void J25_StorageBox()
    {
        Common.BootGame();
        Common.MoveTo(Near);
        Host.Build(() => { World.NewPickUp("Knife", Near); Thing<StorageBoxGameObject>(Near + new Vector3(6, 0, 0), 2); });
        Host.RunFrames(2);
        // The first hold picks up the knife lying at Near.
        Hold("Interact", 20);
        // The player is shifted 6 units onto the box by setting the position directly, not through
        // MoveTo.
        Player.transform.position += new Vector3(6, 0, 0);
        Host.RunFrames(3);
        Assert.Equal("Open Storage Box", Prompt());
        Hold("Interact", 20);
        GameObject box = UIManager.instance.StorageBoxUIHolder;
        StorageBoxUI ui = box.GetComponent<StorageBoxUI>();
        // Opening the box pauses time (timeScale 0), hides the screen-space canvas and takes
        // control from the player.
        Assert.Equal(0, Time.timeScale);
        Assert.False(UIManager.instance.screenSpaceCanvas.gameObject.activeSelf);
        Assert.False(Player.HasControl);

        // Submit on the first slot lifts the knife out of inventory slot 0 into the selector, and
        // the slot then reads empty.
        Common.Tap("Submit");
        Assert.Equal("Knife", ui.Selector.thisItem.itemName);
        Assert.Equal("empty", GameController.instance.playerInventory[0].itemName);
        // Cancel while an item is carried must leave the box open.
        Common.Tap("Cancel");
        Assert.True(box.activeSelf);
        // One frame of down input, then Submit, must drop the knife into storage slot 0 and empty
        // the selector. The box and the inventory slot are both saved at once.
        Host.SetAxis("Vertical", -1);
        Host.RunFrames(1);
        Host.SetAxis("Vertical", 0);
        Common.Tap("Submit");
        Assert.Equal("empty", ui.Selector.thisItem.itemName);
        Assert.Equal("Knife", GameController.instance.StorageBox[0].itemName);
        Assert.Contains("Knife", Save.GetString("StorageBox0"));
        Assert.Contains("empty", Save.GetString("PlayerInventory0"));
        // Cancel with empty hands closes the box and restores time, canvas and control.
        Common.Tap("Cancel");
        Assert.False(box.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.True(UIManager.instance.screenSpaceCanvas.gameObject.activeSelf);
        Assert.True(Player.HasControl);

        GameObject found = null;
        Reload(() =>
        {
            CheckForItem check = World.Add<CheckForItem>(World.NewObject("Check"));
            check.itemName = "Knife";
            found = World.NewObject("Found");
            found.SetActive(false);
            check.objectAppear = new GameObject[] { found };
        });
        // After Reload the knife is still in storage, and a CheckForItem for Knife shows its
        // hidden object even though the knife is not in the inventory.
        Assert.Equal("Knife", GameController.instance.StorageBox[0].itemName);
        Assert.True(found.activeSelf);
    }

    [Fact]
    public void J26_Hiding()
    {
        Common.BootGame();
        HidingSpot spot = null;
        ChaseEnemyBehaviour enemy = null;
        // The player stands 0.5 units right of the spot's centre, so the test can see that leaving
        // puts them back where they stood rather than at the centre.
        Vector3 stand = Near + new Vector3(0.5f, 0, 0);
        Host.Build(() =>
        {
            spot = Thing<HidingSpot>(Near, 2);
            World.Add<SpriteRenderer>(spot.gameObject);
            spot.uiSpot = spot.transform;
            enemy = World.NewEnemy<ChaseEnemyBehaviour>("Hunter", Near - new Vector3(12, 0, 0), World.Spawn);
            enemy.EnemyTurnOffEnabled = false;
        });
        Host.RunFrames(2);
        Common.MoveTo(stand);
        Host.RunFrames(3);
        Assert.Equal("Hide", Prompt());
        // The enemy is set to chase before the player hides. Hiding then turns that into a search
        // aimed at the point where the player stood.
        enemy.ChangeState(EnemyStates.Chase);
        InteractUntil(() => Player.state != PlayerStates.Active);
        Assert.Equal(PlayerStates.Hiding, Player.state);
        Assert.Equal(stand, Player.lastKnownPosition);
        Assert.Equal(EnemyStates.Search, enemy.state);
        Assert.Equal(stand, enemy.target);
        // Thirty frames after hiding, the player is drawn to the spot's centre and shrunk to
        // almost no width, and the prompt offers to stop hiding.
        Host.RunFrames(30);
        Assert.Equal(Near, Player.transform.position);
        Assert.True(Player.transform.localScale.x < 0.01f);
        Assert.Equal("Stop Hiding", Prompt());

        InteractUntil(() => Player.state != PlayerStates.Hiding);
        Assert.Equal(PlayerStates.Active, Player.state);
        // Leaving puts the player back at stand.
        Assert.Equal(stand, Player.transform.position);
        spot.detectEnemy = true;
        Host.RunFrames(3);
        // With detectEnemy set the prompt refuses, and the full 180-frame hold leaves the player
        // active.
        Assert.Equal("CAN'T HIDE", Prompt());
        InteractUntil(() => Player.state != PlayerStates.Active);
        Assert.Equal(PlayerStates.Active, Player.state);
    }

    // Something moveable: tagged, with a body.
    static GameObject Block(Vector3 at)
    {
        GameObject go = World.NewObject("Block", null, at);
        // The blocks in J27_PuzzleRules have only this tag and body, yet they press pads.
        go.tag = "MoveableObject";
        World.Body(go, 1, 1, 5);
        return go;
    }

    static PuzzleSwitch NewPad(Vector3 at, PuzzleSwitchManager manager)
    {
        // The pad must show activeSprite when pressed and reports to manager.
        PuzzleSwitch pad = Thing<PuzzleSwitch>(at);
        World.Add<SpriteRenderer>(pad.gameObject);
        pad.activeSprite = World.NewSprite("PadOn");
        pad.manager = manager;
        return pad;
    }

    [Fact]
    public void J27_PushPuzzle()
    {
        Common.BootGame();
        MoveableObject crate = null;
        PuzzleSwitchManager puzzle = null;
        Action build = () =>
        {
            // The crate starts 1.2 units right of Near, where the player stands, which is the same
            // gap checked while pulling.
            GameObject go = Block(Near + new Vector3(1.2f, 0, 0));
            World.Add<MoveableObjectSetup>(go);
            crate = World.Add<MoveableObject>(go);
            crate.rb = go.GetComponent<Rigidbody2D>();
            crate.box = go.GetComponent<BoxCollider2D>();
            // The trigger is larger than the 1 by 1 body.
            World.Trigger(go, 2, 2);
            puzzle = World.Add<PuzzleSwitchManager>(World.NewObject("Puzzle"));
            puzzle.reward = World.NewObject("Reward");
            puzzle.winSFX = World.Clip("Win", 10);
            puzzle.switchesToCheck = new PuzzleSwitch[] { NewPad(Near + new Vector3(5, 0, 0), puzzle) };
        };
        Host.Build(build);
        Common.MoveTo(Near);
        Host.RunFrames(6);
        PuzzleSwitch pad = puzzle.switchesToCheck[0];
        GameObject reward = puzzle.reward;
        Assert.False(reward.activeSelf);
        Assert.Equal("Grab", Prompt());

        Host.PressButton("Interact");
        Host.RunFrames(3);
        // Holding Interact next to the crate makes it the player's pullObject.
        Assert.Equal(crate.gameObject, Player.pullObject);
        Host.SetAxis("Horizontal", 1);
        // The player walks right until the crate's x reaches the pad's. The 600-frame cap stops a
        // crate that never gets there from hanging the test.
        for (int i = 0; i < 600 && crate.transform.position.x < pad.transform.position.x; i++)
        {
            Host.Frame();
        }
        Host.SetAxis("Horizontal", 0);
        Host.RunFrames(3);
        // While the crate is held the prompt is "Let Go", and the crate keeps its 1.2 gap from the
        // player to three decimal places.
        Assert.Equal("Let Go", Prompt());
        Assert.Equal(1.2f, crate.transform.position.x - Player.transform.position.x, 3);
        Host.ReleaseButton("Interact");
        Host.RunFrames(3);
        // Letting go clears pullObject. The pad then shows its active sprite, the reward appears
        // and the win clip plays once.
        Assert.True(Player.pullObject == null);
        Assert.Equal(pad.activeSprite, pad.GetComponent<SpriteRenderer>().sprite);
        Assert.True(reward.activeSelf);
        Assert.Equal(1, Playing("Win"));
        // Off the pad and on: won once.
        crate.transform.position += new Vector3(0, 2, 0);
        Host.RunFrames(3);
        Assert.False(pad.isActivated);
        crate.transform.position -= new Vector3(0, 2, 0);
        Host.RunFrames(3);
        Assert.Equal(1, Playing("Win"));

        // Leaving drops it, and out of the player's view it is hidden.
        Host.PressButton("Interact");
        Host.RunFrames(3);
        // Walking 40 units away while holding must drop the crate and hide it, and coming back
        // must show it again.
        Common.MoveTo(Player.transform.position + new Vector3(40, 0, 0));
        Host.RunFrames(3);
        Host.ReleaseButton("Interact");
        Assert.True(Player.pullObject == null);
        Assert.False(crate.gameObject.activeSelf);
        Common.MoveTo(Player.transform.position - new Vector3(40, 0, 0));
        Host.RunFrames(3);
        Assert.True(crate.gameObject.activeSelf);

        // ObjectFall disables the box collider and sets gravity to 15. After Reload the fallen
        // crate stays hidden, so the fall is kept in the save.
        crate.ObjectFall();
        Assert.False(crate.box.enabled);
        Assert.Equal(15, crate.rb.gravityScale);
        Reload(build);
        Assert.False(crate.gameObject.activeSelf);
    }

    [Fact]
    public void J27_PuzzleRules()
    {
        Common.BootGame();
        PuzzleSwitchManager puzzle = null;
        GameObject[] blocks = null;
        // away puts each block 6 units below its pad, so subtracting it moves a block onto its
        // pad.
        Vector3 x = new Vector3(3, 0, 0), away = new Vector3(0, -6, 0);
        Host.Build(() =>
        {
            puzzle = World.Add<PuzzleSwitchManager>(World.NewObject("Puzzle"));
            puzzle.reward = World.NewObject("Reward");
            puzzle.switchesToCheck = new PuzzleSwitch[] { NewPad(Near, puzzle), NewPad(Near + x, puzzle) };
            puzzle.incorrectSwitches = new PuzzleSwitch[] { NewPad(Near + 2 * x, puzzle) };
            blocks = new GameObject[] { Block(Near + away), Block(Near + x + away), Block(Near + 2 * x + away) };
        });
        Host.RunFrames(2);
        // Trace: first pad 0 and the incorrect pad 2 are pressed, and there is no reward. With all
        // three pressed there is still none, because the wrong pad is down. Moving block 2 off
        // leaves just the two correct pads, and the reward appears.
        blocks[0].transform.position -= away;
        blocks[2].transform.position -= away;
        Host.RunFrames(3);
        Assert.False(puzzle.reward.activeSelf);
        blocks[1].transform.position -= away;
        Host.RunFrames(3);
        Assert.False(puzzle.reward.activeSelf);
        blocks[2].transform.position += away;
        Host.RunFrames(3);
        Assert.True(puzzle.reward.activeSelf);
    }

    /// <summary>
    /// The four frame objects show the shutter's stage, read by Frames, where 1000 is closed and
    /// 0001 open. The close sound is a 0.05 s clip.
    /// </summary>
    static ShutterDoor NewShutter(Vector3 at)
    {
        ShutterDoor door = Thing<ShutterDoor>(at, 2);
        door.doorProgress = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            door.doorProgress[i] = World.NewObject("Frame" + i, door.transform, at);
        }
        door.errorSFX = World.Clip("Error", 1);
        door.closeSFX = World.Clip("Shutter", 0.05f);
        return door;
    }

    /// <summary>
    /// With the switch off, the openWhenSwitchOff door ends Open and the openWhenSwitchOn door ends
    /// Closed, as J28_SwitchesAndShutters checks.
    /// </summary>
    static switchObject NewSwitch(Vector3 at, ShutterDoor whenOn, ShutterDoor whenOff)
    {
        switchObject sw = Thing<switchObject>(at);
        sw.sr = World.Add<SpriteRenderer>(sw.gameObject);
        sw.spriteOff = World.NewSprite("Off");
        sw.openWhenSwitchOn = new ShutterDoor[] { whenOn };
        sw.openWhenSwitchOff = new ShutterDoor[] { whenOff };
        return sw;
    }

    // The shutter's frames, 1 for each one shown.
    static string Frames(ShutterDoor door)
    {
        string frames = "";
        foreach (GameObject frame in door.doorProgress)
        {
            frames += frame.activeSelf ? "1" : "0";
        }
        return frames;
    }

    [Fact]
    public void J28_SwitchesAndShutters()
    {
        Common.BootGame();
        switchObject sw = null;
        ShutterDoor a = null, b = null;
        Action build = () =>
        {
            a = NewShutter(Near + new Vector3(0, 5, 0));
            b = NewShutter(Near + new Vector3(4, 5, 0));
            sw = NewSwitch(Near, a, b);
        };
        Host.Build(build);
        Common.MoveTo(Near);
        Host.RunFrames(3);
        // The switch starts on, so the prompt offers to turn it off.
        Assert.Equal("Turn Off", Prompt());
        InteractUntil(() => !sw.isOn);
        Assert.Equal(sw.spriteOff, sw.sr.sprite);
        // Right after the switch, b is only at stage 1 or 2, so the shutter moves over several
        // frames. Thirty frames later it has reached its end stage.
        Assert.InRange(b.current, 1, 2);
        Host.RunFrames(30);
        Assert.Equal("1000", Frames(a));
        Assert.Equal("0001", Frames(b));
        // The switch state and each door's state are saved per object, and Reload must restore
        // them.
        Assert.Equal("false", Save.GetString("SwitchIsOn", sw.gameObject));
        Assert.Equal("Closed", Save.GetString("ShutterDoorState", a.gameObject));
        Assert.Equal("Open", Save.GetString("ShutterDoorState", b.gameObject));

        Reload(build);
        Assert.False(sw.isOn);
        Assert.Equal("1000", Frames(a));
        Assert.Equal("0001", Frames(b));
    }

    [Fact]
    public void J28_BlockedShutterAndContactSwitch()
    {
        Common.BootGame();
        ShutterDoor door = null;
        switchObject sw = null;
        Action build = () =>
        {
            door = NewShutter(Near + new Vector3(0, 5, 0));
            // Stage 3 is fully open (0001), and a block stands in the doorway.
            door.current = 3;
            Block(door.transform.position);
            sw = NewSwitch(Near, door, null);
            // With hasToInteract false, stepping on the switch is enough.
            sw.hasToInteract = false;
        };
        Host.Build(build);
        Host.RunFrames(2);
        Common.MoveTo(Near);
        Host.RunFrames(3);
        // Stepping on the switch leaves it off and hidden. The blocked door stays at 0001, a
        // pooled Spark shows and the error clip plays.
        Assert.False(sw.isOn);
        Assert.False(sw.gameObject.activeSelf);
        Assert.True(ObjectPooler.sharedInstance.poolList.Exists(go => go.activeSelf && go.tag == "Spark"));
        Assert.Equal(1, Playing("Error"));
        Host.RunFrames(10);
        Assert.Equal("0001", Frames(door));

        // Entered again, on the spot: it stays hidden and off.
        Reload(build);
        Assert.False(sw.gameObject.activeSelf);
        Assert.False(sw.isOn);
    }

    static ObjectHitBehaviour NewProp(Vector3 at, int health)
    {
        GameObject go = World.NewObject("Prop", null, at);
        ObjectHitBehaviour prop = World.Add<ObjectHitBehaviour>(go);
        prop.sr = World.Add<SpriteRenderer>(go);
        prop.rb = World.Body(go, 1, 1, 5);
        World.Add<NavMeshObstacle2D>(go);
        // Health starts at its maximum.
        prop.maxHealth = prop.health = health;
        prop.damagedSprite = World.NewSprite("Damaged");
        prop.destroyedSprite = World.NewSprite("Destroyed");
        Host.SetField(prop, "HitSpots", new SpriteRenderer[] { prop.sr });
        return prop;
    }

    [Fact]
    public void J29_BreakableProps()
    {
        Common.BootGame();
        ObjectHitBehaviour vase = null, barrel = null;
        Action build = () =>
        {
            vase = NewProp(Near + new Vector3(0.8f, 0, 0), 100);
            barrel = NewProp(Near + new Vector3(10.8f, 0, 0), 80);
        };
        // The knife is built only in the first run, because Reload is given build alone, so only
        // the props are rebuilt.
        Host.Build(() => { World.NewPickUp("Knife", Near); build(); });
        Common.MoveTo(Near);
        // One stab with the picked-up knife deals 60. The vase goes from 100 to 40 with a "60"
        // popup and is pushed on x. It shows the damaged sprite, and the knife has 14 durability
        // left.
        Hold("Interact", 20);
        Common.Stab(true);
        Assert.Equal(40, vase.health);
        Assert.Contains("60", Popups());
        Assert.Equal(14, Player.equippedItem.currentDurability);
        Assert.NotEqual(0, vase.rb.velocity.x);
        Assert.Equal(vase.damagedSprite, vase.sr.sprite);

        // A pooled HellBullet placed on the barrel deals 20 (80 to 60) and is switched off on the
        // hit.
        HellBullet bullet = ObjectPooler.sharedInstance.GetPooledObject("HellBullet").GetComponent<HellBullet>();
        bullet.transform.position = barrel.transform.position;
        bullet.gameObject.SetActive(true);
        bullet.SetDirection(0, 0, 5);
        Host.RunFrames(3);
        Assert.Equal(60, barrel.health);
        Assert.False(bullet.gameObject.activeSelf);
        Host.RunSeconds(1);
        // Near + 10 is 0.8 from the barrel, the same gap as to the vase, so the next stab deals 60
        // and takes the barrel from 60 to 0.
        Common.MoveTo(Near + new Vector3(10, 0, 0));
        Host.RunFrames(2);
        Common.Stab(true);
        Assert.Equal(0, barrel.health);
        // Broken, the barrel shows the destroyed sprite, its collider is off and its obstacle has
        // zero size. It starts fading within 0.3 s and is gone by 1.8 s.
        Assert.Equal(barrel.destroyedSprite, barrel.sr.sprite);
        Assert.False(barrel.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(Vector2.zero, barrel.GetComponent<NavMeshObstacle2D>().size);
        Host.RunSeconds(0.3f);
        Assert.True(barrel.sr.color.a < 1);
        Host.RunSeconds(1.5f);
        Assert.False(barrel.gameObject.activeSelf);

        Reload(build);
        // After Reload the vase keeps 40 health and its damaged look. The barrel comes back
        // destroyed and disappears again within 1.5 s.
        Assert.Equal(40, vase.health);
        Assert.Equal(vase.damagedSprite, vase.sr.sprite);
        Assert.Equal(barrel.destroyedSprite, barrel.sr.sprite);
        Host.RunSeconds(1.5f);
        Assert.False(barrel.gameObject.activeSelf);
    }
}
