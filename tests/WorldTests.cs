/*
 * Tests the game world by building each test's objects into a loaded "Test_Room" and then driving
 * the player through it. Each test passes a build action to Room, which boots, registers the scene
 * builders and loads the scene. The test then moves the player, holds buttons and runs frames
 * through Host, and asserts on object activity, saved strings, inventory slots and UI text. The
 * static field room keeps the latest build, so every load of the scene, including Reload and a
 * restart from the title, rebuilds the same objects. Because each build assigns the test's
 * captured locals again, those locals always refer to the objects of the most recent load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J16 to J22 in "Test_Room": the core plus what each test builds, built again on each load.
public class WorldTests
{
    /// <summary>
    /// The registered "Room" builder reads this field when it runs rather than capturing a
    /// parameter, so J22 can hand it back to Register after a restart and get the same room.
    /// </summary>
    static Action room;

    static void Room(Action build)
    {
        // The order matters: boot first, register the builders before LoadScene so they exist when
        // the load happens, then run two frames so the load and its builders complete before the
        // test looks.
        Common.Boot();
        Register(build);
        SceneManager.LoadScene("Test_Room");
        Host.RunFrames(2);
    }

    static void Register(Action build)
    {
        room = build;
        // "Room" gets the core plus the test's objects, while "Hall" gets only the core; the area
        // exits in J17 send the player to "Test_Hall".
        Host.RegisterScene("Room", () => { World.BuildCore(); room(); });
        Host.RegisterScene("Hall", World.BuildCore);
    }

    static void Reload()
    {
        // Loads the active scene again by name, so the builders run anew and only what the save
        // data or the controller carried over decides the state afterwards.
        SceneManager.LoadScene(Scene());
        Host.RunFrames(2);
    }

    static Vector3 At(float x, float y = 0)
    {
        // Offsets from the world's spawn point in x and y with z unchanged; for example, At(0,
        // -30) is thirty units straight below spawn.
        return World.Spawn + new Vector3(x, y, 0);
    }

    // The player stands there a moment; what the prompt then says.
    static string Stand(float x, float y = 0)
    {
        Common.MoveTo(At(x, y));
        // Clearing the velocity keeps the player on the chosen spot for the 20 frames that run
        // before the prompt is read.
        PlayerMother.instance.rb.velocity = Vector2.zero;
        Host.RunFrames(20);
        return Prompt();
    }

    static void Interact(int after = 40)
    {
        // The button is held for two frames so it is seen as pressed, then released; the trailing
        // frames let the result play out, and J22 passes 0 to catch the save icon before it fades.
        Host.PressButton("Interact");
        Host.RunFrames(2);
        Host.ReleaseButton("Interact");
        Host.RunFrames(after);
    }

    static void Shown(bool shown, params GameObject[] objects)
    {
        foreach (GameObject go in objects)
        {
            // Reads activeSelf, the object's own flag, so a child counts as shown even while its
            // parent is inactive.
            Assert.Equal(shown, go.activeSelf);
        }
    }

    static GameObject Hidden(string name)
    {
        // Created active and then switched off, as the starting state for objects a trigger is
        // expected to show.
        GameObject go = World.NewObject(name);
        go.SetActive(false);
        return go;
    }

    static T Thing<T>(string name, Vector3 at) where T : Component
    {
        GameObject go = World.NewObject(name, null, at);
        // The trigger is set up on the object before the component T is added.
        World.Trigger(go, 2, 2);
        return World.Add<T>(go);
    }

    static string Prompt()
    {
        // Reads the text only while the interact panel is more than half visible, so a hidden or
        // fading prompt reads as "" whatever text it still holds.
        return World.Get<CanvasGroup>(UIManager.instance, "InteractUI").alpha > 0.5f ? World.Get<Text>(UIManager.instance, "InteractText").text : "";
    }

    static string Saved(string key, GameObject go = null)
    {
        // With an object the per-object overload is used, as for "DoorOpen" or "AreaLocked";
        // without one the key is global, as for event keys such as "BlueKeyFound".
        return go == null ? SaveManager.instance.GetString(key) : SaveManager.instance.GetString(key, go);
    }

    static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    // An item as the controller holds it: a copy under it, kept across loads.
    static Item New(string itemName)
    {
        // Instantiate makes a separate instance of the loaded asset, so durability changes made by
        // a test touch only that instance and not the resource.
        Item item = UnityEngine.Object.Instantiate(Resources.Load<Item>(itemName), GameController.instance.transform);
        item.Initialize();
        return item;
    }

    static Item Give(string itemName, int slot = 0)
    {
        // The assignment expression yields the new item, so a caller can set its durability on the
        // same line.
        return GameController.instance.playerInventory[slot] = New(itemName);
    }

    static string Slot(int slot)
    {
        // Slots a key was used up from are expected to read "empty" here.
        return GameController.instance.playerInventory[slot].itemName;
    }

    static int Health()
    {
        return PlayerMother.instance.hitBehaviour.health;
    }

    static bool Played(AudioClip clip)
    {
        // Any AudioSource that holds the clip counts, whether or not it is playing at the moment.
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
        {
            if (source.clip == clip)
            {
                return true;
            }
        }
        return false;
    }

    static List<string> Listen(params string[] names)
    {
        List<string> fired = new List<string>();
        foreach (string name in names)
        {
            // Each lambda captures its own loop name, so fired records the names in the order
            // their events fire; these listeners are never stopped.
            RefreshManager.StartListening(name, () => fired.Add(name));
        }
        return fired;
    }

    [Fact]
    public void J16_Doors()
    {
        Door plain = null, attic = null;
        Room(() =>
        {
            plain = World.NewDoor("Plain", At(5), "", "");
            attic = World.NewDoor("Attic", At(10), "AtticKey", "Attic Key");
            attic.EventTrigger = "AtticOpened";
        });
        // Listening starts after the load, so only events raised during the test itself are
        // recorded.
        List<string> fired = Listen("AtticOpened");

        // From x = 4 the player is one unit short of the plain door at 5.
        Assert.Equal("OPEN", Stand(4));
        Interact();
        Shown(true, plain.Open);
        Shown(false, plain.Closed);
        Assert.Equal("true", Saved("DoorOpen", plain.gameObject));
        Assert.Equal("CLOSE", Prompt());

        // A door's locked prompt puts the item's display name on its own line.
        Assert.Equal("LOCKED:\nAttic Key", Stand(9));
        Interact();
        // Without the key the interaction keeps the door locked and sounds lockedsfx.
        Assert.True(attic.locked);
        Assert.True(Played(attic.lockedsfx));
        Give("AtticKey");
        // The key given to slot 0 unlocks the door but leaves it closed, which the next checks
        // show.
        Interact();
        Assert.False(attic.locked);
        Shown(true, attic.Closed);
        Shown(false, attic.LockedObject);
        Assert.Equal("false", Saved("DoorLocked", attic.gameObject));
        Assert.False(attic.navMeshHitBox.enabled);
        // One unlock raises AtticOpened exactly once.
        Assert.Single(fired);

        // After the rebuild, the plain door's open state and the attic's unlocked state both come
        // back from the per-object save.
        Reload();
        Shown(true, plain.Open, attic.Closed);
        Shown(false, plain.Closed, attic.LockedObject);
    }

    [Fact]
    public void J16_KeysSidesAndEnemies()
    {
        Door cut = null, side = null, shed = null, vault = null;
        ChaseEnemyBehaviour stuck = null;
        Room(() =>
        {
            cut = World.NewDoor("Chained", At(5), "RustyBoltCutters", "Cutters");
            side = World.NewDoor("Side", At(15), "", "");
            side.locked = side.lockedLeft = true;
            shed = World.NewDoor("Shed", At(0, 30), "", "");
            World.NewEnemy<ChaseEnemyBehaviour>("Enemy", At(0, 30));
            vault = World.NewDoor("Vault", At(0, -30), "CarKey", "Car Key");
            stuck = World.NewEnemy<ChaseEnemyBehaviour>("Stuck", At(0, -30));
        });

        // A finite key with one use left goes.
        Give("RustyBoltCutters").currentDurability = 1;
        // Standing at x = 4 puts the player beside the chained door at 5.
        Stand(4);
        Interact();
        Assert.False(cut.locked);
        Assert.Equal("empty", Slot(0));

        // x = 14 is the left of the side door at 15, and lockedLeft makes that the blocked side;
        // interacting from there leaves the door shut.
        Assert.Equal("Locked from the other side", Stand(14));
        Interact();
        Shown(false, side.Open);
        // From x = 16, the right side, the same door offers to unlock and then opens.
        Assert.Equal("UNLOCK", Stand(16));
        Interact();
        Assert.False(side.locked);
        Shown(true, side.Open);

        // The enemy in the shed's doorway, on once the player sees it, opens the door.
        Shown(false, shed.Open);
        // Moving to (0, 25) brings the player near the shed and its enemy at (0, 30).
        Stand(0, 25);
        Shown(true, shed.Open);

        // An enemy held against a locked door, its knife out, forces the lock after 8 s.
        stuck.enabled = false;
        // With the behaviour and its agent off, the enemy stays where it was placed against the
        // vault door, and enabling the knife's collider keeps the knife out.
        World.Get<NavMeshAgent2D>(stuck, "agent").enabled = false;
        stuck.itemAni.GetComponent<Collider2D>().enabled = true;
        Stand(4, -30);
        // After six seconds the lock still holds; 2.5 more seconds take the total to 8.5 s, past
        // the 8 s, so the door is then unlocked, saved as unlocked and open.
        Host.RunSeconds(6);
        Assert.True(vault.locked);
        Host.RunSeconds(2.5f);
        Assert.False(vault.locked);
        Assert.Equal("false", Saved("DoorLocked", vault.gameObject));
        Shown(true, vault.Open);
    }

    static GoToNewArea Exit(string name, Vector3 at, Vector3 to)
    {
        GoToNewArea exit = Thing<GoToNewArea>(name, at);
        // Every exit built here sends the player to "Test_Hall" at the given position.
        exit.sceneName = "Test_Hall";
        exit.position = to;
        return exit;
    }

    [Fact]
    public void J17_AreaExits()
    {
        Vector3 to = new Vector3(40, 2, 0);
        GoToNewArea gate = null;
        Room(() =>
        {
            gate = Exit("Gate", At(5), to);
            gate.requiresItem = "AtticKey";
            gate.itemDisplayName = "Attic Key";
            gate.EventTrigger = "GateOpened";
            gate.LockedObject = World.NewObject("Lock", gate.transform);
            // The drop exit at (0, -20) is Auto, so stepping on it is enough and no button is
            // needed.
            Exit("Drop", At(0, -20), to).Auto = true;
        });
        List<string> fired = Listen("GateOpened");
        int loads = 0;

        // Unlike a door's prompt, the area exit's locked prompt keeps the item name on the same
        // line.
        Assert.Equal("LOCKED: Attic Key", Stand(5));
        Give("AtticKey");
        Interact();
        // The unlock is saved on the gate object, which is why the prompt still reads Exit after
        // the reload.
        Assert.Equal("false", Saved("AreaLocked", gate.gameObject));
        Assert.Single(fired);
        Shown(false, gate.LockedObject);
        Assert.Equal("Exit", Prompt());
        Reload();
        Assert.Equal("Exit", Stand(5));

        Host.PressButton("Interact");
        Host.RunFrames(2);
        // Two frames into the press, the target position is already stored on the controller and
        // the loading screen is up, before the scene has changed.
        Assert.Equal(to, GameController.instance.playerNewPosition);
        Shown(true, World.Get<CanvasGroup>(UIManager.instance, "LoadingScreen").gameObject);
        Host.ReleaseButton("Interact");
        // Ten frames later the hall is loaded, the player stands at the stored position and the
        // loading screen is gone again.
        Host.RunFrames(10);
        Assert.Equal("Test_Hall", Scene());
        Assert.Equal(to, PlayerMother.instance.transform.position);
        Shown(false, World.Get<CanvasGroup>(UIManager.instance, "LoadingScreen").gameObject);

        // An Auto exit loads once.
        SceneManager.LoadScene("Test_Room");
        // From here the handler counts every scene load; it is never removed.
        SceneManager.sceneLoaded += (scene, mode) => loads++;
        Stand(0, -20);
        // The 30 extra frames, with the player left on the exit, leave room for any repeated load
        // to show up in the count.
        Host.RunFrames(30);
        Assert.Equal("Test_Hall", Scene());
        Assert.Equal(1, loads);
    }

    static CheckForItem Check(string itemName)
    {
        // All checks sit at At(0), on the spawn point, and each gets its own event key formed from
        // the item name plus "Found".
        CheckForItem check = Thing<CheckForItem>(itemName, At(0));
        check.itemName = itemName;
        check.eventKey = itemName + "Found";
        check.objectAppear = new GameObject[] { Hidden(itemName + "Shown") };
        check.objectDisappear = new GameObject[] { World.NewObject(itemName + "Hidden") };
        return check;
    }

    [Fact]
    public void J18_ItemChecks()
    {
        HeadlessStatue statue = null;
        CheckForItem carried = null, stored = null;
        CheckIfHaveBlueKey blue = null;
        CheckHealth barrel = null;
        // The sprite is made outside the build, so the same instance survives reloads and
        // Assert.Same can compare against it.
        Sprite unlocked = World.NewSprite("Unlocked");
        Room(() =>
        {
            statue = Thing<HeadlessStatue>("Statue", At(5));
            World.Add<SpriteRenderer>(statue.gameObject);
            statue.needsKey = "RustyBoltCutters";
            statue.displayKeyName = "Cutters";
            statue.unlockedSpirte = unlocked;
            statue.ObjectDisappear = World.NewObject("Head", statue.transform);
            carried = Check("BlueKey");
            stored = Check("AtticKey");
            blue = Thing<CheckIfHaveBlueKey>("Credits", At(0));
            blue.blueDoor = Hidden("BlueDoor");
            blue.creditsAni = World.Add<Animator>(blue.gameObject);
            barrel = World.Add<CheckHealth>(World.NewObject("Barrel"));
            barrel.Activate = Hidden("Prayer");
            barrel.DeActivate = World.NewObject("Whole");
        });
        // With neither item held, both checks stay active and the blue door stays hidden.
        Shown(true, carried.gameObject, stored.gameObject);
        Shown(false, carried.objectAppear[0], blue.blueDoor);
        Assert.True(blue.creditsAni.enabled);
        // The barrel's threshold falls between the two values: at a maxHealth of 174 its Prayer
        // object stays hidden, and at 175 the Prayer object shows and the whole barrel hides.
        GameController.instance.maxHealth = 174;
        Host.RunFrames(1);
        Shown(false, barrel.Activate);
        GameController.instance.maxHealth = 175;
        Host.RunFrames(1);
        Shown(true, barrel.Activate);
        Shown(false, barrel.DeActivate);

        // As at doors, the needed name holds the item's; an empty slot before it is passed over.
        Assert.Equal("LOCKED: Cutters", Stand(5));
        GameController.instance.playerInventory[1] = null;
        // The bolt cutters in slot 2 satisfy the statue's need for "RustyBoltCutters" and are used
        // up by it.
        Give("BoltCutters", 2);
        Interact();
        Assert.Equal("empty", Slot(2));
        Shown(false, statue.ObjectDisappear);
        Assert.Same(unlocked, statue.GetComponent<SpriteRenderer>().sprite);

        Give("BlueKey");
        // The attic key lies in storage box slot 5 rather than the inventory, and the check after
        // the reload still finds it.
        GameController.instance.StorageBox[5] = New("AtticKey");
        Reload();
        Shown(false, statue.ObjectDisappear, carried.gameObject, stored.gameObject, carried.objectDisappear[0]);
        Shown(true, carried.objectAppear[0], stored.objectAppear[0], blue.blueDoor);
        Assert.Equal("true", Saved("BlueKeyFound"));
        // With the blue key held, the credits check shows the blue door and switches off its
        // animator.
        Assert.False(blue.creditsAni.enabled);

        // Its event saved, a check is done without the item too.
        GameController.instance.playerInventory[0] = GameController.instance.emptyItem;
        Reload();
        Shown(false, carried.gameObject, blue.blueDoor);
        Shown(true, carried.objectAppear[0]);
    }

    static int Sparks()
    {
        int n = 0;
        foreach (GameObject go in ObjectPooler.sharedInstance.poolList)
        {
            // Counts only pooled objects that are both active and tagged "Spark", so used sparks
            // returned to the pool are not counted.
            n += go.activeSelf && go.tag == "Spark" ? 1 : 0;
        }
        return n;
    }

    [Fact]
    public void J19_HoldToClear()
    {
        HoldObjectTrigger hold = null;
        Room(() =>
        {
            hold = Thing<HoldObjectTrigger>("Rubble", At(5));
            hold.interactDisplay = "Clear";
            hold.needsKey = "BoltCutters";
            hold.keyDisplayName = "Cutters";
            hold.removeItem = true;
            // The hold lasts 2 seconds, which sets the timing of the checks below.
            hold.holdWaitTimeMax = 2;
            hold.particle = "Spark";
            hold.sfx = World.Clip("Sweep", 0.3f);
            hold.spriteDisappear = World.Add<SpriteRenderer>(hold.gameObject);
            hold.eventKey = "RubbleCleared";
            hold.objectAppear = new GameObject[] { Hidden("Path") };
            hold.objectDisappear = new GameObject[] { World.NewObject("Pile") };
        });

        Stand(5);
        Host.RunFrames(120);
        Assert.Equal("Clear:\nCutters", Prompt());
        // Without the key holding does nothing.
        Host.PressButton("Interact");
        Host.RunSeconds(0.55f);
        // While the key is missing the slider stays at 0 and no sparks appear, even with the
        // button held.
        Assert.Equal(0, UIManager.instance.InteractHoldSlider.value);
        Assert.Equal(0, Sparks());
        // The key is given while the button is still down, and the hold starts counting from
        // there.
        Give("BoltCutters", 1);
        Host.RunSeconds(0.55f);
        // Half a second in: a particle, the camera kicked off the player, the sound.
        Assert.Equal(1, Sparks());
        Assert.True(Vector3.Distance(Camera.main.transform.position, At(5) + new Vector3(0, 0, -10)) > 0.05f);
        Assert.True(Played(hold.sfx));
        Assert.Equal("Clear", World.Get<Text>(UIManager.instance, "InteractHoldText").text);
        Host.RunSeconds(0.5f);
        Assert.Equal(2, Sparks());
        // About 1.05 s into the 2 s hold the ranges expect the slider near 1 and the sprite's
        // alpha near 0.5, since half the hold fades half the sprite.
        Assert.InRange(UIManager.instance.InteractHoldSlider.value, 0.95f, 1.05f);
        Assert.InRange(hold.spriteDisappear.color.a, 0.47f, 0.53f);
        // A further 1.1 s brings the hold to about 2.15 s, past its 2 s, so release comes after
        // the clearing is done.
        Host.RunSeconds(1.1f);
        Host.ReleaseButton("Interact");
        Shown(true, hold.objectAppear[0]);
        Shown(false, hold.objectDisappear[0]);
        Assert.Equal("true", Saved("RubbleCleared"));
        Assert.Equal("empty", Slot(1));
        Reload();
        // After the reload the saved event hides the whole rubble object, not only the pile.
        Shown(false, hold.gameObject, hold.objectDisappear[0]);
    }

    static EventTrigger Event(string name, float x, string difficulty = "")
    {
        EventTrigger e = Thing<EventTrigger>(name, At(x));
        e.eventKey = name;
        // Saved under its own name as key, the event's value is that name plus "Done".
        e.eventValue = name + "Done";
        e.difficulty = difficulty;
        return e;
    }

    // Every listener of a name is called, none once stopped, nothing for other names.
    static void Bus(Action<string, UnityAction> start, Action<string, UnityAction> stop, Action<string> trigger)
    {
        int a = 0, b = 0;
        UnityAction first = () => a++;
        start("Bell", first);
        start("Bell", () => b++);
        trigger("Bell");
        stop("Bell", first);
        trigger("Bell");
        trigger("Nobody");
        // first runs only on the first trigger, giving 1; the second listener runs on both
        // triggers, giving 2; "Nobody" reaches neither.
        Assert.Equal(1, a);
        Assert.Equal(2, b);
    }

    [Fact]
    public void J20_StoryEvents()
    {
        EventTrigger pressed = null, auto = null, once = null, hard = null, normal = null;
        SequenceTrigger sequence = null;
        Room(() =>
        {
            // The game mode is set inside the build, so it is already in place when the events
            // with a difficulty are created.
            PlayerPrefs.SetString("GameMode", "Normal");
            pressed = Event("Pressed", 5);
            auto = Event("Auto", 10);
            auto.Auto = true;
            once = Event("Once", 15);
            once.Auto = once.HappenOnce = true;
            Event("Autosave", 20).isAutoSave = true;
            hard = Event("Hard", 25, "Hard");
            normal = Event("Normal", 30, "Normal");
            World.Add<EventManager>(World.NewObject("EventManager"));
            sequence = Activated("Lamp");
            sequence.EventToLookFor = "LightsOn";
            sequence.disappear = World.NewObject("Dark");
        });
        // The Unity object's bool conversion is false once it is destroyed: the "Hard" event is
        // expected gone in Normal mode, while the "Normal" one stays.
        Assert.False(hard);
        Assert.True(normal);

        // Interact counts only when held while stepping in.
        Stand(5);
        Assert.Equal("", Saved("Pressed"));
        // The player steps back to x = 2 first, so the press is held while walking back in.
        Stand(2);
        Host.PressButton("Interact");
        Stand(5);
        Host.ReleaseButton("Interact");
        Assert.Equal("PressedDone", Saved("Pressed"));
        Assert.Equal("true", Saved("EventPressed", pressed.gameObject));

        Stand(10);
        Assert.Equal("AutoDone", Saved("Auto"));
        Stand(15);
        Assert.Equal("OnceDone", Saved("Once"));
        Shown(false, once.gameObject);

        Stand(20);
        Assert.Equal("Test_Room", PlayerPrefs.GetString("PlayerScene"));
        // The autosave event records the scene it was in but saves no event value of its own.
        Assert.Equal("", Saved("Autosave"));

        Reload();
        Shown(false, once.gameObject);
        // After the reload the HappenOnce event stays hidden, while the plain auto event is active
        // again.
        Shown(true, auto.gameObject);

        Shown(false, sequence.appear);
        RefreshManager.TriggerEvent("LightsOn");
        Shown(true, sequence.appear);
        Shown(false, sequence.disappear);
        // The same listener rules are checked on both event buses.
        Bus(RefreshManager.StartListening, RefreshManager.StopListening, RefreshManager.TriggerEvent);
        Bus(EventManager.StartListening, EventManager.StopListening, EventManager.TriggerEvent);
    }

    static CutsceneBehaviour Cutscene(string name, float x, params CutsceneInfo[] lines)
    {
        CutsceneBehaviour c = Thing<CutsceneBehaviour>(name, At(x));
        c.sequence = new List<CutsceneInfo>(lines);
        return c;
    }

    static CutsceneInfo Line(string speaker, string text, string atStart = "", string atEnd = "")
    {
        return new CutsceneInfo { speakerName = speaker, dialogue = text, triggerAtStart = atStart, triggerAtEnd = atEnd };
    }

    // What a line activates: a SequenceTrigger that shows its object.
    static SequenceTrigger Activated(string name)
    {
        SequenceTrigger t = World.Add<SequenceTrigger>(World.NewObject(name));
        t.appear = World.NewObject(name + "Shown");
        return t;
    }

    static string Said()
    {
        UIManager hud = UIManager.instance;
        // Anything below full opacity, a fading dialogue box included, reads as "".
        return World.Get<CanvasGroup>(hud, "dialogueHolder").alpha < 1 ? "" : World.Get<Text>(hud, "dialogueSpeaker").text + ": " + World.Get<Text>(hud, "dialogueText").text;
    }

    [Fact]
    public void J21_Cutscenes()
    {
        CutsceneBehaviour talk = null, gift = null;
        SequenceTrigger end0 = null, start1 = null, last = null;
        Room(() =>
        {
            CutsceneInfo first = Line("Mom", "Hi, you.", "", "End0");
            first.objectTriggerAtEnd = end0 = Activated("End0");
            CutsceneInfo second = Line("Son", "Bye", "Start1");
            second.objectTriggerAtStart = start1 = Activated("Start1");
            talk = Cutscene("Talk", 5, first, second);
            talk.AutoTrigger = talk.HappenOnce = true;
            // The startup cutscene at x = 15 plays without the player moving there.
            Cutscene("Startup", 15, Line("Son", "Morning.")).HappenOnStartup = true;
            CutsceneInfo third = Line("C", "Three.", "", "LastEnd");
            third.objectTriggerAtEnd = last = Activated("Last");
            Cutscene("Skip", 20, Line("A", "One.", "", "FirstEnd"), Line("B", "Two."), third).AutoTrigger = true;
            gift = Cutscene("Gift", 25, Line("Mom", "You found it."));
            gift.sequenceNoItem = new List<CutsceneInfo> { Line("Mom", "Find the key.") };
            gift.needsItem = "AtticKey";
            gift.removeItem = true;
            gift.HappenOnce = true;
            gift.interactText = "Talk";
        });
        List<string> fired = Listen("End0", "Start1", "FirstEnd", "LastEnd");
        Host.RunSeconds(0.5f);
        Assert.Equal("Son: Morning.", Said());
        Finish();

        // A letter each 0.03 s, but 0.2 s after a comma.
        Common.MoveTo(At(5));
        Host.RunFrames(10);
        // Ten frames in, the comma's longer pause holds the text at "Hi,".
        Assert.Equal("Mom: Hi,", Said());
        Assert.True(UIManager.instance.InCutscene);
        Host.RunFrames(8);
        Assert.StartsWith("Mom: Hi, ", Said());
        Assert.NotEqual("Mom: Hi, you.", Said());
        // Pressing Interact mid-line shows the whole line at once.
        Host.PressButton("Interact");
        Host.RunFrames(2);
        Assert.Equal("Mom: Hi, you.", Said());
        Host.ReleaseButton("Interact");
        Host.RunFrames(40);
        // The line's end triggers wait until the player moves on, not until the text is complete.
        Assert.Empty(fired);
        Interact();
        // Moving on fires the first line's end trigger before the second line's start trigger, in
        // that order.
        Assert.Equal(new string[] { "End0", "Start1" }, fired);
        Shown(true, end0.appear, start1.appear);
        Assert.Equal("Son: Bye", Said());
        Interact();
        Assert.Equal("", Said());
        Assert.False(UIManager.instance.InCutscene);
        // After the cutscene the time scale is back to normal speed.
        Assert.Equal(1, Time.timeScale);

        // Cancel held 2 s skips to the end, firing the last line's triggers only.
        Stand(20);
        Host.PressButton("Cancel");
        // At 1.8 s the skip has not yet happened; 0.3 s more takes the hold past 2 s.
        Host.RunSeconds(1.8f);
        Assert.True(UIManager.instance.InCutscene);
        Host.RunSeconds(0.3f);
        Host.ReleaseButton("Cancel");
        Assert.False(UIManager.instance.InCutscene);
        // Only LastEnd is added: FirstEnd, from the first line, never fires on a skip.
        Assert.Equal(new string[] { "End0", "Start1", "LastEnd" }, fired);
        Shown(true, last.appear);

        Assert.Equal("Talk", Stand(25));
        Interact();
        // Without the attic key the gift cutscene plays its no-item sequence.
        Assert.Equal("Mom: Find the key.", Said());
        Finish();
        // Not used up without the item.
        Shown(true, gift.gameObject);
        Give("AtticKey", 1);
        Interact();
        Assert.Equal("Mom: You found it.", Said());
        Assert.Equal("empty", Slot(1));
        Shown(false, gift.gameObject);

        Reload();
        Shown(false, talk.gameObject);
    }

    static void Finish()
    {
        // At most five presses are made, stopping as soon as the cutscene ends, so a stuck
        // cutscene cannot keep the loop going.
        for (int i = 0; i < 5 && UIManager.instance.InCutscene; i++)
        {
            Interact();
        }
    }

    // A bullet of the pool on the player: one hit of 25.
    static void Shoot()
    {
        GameObject bullet = ObjectPooler.sharedInstance.GetPooledObject("HellBullet");
        bullet.transform.position = PlayerMother.instance.transform.position;
        bullet.SetActive(true);
        // The bullet starts on the player, so it hits at once; the second of running lets the hit
        // land.
        bullet.GetComponent<HellBullet>().SetDirection(0, 0, 10);
        Host.RunSeconds(1);
    }

    [Fact]
    public void J22_Saving()
    {
        PickUp knife = null;
        Room(() =>
        {
            World.NewSavePoint(At(5));
            knife = World.NewPickUp("Knife", At(10));
        });
        // As New Game marks it, so the title offers Continue.
        PlayerPrefs.SetString("StartedGame", "true");
        GameController game = GameController.instance;
        // One hit before saving brings the saved health to 75, as the later checks expect.
        Shoot();
        game.coins = 7;
        game.maxHealth = 150;
        // Durability 2 in slot 3 is checked after the restart to show the item's state was saved.
        Give("RustyBoltCutters", 3).currentDurability = 2;
        // What the storage box's UI saves for an item put in slot 3.
        SaveManager.instance.SetString("StorageBox3", JsonUtility.ToJson(New("AtticKey")));

        // At (6.5, 1.5), next to the save point but off it, no prompt shows.
        Assert.Equal("", Stand(6.5f, 1.5f));
        Assert.Equal("Save Game", Stand(6));
        // No frames run after the press, so the save icon is read while it is still visible.
        Interact(0);
        Assert.True(World.Get<CanvasGroup>(UIManager.instance, "SaveIcon").alpha > 0.5f);
        Assert.Equal(75, PlayerPrefs.GetInt("PlayerHP"));

        Common.Restart("Test_TitleScreen");
        // room still holds this test's build, so the restarted game rebuilds the same room.
        Register(room);
        Common.Tap("Submit", 90);
        game = GameController.instance;
        Assert.Equal("Test_Room", Scene());
        // The player comes back where it stood when saving, At(6), not at the save point's At(5).
        Assert.Equal(At(6), PlayerMother.instance.transform.position);
        Assert.Equal(75, Health());
        Assert.Equal(150, PlayerMother.instance.hitBehaviour.maxHealth);
        Assert.Equal(7, game.coins);
        Assert.Equal(2, game.playerInventory[3].currentDurability);
        Assert.Equal("AtticKey", game.StorageBox[3].itemName);

        // Falling to 0 health goes back to the save: the knife taken since lies there again.
        Stand(10);
        Interact();
        Assert.Equal("Knife", Slot(0));
        Shown(false, knife.gameObject);
        // Three more hits of 25 take the 75 to 0, which sends the player back to the save.
        for (int i = 0; i < 3; i++)
        {
            Shoot();
        }
        Host.RunSeconds(3);
        Assert.Equal("Test_Room", Scene());
        Shown(true, knife.gameObject);
        Assert.Equal("empty", Slot(0));
        Assert.Equal(75, Health());
        // After the return the player is standing again and its collider is back on.
        Assert.False(PlayerMother.instance.hitBehaviour.isKnockedDown);
        Assert.True(PlayerMother.instance.GetComponent<BoxCollider2D>().enabled);
        // Still sliding a little from the last hit.
        Assert.True(Vector3.Distance(At(6), PlayerMother.instance.transform.position) < 0.05f);

        // Deleting the data drops the pending changes too.
        SaveManager.instance.SetInt("PlayerCoins", 9);
        // The value set just before is pending, not yet saved; deleting the data clears it too.
        SaveManager.instance.DeleteData();
        Assert.False(SaveManager.instance.hasInt("PlayerCoins"));
    }
}
