/*
 * Stationary shooting enemy. Wander and Chase do nothing and Rest sets speed to 0. While health is
 * above 0, Update fires a fan of pooled bullets every shootTimerMax seconds, aimed at the player
 * or, with shootCircle, along a rotating angle.
 */
using UnityEngine;

public class EnemyShootBehaviour : ChaseEnemyBehaviour
{
    public float direction = 1;
    public GameObject nearbySound;
    private float shootTimer;
    public float shootTimerMax = 4;

    public float bulletCount = 1;
    public float aggroRange = 1;

    public bool shootCircle;
    /// <summary>
    /// Rotating angle in degrees that is only used when shootCircle is set.
    /// </summary>
    private float shootDir;
    public AudioClip shootSfx;

    // Start is called before the first frame update
    void Start()
    {
        SetupEnemyTurnOff();
    }

    public override void Setup()
    {
        LoadEnemyData();
    }


    public override void Wander()
    {

    }

    public override void Chase()
    {

    }

    public override void Rest()
    {
        base.Rest();
        speed = 0;
    }


    void FixedUpdate()
    {

    }

    void Update()
    {

        if (hitBehaviour.health > 0)
        {
            shootTimer += Time.deltaTime;
            if (shootTimer >= shootTimerMax)
            {
                // Advances 5 degrees per volley in either mode, with direction setting the sign,
                // and wraps to 0 once it reaches 360.
                shootDir += 5 * direction;
                fullAni.Play("faceshoot");
                if (shootDir >= 360)
                {
                    shootDir = 0;
                }

                float distAngle;
                Vector3 dist = new Vector3();

                if (!shootCircle)
                {
                    dist.x = PlayerMother.instance.transform.position.x - transform.position.x;
                    dist.y = PlayerMother.instance.transform.position.y - transform.position.y;
                    distAngle = Mathf.Atan2(dist.y, dist.x) * Mathf.Rad2Deg;
                }
                else
                {
                    distAngle = shootDir;
                }



                // A fractional bulletCount rounds up here; for example, 2.5 fires 3 bullets.
                for (int i = 0; i < bulletCount; i++)
                {
                    GameObject obj = ObjectPooler.sharedInstance.GetPooledObject("HellBullet");
                    HellBullet enemyBullet = obj.GetComponent<HellBullet>();


                    enemyBullet.transform.position = transform.position;
                    // Each bullet is turned 10 degrees further than the last. With distAngle 45
                    // and three bullets, the angles passed are 315, 325 and 335.
                    enemyBullet.SetDirection(distAngle + 270 + i * 10, 12, 10);
                    enemyBullet.gameObject.SetActive(true);
                }
                SFXManager.instance.PlaySFX(shootSfx, transform);

                shootTimer = 0;
            }



        }
    }






}
