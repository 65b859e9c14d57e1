/*
 * Boss made of child eyeballs, each with a HitBehaviour. Each cycle waits a random time, opens one
 * living eye through the Animator bool "Open", holds it open and then closes it. While the player
 * is near, a pooled "GroundAttack" spawns at the player's position at random intervals, and defeat
 * is checked. Once every eye's health is 0, the sprite fades out and the object is deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EyeballBoss : MonoBehaviour
{
    [SerializeField] List<HitBehaviour> eyeballs;
    [SerializeField] Transform eyeballHolder;
    float waitTimer;
    float stayOpenTimer;

    float waitTimerMax = 5;
    float stayOpenTimerMax = 10;


    public Animator currentEye;

    public SpriteRenderer sr;

    public float attackTimerMinRange = 3;
    public float attackTimerMaxRange = 4;

    float attackTimer;
    float attackTimerMax = 2;

    bool playerNear;






    private void Start()
    {
        // Appends to the serialized list, so index i matches child i only if the list starts
        // empty, as the random pick below assumes.
        for(int i = 0; i < eyeballHolder.transform.childCount; i++)
        {
            eyeballs.Add(eyeballHolder.GetChild(i).GetComponent<HitBehaviour>());
        }

        // Only the first cycle uses 3–5 seconds. Later cycles wait 4–6 seconds.
        waitTimerMax = Random.Range(3f, 5f);
        stayOpenTimerMax = Random.Range(10f, 12f);
        attackTimerMax = Random.Range(attackTimerMinRange, attackTimerMaxRange);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "PlayerHitBox")
        {
            playerNear = true;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "PlayerHitBox")
        {
            playerNear = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(playerNear)
        {
            // Defeat is only checked while the player is inside the trigger.
            CheckIfDefeated();
            attackTimer += Time.deltaTime;
            if(attackTimer >= attackTimerMax)
            {
                GameObject obj = ObjectPooler.sharedInstance.GetPooledObject("GroundAttack");
                obj.transform.position = PlayerMother.instance.transform.position;
                obj.SetActive(true);
                attackTimer = 0;
                attackTimerMax = Random.Range(attackTimerMinRange, attackTimerMaxRange);
            }
        }

        if (currentEye == null)
        {
            waitTimer+= Time.deltaTime;
            if(waitTimer >= waitTimerMax)
            {
                // A dead pick falls back to the first living eye in list order. If none are alive,
                // currentEye keeps the dead eye's Animator and Death is called.
                int ind = Random.Range(0, eyeballHolder.transform.childCount);
                currentEye = eyeballs[ind].GetComponent<Animator>();
                if(eyeballs[ind].health > 0)
                {
                    currentEye.SetBool("Open", true);
                    waitTimer = 0;
                }
                else
                {
                    FindAliveEye();
                }
            }
        }
        else
        {
            stayOpenTimer += Time.deltaTime;
            if(stayOpenTimer >= stayOpenTimerMax)
            {
                // Closing clears currentEye, which restarts the wait timer branch above with new
                // random limits.
                currentEye.SetBool("Open", false);
                currentEye = null;
                stayOpenTimer = 0;
                waitTimerMax = Random.Range(4f, 6f);
                stayOpenTimerMax = Random.Range(10f, 12f);
            }
        }
    }

    public void FindAliveEye()
    {
        bool allDead = true;
        for (int i = 0; i < eyeballs.Count; i++)
        {
            if (eyeballs[i].health > 0)
            {
                currentEye = eyeballs[i].GetComponent<Animator>();
                currentEye.SetBool("Open", true);
                waitTimer = 0;
                allDead = false;
                break;
            }
        }

        if (allDead)
        {
            Death();
        }
    }

    public void CheckIfDefeated()
    {
        bool allDead = true;
        for(int i = 0; i < eyeballs.Count; i++)
        {
            if (eyeballs[i].health > 0)
            {
                allDead = false;
                break;
            }
        }

        if(allDead)
        {
            Death();
        }
    }


    public void Death()
    {
        StartCoroutine("disappear");
    }

    private IEnumerator disappear()
    {

        // Lerps from the current colour by a growing t, so the fade speeds up and the colour is
        // fully clear once t reaches 1, after about a second.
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
