using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Jobs J30 to J37: the enemies, each in the example's world with its wander points, agent, line
/// of sight and hit box.
/// </summary>
public class EnemyTests
{
    static PlayerMother Player
    {
        get { return PlayerMother.instance; }
    }

    // An enemy of kind T built as a scene holds it, walking its points in turn, and started.
    static T Spawn<T>(Vector3 at, params Vector3[] points) where T : ChaseEnemyBehaviour
    {
        T enemy = null;
        Host.Build(() =>
        {
            enemy = World.NewEnemy<T>("Enemy", at, points);
            enemy.IsWanderRandom = false;
        });
        Host.RunFrames(2);
        return enemy;
    }

    // Runs frames until done or max seconds have passed; the seconds it took.
    static float Until(System.Func<bool> done, float max)
    {
        float t = 0;
        while (!done() && t < max)
        {
            Host.Frame();
            t += 1 / 60f;
        }
        return t;
    }

    // The player hides in a locker built where they stand, as its Interact does.
    static void Hide()
    {
        HidingSpot spot = World.Add<HidingSpot>(World.NewObject("Locker", null, Player.transform.position));
        spot.uiSpot = spot.transform;
        World.Add<SpriteRenderer>(spot.gameObject);
        World.Trigger(spot.gameObject, 1, 1);
        Host.RunSeconds(1.1f);
        Host.PressButton("Interact");
        Host.RunFrames(3);
        Host.ReleaseButton("Interact");
        Assert.Equal(PlayerStates.Hiding, Player.state);
    }

    static GameObject Wall(Vector3 at, float width, float height)
    {
        GameObject wall = World.NewObject("Wall", null, at);
        wall.layer = World.ObstacleLayer;
        wall.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return wall;
    }

    [Fact]
    public void J30_ChaseEnemy()
    {
        Common.BootGame();
        ChaseEnemyBehaviour enemy = Spawn<ChaseEnemyBehaviour>(new Vector3(-3, -6, 0), new Vector3(-3, -6, 0), new Vector3(3, -6, 0));
        NavMeshAgent2D agent = World.Get<NavMeshAgent2D>(enemy, "agent");

        // It waits 2 to 4 s at its first point, then walks to the next and stops within 2 units.
        Assert.InRange(Until(() => agent.speed > 0, 5), 1.9f, 4);
        Assert.Equal(new Vector3(3, -6, 0), enemy.target);
        Assert.Equal(enemy.walkSpeed, agent.speed);
        Until(() => agent.speed == 0, 3);
        Assert.InRange(Vector3.Distance(enemy.transform.position, enemy.target), 1.9f, 2);

        // The player walks into its cone of sight: it runs at the player with the chase clip.
        Host.SetAxis("Horizontal", 1);
        Until(() => Player.transform.position.x > 6, 5);
        Host.SetAxis("Horizontal", 0);
        Assert.True(Until(() => enemy.state == EnemyStates.Chase, 10) < 10);
        Host.Frame();
        Assert.Equal(enemy.runSpeed, agent.speed);
        Assert.Equal(enemy.chaseClip, enemy.audioSource.clip);
        Assert.True(enemy.audioSource.isPlaying);
        Assert.True(Until(() => Vector3.Distance(enemy.transform.position, Player.transform.position) < 0.5f, 5) < 5);

        // Out of the player's view it is turned off; back in view it is shown, wandering.
        Vector3 at = Player.transform.position;
        Player.transform.position = at + new Vector3(0, 20, 0);
        Host.RunFrames(3);
        Assert.False(enemy.gameObject.activeSelf);
        Player.transform.position = at + new Vector3(0, 6, 0);
        Host.RunFrames(3);
        Assert.True(enemy.gameObject.activeSelf);
        Assert.Equal(EnemyStates.Wander, enemy.state);
    }

