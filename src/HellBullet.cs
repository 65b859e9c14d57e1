/*
 * Moves a pooled bullet in a straight line in FixedUpdate until its lifespan runs out or it
 * touches a DestroyBullet or MoveableObject collider. Either ending spawns an Explode effect,
 * plays a sound and deactivates the bullet. SetDirection aims it and seeds its tracked position.
 * Start replaces equippedItem with a copy of the asset its itemName names.
 */
using UnityEngine;

public class HellBullet : Actor
{
    public Transform rot;
    Vector3 move;
    public float speed = 0.1f;
    public float lifeSpan = 10.0f;
    Vector3 newDir = Vector3.zero;
    public AudioClip destroySFX;

    public void Start()
    {
        chargeTimer = 1.0f;
        // equippedItem must already be set on the prefab, because its itemName selects the
        // Resources asset that gets instantiated.
        equippedItem = Instantiate(Resources.Load<Item>(equippedItem.itemName));
        equippedItem.Initialize();
    }

    public void DestroyBullet()
    {
        var pooledObject = ObjectPooler.sharedInstance.GetPooledObject("Explode");
        pooledObject.transform.position = transform.position;
        pooledObject.transform.localScale = Vector3.one;
        pooledObject.gameObject.SetActive(true);

        SFXManager.instance.PlaySFX(destroySFX, transform);

        gameObject.SetActive(false);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "DestroyBullet" || collision.tag == "MoveableObject")
        {
            DestroyBullet();
        }
    }

    /// <summary>
    /// Call this after positioning the bullet. move is seeded from the current position and from
    /// then on sets the bullet's position.
    /// </summary>
    public void SetDirection(float dir, float speed, float life)
    {
        rot.rotation = Quaternion.Euler(0, 0, dir);
        this.speed = speed;
        lifeSpan = life;
        move = transform.position;
    }

    void MoveBullet()
    {
        // In FixedUpdate, Time.deltaTime is the fixed step, so lifeSpan counts down in seconds.
        if (lifeSpan > 0)
        {
            lifeSpan -= Time.deltaTime;
        }

        if (lifeSpan <= 0)
        {
            // The position update below still runs in the step that deactivates the bullet.
            DestroyBullet();
        }

        // Velocity is rot.up times speed in units per second, so dir 0 with speed 2 moves the
        // bullet 2 units up per second.
        newDir.x = rot.up.x * speed;
        newDir.y = rot.up.y * speed;
        newDir.z = rot.up.z * speed;


        move += newDir * Time.deltaTime;
        transform.position = move;
    }

    public void FixedUpdate()
    {
        MoveBullet();
    }
}
