/*
 * Drives a segmented enemy whose distance checks all use parts[0] as the head, while each later
 * part trails the one ahead of it. Each physics step moves the body, picks a state, applies a
 * speed, turns the head toward the target and checks how near the player is. Wander, Chase and
 * Search only write the shared speed field, and DetermineSpeed is what copies it onto the agent.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnakeBodyMove : ChaseEnemyBehaviour
{

	public List<Transform> parts;
	public GameObject bodyPrefab;

	private float dis;
	private Transform curBodyPart;
	private Transform preBodyPart;

	public float minDistance = 1.5f;
	public float rotSpeed = 50f;
	public float disFromPart = 1.5f;

	/// <summary>
	/// The light on the body
	/// </summary>
	public GameObject light;

	private void Start()
	{
		Setup();
	}

	/// <summary>
	/// Wander points come from the children of wanderHolder, so that holder needs at least one
	/// child or indexing wanderPoints fails.
	/// </summary>
	public override void Setup()
	{
		speed = speed;

		wanderPoints = new List<Transform>();
		for (int i = 0; i < wanderHolder.childCount; i++)
		{
			wanderPoints.Add(wanderHolder.GetChild(i));
		}

		if (IsWanderRandom)
		{
			currentWanderPoint = Random.Range(0, wanderPoints.Count);
		}
		else
		{
			currentWanderPoint = 0;
		}

		target = wanderPoints[currentWanderPoint].position;
		wanderWaitMax = Random.Range(waitMin, waitMax);
	}

	// Behaviours
	public override void Wander()
	{
		light.SetActive(false);
		wanderGiveUp += Time.deltaTime;
		target = wanderPoints[currentWanderPoint].position;
		// Within 2 units of the point the snake waits a random time between waitMin and waitMax,
		// then moves on; in sequential mode the index wraps, so with 3 points index 2 goes back to
		// 0.
		if (Mathf.Abs(Vector3.Distance(parts[0].position, target)) <= 2f)
		{
			wanderWait += Time.deltaTime;
			if (wanderWait >= wanderWaitMax)
			{
				wanderWait = 0f;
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
		else
		{
			speed = walkSpeed;
			agent.destination = target;
		}
	}

	public override void UpdateDirection(Direction dir)
	{

	}

	public override void Look()
	{
		// Atan2 gives the heading in degrees from +x, and adding 270 turns the sprite's up axis
		// onto it; a target straight to the right gives angle 0, rotation 270, and up then points
		// right.
		var angle = Mathf.Atan2(target.y - parts[0].position.y, target.x - parts[0].position.x) * Mathf.Rad2Deg;
		parts[0].rotation = Quaternion.Euler(new Vector3(0f, 0f, angle + 270));
	}

	public override void Chase()
	{
		wanderGiveUp = 0f;
		light.SetActive(true);
		if (audioSource != null && audioSource.clip != chaseClip)
		{
			audioSource.clip = chaseClip;
			audioSource.Play();
		}

		target = PlayerMother.instance.transform.position;
		agent.destination = target;

		if (Mathf.Abs(Vector3.Distance(parts[0].position, PlayerMother.instance.transform.position)) <= 5f &&
			PlayerMother.instance.state == PlayerStates.Active)
		{
			speed = attackSpeed;
		}
		else
		{
			speed = runSpeed;
		}

		if (PlayerMother.instance.state == PlayerStates.Hiding)
		{
			// Switch to wander mode if player is hiding
			ChangeState(EnemyStates.Wander);
			Debug.Log("Player hiding, and enemy is chasing");
		}

		if (PlayerMother.instance.state == PlayerStates.Safe)
		{
			// Switch to wander mode if player is safe
			ChangeState(EnemyStates.Wander);
		}
	}

	public override void Search()
	{
		target = PlayerMother.instance.lastKnownPosition;
		agent.destination = target;
		// At 0.5 units or less it stops and counts searchTime up to searchMax before wandering
		// again; between 0.5 and 4 units it runs, and from 4 units on it walks.
		if (Mathf.Abs(Vector3.Distance(parts[0].position, target)) <= 0.5f)
		{
			speed = 0;
			searchTime += Time.deltaTime;
			if (searchTime >= searchMax)
			{
				ChangeState(EnemyStates.Wander);
				if (audioSource != null && audioSource.clip != nearbyClip)
				{
					audioSource.clip = nearbyClip;
					audioSource.Play();
				}

				searchTime = 0f;
			}
		}
		else if (Mathf.Abs(Vector3.Distance(parts[0].position, target)) >= 4f)
		{
			speed = walkSpeed;
		}
		else
		{
			speed = runSpeed;
		}
	}

	public void Move()
	{
		// Starting at 1 leaves the head alone; each part i follows part i-1.
		var numParts = parts.Count;
		for (int i = 1; i < numParts; i++)
		{
			curBodyPart = parts[i];
			preBodyPart = parts[i - 1];

			dis = Vector3.Distance(preBodyPart.position, curBodyPart.position);

			Vector3 newpos = Quaternion.Euler(new Vector3(0f, 0f, preBodyPart.rotation.eulerAngles.z)) * Vector3.up;
			Vector3 target = preBodyPart.position - (newpos * disFromPart);
			target.z = parts[0].position.z;

			curBodyPart.GetComponent<NavMeshAgent2D>().destination = preBodyPart.position;

			// The lerp factor grows with the gap and is capped at 0.5: deltaTime 0.02, gap 1.5 and
			// minDistance 1.5 give 0.4, while a gap of 3 would give 0.8 and is clamped.
			float t = Time.deltaTime * dis / minDistance * 20f;
			if (t > 0.5f)
				t = 0.5f;

			// A part within 1.25 units of the one ahead holds still with its agent speed at 0, so
			// the parts stay spaced apart.
			if (Vector3.Distance(curBodyPart.position, preBodyPart.position) > 1.25f)
			{
				// Move body
				curBodyPart.position = Vector3.Lerp(curBodyPart.position, curBodyPart.GetComponent<NavMeshAgent2D>().destination, t);
				curBodyPart.rotation = Quaternion.Slerp(curBodyPart.rotation, preBodyPart.rotation, t);
			}
			else
			{
				curBodyPart.GetComponent<NavMeshAgent2D>().speed = 0;
			}
		}
	}

	public void AddBodyPart()
	{

	}

	public override void CheckIfPlayerNear()
	{
		if (Mathf.Abs(Vector3.Distance(parts[0].position, PlayerMother.instance.transform.position)) <= 3.5f &&
			PlayerMother.instance.state == PlayerStates.Active)
		{
			ChangeState(EnemyStates.Chase);
		}

		if (Mathf.Abs(Vector3.Distance(parts[0].position, PlayerMother.instance.transform.position)) <= 2f &&
			hitBehaviour.isKnockedDown == false)
		{
			// when distance to player is less than 2f slow down and give time to look at the player
			speed = 0;
		}
	}

	public override void DetermineSpeed()
	{
		// When the player's health is 0 or less the agent stops; otherwise it takes the speed the
		// state methods chose.
		if (PlayerMother.instance.hitBehaviour.health <= 0)
		{
			agent.speed = 0;
		}
		else
		{
			agent.speed = speed;
		}
	}

	private void FixedUpdate()
	{
		// CheckIfPlayerNear runs last, so the zero speed it sets reaches the agent only at the
		// next DetermineSpeed.
		Move();
		DetermineState();
		DetermineSpeed();
		Look();
		CheckIfPlayerNear();
	}

}
