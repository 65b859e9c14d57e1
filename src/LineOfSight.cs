/*
 * Gives an enemy a vision cone. Every physics step, Look turns the cone toward the enemy's target
 * and gathers the hitLayer colliders in range, in the cone and not blocked by obstacles. Seeing
 * the player starts a chase, and a chase whose sight stays blocked for loseTimerMax falls back to
 * wandering toward the player's position. DirFromAngle turns an angle into a direction vector.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LineOfSight : MonoBehaviour
{
    [SerializeField] ChaseEnemyBehaviour enemy;

    public LayerMask hitLayer;
    public LayerMask obstacleLayer;

    public float loseTimer;
    public float loseTimerMax = 20.0f;
    float defaultRadius = 10.0f;
    float defaultViewAngle = 110.0f;


    public List<Transform> visibleTargets = new List<Transform>();
    public float viewRadius;
    [Range(0, 360)]
    public float viewAngle;

    public float angle;

    public void Look()
    {
        // Radius 10 and angle 110 are reapplied on every call, overriding any inspector value.
        viewRadius = defaultRadius;
        viewAngle = defaultViewAngle;

        visibleTargets.Clear();
        Collider2D[] targetsInViewRadius = Physics2D.OverlapCircleAll(transform.position, viewRadius, hitLayer);

        Vector3 dir = new Vector3();
        dir.x = enemy.target.x - this.transform.position.x;
        dir.y = enemy.target.y - this.transform.position.y;

        angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        // Subtracting 270 makes transform.up point away from the target: a target to the right
        // gives angle 0 and up (-1, 0).
        this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle - 270));

        for (int i = 0; i < targetsInViewRadius.Length; i++)
        {
            Transform target = targetsInViewRadius[i].transform;
            // dirToTarget also points from the target back to this object, so comparing it with
            // transform.up makes the cone face the target. A collider to the right gives (-1, 0),
            // which is angle 0 and under 55.
            Vector3 dirToTarget = (transform.position - target.position).normalized;

            if (Vector3.Angle(transform.up, dirToTarget) < viewAngle / 2)
            {
                float dstToTarget = Vector3.Distance(transform.position, target.position);

                // The ray is cast toward the target, and any obstacleLayer hit within that
                // distance blocks sight.
                if (!Physics2D.Raycast(transform.position, -dirToTarget, dstToTarget, obstacleLayer))
                {
                    visibleTargets.Add(target);

                    // A hiding or safe player, or a trapped or stunned enemy, does not trigger a
                    // chase. A player caught while entering hiding is marked as seen hiding.
                    if (target.tag == "PlayerHitBox" && enemy.state != EnemyStates.Trapped && enemy.state != EnemyStates.Stunned 
                        && PlayerMother.instance.state != PlayerStates.Hiding 
                        && PlayerMother.instance.state != PlayerStates.Safe)
                    {
                        loseTimer = 0;
                        enemy.ChangeState(EnemyStates.Chase);
                        if (PlayerMother.instance.state == PlayerStates.EnterHiding)
                        {
                            enemy.KnowTargetHiding = true;
                        }
                    }
                }
                else
                {
                    // Time without sight grows once for each blocked collider on each call, and
                    // only while chasing. With nothing in range it does not grow.
                    if (enemy.state == EnemyStates.Chase)
                    {
                        loseTimer += Time.deltaTime;
                    }

                    // After 20 s by default, the enemy wanders toward the player's current
                    // position.
                    if (loseTimer >= loseTimerMax && enemy.state != EnemyStates.Trapped) 
                    {
                        enemy.ChangeState(EnemyStates.Wander);

                        if (enemy.audioSource != null && enemy.audioSource.clip != enemy.chaseClip)
                        {
                            enemy.audioSource.clip = enemy.chaseClip;
                            enemy.audioSource.Play();
                        }

                        enemy.target = PlayerMother.instance.transform.position;
                        loseTimer = 0;
                    }
                }
            }
        }
    }

    public Vector3 DirFromAngle(float angleInDegrees, bool angleIsGlobal)
    {
        if (!angleIsGlobal)
        {
            // Local angles are offset by the object's z rotation.
            angleInDegrees -= transform.eulerAngles.z;
        }
        // Angles run clockwise from up: 0° gives (0, 1) and 90° gives (1, 0).
        return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad), Mathf.Cos(angleInDegrees * Mathf.Deg2Rad), 0);
    }

    private void FixedUpdate()
    {
        Look();
    }
}
