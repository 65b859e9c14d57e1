using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Jobs J30 to J37: the enemies in the example's world.
/// </summary>
public class EnemyTests
{
    static PlayerMother Player
    {
        get { return PlayerMother.instance; }
    }

    // An enemy walking its points in turn, built and started.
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

    // Runs frames until done (within max s); the seconds it took.
    static float Until(System.Func<bool> done, float max)
    {
        float t = 0;
        while (!done() && t < max)
        {
            Host.Frame();
            t += 1 / 60f;
        }
        Assert.True(done(), "timed out");
        return t;
    }

    // The player hides in a locker where they stand.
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

    [Fact]
    public void J30_ChaseEnemy()
    {
        Common.BootGame();
        ChaseEnemyBehaviour enemy = Spawn<ChaseEnemyBehaviour>(new Vector3(-3, -6, 0), new Vector3(-3, -6, 0), new Vector3(3, -6, 0));
        NavMeshAgent2D agent = World.Get<NavMeshAgent2D>(enemy, "agent");

        // It waits 2 to 4 s at its first point, walks to the next facing it, stops within 2 units.
        Assert.InRange(Until(() => agent.speed > 0, 5), 1.9f, 4);
        Assert.Equal(new Vector3(3, -6, 0), enemy.target);
        Until(() => agent.speed == 0, 3);
        Assert.InRange(Vector3.Distance(enemy.transform.position, enemy.target), 1.9f, 2);
        Assert.Equal(Actor.Direction.Right, enemy.dir);

        // The player walks into its cone of sight: it runs at them with the chase clip.
        Host.SetAxis("Horizontal", 1);
        Until(() => Player.transform.position.x > 6, 5);
        Host.SetAxis("Horizontal", 0);
        Until(() => enemy.state == EnemyStates.Chase, 10);
        Host.Frame();
        Assert.Equal(enemy.runSpeed, agent.speed);
        Assert.Equal(enemy.chaseClip, enemy.audioSource.clip);
        // It stops within 2 units of them.
        Until(() => Vector3.Distance(enemy.transform.position, Player.transform.position) <= 2, 5);
        Host.RunSeconds(0.5f);
        Assert.InRange(Vector3.Distance(enemy.transform.position, Player.transform.position), 1.8f, 2);

        // A hit stuns it for stunTimeMax; then it chases again.
        enemy.transform.position = Player.transform.position;
        Collider2D hand = Player.itemAni.GetComponent<Collider2D>();
        hand.enabled = true;
        Host.RunFrames(2);
        hand.enabled = false;
        Assert.Equal(EnemyStates.Stunned, enemy.state);
        Assert.InRange(Until(() => enemy.state != EnemyStates.Stunned, 3), enemy.stunTimeMax - 0.1f, enemy.stunTimeMax);
        Assert.Equal(EnemyStates.Chase, enemy.state);

        // Out of the player's view it is off; back in view it is on, wandering.
        Vector3 at = Player.transform.position;
        Common.MoveTo(at + new Vector3(0, 20, 0));
        Host.RunFrames(3);
        Assert.False(enemy.gameObject.activeSelf);
        Common.MoveTo(at + new Vector3(0, 6, 0));
        Host.RunFrames(3);
        Assert.True(enemy.gameObject.activeSelf);
        Assert.Equal(EnemyStates.Wander, enemy.state);
    }

