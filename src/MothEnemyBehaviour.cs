/*
 * A chase enemy that flies toward a target with separate horizontal and vertical forces and
 * switches between wandering and chasing. Wander visits points taken from wanderHolder's children
 * in order or at random; Chase follows the player and gives up after ten seconds at long range.
 * Update counts down attackWait, eases the body's offset, tint and scale between resting and
 * attacking looks, turns toward the target, and starts the attack animation once the countdown
 * ends during a chase; AttackDone restarts the countdown at five seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class MothEnemyBehaviour : ChaseEnemyBehaviour
{
    public float attackWait = 3;
    float giveUp = 0;

    public AudioClip wanderSound;
    public AudioClip chaseSound;

    public SpriteRenderer MothBody;
    public SpriteRenderer MothShadow;

    Color mothColor;
    Vector3 mothPosition;

    public Color defaultColor;
    public Vector3 defaultPosition;
    public Vector3 defaultScale;
    public AudioSource audio;

    float spriteRot = 0;
    Quaternion targetRot;

    public override void Setup()
    {
        equippedItem = Instantiate(Resources.Load<Item>("KnifeBloody"));
        equippedItem.Initialize();
        chargeTimer = 1;
        wanderPoints = new List<Transform>();

        // Wander points are rebuilt from wanderHolder's children on each Setup, in child order;
        // sequential wandering follows that order.
        for (int i = 0; i < wanderHolder.childCount; i++)
        {
            wanderPoints.Add(wanderHolder.GetChild(i));
        }
        // Random wandering starts at a random point; otherwise the current index is kept.
        if (IsWanderRandom) currentWanderPoint = Random.Range(0, wanderPoints.Count);
        wanderWaitMax = Random.Range(waitMin, waitMax);
    }

    // Start is called before the first frame update
    void Start()
    {
        Setup();
    }

    public void AttackDone()
    {
        fullAni.SetBool("Attack", false);
        attackWait = 5;
    }

    public override void Chase()
    {
        // The clip is only swapped when it differs, so the sound does not restart every frame.
        if(audio.clip != chaseSound)
        {
            audio.clip = chaseSound;
            audio.Play();
        }

        target = PlayerMother.instance.transform.position;

        // giveUp only grows at 11 units or more and is only cleared on giving up or in Wander, so
        // ten seconds summed over a chase, not in one stretch, send the moth back to wandering.
        if (Mathf.Abs(Vector3.Distance(transform.position, PlayerMother.instance.transform.position)) >= 11)
        {
            giveUp += Time.deltaTime;
            if (giveUp >= 10)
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

        // Within 7 units of a point the moth stops and waits a random time between waitMin and
        // waitMax before picking the next point.
        if (Mathf.Abs(Vector3.Distance(transform.position, target)) <= 7)
        {
            wanderWait += Time.deltaTime;
            speed = 0f;

            if (wanderWait >= wanderWaitMax)
            {
                wanderWait = 0;
                wanderWaitMax = Random.Range(waitMin, waitMax);

                //next wander point loop
                if (IsWanderRandom) currentWanderPoint = Random.Range(0, wanderPoints.Count);
                else
                {
                    // With three points, index 2 steps to 3 and wraps to 0.
                    currentWanderPoint++;
                    if (currentWanderPoint >= wanderPoints.Count) currentWanderPoint = 0;
                }
            }
        }
    }

    private void FixedUpdate()
    {
        // Forces push on each axis separately, so a diagonal target gets both a horizontal and a
        // vertical push of full speed; within 1 unit of the target no force is applied.
        if (Vector3.Distance(target, transform.position) > 1)
        {
            //LEFT
            if (target.x < transform.position.x)
            {
                rb.AddForce(new Vector2(-speed, 0));
            }
            //RIGHT
            if (target.x > transform.position.x)
            {
                rb.AddForce(new Vector2(speed, 0));
            }
            //DOWN
            if (target.y < transform.position.y)
            {
                rb.AddForce(new Vector2(0, -speed));
            }
            //UP
            if (target.y > transform.position.y)
            {
                rb.AddForce(new Vector2(0, speed));
            }
        }
    }

    private void Update()
    {
        // An attack starts only while chasing and after the countdown reaches zero; AttackDone
        // later sets it back to 5.
        if (!fullAni.GetBool("Attack") && attackWait <= 0 && state == EnemyStates.Chase)
        {
            fullAni.SetBool("Attack", true);
        }

        // Closeness is checked before hiding, so a hiding or safe player always turns the moth to
        // wandering, even within 10 units.
        if (Mathf.Abs(Vector3.Distance(transform.position, PlayerMother.instance.transform.position)) <= 10)
            ChangeState(EnemyStates.Chase);

        if (PlayerMother.instance.state == PlayerStates.Hiding || PlayerMother.instance.state == PlayerStates.Safe)
            ChangeState(EnemyStates.Wander);

        //moth stuff
        if (attackWait >= 0)
        {
            // While attackWait is at or above zero the body eases toward its default offset, color
            // and scale; once below zero it eases toward no offset, white and 0.8 scale, and holds
            // that look until AttackDone restarts the countdown.
            attackWait -= Time.deltaTime;

            mothPosition = Vector3.Lerp(MothBody.transform.localPosition, defaultPosition, Time.deltaTime);
            mothColor = Color.Lerp(MothBody.color, defaultColor, Time.deltaTime);
            transform.localScale = Vector3.Lerp(transform.localScale, defaultScale, Time.deltaTime);

            MothBody.transform.localPosition = mothPosition;
            MothBody.color = mothColor;
        }
        else
        {
            mothPosition = Vector3.Lerp(MothBody.transform.localPosition, Vector3.zero, Time.deltaTime);
            mothColor = Color.Lerp(MothBody.color, Color.white, Time.deltaTime);
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0.8f, 0.8f, 0.8f), Time.deltaTime);

            MothBody.transform.localPosition = mothPosition;
            MothBody.color = mothColor;
        }

        if (fullAni.GetBool("Attack"))
        {
            //change position towards the player
            target = PlayerMother.instance.transform.position;
            // During an attack the moth heads straight for the player at attackSpeed, overriding
            // the wander point or chase target.
            speed = attackSpeed;
        }
        else
        {
            speed = walkSpeed;
        }

        Vector3 vectorToTarget;
        vectorToTarget.x = target.x - transform.position.x;
        vectorToTarget.y = target.y - transform.position.y;
        spriteRot = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
        // Uses the same +270 degree offset as MimicAttack; Slerp by Time.deltaTime turns only a
        // small share of the remaining angle each frame.
        targetRot = Quaternion.Slerp(transform.rotation, Quaternion.Euler(new Vector3(0, 0, spriteRot + 270)), Time.deltaTime);

        transform.rotation = targetRot;

        DetermineState();
    }
}
