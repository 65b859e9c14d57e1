/*
 * Keeps one enemy inactive until a PlayerView collider enters the trigger, and deactivates it
 * again when that collider leaves.
 */
using UnityEngine;

public class EnemyTurnOff : MonoBehaviour
{
    public ChaseEnemyBehaviour enemy;

    private void Start()
    {
        if(enemy)
        {
            enemy.gameObject.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "PlayerView")
        {
            if (enemy)
            {
                enemy.gameObject.SetActive(true);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
       
        if (collision.tag == "PlayerView")
        {
            if (enemy)
            {
                // The state is reset before deactivation, so the enemy is in Wander when it is
                // next switched on.
                enemy.ChangeState(EnemyStates.Wander);
                enemy.gameObject.SetActive(false);
            }
        }
         
    }

  
}