    [Fact]
    public void J30_SightLostAndHiding()
    {
        Common.BootGame();
        // It stands by two points, looking down and up in turn; a wall hides the player.
        GameObject wall = World.NewObject("Wall", null, new Vector3(0, -3, 0));
        wall.layer = World.ObstacleLayer;
        wall.AddComponent<BoxCollider2D>().size = new Vector2(6, 4);
        ChaseEnemyBehaviour enemy = Spawn<ChaseEnemyBehaviour>(new Vector3(0, -6, 0), new Vector3(0, -6, 0), new Vector3(0, -4.5f, 0));
        World.Get<LineOfSight>(enemy, "los").loseTimerMax = 0.5f;
        Host.RunSeconds(8);
        Assert.Equal(EnemyStates.Wander, enemy.state);

        // In clear sight it chases; behind the wall for loseTimerMax it wanders.
        wall.SetActive(false);
        Until(() => enemy.state == EnemyStates.Chase, 10);
        wall.SetActive(true);
        Assert.InRange(Until(() => enemy.state == EnemyStates.Wander, 2), 0.45f, 0.8f);

        // Near, the player is chased and hides: it searches where they were, then wanders.
        Common.MoveTo(enemy.transform.position + new Vector3(0, 1.5f, 0));
        Host.Frame();
        Assert.Equal(EnemyStates.Chase, enemy.state);
        Hide();
        Until(() => enemy.state == EnemyStates.Search, 1);
        float searched = Until(() => enemy.state == EnemyStates.Wander, 8);
        Assert.True(Vector3.Distance(enemy.transform.position, Player.lastKnownPosition) <= 1);
        Assert.InRange(searched, enemy.searchMax - 0.1f, enemy.searchMax + 0.5f);
    }

    [Fact]
    public void J31_Killer()
    {
        Common.BootGame();
        // It looks down at its points, away from the player.
        KillerEnemyBehaviour killer = Spawn<KillerEnemyBehaviour>(new Vector3(-7, -4, 0), new Vector3(-7, -5, 0), new Vector3(-7, -5.5f, 0));
        Assert.Equal("KnifeBloody", killer.equippedItem.itemName);
        Assert.NotSame(Resources.Load<Item>("KnifeBloody"), killer.equippedItem);
        Assert.Equal(killer.equippedItem.sprite, killer.itemSpriteRenderer.sprite);
        Assert.Equal(killer.nearbyClip, killer.audioSource.clip);

        // In a safe zone the player's sound goes off each step: it does not hear them sprint.
        GameObject zone = World.NewObject("SafeZone", null, Vector3.zero);
        World.Add<KillerSafeZone>(zone);
        World.Trigger(zone, 12, 12);
        Host.PressButton("Sprint");
        Host.SetAxis("Horizontal", -1);
        Host.RunSeconds(1.2f);
        Assert.Equal(EnemyStates.Wander, killer.state);

        // Out of it, the sound reaches it: it searches where it heard them, with the chase clip.
        zone.SetActive(false);
        Until(() => killer.state == EnemyStates.Search, 2);
        Host.ReleaseButton("Sprint");
        Host.SetAxis("Horizontal", 0);
        Host.Frame();
        Assert.Equal(killer.chaseClip, killer.audioSource.clip);
        Assert.True(Vector3.Distance(killer.target, Player.transform.position) < 0.5f);

        // It chases; within 3 units it swings, and its knife's hit box hurts the player.
        Until(() => killer.state == EnemyStates.Chase, 5);
        Until(() => killer.itemAni.GetBool("EnemySwing"), 5);
        Assert.InRange(Vector3.Distance(killer.transform.position, Player.transform.position), 2.8f, 3);
        Until(() => Vector3.Distance(killer.transform.position, Player.transform.position) <= 2, 3);
        Collider2D knife = killer.itemAni.GetComponent<Collider2D>();
        knife.enabled = true;
        Host.RunFrames(2);
        knife.enabled = false;
        ItemEvents events = killer.itemAni.GetComponent<ItemEvents>();
        events.EnemyAttack();
        events.EndEnemyAttack();
        Assert.Equal(80, Player.hitBehaviour.health);
    }

