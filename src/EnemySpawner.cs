/*
 * Spawns one enemy the first time the player enters the trigger. Whether it has fired is saved
 * under eventKey for this object, and the closed and open visuals show that state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : InteractiveObject
{
    public string eventKey;
    [SerializeField] GameObject closed;
    [SerializeField] GameObject open;

    public ChaseEnemyBehaviour enemyToSpawn;

    public Transform spawnPoint;
    // Start is called before the first frame update
    void Start()
    {
        if (SaveManager.instance.hasString(eventKey, gameObject))
        {
            // Only a saved value containing "true" shows the open visual.
            if (SaveManager.instance.GetString(eventKey, gameObject).Contains("true"))
            {
                closed.SetActive(false);
                open.SetActive(true);
            }
            else
            {
                closed.SetActive(true);
                open.SetActive(false);
            }
        }
        else
        {
            // First load saves "false" so the spawner starts armed.
            SaveManager.instance.SetString(eventKey, gameObject, "false");
            closed.SetActive(true);
            open.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Requires the closed visual to be active, so a spawner saved as "true" never fires again
        // after reloading.
        if (collision.GetComponent<PlayerMother>() != null && closed.activeInHierarchy && enemyToSpawn.gameObject.activeInHierarchy == false)
        {
            Debug.Log("Spawn Enemy");
            closed.SetActive(false);
            open.SetActive(true);
            // Started by name so that the matching StopCoroutine call can cancel a run that is
            // still in progress.
            StopCoroutine("EnemySpawn");
            StartCoroutine("EnemySpawn");
            SaveManager.instance.SetString(eventKey, gameObject, "true");
        }
            
    }

    public IEnumerator EnemySpawn()
    {
        enemyToSpawn.gameObject.SetActive(true);
        enemyToSpawn.transform.position = spawnPoint.position;
        enemyToSpawn.isUsingItem = false;
        enemyToSpawn.ChangeState(EnemyStates.Chase);
        // Switches the enemy off and back on across end-of-frame waits after putting it in Chase.
        // isUsingItem is cleared again after it is reactivated.
        yield return new WaitForEndOfFrame();
        enemyToSpawn.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        enemyToSpawn.gameObject.SetActive(true);
        enemyToSpawn.isUsingItem = false;
        yield return new WaitForEndOfFrame();


    }


}
