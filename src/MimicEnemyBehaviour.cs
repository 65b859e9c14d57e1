/*
 * A chase enemy that waits as a statue, opens when the player comes within 4 units, and lunges
 * along the line to the player. Update starts the attack animation, MimicAttack gives the lunge
 * impulse and AttackDone clears the attack flag; with no health left the object hides itself.
 */
using UnityEngine;

public class MimicEnemyBehaviour : ChaseEnemyBehaviour
{
    public float newRot = 0;
    float rot = 0;

    public AudioClip mimicOpensfx;

    public AudioClip woosh;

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
        // For the force, a z rotation of angle − 270 + 180 = angle − 90 turns Vector3.up onto the
        // direction to the player; with the player straight to the right, angle 0 gives (1, 0) and
        // a force of (420, 0).
        float moveSpeed = 420;
        SFXManager.instance.PlaySFX(woosh, this.transform);

        //ROTATE
        Vector3 vectorToTarget;
        vectorToTarget.x = PlayerMother.instance.transform.position.x - transform.position.x;
        vectorToTarget.y = PlayerMother.instance.transform.position.y - transform.position.y;
        float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
        newRot = angle + 270;

        //MOVE
        Vector3 vec = Quaternion.Euler(new Vector3(0, 0, (angle - 270) + 180)) * Vector3.up;
        rb.AddForce(new Vector2(vec.x * moveSpeed, vec.y * moveSpeed));
    }

    public void AttackDone()
    {
        fullAni.SetBool("Attack", false);
        newRot = 0;
    }

    void FixedUpdate()
    {
        if (hitBehaviour.health > 0)
        {
            rb.AddForce(movement);
        }
    }

    void Update()
    {
        if (hitBehaviour.health > 0)
        {
            target = PlayerMother.instance.transform.position;

            // The Attack flag keeps the open sound and animation from restarting each frame until
            // AttackDone clears it.
            if (Mathf.Abs(Vector3.Distance(transform.position, target)) <= 4f && !fullAni.GetBool("Attack"))
            {
                SFXManager.instance.PlaySFX(mimicOpensfx, this.transform);
                fullAni.SetBool("Attack", true);
                fullAni.Play("StatueOpenUp");
            }

            EnemyTurnOnOffFollow();
        }
        else 
        {
            fullAni.enabled = false;
            this.gameObject.SetActive(false);
        }
    }
}