    [Fact]
    public void J30_SightLostAndHiding()
    {
        Common.BootGame();
        // Two points within 2 units: it stands, looking down and up in turn; a wall hides the player.
        GameObject wall = Wall(new Vector3(0, -3, 0), 6, 4);
        ChaseEnemyBehaviour enemy = Spawn<ChaseEnemyBehaviour>(new Vector3(0, -6, 0), new Vector3(0, -6, 0), new Vector3(0, -4.5f, 0));
        LineOfSight los = World.Get<LineOfSight>(enemy, "los");
        los.loseTimerMax = 0.5f;
        Host.RunSeconds(8);
        Assert.Equal(EnemyStates.Wander, enemy.state);

        // In clear sight it chases; behind the wall again for loseTimerMax it wanders.
        wall.SetActive(false);
        Assert.True(Until(() => enemy.state == EnemyStates.Chase, 10) < 10);
        wall.SetActive(true);
        Assert.InRange(Until(() => enemy.state == EnemyStates.Wander, 2), 0.45f, 0.8f);

        // The player steps up to it and it chases; the player hides in a locker there: it searches
        // where they were for searchMax s, then wanders.
        Player.transform.position = enemy.transform.position + new Vector3(0, 1.5f, 0);
        HidingSpot spot = World.Add<HidingSpot>(World.NewObject("Locker", null, Player.transform.position));
        spot.uiSpot = spot.transform;
        World.Add<SpriteRenderer>(spot.gameObject);
        World.Trigger(spot.gameObject, 1, 1);
        Host.RunSeconds(1.2f);
        Assert.Equal(EnemyStates.Chase, enemy.state);
        Host.PressButton("Interact");
        Host.RunFrames(2);
        Host.ReleaseButton("Interact");
        Assert.Equal(PlayerStates.Hiding, Player.state);
        Assert.True(Until(() => enemy.state == EnemyStates.Search, 1) < 1);
        float searched = Until(() => enemy.state == EnemyStates.Wander, 8);
        Assert.True(Vector3.Distance(enemy.transform.position, Player.lastKnownPosition) <= 1);
        Assert.InRange(searched, enemy.searchMax - 0.1f, enemy.searchMax + 0.5f);
    }

    [Fact]
    public void J30_TrappedAndSaved()
    {
        Common.Boot();
        SceneManager.LoadScene("Test_NewArea");
        Host.RunFrames(2);
        ChaseEnemyBehaviour enemy = Object.FindObjectsOfType<ChaseEnemyBehaviour>(true)[0];
        Vector3 trap = enemy.transform.position + new Vector3(0, -1.5f, 0);

        // The player lays a bear trap close to it; it chases the player into it and is held there.
        Player.transform.position = trap;
        Item bearTrap = Object.Instantiate(Resources.Load<Item>("BearTrap"));
        bearTrap.Initialize();
        bearTrap.UseItem(Player);
        Assert.True(Until(() => enemy.state == EnemyStates.Trapped, 2) < 2);
        Player.transform.position = trap + new Vector3(0, -5, 0);
        Host.RunSeconds(2);
        Assert.Equal(EnemyStates.Trapped, enemy.state);
        Assert.Equal(trap, enemy.transform.position);

        // Saved with the game, it is back in the trap when the game starts again.
        SaveManager.instance.SaveGame();
        Common.Restart("Test_NewArea");
        enemy = Object.FindObjectsOfType<ChaseEnemyBehaviour>(true)[0];
        Host.RunSeconds(1);
        Assert.Equal(EnemyStates.Trapped, enemy.state);
        Assert.True(Vector3.Distance(trap, enemy.transform.position) < 0.1f);
    }

