/*
 * Scene objects are built around the player in the booted core scene, then simulated time is
 * driven forward to check what they do. Each test boots the game and creates its objects inside
 * Host.Build. It runs two frames so their start-up code has run, then teleports the player with
 * MoveTo and waits a set time before checking colours, active flags, positions or unlock state.
 * The seconds passed to MoveTo and the ranges in the asserts together bound how fast each fade or
 * glide has to be. Area and Part build trigger boxes and child renderers, and Counts samples a
 * tile over a square of cells.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Scene dressing, out of bounds, tiles, NPCs and achievements (J38 to J42), placed around the
/// player in the core scene; the player is moved as a scene's spawn marker would move it.
/// </summary>
public class DressingTests
{
    // The core scene, loaded without a destination, puts the player at the origin.
    static Vector3 At(float x, float y)
    {
        // z is always 0, so positions built here compare with the player's under Vector3's
        // tolerance on x and y alone.
        return new Vector3(x, y, 0);
    }

    /// <summary>
    /// The player is teleported first and time runs afterwards, so the next assert sees the state
    /// that many seconds into the stay. Waits of 0.1 s are used where only entering or leaving has
    /// to register; longer ones let a fade run.
    /// </summary>
    static void MoveTo(Vector3 position, float seconds)
    {
        Common.MoveTo(position);
        Host.RunSeconds(seconds);
    }

    // A trigger box with the component T, as a level holds it.
    static T Area<T>(Vector3 position, float size) where T : Component
    {
        // The object is named after T and gets a square trigger of side size centred on position.
        // Only then is T attached, and the component is returned so the test can set its fields
        // before the first frame.
        GameObject go = World.NewObject(typeof(T).Name, null, position);
        World.Trigger(go, size, size);
        return World.Add<T>(go);
    }

    /// <summary>
    /// Each part is a child sprite renderer placed exactly on its parent's world position. The
    /// faded objects and NewPerson's body parts are built this way.
    /// </summary>
    static SpriteRenderer Part(string name, Transform parent)
    {
        return World.Add<SpriteRenderer>(World.NewObject(name, parent, parent.position));
    }

    /// <summary>
    /// Fog and fader are placed 40 and 80 units out on x, far enough apart that only one of them is
    /// near the player at a time.
    /// </summary>
    [Fact]
    public void J38_FogAndFader()
    {
        Common.BootGame();
        FogArea fog = null;
        ObjectFader fader = null;
        Host.Build(() =>
        {
            fog = Area<FogArea>(At(40, 0), 4);
            // The test never assigns fog.sr, so the checks below pass only if FogArea picks up
            // this renderer itself.
            World.Add<SpriteRenderer>(fog.gameObject);
            fader = Area<ObjectFader>(At(80, 0), 2);
            fader.ObjectsToFade = new SpriteRenderer[] { Part("Tree", fader.transform), Part("Shadow", fader.transform) };
        });
        Host.RunFrames(2);
        // At start the fog is opaque black, the colour it has to return to at the end.
        Assert.Equal(Color.black, fog.sr.color);
        Assert.False(fader.ObjectsToFade[0].gameObject.activeSelf);

        // A 1.2 s stay must take alpha from 1 to below 0.02. Then 0.3 s away must bring it back
        // into 0.5 to 0.95, which means it regains at least 0.5 in 0.3 s.
        MoveTo(At(40, 0), 1.2f);
        Assert.True(fog.sr.color.a < 0.02f);
        MoveTo(At(0, 0), 0.3f);
        Assert.InRange(fog.sr.color.a, 0.5f, 0.95f);
        // Coming back before the fade has ended turns it round.
        MoveTo(At(40, 0), 0.6f);
        // Starting somewhere between 0.5 and 0.95, a 0.6 s stay must be enough to take alpha below
        // 0.1 again.
        Assert.True(fog.sr.color.a < 0.1f);
        MoveTo(At(0, 0), 1.2f);
        // After the full return the colour is still black, red 0, with only alpha back above 0.98.
        Assert.True(fog.sr.color.a > 0.98f && fog.sr.color.r == 0);

        // At x 70 the player is ten units outside the 2-unit box, yet the objects must already be
        // shown at full alpha.
        MoveTo(At(70, 0), 0.1f);
        Assert.True(fader.ObjectsToFade[1].gameObject.activeSelf);
        Assert.Equal(1, fader.ObjectsToFade[1].color.a);
        // Two seconds inside leave the faded alpha between 0.15 and 0.16, not at 0.
        MoveTo(At(80, 0), 2);
        Assert.InRange(fader.ObjectsToFade[0].color.a, 0.15f, 0.16f);
        MoveTo(At(70, 0), 1.2f);
        Assert.Equal(1, fader.ObjectsToFade[0].color.a);
        // Only once the player is back at the origin are the objects switched off again.
        MoveTo(At(0, 0), 0.1f);
        Assert.False(fader.ObjectsToFade[0].gameObject.activeSelf);
    }

    [Fact]
    public void J38_ShowNearPlayer()
    {
        Common.BootGame();
        // The generator is seeded so that the random plant scales and flips come out the same on
        // every run, as long as they are drawn from UnityEngine.Random. Without the seed, the
        // counted range below could fail now and then.
        Random.InitState(1);
        EnableAndDisableOnEnter room = null;
        SpotlightFollower spot = null;
        Foliage[] plants = new Foliage[40];
        Host.Build(() =>
        {
            room = Area<EnableAndDisableOnEnter>(At(40, 0), 2);
            room.EnableHolder = World.NewObject("Holder", room.transform, At(40, 0)).transform;
            World.NewObject("Lamp", room.EnableHolder);
            World.NewObject("Rug", room.EnableHolder);
            spot = Area<SpotlightFollower>(At(80, 0), 6);
            spot.spotlight = World.NewObject("Light", null, At(78, -2));
            for (int i = 0; i < plants.Length; i++)
            {
                // The first two plants sit at x 3 and x 20 (3 + 1 * 17), on either side of the
                // player. The other 38 are parked at x -100, one every 2 units up y, and only
                // serve as a sample for the scale checks.
                plants[i] = Area<Foliage>(i < 2 ? At(3 + i * 17, 0) : At(-100, i * 2), 1);
                plants[i].obj = World.NewObject("Leaves", plants[i].transform);
            }
        });
        Host.RunFrames(2);
        // After start-up the room's contents and the light are off. The plant at x 3, near the
        // origin, is shown and the one at x 20 is hidden.
        Assert.False(room.EnableHolder.GetChild(1).gameObject.activeSelf);
        Assert.False(spot.spotlight.activeSelf);
        Assert.True(plants[0].obj.activeSelf);
        Assert.False(plants[1].obj.activeSelf);
        // Each plant must get a height between 0.85 and 1.15, with the same size on x but
        // sometimes a negative sign. Of 40 plants about 20 are expected to be mirrored, and 12 to
        // 28 allows for the spread.
        int mirrored = 0;
        foreach (Foliage plant in plants)
        {
            Vector3 scale = plant.transform.localScale;
            Assert.InRange(scale.y, 0.85f, 1.15f);
            Assert.Equal(scale.y, Mathf.Abs(scale.x));
            mirrored += scale.x < 0 ? 1 : 0;
        }
        Assert.InRange(mirrored, 12, 28);
        // Two far plants must differ, so the scale is drawn per plant rather than shared.
        Assert.NotEqual(plants[2].transform.localScale.y, plants[3].transform.localScale.y);

        // At x 20 the shown plant swaps: the one at 3 is now 17 away and hidden, and the one at 20
        // is under the player.
        MoveTo(At(20, 0), 0.1f);
        Assert.False(plants[0].obj.activeSelf);
        Assert.True(plants[1].obj.activeSelf);

        MoveTo(At(40, 0), 0.1f);
        Assert.True(room.EnableHolder.GetChild(0).gameObject.activeSelf && room.EnableHolder.GetChild(1).gameObject.activeSelf);
        MoveTo(At(0, 0), 0.1f);
        Assert.False(room.EnableHolder.GetChild(0).gameObject.activeSelf);

        // The light starts at (78, -2), about 4.24 units from (81, 1), since the root of 9 + 9 is
        // 4.24. Still being 1 to 4 away after 0.1 s shows that it glides rather than jumps.
        MoveTo(At(81, 1), 0.1f);
        float gap = Vector3.Distance(spot.spotlight.transform.position, At(81, 1));
        Assert.True(spot.spotlight.activeSelf);
        Assert.InRange(gap, 1, 4);
        // Three more seconds must bring it within 0.05 of the player, so it keeps following until
        // it arrives.
        Host.RunSeconds(3);
        Assert.True(Vector3.Distance(spot.spotlight.transform.position, At(81, 1)) < 0.05f);
        MoveTo(At(0, 0), 0.1f);
        Assert.False(spot.spotlight.activeSelf);
    }

    [Fact]
    public void J38_SetUpOnStart()
    {
        Common.BootGame();
        Sprite[] looks = { World.NewSprite("Reed"), World.NewSprite("Fern") };
        EnvironmentSway[] sways = new EnvironmentSway[10];
        AutomaticallySetupScene setup = null;
        AudioClip rain = World.Clip("Rain", 30);
        Host.Build(() =>
        {
            for (int i = 0; i < sways.Length; i++)
            {
                GameObject go = World.NewObject("Reeds", null, At(-50, i));
                World.Add<Animator>(go);
                sways[i] = World.Add<EnvironmentSway>(go);
                // SetField fills the sr and sprites fields by name, because the test cannot assign
                // them directly.
                Host.SetField(sways[i], "sr", World.Add<SpriteRenderer>(go));
                Host.SetField(sways[i], "sprites", looks);
            }
            setup = World.Add<AutomaticallySetupScene>(World.NewObject("Setup"));
            setup.allObjects = new GameObject[] { World.NewObject("Rooms"), World.NewObject("Lights") };
            setup.allObjects[0].SetActive(false);
            setup.allObjects[1].SetActive(false);
            SetSceneAmbience ambience = World.Add<SetSceneAmbience>(World.NewObject("Ambience"));
            Host.SetField(ambience, "ambience", rain);
        });
        Host.RunFrames(2);
        // Each sway must get an animator speed in 0.8 to 1.2 and one of the two sprites. Any
        // sprite that differs from the first sway's sets both, which shows both looks are in use,
        // and two speeds must differ.
        bool both = false;
        foreach (EnvironmentSway sway in sways)
        {
            Assert.InRange(sway.GetComponent<Animator>().speed, 0.8f, 1.2f);
            Assert.Contains(sway.GetComponent<SpriteRenderer>().sprite, looks);
            both |= sway.GetComponent<SpriteRenderer>().sprite != sways[0].GetComponent<SpriteRenderer>().sprite;
        }
        Assert.True(both);
        Assert.NotEqual(sways[0].GetComponent<Animator>().speed, sways[1].GetComponent<Animator>().speed);
        Assert.True(setup.allObjects[0].activeSelf && setup.allObjects[1].activeSelf);
        // The scene's ambience clip must end up on SFXManager's shared source and be playing.
        Assert.Same(rain, SFXManager.instance.mainAmbience.clip);
        Assert.True(SFXManager.instance.mainAmbience.isPlaying);

        PlayerMother player = PlayerMother.instance;
        // The player is turned to face up first, so the marker's turn to face down can be seen.
        player.dir = Actor.Direction.Up;
        player.UpdateDirection(Actor.Direction.Up);
        GameObject marker = World.NewObject("Spawn", null, At(5, 5));
        // The component is added while the marker is inactive, which in Unity holds back its
        // enable-time code. Activating the marker afterwards is therefore the moment it acts, as
        // when a scene turns its spawn marker on.
        marker.SetActive(false);
        World.Add<SetPlayerPosition>(marker);
        marker.SetActive(true);
        // On activation the player must stand on the marker and face down with the first head
        // sprite, and the marker must switch itself off again.
        Assert.Equal(At(5, 5), player.transform.position);
        Assert.Equal(Actor.Direction.Down, player.dir);
        Assert.Same(World.Get<Sprite[]>(player, "Heads")[0], World.Get<SpriteRenderer>(player, "Head").sprite);
        Assert.False(marker.activeSelf);

        // Called where the animation's events would call them.
        EnableDisableAnimationEvent flash = World.Add<EnableDisableAnimationEvent>(World.NewObject("Flash"));
        flash.ObjectOff();
        Assert.False(flash.gameObject.activeSelf);
        // ObjectOn is a plain method call, so it still runs on the now inactive object and turns
        // it back on.
        flash.ObjectOn();
        Assert.True(flash.gameObject.activeSelf);
    }

    [Fact]
    public void J39_OutOfBounds()
    {
        Common.BootGame();
        OutofBounds edge = null;
        Host.Build(() =>
        {
            // The area spans 37 to 43 on x, and a reset sends the player to (2, 0).
            edge = Area<OutofBounds>(At(40, 0), 6);
            World.Add<SpriteRenderer>(edge.gameObject);
            edge.resetPosition = At(2, 0);
        });
        Image overlay = UIManager.instance.outofbounds;
        Host.RunFrames(2);
        // At start the overlay is transparent and the area's own renderer is set to Color.clear.
        Assert.Equal(0, overlay.color.a);
        Assert.Equal(Color.clear, edge.GetComponent<SpriteRenderer>().color);

        // After 2 s inside, the overlay is at about half, 0.48 to 0.52. Together with 0.95 to 1
        // after 3.9 s below, that points to alpha rising about 0.25 a second.
        MoveTo(At(40, 0), 2);
        Assert.InRange(overlay.color.a, 0.48f, 0.52f);
        // Leaving early clears it, and the next stay starts again from clear.
        MoveTo(At(0, 0), 0.1f);
        Assert.Equal(0, overlay.color.a);
        MoveTo(At(40, 0), 3.9f);
        Assert.InRange(overlay.color.a, 0.95f, 1);
        // At 3.9 s the player has not been moved yet, and another 0.2 s, 4.1 s in total, must send
        // them to the reset position.
        Assert.Equal(At(40, 0), PlayerMother.instance.transform.position);
        Host.RunSeconds(0.2f);
        Assert.Equal(At(2, 0), PlayerMother.instance.transform.position);
        Vector3 camera = Camera.main.transform.position;
        // The camera is compared on x and y only, so its depth plays no part.
        Assert.True(camera.x == At(2, 0).x && camera.y == At(2, 0).y);
        Assert.Equal(0, overlay.color.a);
    }

    // The sprite of every cell in a 40 x 40 square, read twice: a cell keeps its sprite.
    static int[] Counts(Tile tile, Sprite[] sprites)
    {
        // counts[i] is the number of the 1600 cells given sprites[i]. A sprite not in the array
        // would give IndexOf -1 and throw.
        int[] counts = new int[sprites.Length];
        for (int x = -20; x < 20; x++)
        {
            for (int y = -20; y < 20; y++)
            {
                TileData first = new TileData();
                TileData again = new TileData();
                tile.GetTileData(new Vector3Int(x, y, 0), new ITilemap(), ref first);
                // Another cell, (y, x), is read into again before (x, y) is read a second time.
                // That proves the sprite depends on the cell's position and not on what the
                // previous call left behind.
                tile.GetTileData(new Vector3Int(y, x, 0), new ITilemap(), ref again);
                tile.GetTileData(new Vector3Int(x, y, 0), new ITilemap(), ref again);
                Assert.Same(first.sprite, again.sprite);
                counts[System.Array.IndexOf(sprites, first.sprite)]++;
            }
        }
        return counts;
    }

    /// <summary>
    /// Each sprites[i] is paired with weights[i], and only as many sprites as weights are used.
    /// With three weights the fourth sprite is never part of the tile.
    /// </summary>
    static WeightedRandomTile Weighted(Sprite[] sprites, params int[] weights)
    {
        WeightedRandomTile tile = new WeightedRandomTile();
        tile.Sprites = new WeightedSprite[weights.Length];
        for (int i = 0; i < weights.Length; i++)
        {
            tile.Sprites[i] = new WeightedSprite { Sprite = sprites[i], Weight = weights[i] };
        }
        return tile;
    }

    [Fact]
    public void J40_Tiles()
    {
        // The tiles are asked directly through GetTileData, and no scene objects are built for
        // them.
        Common.Boot();
        Sprite[] sprites = { World.NewSprite("Grass"), World.NewSprite("Moss"), World.NewSprite("Dirt"), World.NewSprite("Stones") };
        RandomTile random = new RandomTile();
        random.m_Sprites = sprites;
        // The 1600 cells spread over four sprites give 400 each on average, and 300 to 500 allows
        // for the randomness.
        foreach (int count in Counts(random, sprites))
        {
            Assert.InRange(count, 300, 500);
        }

        // A zero weight is never picked.
        int[] weighted = Counts(Weighted(sprites, 3, 0, 1), sprites);
        Assert.Equal(0, weighted[1]);
        // With weights 3, 0 and 1, dirt is expected on a quarter of 1600, that is 400, and 320 to
        // 480 allows for spread. Grass plus dirt must cover all 1600 cells, so the fourth sprite
        // never shows either.
        Assert.InRange(weighted[2], 320, 480);
        Assert.Equal(1600, weighted[0] + weighted[2]);
    }

    // A person with a body, head, body and legs drawn from the named sheet.
    static T NewPerson<T>(string sheet, Vector3 position) where T : Human
    {
        World.Sheet(sheet);
        GameObject go = World.NewObject(sheet, null, position);
        T person = World.Add<T>(go);
        // The body's size and mass are shared by every person built here.
        person.rb = World.Body(go, 0.8f, 0.8f, 2);
        person.fullAni = World.Add<Animator>(go);
        // The sheet name is stored as SpriteSheetPath, and the sprite names checked later (Son_0,
        // Mom_7) come from that sheet.
        Host.SetField(person, "SpriteSheetPath", sheet);
        foreach (string part in new string[] { "Head", "Body", "LegLeft", "LegRight" })
        {
            // Each part is both named after the field and assigned to it by name, so the Head
            // field holds the child called Head.
            Host.SetField(person, part, Part(part, go.transform));
        }
        return person;
    }

    [Fact]
    public void J41_NPCs()
    {
        Common.BootGame();
        Son son = null;
        ClaireMom mom = null;
        Host.Build(() =>
        {
            son = NewPerson<Son>("Son", At(-20, 0));
            Host.SetField(son, "HeadExtra", Part("HeadExtra", son.transform));
            mom = NewPerson<ClaireMom>("Mom", At(-25, 0));
            // A sheet without hats (12 entries) sets her up all the same, with no error.
            Host.RegisterAssets("SpriteSheets/Mom", Resources.LoadAll("SpriteSheets/Mom")[..12]);
        });
        SpriteRenderer head = World.Get<SpriteRenderer>(son, "Head");
        // Console.Error is swapped for a StringWriter for one second of play and put back before
        // the assert. Any line containing "Error:" written during start-up is caught this way, and
        // the real stream is restored.
        System.IO.TextWriter stderr = System.Console.Error;
        System.IO.StringWriter log = new System.IO.StringWriter();
        System.Console.SetError(log);
        Host.RunSeconds(1);
        System.Console.SetError(stderr);
        Assert.DoesNotContain("Error:", log.ToString());
        // Without input the son stands still, with head Son_0 and a Walk value of 0.
        Assert.Equal(At(-20, 0), son.transform.position);
        Assert.Equal("Son_0", head.sprite.name);
        Assert.Equal(0, son.fullAni.GetFloat("Walk"));

        // Space is held for two frames, and the son's reaction is measured over the next two
        // seconds.
        Host.Press(KeyCode.Space);
        Host.RunFrames(2);
        Host.Release(KeyCode.Space);
        Host.RunSeconds(1);
        float y = son.transform.position.y;
        Host.RunSeconds(1);
        // One second after release y must be over 1 above the start, and a second later over 2
        // above that. So the son keeps walking up at more than 2 units a second by then, with x
        // unchanged.
        Assert.True(son.transform.position.y > y + 2 && y > At(-20, 0).y + 1);
        Assert.Equal(At(-20, 0).x, son.transform.position.x);
        Assert.Equal("Son_1", head.sprite.name);
        // Its head extra, one sprite for all sides, leaves the rest of the turn to be done.
        Assert.Equal("Son_5", World.Get<SpriteRenderer>(son, "Body").sprite.name);
        Assert.True(son.fullAni.GetFloat("Walk") > 2);

        // Even with the 12-entry sheet, Mom's arrays are filled from her sheet, with Heads
        // starting at Mom_0 and LegsRight at Mom_7.
        Assert.Equal("Mom_0", World.Get<Sprite[]>(mom, "Heads")[0].name);
        Assert.Equal("Mom_7", World.Get<Sprite[]>(mom, "LegsRight")[0].name);
    }

    [Fact]
    public void J42_Achievements()
    {
        Common.BootGame();
        UnlockAchievement first = null;
        UnlockAchievement second = null;
        Host.Build(() =>
        {
            first = Area<UnlockAchievement>(At(20, 0), 2);
            first.AchievementID = "ACH_FIRST";
            second = Area<UnlockAchievement>(At(40, 0), 2);
            second.AchievementID = "ACH_SECOND";
        });
        bool unlocked;
        // Entering the first box must unlock its ID and turn the box off.
        MoveTo(At(20, 0), 0.2f);
        SteamUserStats.GetAchievement("ACH_FIRST", out unlocked);
        Assert.True(unlocked);
        Assert.False(first.gameObject.activeSelf);
        // One that is unlocked already is not stored again.
        SteamScript.instance.UnlockAchievement("ACH_FIRST");
        // HostStores counts the stores made through SteamUserStats, and it must still be 1 after
        // the repeat unlock.
        Assert.Equal(1, SteamUserStats.HostStores);

        // Once the SteamScript object is destroyed, entering the second box unlocks nothing, and
        // the box must stay active.
        Object.Destroy(SteamScript.instance.gameObject);
        MoveTo(At(40, 0), 0.2f);
        SteamUserStats.GetAchievement("ACH_SECOND", out unlocked);
        Assert.False(unlocked);
        Assert.True(second.gameObject.activeSelf);
    }
}
