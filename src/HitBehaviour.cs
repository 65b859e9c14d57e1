/*
 * Tracks a character's health and reacts when a weapon or bullet trigger touches it. The trigger
 * handler works out damage and knockback from the attacker's equipped item and charge, and spawns
 * pooled effects. It then either kills the character or starts a red flash, plus a fall once
 * enough knockdown build-up has collected. Falling, lying and standing run as chained coroutines:
 * KnockDown starts Wait, which starts GetUp for a living non-player or ends the game for the
 * player. Health is saved under the object's name plus "HP", and LoadData restores it at Start,
 * including a dead pose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HitBehaviour : MonoBehaviour
{   
    //Editor
    //___________________________________//
    public bool isPlayer;
    public bool explodeDeath;
    public string tag = "PlayerItem";
    public string particleTag = "Explode";
    /// <summary>
    /// Starting health for game modes other than Easy and Hard, and also the cap that Heal applies.
    /// </summary>
    public int maxHealth;
    public int maxHealthEasy;
    public int maxHealthHard;
    public int health;

    /// <summary>
    /// True from a counted hit until HitLoop or GetUp clears it; while it is true, new triggers are
    /// ignored.
    /// </summary>
    public bool hit;

    /// <summary>
    /// Renderers that HitLoop tints and tilts and that GetUp resets to white.
    /// </summary>
    [SerializeField] private SpriteRenderer[] HitSpots;

    [SerializeField] public Rigidbody2D rb;
    /// <summary>
    /// Part that can break off as a bleeding BrokenItem on death; on an exploding death with this
    /// unset, Death deactivates the whole object.
    /// </summary>
    [SerializeField] private GameObject criticalSpot;
    [SerializeField] private GameObject hat;

    public GameObject shadow;

    public GameObject dropItem;

    public AudioClip hitsfx;
    public AudioClip hitKnockDownsfx;
    
    //___________________________________//

    #region HIT_ANIMATION_VARIBALES

        private float hitTimer;
        /// <summary>
        /// Tilt given to HitSpots during the flash, picked by the side the hit came from and eased
        /// back to zero by HitLoop.
        /// </summary>
        protected Vector3 HitRotate;
        private Color hitColor;
        private Vector3 hitSize;
    #endregion

    #region KNOCK_DOWN_INFO
        /// <summary>
        /// HitFall is the lying rotation, about 90 degrees one way or the other, that KnockDown
        /// turns toward and GetUp turns back from.
        /// </summary>
        [Header("Knockdown")]
        protected Vector3 HitFall;
        public bool CanKnockDown;
        /// <summary>
        /// Threshold for currentKnockDownBuildUp. An uncharged hit adds 1, so with the default of 1
        /// the first counted hit already knocks the character down.
        /// </summary>
        public float KnockDownBuildUp = 1f;
        /// <summary>
        /// Zeroed every frame of KnockDown and at the end of GetUp, and held at -5 during Wait.
        /// </summary>
        private float currentKnockDownBuildUp;
        public bool isKnockedDown;
        /// <summary>
        /// Makes Start lay the character down; on a charged death it also stops the critical spot
        /// from spawning its broken copy.
        /// </summary>
        public bool startKnockedDown;
        /// <summary>
        /// When set, a non-exploding Death skips the KnockDown fall, and GetUp reactivates it if it
        /// is inactive.
        /// </summary>
        public GameObject wormHead;
        public bool isTrap = false;
    #endregion

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // && binds tighter than ||, so a collider with this object's tag always counts, while a
        // HellBullet counts only when isPlayer is set.
        if(collision.tag == tag || collision.tag == "HellBullet" && isPlayer)
        {
            // hit and isKnockedDown make a short window in which only the first trigger counts,
            // until the flash or the lying-down sequence ends.
            if(!hit && !isKnockedDown)
            {
                // Stopping by name works because HitLoop is always started by name further down.
                StopCoroutine("HitLoop");

                UIManager.instance.EndCutscene();
                
                SFXManager.instance.PlaySFX(hitsfx, transform, true);
                
                hit = true;
                
                ItemEvents itemEvents = collision.GetComponent<ItemEvents>();
                
                // Charge is the attacker's charge time kept between 1 and critDam; for example,
                // chargeTimer 2.7 with critDam 3 stays 2.7.
                float Charge = Mathf.Clamp(itemEvents.actor.chargeTimer, 1f, GameController.instance.critDam);
                
                if(!isPlayer)
                {
                    // The int overload of Random.Range excludes 100, so the roll is 0 to 99, and a
                    // critChance of 10 succeeds on 11 of the 100 values.
                    if(Random.Range(0, 100) <= GameController.instance.critChance)
                    {
                        Charge = 3f;
                    }
                }
                // Charge is truncated before multiplying, so a charge of 2.7 with an item damage
                // of 10 deals 20, not 27.
                int damage = Mathf.RoundToInt(itemEvents.actor.equippedItem.damage * (int)Charge);
                
                if(!isPlayer)
                {
                    // Any charge above 1 shows the critical style of number, even when truncation
                    // leaves the multiplier at 1.
                    if (Charge > 1)
                    {
                        UIManager.instance.SpawnDamageNumber(damage, transform, true);
                    }
                    else
                    {
                        UIManager.instance.SpawnDamageNumber(damage, transform, false);
                    }
                }
                else
                {
                    UIManager.instance.SpawnPlayerDamageNumber(damage, transform);
                }

                GameObject bloodMark = ObjectPooler.sharedInstance.GetPooledObject("BloodDecal");
                bloodMark.transform.position = transform.position;
                bloodMark.gameObject.SetActive(true);

                // A visible hat has a 25 percent chance per hit to come off as a pooled BrokenItem
                // at its own position.
                if(hat && hat.activeInHierarchy)
                {
                    if(Random.Range(0, 1f) <= 0.25f)
                    {
                        GameObject brokenItem = ObjectPooler.sharedInstance.GetPooledObject("BrokenItem");
                        brokenItem.GetComponent<SpriteRenderer>().sprite = hat.GetComponent<SpriteRenderer>().sprite;
                        brokenItem.GetComponent<BrokenItem>().isBleeding = false;
                        brokenItem.GetComponent<BrokenItem>().startScale = criticalSpot.transform.localScale;
                        brokenItem.transform.position = hat.transform.position;
                        brokenItem.gameObject.SetActive(true);

                        hat.SetActive(false);
                    }
                }

                health -= damage;

                // The warning fires when the weapon's remaining durability drops to exactly 1.
                itemEvents.actor.equippedItem.currentDurability--;
                if(itemEvents.actor.equippedItem.currentDurability == 1)
                {
                    UIManager.instance.weaponWarning(itemEvents.actor.equippedItem.displayName);
                }

                // Example: a charge of 2 adds 2.6 to the build-up, and an uncharged hit adds 1.
                if(CanKnockDown && !isKnockedDown)
                {
                    if(Charge > 1)
                    {
                        currentKnockDownBuildUp += Charge * 1.3f;
                    }
                    else
                    {
                        currentKnockDownBuildUp += Charge;
                    }
                    
                    Debug.Log("CHARGE: " + currentKnockDownBuildUp);
                }

                int knockBack = itemEvents.actor.equippedItem.knockBack;

                // Knockback also uses the truncated charge. For example, knockBack 100 with Charge
                // 2 and a knockBackBonus of 1.5 gives 300, and any result is clamped to 125–375.
                knockBack = knockBack * (int)Charge;

                float force = Mathf.Clamp(knockBack * GameController.instance.knockBackBonus, 125f, 375f);

                // Without this, a zero-knockback weapon would still push an enemy by the 125
                // minimum; the player is always pushed at least that far.
                if(itemEvents.actor.equippedItem.knockBack == 0 && !isPlayer)
                {
                    force = 0;
                }

                GameObject fx = ObjectPooler.sharedInstance.GetPooledObject(particleTag);

                fx.transform.position = transform.position;
                fx.transform.localScale = Vector3.one;
                fx.gameObject.SetActive(true);

                Vector3 knockedDir;

                // Rotating up by the holder's z angle minus 180 gives the direction opposite the
                // holder's up, which pushes the target away from the attacker.
                if(itemEvents.actor.itemHolder != null)
                {
                    knockedDir = Quaternion.Euler(0, 0, itemEvents.actor.itemHolder.transform.rotation.eulerAngles.z - 180) * Vector3.up;
                }
                else
                {
                    knockedDir = Quaternion.Euler(0, 0, itemEvents.actor.transform.rotation.eulerAngles.z - 180) * Vector3.up;
                }

                if(rb)
                {
                    rb.AddForce(new Vector2(knockedDir.x * force, knockedDir.y * force)); 
                }

                // The attacker recoils the other way with 20 per knockBack point, clamped to
                // 250–350; knockBack 10 gives 200 and is raised to 250.
                float actorForce = Mathf.Clamp(knockBack * 20, 250f, 350f);

                // The attacker's recoil is skipped while its knockedBack flag is already set.
                if (!itemEvents.actor.knockedBack)
                {
                    if (itemEvents.actor.rb)
                    {
                        itemEvents.actor.rb.AddForce(new Vector2(knockedDir.x * -actorForce, knockedDir.y * -actorForce));
                    }
                    
                    itemEvents.actor.actorKnockedBack();
                }

                // Tilt and fall lean according to where the attacker is: a collider to the right
                // gives positive angles, one to the left gives negative angles.
                if(collision.transform.position.x > transform.position.x)
                {
                    HitRotate = new Vector3(0f, 0f, Random.Range(15, 30));
                    HitFall = new Vector3(0, 0, 90 + Random.Range(0f, 5f));
                }
                else
                {
                    HitRotate = new Vector3(0f, 0f, Random.Range(-15, -30));
                    HitFall = new Vector3(0, 0, -90f - Random.Range(0f, 5f));
                }

                if(!isPlayer)
                {
                    GameplayFeedback.instance.OnCameraShift();
                    // The long freeze happens only for charges above 2, such as the forced
                    // critical of 3.
                    if(Charge > 2)
                    {
                        GameplayFeedback.instance.OnFreezeFrameLong();
                    }
                    UIManager.instance.UpdateInventory(GameController.instance.playerInventory);
                    
                    // A hit enemy that has a ChaseEnemyBehaviour switches to chasing.
                    if(GetComponent<ChaseEnemyBehaviour>() != null)
                    {
                        GetComponent<ChaseEnemyBehaviour>().ChangeState(EnemyStates.Chase);    
                    }
                }
                else
                {
                    GameplayFeedback.instance.OnCameraShake();
                    UIManager.instance.HealthActive();
                }
                
                if(health <= 0)
                {
                    GameplayFeedback.instance.OnFreezeFrameLong();
                    // Cancels the dying character's own attack in progress, if it has an Actor
                    // with an item animator.
                    if(GetComponent<Actor>() && GetComponent<Actor>().itemAni != null)
                    {
                        GetComponent<Actor>().itemAni.GetComponent<ItemEvents>().CancelAttack();

                    }
                    
                    // Health is clamped to 0 so that the saved value is never negative.
                    health = 0;
                    
                    if(explodeDeath && criticalSpot != null)
                    {
                        GameObject brokenItem = ObjectPooler.sharedInstance.GetPooledObject("BrokenItem");
                        brokenItem.GetComponent<SpriteRenderer>().sprite = criticalSpot.GetComponent<SpriteRenderer>().sprite;
                        brokenItem.GetComponent<BrokenItem>().isBleeding = true;
                        brokenItem.GetComponent<BrokenItem>().startScale = criticalSpot.transform.localScale;
                        brokenItem.transform.position = criticalSpot.transform.position;
                        brokenItem.gameObject.SetActive(true);

                        criticalSpot.SetActive(false);
                    }
                    else
                    {
                        if(criticalSpot != null)
                        {
                            // Without a charge above 1, a non-exploding death leaves the critical
                            // spot and the hat in place.
                            if(Charge > 1)
                            {
                                GameObject bloodEffect = ObjectPooler.sharedInstance.GetPooledObject(particleTag + "Large");
                                bloodEffect.transform.position = criticalSpot.transform.position;
                                bloodEffect.gameObject.SetActive(true);

                                if(hat && hat.activeInHierarchy)
                                {
                                    GameObject brokenItem = ObjectPooler.sharedInstance.GetPooledObject("BrokenItem");
                                    brokenItem.GetComponent<BrokenItem>().isBleeding = false;
                                    brokenItem.GetComponent<BrokenItem>().startScale = hat.transform.localScale;
                                    brokenItem.GetComponent<SpriteRenderer>().sprite = hat.GetComponent<SpriteRenderer>().sprite;
                                    brokenItem.transform.position = hat.transform.position;
                                    brokenItem.gameObject.SetActive(true);
                                    hat.SetActive(false);
                                }

                                // A character that starts knocked down hides its critical spot
                                // without spawning the broken copy.
                                if(!startKnockedDown)
                                {
                                    GameObject brokenItem = ObjectPooler.sharedInstance.GetPooledObject("BrokenItem");
                                    brokenItem.GetComponent<BrokenItem>().isBleeding = true;
                                    brokenItem.GetComponent<SpriteRenderer>().sprite = criticalSpot.GetComponent<SpriteRenderer>().sprite;
                                    brokenItem.GetComponent<BrokenItem>().startScale = criticalSpot.transform.localScale;
                                    brokenItem.transform.position = criticalSpot.transform.position;
                                    brokenItem.gameObject.SetActive(true);
                                }
                                
                                criticalSpot.SetActive(false);
                            }
                        }
                    }

                    if(!isPlayer && dropItem != null)
                    {
                        // The drop item is an existing object that is moved to the body and shown,
                        // not a new instance.
                        dropItem.transform.position = transform.position;
                        dropItem.SetActive(true);
                    }

                    Death();
                }
                else
                {
                    // With the build-up at or over the threshold, the character falls instead of
                    // only flashing.
                    if(currentKnockDownBuildUp >= KnockDownBuildUp && !isKnockedDown && CanKnockDown)
                    {
                        SFXManager.instance.PlaySFX(hitKnockDownsfx, transform, true);  
                        GameObject bloodEffect = ObjectPooler.sharedInstance.GetPooledObject(particleTag + "Large");                       
                        bloodEffect.transform.position = transform.position;
                        bloodEffect.gameObject.SetActive(true);

                        StartCoroutine("KnockDown");
                        isKnockedDown = true;

                        
                    }

                    // HitLoop also runs after a knockdown; with isKnockedDown set it only fades
                    // the color and leaves rotation to KnockDown.
                    StartCoroutine("HitLoop");
                }

                if (collision.tag == "HellBullet")
                {
                    collision.GetComponent<HellBullet>().DestroyBullet();
                }

                // Saved on every hit so that a reload restores this health; objects that share a
                // name share this entry.
                SaveManager.instance.SetInt(transform.name + "HP", health);
            }
        }
    }

    /// <summary>
    /// A non-exploding death falls through KnockDown, whose Wait step keeps a dead non-player down
    /// and calls GameOver for the player. StartCoroutine needs an active object, hence the check in
    /// the exploding branch. Disabling the BoxCollider2D stops further triggers.
    /// </summary>
    public virtual void Death()
    {
        GameObject fx = ObjectPooler.sharedInstance.GetPooledObject(particleTag + "Large");
        fx.transform.position = transform.position;
        fx.gameObject.SetActive(true);

        if(!explodeDeath)
        {
            if(!wormHead)
            {
                StartCoroutine("KnockDown");
            }
        }
        else
        {
            if(!criticalSpot)
            {
                gameObject.SetActive(false);
            }
            else if(criticalSpot && gameObject.activeInHierarchy)
            {
                StartCoroutine("KnockDown");
            }
        }

        if(GetComponent<BoxCollider2D>() != null)
        {
            GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    /// <summary>
    /// Loads saved health if there is any; otherwise it picks the game-mode maximum and saves it at
    /// once, so later loads take the first branch.
    /// </summary>
    public virtual void LoadData()
    {
        if(SaveManager.instance.hasInt(transform.name + "HP"))
        {
            health = SaveManager.instance.GetInt(transform.name + "HP");
            
            // A saved death is reapplied without animation: the character is laid down, its
            // collider disabled, and its critical spot or whole object hidden when exploding.
            if(health <= 0)
            {
                if(!isPlayer && dropItem != null)
                {
                    // On reload the drop reappears only if it carries a PickUp component.
                    if(dropItem.GetComponent<PickUp>())
                    {
                        dropItem.transform.position = transform.position;
                        dropItem.SetActive(true);
                    }
                }

                isKnockedDown = true;
                
                if(!explodeDeath)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 90));
                }
                
                if(shadow)
                {
                    shadow.SetActive(false);
                }

                if(GetComponent<BoxCollider2D>() != null)
                {
                    GetComponent<BoxCollider2D>().enabled = false;
                }

                if(explodeDeath && criticalSpot)
                {
                    criticalSpot.SetActive(false);
                }

                if(explodeDeath && !criticalSpot)
                {
                    gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Any GameMode other than "Easy" or "Hard", including an unset one, uses maxHealth.
            if(SaveManager.instance.GetString("GameMode") == "Easy")
            {
                SaveManager.instance.SetInt(transform.name + "HP", maxHealthEasy);
                health = maxHealthEasy;
            }
            else if(SaveManager.instance.GetString("GameMode") == "Hard")
            {
                SaveManager.instance.SetInt(transform.name + "HP", maxHealthHard);
                health = maxHealthHard;
            }
            else
            {
                SaveManager.instance.SetInt(transform.name + "HP", maxHealth);
                health = maxHealth;
            }
        }
    }

    /// <summary>
    /// LoadData runs first so that a saved death is reapplied. startKnockedDown then poses the
    /// character down without animation, with HitFall at 90 so that GetUp rises from there.
    /// </summary>
    private void Start()
    {
        LoadData();

        if(startKnockedDown)
        {
            if(GetComponent<BoxCollider2D>() != null)
            {
                GetComponent<BoxCollider2D>().enabled = false;
            }

            HitFall = new Vector3(0, 0, 90);
            isKnockedDown = true;
            
            if(shadow)
            {
                shadow.SetActive(false);
            }

            transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 90));
        }
    }

    /// <summary>
    /// Heal adds the amount, caps the result at maxHealth, saves it and shows the heal number.
    /// </summary>
    public virtual void Heal(int amount)
    {
        health += amount;
        if(health >= maxHealth)
        {
            health = maxHealth;
        }

        SaveManager.instance.SetInt(transform.name + "HP", health);
        
        UIManager.instance.HealthActive();
        UIManager.instance.SpawnPlayerHealNumber(amount, transform);
    }

    /// <summary>
    /// hitTimer grows by twice the frame time, so the red-to-white fade lasts about half a second.
    /// Lerping toward zero with a growing fraction eases the tilt out faster near the end.
    /// </summary>
    public IEnumerator HitLoop()
    {
        while(hit)
        {
            hitTimer += Time.deltaTime * 2f;

            hitColor = Color.Lerp(Color.red, Color.white, hitTimer);

            if(!isKnockedDown)
            {
                HitRotate = Vector3.Lerp(HitRotate, Vector3.zero, hitTimer);
            }

            

            foreach(SpriteRenderer spot in HitSpots)
            {
                spot.color = hitColor;
                
                if(!isKnockedDown)
                {
                    spot.transform.rotation = Quaternion.Euler(HitRotate);
                }

                // Reaching 1 whitens the spots, clears hit and zeroes the timer, which ends the
                // loop and lets the next hit count.
                if(hitTimer >= 1)
                {
                    spot.color = Color.white;
                    
                    hit = false;
                    hitTimer = 0f;     
                }
            }
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// The timer runs to 3 at double speed, about 1.5 seconds. The lerp fraction reaches 1 after
    /// about half a second, so the rest of the time holds the HitFall pose.
    /// </summary>
    public IEnumerator KnockDown()
    {
        if(shadow)
        {
            shadow.SetActive(false);
        }
        
        Vector3 newRot = Vector3.zero;

        float timer = 0;

        while(timer < 3)
        {
            timer += Time.deltaTime * 2; 

            newRot = Vector3.Lerp(newRot, HitFall, timer);

            transform.rotation = Quaternion.Euler(newRot);

            currentKnockDownBuildUp = 0f;

            yield return new WaitForEndOfFrame();
        }

        StartCoroutine("Wait");

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Holds the fallen pose for about a second. A knocked-down player always gets GameOver here,
    /// whether or not health remains; a living non-player stands up, and a dead one stays down.
    /// </summary>
    public IEnumerator Wait()
    {
        float t = 0;
        while(t < 1)
        {
            t += Time.deltaTime * 1f;
            currentKnockDownBuildUp = -5f;

            yield return new WaitForEndOfFrame();
        }

        if(isPlayer)
        {
            GameController.instance.GameOver();
        }
        else
        {            
            if(health > 0)
            {
                hit = false;
                hitTimer = 0f;        
                StartCoroutine("GetUp");
            }
        }
        
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Stops every coroutine on this behaviour, including a running HitLoop, KnockDown or Wait, so
    /// that GetUp is the only thing rotating the character.
    /// </summary>
    public void StartGettingUp()
    {
        StopAllCoroutines();
        StartCoroutine("GetUp");
    }

    /// <summary>
    /// Turns from HitFall back to upright over about one second, then clears the knockdown state
    /// and whitens the spots.
    /// </summary>
    public IEnumerator GetUp()
    {
        if(shadow)
        {
            shadow.SetActive(true);
        }

        Vector3 newRot = HitFall;

        float timer = 0;

        while(timer < 1)
        {
            timer += Time.deltaTime * 1; 

            newRot = Vector3.Lerp(newRot, Vector3.zero, timer);

            hitColor = Color.Lerp(Color.red, Color.white, hitTimer);

            transform.rotation = Quaternion.Euler(newRot);

            yield return new WaitForEndOfFrame();
        }

        transform.rotation = Quaternion.Euler(newRot);

        currentKnockDownBuildUp = 0f;

        isKnockedDown = false;

        foreach(SpriteRenderer spot in HitSpots)
        {
            spot.color = Color.white;
        }
        
        // A hidden wormHead comes back with the knockdown sound and a large effect at its
        // position.
        if(wormHead && !wormHead.activeInHierarchy)
        {
            SFXManager.instance.PlaySFX(hitKnockDownsfx, transform, true);

            GameObject fx = ObjectPooler.sharedInstance.GetPooledObject(particleTag + "Large");                       
            fx.transform.position = wormHead.transform.position;
            fx.gameObject.SetActive(true);
            wormHead.SetActive(true);
        }
        
        // Clearing hit here lets the character be struck again once it stands.
        hit = false;
        hitTimer = 0f; 
        

        yield return new WaitForEndOfFrame();
    }
}