    [Fact]
    public void J31_Killer()
    {
        Common.BootGame();
        // It stands looking down at its two points below, away from the player.
        KillerEnemyBehaviour killer = Spawn<KillerEnemyBehaviour>(new Vector3(-7, -4, 0), new Vector3(-7, -5, 0), new Vector3(-7, -5.5f, 0));
        Assert.Equal("KnifeBloody", killer.equippedItem.itemName);
        Assert.NotSame(Resources.Load<Item>("KnifeBloody"), killer.equippedItem);
        Assert.Equal(killer.equippedItem.sprite, killer.itemSpriteRenderer.sprite);
        Assert.Equal(killer.nearbyClip, killer.audioSource.clip);
        Assert.True(killer.audioSource.isPlaying);

        // Sprinting in a safe zone, the player's sound goes off each step: it does not hear them.
        GameObject zone = World.NewObject("SafeZone", null, Vector3.zero);
        World.Add<KillerSafeZone>(zone);
        World.Trigger(zone, 12, 12);
        Host.PressButton("Sprint");
        Host.SetAxis("Horizontal", -1);
        Host.RunSeconds(1.2f);
        Assert.Equal(EnemyStates.Wander, killer.state);

        // Out of it, the sound reaches the killer and it searches, with the chase clip.
        zone.SetActive(false);
        Host.SetAxis("Horizontal", -1);
        Assert.True(Until(() => killer.state == EnemyStates.Search, 2) < 2);
        Host.ReleaseButton("Sprint");
        Host.SetAxis("Horizontal", 0);
        Host.Frame();
        Assert.Equal(killer.chaseClip, killer.audioSource.clip);

        // It chases; within 3 units it swings, and its knife's hit box hurts the player.
        Assert.True(Until(() => killer.state == EnemyStates.Chase, 5) < 5);
        Assert.True(Until(() => killer.itemAni.GetBool("EnemySwing"), 5) < 5);
        Assert.True(Vector3.Distance(killer.transform.position, Player.transform.position) <= 3);
        Until(() => Vector3.Distance(killer.transform.position, Player.transform.position) < 0.5f, 3);
        Collider2D knife = killer.itemAni.GetComponent<Collider2D>();
        knife.enabled = true;
        Host.RunFrames(2);
        knife.enabled = false;
        ItemEvents events = killer.itemAni.GetComponent<ItemEvents>();
        events.EnemyAttack();
        events.EndEnemyAttack();
        Assert.Equal(80, Player.hitBehaviour.health);
        Assert.False(killer.isUsingItem);
    }

    [Fact]
    public void J32_MothAndTeeth()
    {
        Common.BootGame();
        MothEnemyBehaviour moth = null;
        TeethEnemyBehaviour teeth = null;
        Host.Build(() =>
        {
            moth = World.NewEnemy<MothEnemyBehaviour>("Moth", new Vector3(-15, 3, 0), new Vector3(-15, 3, 0));
            moth.MothBody = World.Add<SpriteRenderer>(World.NewObject("MothBody", moth.transform, moth.transform.position));
            moth.audio = moth.audioSource;
            moth.wanderSound = World.Clip("MothWander", 5);
            moth.chaseSound = World.Clip("MothChase", 5);
            teeth = World.NewEnemy<TeethEnemyBehaviour>("Teeth", new Vector3(-15, -3, 0), new Vector3(-15, -3, 0));
            teeth.audio = teeth.audioSource;
            teeth.wanderSound = World.Clip("TeethWander", 5);
            teeth.chaseSound = World.Clip("TeethChase", 5);
        });
        Host.RunSeconds(3);
        Assert.Equal(EnemyStates.Wander, moth.state);
        Assert.Equal(moth.wanderSound, moth.audio.clip);

        // The player comes within 10 units of the moth, 6.5 of the teeth: both chase with their
        // sounds; the moth, its first cooldown over, attacks; the teeth within 5.
        Player.transform.position = new Vector3(-9, 0, 0);
        Host.RunFrames(2);
        Assert.Equal(EnemyStates.Chase, moth.state);
        Assert.Equal(moth.chaseSound, moth.audio.clip);
        Assert.True(moth.fullAni.GetBool("Attack"));
        Assert.Equal(EnemyStates.Wander, teeth.state);
        Player.transform.position = new Vector3(-10, 0, 0);
        Host.RunFrames(2);
        Assert.Equal(EnemyStates.Chase, teeth.state);
        Assert.Equal(teeth.chaseSound, teeth.audio.clip);
        Assert.False(teeth.fullAni.GetBool("Attack"));
        Until(() => teeth.fullAni.GetBool("Attack"), 3);
        Assert.True(Vector3.Distance(teeth.transform.position, Player.transform.position) <= 5);

        // AttackDone (the attack's last frame) starts a 5 s cooldown for each.
        moth.AttackDone();
        teeth.AttackDone();
        Assert.InRange(Until(() => moth.fullAni.GetBool("Attack") && teeth.fullAni.GetBool("Attack"), 6), 4.9f, 5.1f);
        moth.AttackDone();
        teeth.AttackDone();

        // Far off, both give up after 10 s; near again they chase until the player hides.
        Player.transform.position = new Vector3(15, 0, 0);
        Assert.InRange(Until(() => moth.state == EnemyStates.Wander, 12), 9.9f, 10.1f);
        Assert.Equal(EnemyStates.Wander, teeth.state);
        Player.transform.position = teeth.transform.position + new Vector3(3, 3, 0);
        Host.RunFrames(2);
        Assert.Equal(EnemyStates.Chase, moth.state);
        Assert.Equal(EnemyStates.Chase, teeth.state);
        Hide();
        Host.RunFrames(2);
        Assert.Equal(EnemyStates.Wander, moth.state);
        Assert.Equal(EnemyStates.Wander, teeth.state);
    }

