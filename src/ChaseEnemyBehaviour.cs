/*
 * Moves a NavMeshAgent2D-steered enemy between wandering, searching, chasing, stunned and trapped
 * behaviour around the PlayerMother singleton. The state handlers share the target and speed
 * fields and set agent.destination. DetermineSpeed then copies speed to the agent at the end of
 * Update. A stun stores previousState and restores it after stunTimeMax seconds. Setup builds the
 * wander route from wanderHolder's children, and it must run before any handler indexes that list.
 * Position, trap position and whether the enemy is Trapped persist per object through SaveManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy state machine driven from Update: each frame follows the player, updates facing, runs the
/// current state, checks for a stun and proximity and finally sets the agent speed.
/// </summary>
public class ChaseEnemyBehaviour : Human
{
    /// <summary>
    /// Pooled companion object obtained in SetupEnemyTurnOff; it is moved to this enemy's position
    /// while the enemy's health is above zero.
    /// </summary>
    public EnemyTurnOff enemyTurnOff;
    public bool EnemyTurnOffEnabled = true;

    public AudioSource audioSource;
    public AudioClip nearbyClip;
    public AudioClip chaseClip;

    protected Vector2 movement;

    /// <summary>
    /// Desired speed chosen by the state handlers each frame; DetermineSpeed copies it to the agent
    /// unless the enemy is knocked down or the player is dead.
    /// </summary>
    public float speed = 3.0f;
    float maxSpeed = 15f;
    public float attackSpeed = 2f;
    public float walkSpeed = 4f;
    public float runSpeed = 5f;
    /// <summary>
    /// Seconds spent in the current stun; zeroed when a stun begins and when it ends.
    /// </summary>
    protected float stunTime;
    public float stunTimeMax = 1.5f;

    [SerializeField] protected NavMeshAgent2D agent;

    /// <summary>
    /// Index into wanderPoints; Setup randomizes it when IsWanderRandom, otherwise the route starts
    /// at the first child.
    /// </summary>
    protected int currentWanderPoint;
    /// <summary>
    /// Index into exitPoints, starting at zero and re-rolled each time an exit is reached.
    /// </summary>
    protected int currentExitPoint;

    [SerializeField] public HitBehaviour hitBehaviour;

    public EnemyStates state;
    /// <summary>
    /// State saved when a stun begins and restored when it ends.
    /// </summary>
    public EnemyStates previousState;

    public bool KnowTargetHiding;

    public Vector3 target;
    [SerializeField] LineOfSight los;
    [SerializeField] protected List<Transform> wanderPoints;
    [SerializeField] protected Transform wanderHolder;
    [SerializeField] protected List<Transform> exitPoints;
    [SerializeField] protected Transform exitHolder;

    public bool IsWanderRandom = true;
    public float wanderWait;
    public float wanderWaitMax = 4f;
    /// <summary>
    /// Seconds accumulated while wandering; Chase and ExitArea reset it to zero.
    /// </summary>
    public float wanderGiveUp;
    public float wanderGiveUpMax = 20f;
    public float waitMin = 2f;
    public float waitMax = 4f;
    public float searchTime;
    public float searchMax = 3f;

    /// <summary>
    /// Spot that Trapped pins the enemy to each frame; saved and loaded along with the enemy.
    /// </summary>
    public Vector3 trappedPosition;

    [SerializeField] protected List<Transform> restPoints;

    void Awake()
    {
        // Awake runs before Start, so LoadEnemyData in Setup can still replace this Wander state
        // with a saved one.
        ChangeState(EnemyStates.Wander);
    }

    void Start()
    {
        Setup();
        SetupSprites();
    }

    public virtual void Setup()
    {
        agent.speed = speed;
        // Initial target is the player's position at startup; Chase, Search and Wander set it
        // again when they run.
        target = PlayerMother.instance.transform.position;

        // The list is rebuilt from the holder's children in hierarchy order, replacing the
        // inspector value. The holder needs at least one child, because Wander and TurnOffEnemy
        // index into the list.
        wanderPoints = new List<Transform>();
        for (int i = 0; i < wanderHolder.childCount; i++)
        {
            wanderPoints.Add(wanderHolder.GetChild(i));
        }

        if (IsWanderRandom)
        {
            currentWanderPoint = Random.Range(0, wanderPoints.Count);
        }

        // The first wait is drawn between waitMin and waitMax, replacing the inspector's
        // wanderWaitMax; with 2 and 4 it lands somewhere from 2 to 4 seconds.
        wanderWaitMax = Random.Range(waitMin, waitMax);

        SetupEnemyTurnOff();

        // Loaded last so a saved position overrides the scene position; the turn-off object was
        // already placed at the pre-load position.
        LoadEnemyData();
    }

    public void LoadEnemyData()
    {
        Debug.Log("LoadEnemyData");
        // EnemyX serves as the marker that a save exists; z is restored as 0.
        if (SaveManager.instance.hasFloat("EnemyX", gameObject))
        {
            transform.position = new Vector3(SaveManager.instance.GetFloat("EnemyX", gameObject), SaveManager.instance.GetFloat("EnemyY", gameObject), 0);
            trappedPosition = new Vector3(SaveManager.instance.GetFloat("EnemyTrapX", gameObject), SaveManager.instance.GetFloat("EnemyTrapY", gameObject), 0);

            string tempState = SaveManager.instance.GetString("EnemyState", gameObject);
            // Only a saved Trapped survives a reload, and any other saved state comes back as
            // Wander. The state is assigned directly, not through ChangeState.
            if (tempState == "Trapped")
            {
                state = EnemyStates.Trapped;
            }
            else
            {
                state = EnemyStates.Wander;
            }

            Debug.Log("HASEnemyData" + tempState);
        }
    }

    public void SaveEnemyData()
    {
        Debug.Log("Save Enemy Data");
        SaveManager.instance.SetFloat("EnemyX", gameObject, transform.position.x);
        SaveManager.instance.SetFloat("EnemyY", gameObject, transform.position.y);
        SaveManager.instance.SetFloat("EnemyTrapX", gameObject, trappedPosition.x);
        SaveManager.instance.SetFloat("EnemyTrapY", gameObject, trappedPosition.y);
        // Stored as the enum name, which LoadEnemyData compares against "Trapped".
        SaveManager.instance.SetString("EnemyState", gameObject, state.ToString());
    }

    public void ChangeState(EnemyStates newState)
    {
        // Trapped is final: once it is set, no ChangeState call leaves it, including stun and
        // chase transitions.
        if (state != EnemyStates.Trapped)
        {
            state = newState;
        }
    }

    #region Methods EnemyTurnOnOff Invisible Enemies

    public void SetupEnemyTurnOff()
    {
        if (EnemyTurnOffEnabled)
        {
            GameObject go = ObjectPooler.sharedInstance.GetPooledObject("EnemyTurnOnOff");
            go.GetComponent<EnemyTurnOff>().enemy = GetComponent<ChaseEnemyBehaviour>();
            go.gameObject.SetActive(true);
            enemyTurnOff = go.GetComponent<EnemyTurnOff>();
            enemyTurnOff.transform.position = transform.position;
        }
    }

    public void EnemyTurnOnOffFollow()
    {
        // Tracking stops once health reaches zero, so the follower stays where the enemy fell.
        if (enemyTurnOff && hitBehaviour.health > 0)
        {
            enemyTurnOff.transform.position = transform.position;
        }
    }
    #endregion

    #region Look
    public virtual void Look()
    {
        if (state != EnemyStates.Stunned)
        {
            // Facing is applied from dir before dir is recomputed below, so the sprite follows the
            // previous frame's velocity. Vertical wins only when its magnitude is larger: velocity
            // (3, -4) gives Down, (4, 3) gives Right, and zero velocity keeps the old direction.
            UpdateDirection(dir);
            UpdateItemDirection(dir);
            // The item eases toward itemRot at speed × 1.5 per second, so it stops turning while
            // speed is 0.
            itemHolder.transform.rotation = Quaternion.Lerp(itemHolder.transform.rotation, itemRot, Time.deltaTime * (speed * 1.5f));

            if (rb.velocity.y > 0 && Mathf.Abs(rb.velocity.y) > Mathf.Abs(rb.velocity.x))
            {
                dir = Direction.Up;
            }
            else if (rb.velocity.y < 0 && Mathf.Abs(rb.velocity.y) > Mathf.Abs(rb.velocity.x))
            {
                dir = Direction.Down;
            }
            else if (rb.velocity.x > 0)
            {
                dir = Direction.Right;
            }
            else if (rb.velocity.x < 0)
            {
                dir = Direction.Left;
            }
        }
    }
    #endregion

    #region Methods Rest 
    public virtual void Rest()
    {
        if (audioSource != null)
        {
            // Each frame in Rest silences the audio, resets its clip and hides its object.
            audioSource.volume = 0;
            audioSource.clip = nearbyClip;
            audioSource.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Methods State
    public virtual void DetermineState()
    {
        switch (state)
        {
            // Avoid has no handler, so speed keeps whatever value it last had.
            case EnemyStates.Avoid:
                break;

            case EnemyStates.Chase:
                Chase();
                break;

            case EnemyStates.None:
                None();
                break;

            case EnemyStates.Rest:
                Rest();
                break;

            case EnemyStates.Search:
                Search();
                break;

            case EnemyStates.Wander:
                Wander();
                break;

            case EnemyStates.Stunned:
                Stunned();
                break;

            case EnemyStates.Trapped:
                Trapped();
                break;
        }
    }
    #endregion

    #region Screen Disable Stuff
    public void TurnOffEnemy()
    {
        // Requires at least one wander point; the enemy is parked at the first one while its agent
        // and line of sight are off.
        transform.position = wanderPoints[0].transform.position;
        agent.enabled = false;
        los.gameObject.SetActive(false);
    }
    public void TurnOnEnemy()
    {
        agent.enabled = true;
        los.gameObject.SetActive(true);
    }
    #endregion

    #region Methods Exits
    public virtual void ExitArea()
    {
        wanderGiveUp = 0;
        target = exitPoints[currentExitPoint].transform.position;
        // Within 1 unit of the current exit it stands still and picks a random exit for the next
        // call, which may be the same one.
        if (Mathf.Abs(Vector3.Distance(transform.position, target)) <= 1 )
        {
            currentExitPoint = Random.Range(0, exitPoints.Count);
            speed = 0;
        }
        else
        {
            agent.destination = target;
            speed = walkSpeed;
        }
    }
    #endregion

    #region Methods Trapped
    public virtual void Trapped()
    {
        transform.position = trappedPosition;
        agent.speed = 0;
    }
    #endregion

    #region Methods Search
    public virtual void Search()
    {
        // Search heads for lastKnownPosition. searchTime grows only while within 1 unit, and it is
        // kept if the enemy drifts away again.
        target = PlayerMother.instance.lastKnownPosition;
        agent.destination = target;

        if (Mathf.Abs(Vector3.Distance(transform.position, target)) <= 1)
        {
            speed = 0;

            searchTime += Time.deltaTime;

            // After searchMax seconds at the spot (3 by default) the enemy returns to Wander and
            // switches to the nearby clip. The clip check stops Play from restarting a clip that
            // is already set.
            if (searchTime >= searchMax)
            {
                ChangeState(EnemyStates.Wander);

                if (audioSource != null && audioSource.clip != nearbyClip)
                {
                    audioSource.clip = nearbyClip;
                    audioSource.Play();
                }
                searchTime = 0;
            }
        }
        else
        {
            speed = runSpeed;
        }
    }
    #endregion

    #region Methods Wander
    public virtual void WanderRandom()
    {
    }

    public virtual void Wander()
    {
        wanderGiveUp += Time.deltaTime;
        target = wanderPoints[currentWanderPoint].transform.position;
        // The arrival radius here is 2 units, against 1 for Search and exits.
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
                    // Random mode can pick the point just reached, which means another wait there.
                    currentWanderPoint = Random.Range(0, wanderPoints.Count);
                }
                else
                {
                    // In order mode the route loops: with three points, index 2 advances to 0.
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
            agent.destination = target;
            speed = walkSpeed;
        }
    }
    #endregion

    #region Methods None
    public virtual void None()
    {
    }
    #endregion

    #region Methods Chase
    public virtual void Chase()
    {
        wanderGiveUp = 0;

        // While knocked down, speed keeps its previous value; DetermineSpeed zeroes the agent in
        // that case.
        if (!hitBehaviour.isKnockedDown)
        {
            //If enemy is using item, and we're not end using item, walk.
            if (isUsingItem && !isEndingItemUse)
            {
                speed = attackSpeed;
            }
            //If this is on, dont let the person move.
            else if (isUsingItem && isEndingItemUse)
            {
                speed = 0;
            }
            else
            {
                speed = runSpeed;
            }
        }

        // The clip is swapped and played only when it differs, so the chase sound isn't restarted
        // every frame.
        if (audioSource != null && audioSource.clip != chaseClip)
        {
            audioSource.clip = chaseClip;
            audioSource.Play();
        }

        target = PlayerMother.instance.transform.position;
        agent.destination = target;

        // Both checks run after the destination is set.
        if (PlayerMother.instance.state == PlayerStates.Hiding)
        {
            ChangeState(EnemyStates.Search);
            Debug.Log("Player hiding, and enemy is chasing");
        }
        // Safe ends the chase outright instead of starting a search.
        if (PlayerMother.instance.state == PlayerStates.Safe)
        {
            ChangeState(EnemyStates.Wander);
        }
    }
    #endregion

    #region Methods Stun

    public virtual void Stunned()
    {
        stunTime += Time.deltaTime;
        speed = 0;
        if (stunTime >= stunTimeMax)
        {
            // Returns to the state that CheckIfStunned saved.
            ChangeState(previousState);
            stunTime = 0;
        }
    }

    public virtual void CheckIfStunned()
    {
        // A hit starts a stun only once; further hits while Stunned don't overwrite previousState.
        if (hitBehaviour.hit && state != EnemyStates.Stunned)
        {
            previousState = state;
            ChangeState(EnemyStates.Stunned);
            stunTime = 0;
        }
    }
    #endregion

    #region Methods Check/Hear

    public virtual void CheckIfPlayerNear()
    {
        // Being within 2 units, or any hit, forces Chase and resets the line-of-sight lose timer
        // from any state except Trapped.
        if (Mathf.Abs(Vector3.Distance(transform.position, PlayerMother.instance.transform.position)) <= 2 || hitBehaviour.hit)
        {
            los.loseTimer = 0;

            target = PlayerMother.instance.transform.position;

            ChangeState(EnemyStates.Chase);
        }

        // Inside 2 units speed is zeroed unless the enemy is knocked down, so it stands next to
        // the player.
        if (Mathf.Abs(Vector3.Distance(transform.position, PlayerMother.instance.transform.position)) <= 2 && !hitBehaviour.isKnockedDown)
        {
            speed = 0;
        }
        else
        {
            agent.speed = speed;
        }
    }

    public virtual void CheckIfHearPlayer()
    {
        // Ignored while chasing; otherwise it starts a Search at the player's current position.
        if (state != EnemyStates.Chase)
        {
            Debug.Log("CheckIfHearPlayer");
            ChangeState(EnemyStates.Search);
            // Search heads for the last known position, so the heard one becomes it.
            PlayerMother.instance.lastKnownPosition = PlayerMother.instance.transform.position;
            target = PlayerMother.instance.lastKnownPosition;
        }
    }
    #endregion

    /// <summary>
    /// Runs last in Update, so its agent.speed overrides the value set in CheckIfPlayerNear and by
    /// Trapped; the stop near the player comes through speed.
    /// </summary>
    public virtual void DetermineSpeed()
    {
        //If knocked down, you cant move.
        if (hitBehaviour.isKnockedDown)
        {
            // The item animation is reset and any attack is cancelled on every frame the enemy
            // stays knocked down.
            agent.speed = 0;
            itemAni.Play("ItemIdle");
            itemAni.GetComponent<ItemEvents>().CancelAttack();
        }
        else if (PlayerMother.instance.hitBehaviour.health <= 0)
        {
            // The enemy stops once the player's health is zero or below.
            agent.speed = 0;
        }
        else
        {
            agent.speed = speed;
        }
    }

    private void FixedUpdate()
    {
        //if knocked down stop walk loop.
        if (!hitBehaviour.isKnockedDown)
        {
            // Walk is the sum of the absolute velocity components, so (3, -4) gives 7; the value
            // is left unchanged while knocked down.
            fullAni.SetFloat("Walk", Mathf.Abs(rb.velocity.x) + Mathf.Abs(rb.velocity.y));
        }

        rb.AddForce(movement);
    }

    void Update()
    {
        // Order matters: the state runs before the stun and proximity checks, which may change
        // state for the next frame, and DetermineSpeed runs last.
        EnemyTurnOnOffFollow();

        Look();
        DetermineState();
        CheckIfStunned();

        // A hiding player can't be noticed by proximity or hits this frame, nor by a stunned enemy.
        if (PlayerMother.instance.state != PlayerStates.Hiding && state != EnemyStates.Stunned)
        {
            CheckIfPlayerNear();
        }
        DetermineSpeed();
    }
}
