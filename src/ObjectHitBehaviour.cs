/*
 * Gives a breakable scene object a health value that persists through SaveManager. On Start,
 * LoadData reads the saved HP, or seeds it with maxHealth, and restores the damaged or destroyed
 * look. OnTriggerEnter2D takes damage from two sources: a fixed 20 from colliders tagged
 * HellBullet, and the wielder's item damage scaled by charge from colliders sharing this object's
 * tag or tagged EnemyItem. Each hit swaps to the damaged sprite at half health, pushes the object
 * and the attacker apart, and writes the new HP into the pending save. Death turns off collision
 * and obstacle blocking, then starts Disappear, which fades the sprite and deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Luminosity.IO;

public class ObjectHitBehaviour : HitBehaviour
{
    public Sprite destroyedSprite;
    public Sprite damagedSprite;
    public SpriteRenderer sr;
    public ChangeSortingLayer changeSortingLayer;

    void Start()
    {
        LoadData();
    }

    public override void LoadData()
    {
        // SaveManager adds the scene name, the object's name and its position to the "HP" key, so
        // two objects with the same name at different spots keep separate values.
        if (SaveManager.instance.hasInt(transform.name + "HP", gameObject))
        {
            health = SaveManager.instance.GetInt(transform.name + "HP", gameObject);

            // With maxHealth 100, a saved 0 replays Death at once, a saved 40 shows the damaged
            // sprite, and a saved 60 keeps the normal sprite.
            if (health <= 0)
            {
                Death();
            }
            else if(health <= (maxHealth * .5f))
            {
                sr.sprite = damagedSprite;
            }
        }
        else
        {
            // Seeding full health on the first visit makes hasInt true on the next load, so later
            // loads take the branch above.
            SaveManager.instance.SetInt(transform.name + "HP", gameObject, maxHealth);
        }
    }

    public override void Death()
    {
        sr.sprite = destroyedSprite;
        GetComponent<BoxCollider2D>().enabled = false;
        // A zero-size obstacle stops blocking navigation while the destroyed sprite is still
        // fading.
        GetComponent<NavMeshObstacle2D>().size = Vector2.zero;
        if (changeSortingLayer)
        {
            changeSortingLayer.gameObject.SetActive(false);
        }
        sr.sortingLayerName = "Default";
        StartCoroutine("Disappear");
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The hit flag is set on every accepted hit and blocks further hits, from either source,
        // until something clears it.
        if(collision.tag == "HellBullet" && !hit)
        {
            // HitLoop is stopped and restarted after the new HitRotate and HitFall are set, so
            // only one run is active at a time.
            StopCoroutine("HitLoop");
            health -= 20;
            collision.GetComponent<HellBullet>().DestroyBullet();
            UIManager.instance.SpawnDamageNumber(20, transform, false);
            hit = true;
            if (health <= (maxHealth * .5f))
            {
                sr.sprite = damagedSprite;
            }
            // The attacker's side picks the sign of the tilt; the int overload of Random.Range
            // excludes its max, so the right-side tilt is 20, 21 or 22 degrees.
            if (collision.transform.position.x > transform.position.x)
            {
                HitRotate = new Vector3(0, 0, Random.Range(20, 23));
                HitFall = new Vector3(0, 0, 90 + Random.Range(0f, 5f));
            }
            else
            {
                HitRotate = new Vector3(0, 0, Random.Range(-20, -23));
                HitFall = new Vector3(0, 0, -90 - Random.Range(0f, 5f));
            }
            StartCoroutine("HitLoop");
            if (health <= 0)
            {
                
                GameObject fx = ObjectPooler.sharedInstance.GetPooledObject(particleTag);
                fx.transform.position = transform.position;
                fx.transform.localScale = Vector3.one;
                fx.gameObject.SetActive(true);
                GameplayFeedback.instance.OnFreezeFrameLong();
                Death();
            }
            // The HP is written even after Death, so a destroyed object reloads as destroyed once
            // the pending values are saved.
            SaveManager.instance.SetInt(transform.name + "HP", gameObject, health);
        }
        else if (collision.tag == tag || collision.tag == "EnemyItem")
        {
            
            if (!hit)
            {
                StopCoroutine("HitLoop");
                SFXManager.instance.PlaySFX(hitsfx, transform, true);
                hit = true;
                ItemEvents itemEvents = collision.GetComponent<ItemEvents>();
                // chargeTimer is clamped to the range 1 to critDam, then truncated. With
                // chargeTimer 2.7 and critDam 3 this gives 2, and item damage 15 becomes 30.
                int chargeAmount = (int)Mathf.Clamp(itemEvents.actor.chargeTimer, 1, GameController.instance.critDam);
                int damage = Mathf.RoundToInt(itemEvents.actor.equippedItem.damage * chargeAmount);
                health -= damage;
                itemEvents.actor.equippedItem.currentDurability -= 1;
                // The warning fires only on the hit that brings durability to exactly 1.
                if(itemEvents.actor.equippedItem.currentDurability == 1)
                {
                    UIManager.instance.weaponWarning(itemEvents.actor.equippedItem.displayName);
                }
                // Hits where chargeAmount is above 1 pass true to SpawnDamageNumber; plain hits
                // pass false.
                if(chargeAmount > 1)
                {
                    UIManager.instance.SpawnDamageNumber(damage, transform, true);

                }
                else
                {
                    UIManager.instance.SpawnDamageNumber(damage, transform, false);

                }
                if (health <= (maxHealth * .5f))
                {
                    sr.sprite = damagedSprite;
                }
                if (collision.transform.position.x > transform.position.x)
                {
                    HitRotate = new Vector3(0, 0, Random.Range(20, 23));
                    HitFall = new Vector3(0, 0, 90 + Random.Range(0f, 5f));
                }
                else
                {
                    HitRotate = new Vector3(0, 0, Random.Range(-20, -23));
                    HitFall = new Vector3(0, 0, -90 - Random.Range(0f, 5f));
                }
                // Knockback scales with charge, and the push is clamped to 125–375. For example,
                // knockBack 50 with charge 2 and bonus 1 gives 100, which is raised to 125.
                int knockback = itemEvents.actor.equippedItem.knockBack * chargeAmount;


                float power = Mathf.Clamp(knockback * GameController.instance.knockBackBonus, 125, 375);
                GameObject fx = ObjectPooler.sharedInstance.GetPooledObject(particleTag);
                fx.transform.position = transform.position;
                fx.transform.localScale = Vector3.one;
                fx.gameObject.SetActive(true);
                Debug.Log(power);
                if (itemEvents.actor != null && itemEvents.actor.itemHolder != null)
                {
                    // The holder's z rotation minus 180 turns Vector3.up into the push direction
                    // for this object; the wielder gets the opposite push of 150–200, so knockback
                    // 5 or less gives 150.
                    Vector3 dir = Quaternion.Euler(new Vector3(0, 0, itemEvents.actor.itemHolder.transform.rotation.eulerAngles.z - 180)) * Vector3.up;
                    rb.AddForce(new Vector2(dir.x * power, dir.y * power));

                    float backForce = Mathf.Clamp(knockback * 20f, 150, 200);
                    itemEvents.actor.rb.AddForce(new Vector2(dir.x * -backForce, dir.y * -backForce));
                }
                
                // isPlayer picks the feedback: a camera shift when false and a camera shake when
                // true.
                if(!isPlayer)
                {
                    GameplayFeedback.instance.OnCameraShift();
                }
                else
                {
                    GameplayFeedback.instance.OnCameraShake();
                }
                StartCoroutine("HitLoop");
                if (health <= 0)
                {
                    // This is a second pooled burst, so a killing blow spawns two particle
                    // effects.
                    GameObject fx2 = ObjectPooler.sharedInstance.GetPooledObject(particleTag);
                    fx2.transform.position = transform.position;
                    fx2.transform.localScale = Vector3.one;
                    fx2.gameObject.SetActive(true);
                    GameplayFeedback.instance.OnFreezeFrameLong();
                    Death();
                }
                SaveManager.instance.SetInt(transform.name + "HP", gameObject, health);

            }
        }
    }
    public IEnumerator Disappear()
    {
        // t grows by deltaTime and is also the lerp factor from the current colour, so the fade
        // speeds up; after about one second t reaches 1 and the object is deactivated.
        float t = 0;

        while (t < 1)
        {
            t += Time.deltaTime;
            sr.color = Color.Lerp(sr.color, Color.clear, t);
            yield return new WaitForEndOfFrame();
        }
        gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
    }
}