    [Fact]
    public void J32_MothAndTeeth()
    {
        Common.BootGame();
        MothEnemyBehaviour moth = null;
        TeethEnemyBehaviour teeth = null;
        Host.Build(() =>
        {
            moth = World.NewEnemy<MothEnemyBehaviour>("Moth", new Vector3(-19, 3, 0), new Vector3(-19, 3, 0));
            moth.MothBody = World.Add<SpriteRenderer>(World.NewObject("MothBody", moth.transform, moth.transform.position));
            teeth = World.NewEnemy<TeethEnemyBehaviour>("Teeth", new Vector3(-15, -3, 0), new Vector3(-15, -3, 0));
            moth.audio = moth.audioSource;
            teeth.audio = teeth.audioSource;
            moth.wanderSound = teeth.wanderSound = World.Clip("Wander", 5);
            moth.chaseSound = teeth.chaseSound = World.Clip("Hunt", 5);
        });
        // Within 10 units the moth chases with its sound and, its cooldown over, attacks; within
        // 6.5 the teeth chases with its sound, within 5 it attacks.
        Host.RunSeconds(3);
        Common.MoveTo(new Vector3(-9, 0, 0));
        Host.RunFrames(2);
        Assert.Equal(EnemyStates.Wander, moth.state);
        Assert.Equal(moth.wanderSound, moth.audio.clip);
        Assert.Equal(EnemyStates.Wander, teeth.state);
        Common.MoveTo(new Vector3(-10, 0, 0));
        Host.RunFrames(2);
        Assert.Equal(EnemyStates.Chase, moth.state);
        Assert.Equal(moth.chaseSound, moth.audio.clip);
        Assert.True(moth.fullAni.GetBool("Attack"));
        Assert.Equal(EnemyStates.Chase, teeth.state);
        Assert.Equal(teeth.chaseSound, teeth.audio.clip);
        Until(() => teeth.fullAni.GetBool("Attack"), 3);
        Assert.InRange(Vector3.Distance(teeth.transform.position, Player.transform.position), 4.9f, 5);

        // AttackDone (the attack's end) starts a 5 s cooldown.
        moth.AttackDone();
        teeth.AttackDone();
        Assert.InRange(Until(() => moth.fullAni.GetBool("Attack"), 6), 4.9f, 5.1f);
        Assert.InRange(Until(() => teeth.fullAni.GetBool("Attack"), 1), 0, 0.1f);
        moth.AttackDone();
        teeth.AttackDone();

        // Far off, both give up after 10 s; near again they chase until the player hides.
        Common.MoveTo(new Vector3(15, 0, 0));
        Host.RunSeconds(9.9f);
        Assert.Equal(EnemyStates.Chase, moth.state);
        Assert.Equal(EnemyStates.Chase, teeth.state);
        Until(() => moth.state == EnemyStates.Wander && teeth.state == EnemyStates.Wander, 0.2f);
        Common.MoveTo((moth.transform.position + teeth.transform.position) / 2);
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
            worm = World.NewEnemy<WormEnemyBehaviour>("Worm", new Vector3(8, 0, 0));
            mimic.mimicOpensfx = worm.mimicOpensfx = World.Clip("Open", 1);
            mimic.woosh = worm.woosh = World.Clip("Woosh", 0.5f);
        });
        Host.RunSeconds(1);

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

        // The worm within 6 units, its timer up, prepares; SetRotation turns it to the player over
        // about a second; MimicAttack lunges.
        Common.MoveTo(worm.transform.position + new Vector3(0, -5, 0));
        Until(() => worm.fullAni.GetBool("Attack"), 4);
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

        // Dead, they go.
        mimic.hitBehaviour.health = worm.hitBehaviour.health = 0;
        Host.Frame();
        Assert.False(mimic.gameObject.activeSelf || worm.gameObject.activeSelf);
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
            snake.waitMin = 3;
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
        Common.MoveTo(new Vector3(0, 6, 0));

        // The head faces its point, moves by its agent; the body trails.
        Host.RunSeconds(0.5f);
        Assert.Equal(new Vector2(-8, -6), agent.destination);
        Assert.Equal(snake.walkSpeed, agent.speed);
        Assert.Equal(90, snake.transform.eulerAngles.z, 2);
        Assert.True(body.position.x > snake.transform.position.x);

        // At its point it waits; the part behind comes up to it and stays put within 1.25.
        Host.RunSeconds(2.5f);
        Assert.Equal(new Vector3(-8, -6, 0), snake.transform.position);
        Vector3 rest = body.position;
        Assert.InRange(Vector3.Distance(rest, snake.transform.position), 0.5f, 1.25f);
        Host.RunSeconds(0.5f);
        Assert.Equal(rest, body.position);

        // A player within 3.5 units starts the chase, its light on, at attack speed within 5.
        Common.MoveTo(snake.transform.position + new Vector3(2.5f, 1, 0));
        Host.RunFrames(2);
        Assert.Equal(EnemyStates.Chase, snake.state);
        Assert.True(snake.light.activeSelf);
        Assert.Equal(snake.attackSpeed, agent.speed);
        Common.MoveTo(snake.transform.position + new Vector3(7, 0, 0));
        Host.RunFrames(2);
        Assert.Equal(snake.runSpeed, agent.speed);
        Assert.Equal(270, snake.transform.eulerAngles.z, 0);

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
        // On the third bullet's way.
        GameObject wall = World.NewObject("Wall", null, new Vector3(1.4f, 3.4f, 0));
        wall.tag = "DestroyBullet";
        World.Trigger(wall, 1, 1);

        // After shootTimerMax s it fires three bullets at the player, 10 degrees apart.
        Assert.InRange(Until(() => Bullets().Count > 0, 5), shooter.shootTimerMax - 0.1f, shooter.shootTimerMax + 0.1f);
        List<HellBullet> bullets = Bullets();
        Assert.Equal(new List<float> { 270, 280, 290 }, bullets.ConvertAll(b => Mathf.Round(b.rot.eulerAngles.z)));
        Assert.Equal("faceshoot", shooter.fullAni.currentState);
        Assert.True(Playing(shooter.shootSfx));

        // The first flies into the player: 25 damage (its item's), gone; the third bursts on the wall.
        Host.RunSeconds(1);
        Assert.Equal(75, Player.hitBehaviour.health);
        Assert.False(bullets[0].gameObject.activeSelf);
        Assert.False(bullets[2].gameObject.activeSelf);
        Assert.InRange(Vector3.Distance(bullets[2].transform.position, wall.transform.position), 0, 1);

        // Turned to its ring, the next volley leaves at the ring's angle, 5 on.
        shooter.shootCircle = true;
        HellBullet flying = bullets[1];
        Until(() => Bullets().Count > 1, 4);
        List<float> angles = Bullets().FindAll(b => b != flying).ConvertAll(b => Mathf.Round(b.rot.eulerAngles.z));
        angles.Sort();
        Assert.Equal(new List<float> { 280, 290, 300 }, angles);

        // The second bursts when its 10 s are up, 120 out.
        Host.RunSeconds(6.1f);
        Assert.False(flying.gameObject.activeSelf);
        Assert.Equal(120, Vector3.Distance(flying.transform.position, shooter.transform.position), 0);
    }

    static List<HellBullet> Bullets()
    {
        return new List<HellBullet>(Object.FindObjectsOfType<HellBullet>());
    }

    [Fact]
    public void J36_EyeballBoss()
    {
        Common.BootGame();
        EyeballBoss boss = null;
        List<HitBehaviour> eyes = new List<HitBehaviour>();
        Host.Build(() =>
        {
            GameObject go = World.NewObject("EyeballBoss", null, new Vector3(0, 3, 0));
            boss = World.Add<EyeballBoss>(go);
            boss.sr = World.Add<SpriteRenderer>(go);
            World.Trigger(go, 8, 8);
            Transform holder = World.NewObject("Eyes", go.transform).transform;
            Host.SetField(boss, "eyeballHolder", holder);
            for (int i = 0; i < 3; i++)
            {
                GameObject eye = World.NewObject("Eye" + i, holder, new Vector3(i, 5, 0));
                World.Add<Animator>(eye);
                HitBehaviour hit = World.Add<HitBehaviour>(eye);
                hit.maxHealth = 30;
                eyes.Add(hit);
            }
        });

        // After 3 to 5 s an eye opens; the player near, ground attacks drop on them every 3 to 4 s.
        Common.MoveTo(new Vector3(2, 1, 0));
        Assert.InRange(Until(() => boss.currentEye != null, 5.1f), 2.9f, 5.1f);
        float opened = Time.time;
        Assert.Single(eyes.FindAll(e => e.GetComponent<Animator>().GetBool("Open")));
        Until(() => Pooled("GroundAttack").Count == 2, 5);
        Assert.Equal(Player.transform.position, Pooled("GroundAttack")[1].transform.position);
        Assert.InRange(Until(() => Pooled("GroundAttack").Count == 3, 5), 2.9f, 4.1f);

        // Two die, the open one too: it closes after 10 to 12 s; any next pick opens the living eye.
        int open = eyes.FindIndex(e => e.GetComponent<Animator>() == boss.currentEye);
        int living = (open + 2) % 3;
        foreach (HitBehaviour eye in eyes)
        {
            eye.health = eye == eyes[living] ? eye.health : 0;
        }
        Until(() => boss.currentEye == null, 13);
        Assert.InRange(Time.time - opened, 9.9f, 12.1f);
        Assert.False(eyes[open].GetComponent<Animator>().GetBool("Open"));
        Assert.InRange(Until(() => boss.currentEye != null, 7), 3.9f, 6.1f);
        Assert.Same(eyes[living].GetComponent<Animator>(), boss.currentEye);
        Assert.True(boss.currentEye.GetBool("Open"));

        // With every eye dead it fades out and goes.
        eyes[living].health = 0;
        Host.RunSeconds(0.5f);
        Assert.True(boss.gameObject.activeSelf);
        Assert.True(boss.sr.color.a < 0.5f);
        Host.RunSeconds(0.7f);
        Assert.False(boss.gameObject.activeSelf);
        Assert.Equal(0, boss.sr.color.a);
    }

    [Fact]
    public void J37_EnemySpawner()
    {
        Common.Boot();
        EnemySpawner spawner = Crypt();
        ChaseEnemyBehaviour enemy = spawner.enemyToSpawn;
        Assert.False(enemy.gameObject.activeSelf);

        // The player walks in: it opens and the enemy comes out chasing.
        Host.SetAxis("Vertical", 1);
        Until(() => enemy.gameObject.activeSelf, 3);
        Host.SetAxis("Vertical", 0);
        Assert.Equal(spawner.spawnPoint.position, enemy.transform.position);
        Assert.False(World.Get<GameObject>(spawner, "closed").activeSelf);
        Assert.True(World.Get<GameObject>(spawner, "open").activeSelf);
        Host.RunFrames(5);
        Assert.True(enemy.gameObject.activeSelf);
        Assert.Equal(EnemyStates.Chase, enemy.state);

        // Saved and loaded again with the player in it, it is open and spawns no more.
        SaveManager.instance.SaveGame();
        World.Boot(Host.PrefsPath);
        spawner = Crypt();
        Host.RunFrames(5);
        Assert.True(World.Get<GameObject>(spawner, "open").activeSelf);
        Assert.False(World.Get<GameObject>(spawner, "closed").activeSelf);
        Assert.False(spawner.enemyToSpawn.gameObject.activeSelf);
    }

    // A scene with the core and a closed spawner holding an enemy.
    static EnemySpawner Crypt()
    {
        Host.RegisterScene("Crypt", () =>
        {
            World.BuildCore();
            GameObject go = World.NewObject("Spawner", null, new Vector3(0, 4, 0));
            EnemySpawner spawner = World.Add<EnemySpawner>(go);
            spawner.eventKey = "CryptOpened";
            Host.SetField(spawner, "closed", World.NewObject("Closed", go.transform, go.transform.position));
            Host.SetField(spawner, "open", World.NewObject("Open", go.transform, go.transform.position));
            spawner.spawnPoint = World.NewObject("SpawnPoint", go.transform, new Vector3(0, 6, 0)).transform;
            World.Trigger(go, 2, 2);
            spawner.enemyToSpawn = World.NewEnemy<ChaseEnemyBehaviour>("Crawler", new Vector3(20, 20, 0), new Vector3(3, 6, 0));
            spawner.enemyToSpawn.gameObject.SetActive(false);
        });
        SceneManager.LoadScene("Test_Crypt");
        Host.RunFrames(2);
        return Object.FindObjectOfType<EnemySpawner>();
    }

    static List<GameObject> Pooled(string tag)
    {
        return ObjectPooler.sharedInstance.poolList.FindAll(o => o.tag == tag && o.activeSelf);
    }

    // A sound effect playing.
    static bool Playing(AudioClip clip)
    {
        return System.Array.Exists(SFXManager.instance.GetComponentsInChildren<AudioSource>(), a => a.clip == clip && a.isPlaying);
    }
}
