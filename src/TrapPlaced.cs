/*
 * A placed trap that holds the first chase enemy touching its trigger, switches to the activated
 * sprite and records the capture through SaveManager. AddNewTrap numbers the trap and saves its
 * position under keys built from trapNum. TrapEnemy later saves the enemy's name under that same
 * number. LoadTrap restores a trap whose trappedEnemy is already set.
 */
using UnityEngine;

public class TrapPlaced : MonoBehaviour {

    /// <summary>
    /// Stays -1 until AddNewTrap assigns the running count from GameController.
    /// </summary>
    public int trapNum = -1;

    [Header("Trap")]
    public ChaseEnemyBehaviour trappedEnemy;
    public Sprite trapSet;
    public Sprite trapActivated;
    bool trapIsActive;
    public GameObject hitbox;

	// Use this for initialization
	void Start () {
        GetComponent<SpriteRenderer>().sprite = trapSet;
	}

    public void AddNewTrap()
    {
        // Numbering starts at 1: with none placed, the count becomes 1 and the keys Trap_X1 and
        // Trap_Y1 are written.
        GameController.instance.trapsPlaced += 1;
        trapNum = GameController.instance.trapsPlaced;
        
        SaveManager.instance.SetInt("TrapsPlaced", trapNum);
        SaveManager.instance.SetFloat("Trap_X" + trapNum, transform.position.x);
        SaveManager.instance.SetFloat("Trap_Y" + trapNum, transform.position.y);

        Debug.Log("Trap Placed: " + trapNum + " ~ " + transform.position);
        
    }

    public void LoadTrap()
    {
        gameObject.SetActive(true);
        trapIsActive = true;
        GetComponent<SpriteRenderer>().sprite = trapActivated;
        hitbox.SetActive(false);
        trappedEnemy.ChangeState(EnemyStates.Trapped);
        trappedEnemy.trappedPosition = transform.position;
        trappedEnemy.gameObject.SetActive(true);
        if(trappedEnemy.enemyTurnOff)
        {
            trappedEnemy.enemyTurnOff.transform.position = transform.position;
        }
        trappedEnemy.GetComponent<Collider2D>().enabled = false;
    }

    void OnTriggerStay2D(Collider2D collision) {
       TrapEnemy(collision);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        TrapEnemy(collision);
    }

    void TrapEnemy(Collider2D collision)
    {
        // Both enter and stay call this, but trapIsActive and the null check let only the first
        // enemy be caught.
        if (trapIsActive == false && collision.GetComponent<ChaseEnemyBehaviour>() && trappedEnemy == null )
        {
            trappedEnemy = collision.GetComponent<ChaseEnemyBehaviour>();
            trappedEnemy.ChangeState(EnemyStates.Trapped);
            trappedEnemy.trappedPosition = transform.position;
            trapIsActive = true;
            GetComponent<SpriteRenderer>().sprite = trapActivated;
            hitbox.SetActive(false);
            SaveManager.instance.SetString("EnemyTrapped" + trapNum, trappedEnemy.name);
            Debug.Log("Trapped enemy: " + trappedEnemy.name);
            // The enemy's collider stays on for one more second before disableHitBox turns it off.
            Invoke("disableHitBox", 1);
        }
    }

    void disableHitBox()
    {
        trappedEnemy.GetComponent<Collider2D>().enabled = false;
    }
}
