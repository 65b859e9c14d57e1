using UnityEngine;
using Luminosity.IO;
using TMPro;
//Handles player Interactions/movement/combat/item use
public class PlayerMother : Human
{
    //INSTANCE for player so that other objects can call this script
    public static PlayerMother instance;
    public HitBehaviour hitBehaviour;

    //Storing a player state so we can check if we are alive or not
    public PlayerStates state;

    //How fast we can move
    private float speed = 4f;
    private float maxSpeed = 15f;

    private float itemSpeed = 3.0f;
    private float walkSpeed = 4f;//4
    private float runSpeed = 10f;//10
    private Vector2 movement;
    private bool zoom;
    public bool HasControl = true;
    private float inventoryTimer = 0f;
    private bool attackEndQueued = false;

    public GameObject SoundObject;
    public Vector3 NewAreaPosition;
    public Vector3 lastKnownPosition;
    public Vector3 hidePosition;

    public Transform runParticle;
    public GameObject pullObject;
    public AudioClip invSFX;

    private Vector3 newScale = Vector3.one;
   
    //Awake, set the instance to this, unless one already exists, set the sprite sheet
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        // A second copy destroys its own GameObject, so only the first instance is kept across
        // scene loads.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }

        DontDestroyOnLoad(this.gameObject);
        //Get the costume that was selected and use the selected sprite sheet
        Debug.Log(PlayerPrefs.GetString("CostumeSelected"));
        if (PlayerPrefs.HasKey("CostumeSelected"))
        {
            SpriteSheetPath = PlayerPrefs.GetString("CostumeSelected");
        }
        else
        {
            // On first run the default costume is written back, so later reads always find the
            // key.
            PlayerPrefs.SetString("CostumeSelected", "Claire");
            SpriteSheetPath = PlayerPrefs.GetString("CostumeSelected");
        }