    [Fact]
    public void J33_MimicAndWorm()
    {
        Common.BootGame();
        MimicEnemyBehaviour mimic = null;
        WormEnemyBehaviour worm = null;
        Host.Build(() =>
        {
            mimic = World.NewEnemy<MimicEnemyBehaviour>("Mimic", new Vector3(-6, 0, 0));
            mimic.mimicOpensfx = World.Clip("MimicOpen", 1);
            mimic.woosh = World.Clip("Woosh", 0.5f);
            worm = World.NewEnemy<WormEnemyBehaviour>("Worm", new Vector3(8, 0, 0));
            worm.mimicOpensfx = mimic.mimicOpensfx;
            worm.woosh = mimic.woosh;
        });
        Host.RunSeconds(1);
        Assert.False(mimic.fullAni.GetBool("Attack"));

        // Within 4 units the mimic opens with its sound; MimicAttack throws it at the player.
        Host.SetAxis("Horizontal", -1);
        Until(() => mimic.fullAni.GetBool("Attack"), 3);
        Host.SetAxis("Horizontal", 0);
        Assert.InRange(Vector3.Distance(mimic.transform.position, Player.transform.position), 3.8f, 4);
        Assert.Equal("StatueOpenUp", mimic.fullAni.currentState);
        Assert.True(Playing(mimic.mimicOpensfx));
        mimic.MimicAttack();
        Host.RunFrames(2);
        Assert.True(mimic.rb.velocity.x > 3);
        Assert.Equal(270, mimic.newRot);
        mimic.AttackDone();
        Assert.False(mimic.fullAni.GetBool("Attack"));
        mimic.hitBehaviour.health = 0;
        Host.Frame();
        Assert.False(mimic.gameObject.activeSelf);

        // The worm, within 6 units once its timer is up, prepares; SetRotation turns it to face the
        // player over about a second, and MimicAttack lunges.
        Player.transform.position = worm.transform.position + new Vector3(0, -5, 0);
        Assert.True(Until(() => worm.fullAni.GetBool("Attack"), 4) < 4);
        Assert.Equal("WormPrepare", worm.fullAni.currentState);
        Vector3 toPlayer = Player.transform.position - worm.transform.position;
        float facing = Mathf.Atan2(toPlayer.y, toPlayer.x) * Mathf.Rad2Deg;
        worm.SetRotation();
        Host.RunFrames(2);
        Assert.InRange(worm.transform.eulerAngles.z, 1, 170);
        Host.RunSeconds(1);
        Assert.Equal(facing + 270, worm.transform.eulerAngles.z, 2);
        worm.MimicAttack();
        Host.RunFrames(2);
        Assert.True(worm.rb.velocity.y < -3);
        worm.AttackDone();
        Assert.False(worm.fullAni.GetBool("Attack"));
        worm.hitBehaviour.health = 0;
        Host.Frame();
        Assert.False(worm.gameObject.activeSelf);
    }

