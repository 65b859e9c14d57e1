/*
 * Drives an enemy that, when the player is within 6 units and its timer has run out, plays an
 * opening sound and starts its attack animation. It then resets the timer to a random 2 to 3
 * seconds. MimicAttack lunges along the angle that SetRotation last aimed at, and AttackDone
 * clears the attack flag. FixedUpdate applies the inherited movement force only while health stays
 * above zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WormEnemyBehaviour : ChaseEnemyBehaviour
{
	public float newRot;
	float rot;

	public AudioClip mimicOpensfx;
	public AudioClip woosh;

	float attackTimer;
	float attackTimerMax = 3;
	public override void Setup()
    {
		rot = 0;
		equippedItem = Instantiate(Resources.Load<Item>("KnifeBloody"));
		equippedItem.Initialize();
		SetupEnemyTurnOff();

	}

    void Start()
    {
        Setup();
        
    }

	public void MimicAttack()
    {
		float power = 450;
		SFXManager.instance.PlaySFX(woosh, this.transform);
		// Rotating up by newRot - 90 degrees points at the player. For newRot 0 (player to the
		// right), the direction is (1, 0) and the push is (450, 0).
		Vector3 dir = Quaternion.Euler(new Vector3(0, 0, (newRot - 270) + 180)) * Vector3.up;
		rb.AddForce(new Vector2(dir.x * power, dir.y * power));
	}

	float spriteRot;
	public void SetRotation()
	{
		Vector3 deltaPos = default(Vector3);
		deltaPos.x = PlayerMother.instance.transform.position.x - this.transform.position.x;
		deltaPos.y = PlayerMother.instance.transform.position.y - this.transform.position.y;
		spriteRot = Mathf.Atan2(deltaPos.y, deltaPos.x) * Mathf.Rad2Deg;
		newRot = spriteRot;
		// Stopping older coroutines first keeps two turns from fighting over the rotation.
		StopAllCoroutines();
		StartCoroutine("LerpRot");
	}

	IEnumerator LerpRot()
	{
		var t = 0f;
		var targetRot = transform.rotation;

		// t grows by frame time, so the turn takes about one second. Each step slerps from the
		// current rotation, and the final assignment snaps exactly onto the target.
		while (t < 1)
		{
			t += Time.deltaTime;

			
			targetRot = Quaternion.Slerp(transform.rotation, Quaternion.Euler(new Vector3(0, 0, spriteRot + 270)), t);
			transform.rotation = targetRot;
			yield return new WaitForEndOfFrame();
		}
		transform.rotation = Quaternion.Euler(new Vector3(0, 0, spriteRot + 270));
		yield return new WaitForEndOfFrame();
	}

	public void AttackDone()
    {
		fullAni.SetBool("Attack", false);
		newRot = 0;
	}

	private void FixedUpdate()
    {
		if(hitBehaviour.health > 0)
        {
			rb.AddForce(movement);
		}
	}

    // Update is called once per frame
    void Update()
    {
		EnemyTurnOnOffFollow();
		attackTimer += Time.deltaTime;
		if(hitBehaviour.health > 0)
        {
			target = PlayerMother.instance.transform.position;
			if (Mathf.Abs(Vector3.Distance(transform.position, target)) <= 6 && !fullAni.GetBool("Attack") && attackTimer >= attackTimerMax)
			{
				SFXManager.instance.PlaySFX(mimicOpensfx,transform);
				fullAni.SetBool("Attack", true);
				fullAni.Play("WormPrepare");
				attackTimer = 0;
				attackTimerMax = Random.Range(2f, 3f);
			}
		}
		else
        {
			fullAni.enabled = false;
			gameObject.SetActive(false);
        }
        
    }
}