        // Must run after SpriteSheetPath is set, or the sprites load from the wrong sheet.
        SetupSprites();
    }

    private void Start()
    {
        //If there is a game contoller in the secne
        if(GameController.instance != null)
        {
            //Setting health tothe max health set in the controller
            hitBehaviour.maxHealth = GameController.instance.maxHealth;
            SoundObject = GameController.instance.playerSound;
            // Kept hidden until a sprint turns it on.
            SoundObject.SetActive(false);
        }
    }

    public void Hide()
    {
        // Update lerps the scale toward this at rate 18 per second, so the player shrinks out of
        // view over a few frames instead of at once.
        newScale = new Vector3(0, 0, 0);
        state = PlayerStates.Hiding;
    }

    public void StopHiding()
    {
        newScale = new Vector3(1, 1, 1);
        state = PlayerStates.Active;
    }

    //Where Player looks
    public void Look()
    {
        // The turn rate scales with speed: 4 * 1.25 = 5 when walking, 10 * 1.25 = 12.5 when
        // running.
        itemHolder.transform.rotation = Quaternion.Lerp(itemHolder.transform.rotation, itemRot, Time.deltaTime * (speed * 1.25f));

        if (!isUsingItem)
        {
            //Updates the sprite to the currect direction
            UpdateDirection(dir);
            // These use dir from the previous call. The checks below set it for the next frame.
            UpdateItemDirection(dir);

            // While pulling an object the facing stays fixed.
            if(pullObject == null)
            {
                //WHere is the player looking
                if (movement.y > 0)
                {
                    dir = Direction.Up;
                }
                if (movement.y < 0)
                {
                    dir = Direction.Down;
                }
                if (movement.x > 0)
                {
                    // The x checks come after y, so diagonal input faces left or right.
                    dir = Direction.Right;
                }
                if (movement.x < 0)
                {
                    dir = Direction.Left;
                }
            }
        }
    }

    //Player movement
    public void Move()
    {
        // Releasing sprint clears the run animation straight away, even during item use.
        if(!InputManager.GetButton("Sprint", PlayerID.One) && fullAni.GetBool("Run"))
        {
            Debug.Log("Running while not holding down sprint");
            fullAni.SetBool("Run", false);
        }
        //If we click the shift button and we are moving actual
        if (pullObject == null && InputManager.GetButton("Sprint", PlayerID.One) && (Mathf.Abs(InputManager.GetAxis("Horizontal", PlayerID.One)) > 0 || Mathf.Abs(InputManager.GetAxis("Vertical", PlayerID.One)) > 0) && !isUsingItem)
        {
            // This branch needs no pulled object, some axis input and no item in use. Moving the
            // sound object here keeps it on the player for as long as the sprint lasts.
            SoundObject.transform.position = this.transform.position;
            SoundObject.SetActive(true);


            runParticle.transform.position = this.transform.position;
            //Run add to speed
            speed = Mathf.Lerp(speed, runSpeed, Time.deltaTime * 15f);

            // Run is still false only on the first sprint frame, so the dust, speed burst, scale
            // pop and camera shake happen once per sprint.
            if (!fullAni.GetBool("Run"))
            {
                
                GameObject dust = ObjectPooler.sharedInstance.GetPooledObject("Dash");
                dust.transform.position = this.transform.position;
                dust.transform.rotation = itemRot;
                dust.SetActive(true);


                // A speed of 4 or less jumps to 15, and the next check caps that to runSpeed (10),
                // so the sprint starts at full run speed.
                if (speed <= walkSpeed)
                {
                    speed = maxSpeed;
                }

                if (speed >= runSpeed)
                {
                    speed = runSpeed;
                }

                // Update lerps this back toward newScale, which gives a short squash.
                this.transform.localScale = new Vector3(1.12f, 1.12f, 1.10f);

                GameplayFeedback.instance.OnCameraShiftMedium();
            }

            fullAni.SetBool("Run", true);
        }
        else if (InputManager.GetButton("Sprint", PlayerID.One) && !(Mathf.Abs(InputManager.GetAxis("Horizontal", PlayerID.One)) > 0) && !(Mathf.Abs(InputManager.GetAxis("Vertical", PlayerID.One)) > 0) && !isUsingItem && hitBehaviour.health > 0)
        {
            // Holding sprint without moving falls back to walk speed and silence.
            SoundObject.SetActive(false);
            fullAni.SetBool("Run", false);
            speed = walkSpeed;
        }
        else if (!isUsingItem)
        {
            SoundObject.SetActive(false);
            fullAni.SetBool("Run", false);
            speed = walkSpeed;
        }
        //If we are suing an item
        else if (isUsingItem)
        {
            SoundObject.SetActive(false);
            fullAni.SetBool("Run", false);
            // Using an item slows movement to 3.
            speed = itemSpeed;
        }
    }

    public void CycleInventory(int amount)
    {
        SFXManager.instance.PlaySFX(invSFX, this.transform, false);

        // Wrap checks look only one slot ahead, so amount is expected to be 1 or -1. With 4 slots,
        // currentItem 3 and +1 gives 0, and 0 with -1 gives 3. The inventory must not be empty.
        if (GameController.instance.currentItem + 1 > GameController.instance.playerInventory.Count - 1 && amount > 0)
        {
            GameController.instance.currentItem = 0;
        }
        else if (GameController.instance.currentItem - 1 < 0 && amount < 0)
        {
            GameController.instance.currentItem = GameController.instance.playerInventory.Count - 1;
        }
        else
        {
            GameController.instance.currentItem += amount;
        }

        
        // The item's ItemEquipped is called before it becomes equippedItem.
        GameController.instance.playerInventory[GameController.instance.currentItem].ItemEquipped(this);
        equippedItem = GameController.instance.playerInventory[GameController.instance.currentItem];
        // Resetting makes the next cycle wait actionDelay seconds while the button is held.
        inventoryTimer = 0f;

        UIManager.instance.UpdateInventory(GameController.instance.playerInventory);

       
        UIManager.instance.UpdateInventorySelector(GameController.instance.currentItem);
        UIManager.instance.UpdateInventoryPosition(this.transform);
    }

    //Checking if we are using an items
    public void UseItem()
    {
        // A worn-out item gets ItemDone and is swapped for emptyItem, in the HUD too, before any
        // input is read this frame.
        if(GameController.instance.playerInventory[GameController.instance.currentItem].currentDurability <= 0)
        {
            GameController.instance.playerInventory[GameController.instance.currentItem].ItemDone(this);
            GameController.instance.playerInventory[GameController.instance.currentItem] = GameController.instance.emptyItem;
            GameController.instance.playerInventory[GameController.instance.currentItem].ItemEquipped(this);
            equippedItem = GameController.instance.playerInventory[GameController.instance.currentItem];
            UIManager.instance.UpdateInventory(GameController.instance.playerInventory);
        }

        // Unscaled time keeps the cycle delay the same during slow motion and pause.
        inventoryTimer += Time.unscaledDeltaTime;


        if (InputManager.GetButton("CycleItems", PlayerID.One) && inventoryTimer > GameController.instance.actionDelay && !isUsingItem)
        {
            CycleInventory(1);
        }
        else if (InputManager.GetButton("CycleItemsNegative", PlayerID.One) && inventoryTimer > GameController.instance.actionDelay && !isUsingItem)
        {
            CycleInventory(-1);
        }

        //If we click the use Item button, we are not currently usingan item, and our current equipped item isnt an empty item
        if (InputManager.GetButtonDown("UseItem", PlayerID.One) || InputManager.GetButton("UseItem", PlayerID.One))
        {
            // userItemTimer grows in FixedUpdate, so uses are at least 0.2 seconds apart. A queued
            // release also blocks a new use.
            if (GameController.instance.playerInventory[GameController.instance.currentItem].itemName != "empty" && !isUsingItem && GameController.instance.playerInventory[GameController.instance.currentItem].currentDurability > 0 && !attackEndQueued && userItemTimer >= 0.2f)
            {
                chargeTimer = 0f;
               
                isUsingItem = true;
                doneBuildUp = false;
                //Call useItem on the equipped item
                GameController.instance.playerInventory[GameController.instance.currentItem].UseItem(this);
                userItemTimer = 0f;
            }
        }

        //if we stop holding click
        if (InputManager.GetButtonUp("UseItem", PlayerID.One) && GameController.instance.playerInventory[GameController.instance.currentItem].itemName != "empty")
        {
            
            //If we are using an item
            if (isUsingItem)
            {
                // Release only queues the end. UseItemCharge runs once doneBuildUp is true, so the
                // build-up animation is not cut off.
                attackEndQueued = true;
                //End the attack after the attack is in place so we can return
                //So the animator is not stopped
            }
        }


        //If queued to end the attack and we are using an item
        if (isUsingItem && attackEndQueued == true && doneBuildUp == true)
        {
            //Call the stop using item functon on the equipped item
            GameController.instance.playerInventory[GameController.instance.currentItem].UseItemCharge(this);
            
        }

        // The queue clears only after the item reports it is no longer in use.
        if(!isUsingItem)
        {
            attackEndQueued = false;
        }
    }
    //Zooming the camera out and slowing down time
    public void ZoomOut()
    {
        // Zoom input is ignored in scenes whose name contains "Ending". The last zoom value is
        // still sent to the camera below.
        if (!UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Contains("Ending"))
        {
            if (!GameController.instance.lookToggle)
            {
                //If we hold the zoom button down
                if (InputManager.GetButton("Look", PlayerID.One) && !isUsingItem)
                {
                    // While paused, timeScale stays at 0, so zooming cannot unpause.
                    if(!paused)
                        Time.timeScale = 0.25f;

                    zoom = true;

                    // Audio pitch follows timeScale, so slow motion plays sounds at a quarter
                    // pitch.
                    if (!paused)
                        SFXManager.instance.ChangeMasterPitch(Time.timeScale);
                }
                else
                {
                    if (!paused)
                        Time.timeScale = 1;

                    zoom = false;

                    if (!paused)
                        SFXManager.instance.ChangeMasterPitch(Time.timeScale);
                }
            }
            else
            {
                //Zoom timer help ensure this button isn;t pushed more than once per frame?
                zoomTimer += Time.deltaTime;

                //If we hold the zoom button down
                if (InputManager.GetButton("Look", PlayerID.One) && !isUsingItem && zoomTimer >= 0.2f)
                {
                    // In toggle mode, holding Look flips zoom every 0.2 seconds. zoomTimer uses
                    // scaled time, so at 0.25 speed that is 0.8 real seconds.
                    zoom = !zoom;
                    
                    if(zoom)
                    {
                        if (!paused)
                            Time.timeScale = 0.25f;
                    }
                    else
                    {
                        if (!paused)
                            Time.timeScale = 1;
                    }

                    if (!paused)
                        SFXManager.instance.ChangeMasterPitch(Time.timeScale);

                    zoomTimer = 0f;
                }
            }
        }

        CameraController.instance.zoomOut = zoom;
        if(zoom)
        {
            // A full axis of 1 moves the view 12 units from the player. The z of -10 keeps the
            // camera in front of the scene.
            CameraController.instance.zoomPosition = this.transform.position + new Vector3(Mathf.Clamp(InputManager.GetAxis("Horizontal", PlayerID.One) * 12, -maxSpeed, maxSpeed), Mathf.Clamp(InputManager.GetAxis("Vertical",PlayerID.One) * 12, -maxSpeed, maxSpeed), -10f);
        }
    }

    public float userItemTimer;
    private float zoomTimer;
    public float pauseTimer;
    public bool paused;

    public void Pause()
    {

        pauseTimer += Time.unscaledDeltaTime;

        //If we release the pause button
        if (InputManager.GetButtonUp("Pause", PlayerID.One) && pauseTimer >= 0.2f && !isUsingItem && !UIManager.instance.StorageBoxUIHolder.activeInHierarchy)
        {
            // Slow motion at 0.25 counts as unpaused here. Update calls this only when not zoomed.
            if(Time.timeScale > 0)
            {
                Time.timeScale = 0f;
                paused = true;
                UIManager.instance.DisplayAllUI();
                pauseTimer = 0f;
            }
            else
            {
                Time.timeScale = 1f;
                paused = false;
                UIManager.instance.AllUIDisappear();
                pauseTimer = 0f;
            }

            
        }
    }

    //Movement for velocity
    private void FixedUpdate()
    {
        userItemTimer += Time.deltaTime;
        // The walk parameter is |vx| + |vy|, so diagonal movement reads faster than straight
        // movement.
        fullAni.SetFloat("Walk", Mathf.Abs(rb.velocity.x) + Mathf.Abs(rb.velocity.y));

        //If we are faster than 0.5 we are considered to be moving and footsteps play

        if (Mathf.Abs(rb.velocity.x) + Mathf.Abs(rb.velocity.y) > 0.5f)
        {
            isMoving = true;
        }
        else
        {
            isMoving = false;
        }

        if (hitBehaviour.health > 0 && state != PlayerStates.Hiding && state != PlayerStates.EnterHiding)
        {
            // The force uses the movement computed in the previous physics step. It is recomputed
            // below.
            rb.AddForce(movement);
            fullAni.enabled = true;
        }
        else
        {
            // Disabling the animator freezes the sprite while dead or hiding.
            fullAni.enabled = false;
        }

        //If we have control, are not zoomed out and are not in a cutscene
        if (HasControl && !zoom && !UIManager.instance.InCutscene)
        {
            // For example, axis 1 at run speed gives 10. The clamp of 15 only applies if speed
            // goes above 15.
            movement.x = Mathf.Clamp(InputManager.GetAxis("Horizontal", PlayerID.One) * speed, -maxSpeed, maxSpeed);
            movement.y = Mathf.Clamp(InputManager.GetAxis("Vertical", PlayerID.One) * speed, -maxSpeed, maxSpeed);
        }
        else
        {
            // Zero input stops new force, but the body keeps its current velocity.
            movement = Vector2.zero;
        }
    }
    //Update
    private void Update()
    {
        if (!UIManager.instance.InCutscene)
        {
            if (!zoom)
            {
                // Pause is skipped while zoomed, so both can't be toggled together.
                Pause();
            }


            ZoomOut();

            if (hitBehaviour.health > 0)
            {
                Look();
            }

            if (HasControl && !zoom && hitBehaviour.health > 0 && state != PlayerStates.Hiding)
            {
                // UseItem runs before Move, so an item started this frame already slows movement.
                UseItem();
                Move();
            }

            if (state == PlayerStates.Hiding)
            {
                // The player is pinned to the hide spot every frame while hiding.
                transform.position = hidePosition;
            }
        }


        // This runs even in cutscenes, so hide and sprint scale changes still finish.
        transform.localScale = Vector3.Lerp(transform.localScale, newScale, Time.deltaTime * 18f);
    }
}