    [Fact]
    public void J34_Snake()
    {
        Common.BootGame();
        SnakeBodyMove snake = null;
        Host.Build(() =>
        {
            snake = World.NewEnemy<SnakeBodyMove>("Snake", new Vector3(0, -6, 0), new Vector3(-8, -6, 0), new Vector3(8, -6, 0));
            snake.IsWanderRandom = false;
            snake.light = World.NewObject("Light", snake.transform, snake.transform.position);
            snake.parts.Add(snake.transform);
            for (int i = 1; i <= 2; i++)
            {
                GameObject part = World.NewObject("Body" + i, null, new Vector3(1.5f * i, -6, 0));
                part.AddComponent<NavMeshAgent2D>();
                snake.parts.Add(part.transform);
            }
        });
        NavMeshAgent2D agent = World.Get<NavMeshAgent2D>(snake, "agent");
        Transform body = snake.parts[1];
        Player.transform.position = new Vector3(0, 6, 0);

        // Wandering left, the head faces its point and moves by its agent; the body trails it.
        Host.RunSeconds(0.5f);
        Assert.Equal(new Vector2(-8, -6), agent.destination);
        Assert.Equal(snake.walkSpeed, agent.speed);
        Assert.Equal(90, snake.transform.eulerAngles.z, 2);
        Assert.True(snake.transform.position.x < -1);
        Assert.True(body.position.x > snake.transform.position.x);

        // At its point it waits; the part behind comes up to it and stays put within 1.25.
        Host.RunSeconds(2.5f);
        Assert.Equal(new Vector3(-8, -6, 0), snake.transform.position);
        Vector3 rest = body.position;
        Assert.InRange(Vector3.Distance(rest, snake.transform.position), 1, 1.25f);
        Host.RunSeconds(0.5f);
        Assert.Equal(rest, body.position);

        // A player coming within 3.5 units starts the chase, its light on, at attack speed within 5.
        Player.transform.position = snake.transform.position + new Vector3(2.5f, 1, 0);
        Host.RunFrames(2);
        Assert.Equal(EnemyStates.Chase, snake.state);
        Assert.True(snake.light.activeSelf);
        Assert.Equal(snake.attackSpeed, agent.speed);
        Player.transform.position = snake.transform.position + new Vector3(7, 0, 0);
        Host.RunFrames(2);
        Assert.Equal(snake.runSpeed, agent.speed);
        Assert.Equal(270, snake.transform.eulerAngles.z, 1);

        // The player hides: it wanders again, its light off.
        Hide();
        Host.RunFrames(2);
        Assert.Equal(EnemyStates.Wander, snake.state);
        Assert.False(snake.light.activeSelf);
    }

    [Fact]
    public void J35_Shooter()
    {
        Common.BootGame();
        EnemyShootBehaviour shooter = null;
        Host.Build(() =>
        {
            shooter = World.NewEnemy<EnemyShootBehaviour>("Shooter", new Vector3(-8, 0, 0));
            shooter.bulletCount = 3;
            shooter.shootSfx = World.Clip("Shoot", 0.5f);
        });
        // A wall on the third bullet's way.
        GameObject wall = World.NewObject("Wall", null, new Vector3(1.4f, 3.4f, 0));
        wall.tag = "DestroyBullet";
        World.Trigger(wall, 1, 1);

        // After shootTimerMax s it fires three bullets at the player, 10 degrees apart.
        Assert.InRange(Until(() => Bullets().Count > 0, 5), shooter.shootTimerMax - 0.1f, shooter.shootTimerMax + 0.1f);
        List<HellBullet> bullets = Bullets();
        Assert.Equal(3, bullets.Count);
        Assert.Equal("faceshoot", shooter.fullAni.currentState);
        Assert.True(Playing(shooter.shootSfx));
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(270 + i * 10, bullets[i].rot.eulerAngles.z, 2);
        }

        // The first flies at 12 units a second into the player: 25 damage (its item's), and it is gone.
        Host.RunSeconds(0.5f);
        System.Console.WriteLine("DBG " + bullets[0].transform.position + " " + bullets[1].transform.position + " " + Player.hitBehaviour.health);
        Host.RunSeconds(0.5f);
        System.Console.WriteLine("DBG " + bullets[0].transform.position + " " + bullets[0].gameObject.activeSelf + " " + bullets[1].transform.position + " " + Player.hitBehaviour.health);
        Host.RunSeconds(9);
        System.Console.WriteLine("DBG " + bullets[1].transform.position + " " + bullets[1].gameObject.activeSelf + " " + bullets[2].gameObject.activeSelf + " " + bullets[2].transform.position);
    }

    static List<HellBullet> Bullets()
    {
        return new List<HellBullet>(Object.FindObjectsOfType<HellBullet>());
    }

    // A sound effect playing through the SFXManager.
    static bool Playing(AudioClip clip)
    {
        foreach (AudioSource source in SFXManager.instance.GetComponentsInChildren<AudioSource>())
        {
            if (source.clip == clip && source.isPlaying)
            {
                return true;
            }
        }
        return false;
    }
}
