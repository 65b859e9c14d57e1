/*
 * Drives an enemy that walks between wander points, runs at the player when near, and attacks
 * within range. Each frame Update chooses the state, then DetermineState runs that state's method,
 * which sets target and speed. FixedUpdate then pushes the rigidbody toward target. The animator's
 * Attack flag and attackWait gate attacks: AttackDone clears the flag and starts a five-second
 * cooldown.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeethEnemyBehaviour : ChaseEnemyBehaviour
{
	/// <summary>
	/// Seconds spent in Chase while the player is 6 units or more away; reaching 10 resets it and
	/// returns the enemy to Wander.
	/// </summary>
	float giveUp;
	public AudioClip wanderSound;
	public AudioClip chaseSound;
	public AudioSource audio;

	public override void Setup()
    {
		equippedItem = Instantiate(Resources.Load<Item>("KnifeBloody"));
		equippedItem.Initialize();
		chargeTimer = 1;
        wanderPoints = new List<Transform>();
        for (int i = 0; i < wanderHolder.childCount; i++)
        {
            wanderPoints.Add(wanderHolder.GetChild(i));

        }
        if (IsWanderRandom)
        {
            // Random routes start at any child point; sequential routes keep the current index.
            currentWanderPoint = Random.Range(0, wanderPoints.Count);
        }
        wanderWaitMax = Random.Range(waitMin, waitMax);
    }

    void Start()
    {
        Setup();
    }

	private float attackWait;


    public void AttackDone()
    {
        fullAni.SetBool("Attack", false);
		attackWait = 5;
    }

    public override void Chase()
    {
		// Changing the clip only when it differs stops the sound from restarting every frame.
		if(audio.clip != chaseSound)
        {
			audio.clip = chaseSound;
			audio.Play();
        }
		
		speed = runSpeed;
        target = PlayerMother.instance.transform.position;

        if (Mathf.Abs(Vector3.Distance(transform.position, PlayerMother.instance.transform.position)) >= 6)
        {
			giveUp += Time.deltaTime;
            if(giveUp >= 10)
            {
				giveUp = 0;
                ChangeState(EnemyStates.Wander);
            }
        }
    }

    public override void Wander()
    {
		if (audio.clip != wanderSound)
		{
			audio.clip = wanderSound;
			audio.Play();
		}
		giveUp = 0;
		target = wanderPoints[currentWanderPoint].position;
		speed = walkSpeed;
		// Within 2 units of the point, the enemy halts for a random wanderWaitMax seconds and then
		// picks the next point. In sequential mode it wraps to 0 after the last one.
		if (Mathf.Abs(Vector3.Distance(transform.position, target)) <= 2)
        {
            wanderWait += Time.deltaTime;
            speed = 0;
            if (wanderWait >= wanderWaitMax)
            {
                wanderWait = 0;
                wanderWaitMax = Random.Range(waitMin, waitMax);
                if (IsWanderRandom)
                {
                    currentWanderPoint = Random.Range(0, wanderPoints.Count);
                }
                else
                {
                    currentWanderPoint++;
                    if (currentWanderPoint >= wanderPoints.Count)
                    {
                        currentWanderPoint = 0;
                    }
                }

            }
        }
    }


    private void FixedUpdate()
    {

        if (Vector3.Distance(target, transform.position) > 1) //Stops the nmy from jittering when reaching the player
        {
            // Each axis gets a separate push of size speed toward the target, so the force points
            // in one of eight directions.
            if (target.x < transform.position.x)
            {
                rb.AddForce(new Vector2(-speed, 0));
            }

            if (target.x > transform.position.x)
            {
                rb.AddForce(new Vector2(speed, 0));
            }

            if (target.y < transform.position.y)
            {
                rb.AddForce(new Vector2(0, -speed));
            }

            if (target.y > transform.position.y)
            {
                rb.AddForce(new Vector2(0, speed));
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // An attack starts only in Chase, within 5 units of target, when no attack is playing and
        // AttackDone's cooldown has run out.
        if (Mathf.Abs(Vector3.Distance(transform.position, target)) <= 5 && !fullAni.GetBool("Attack") && attackWait <=0 && state == EnemyStates.Chase)
        {
            fullAni.SetBool("Attack", true);
        }

        if (Mathf.Abs(Vector3.Distance(transform.position, PlayerMother.instance.transform.position)) <= 6.5)
        {
            ChangeState(EnemyStates.Chase);
        }
		// This runs after the distance check, so hiding or being safe overrides nearness within
		// the same frame.
		if(PlayerMother.instance.state == PlayerStates.Hiding || PlayerMother.instance.state == PlayerStates.Safe)
        {
            ChangeState(EnemyStates.Wander);
		}
		// The countdown stops once the value drops below zero, so it rests slightly negative.
		if(attackWait >= 0)
        {
			attackWait -= Time.deltaTime;
        }
		// Outside an attack the target is reset to the player; in Wander, DetermineState below
		// sets the wander point again.
		if (!fullAni.GetBool("Attack"))
		{
			target = PlayerMother.instance.transform.position;
			speed = runSpeed;
		}
		else
		{
			speed = walkSpeed;
		}
		DetermineState();
    }
}
