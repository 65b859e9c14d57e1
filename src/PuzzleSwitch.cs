/*
 * A pressure plate that responds to colliders tagged MoveableObject. Enter and exit set
 * isActivated and ask the manager to check the puzzle. Stay keeps the flag set and shows the
 * active sprite.
 */
using UnityEngine;

public class PuzzleSwitch : MonoBehaviour
{
    public bool isActivated;
    SpriteRenderer sr;
    public Sprite activeSprite;
    public Sprite inactiveSprite;
    public PuzzleSwitchManager manager;
    private void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "MoveableObject")
        {
            isActivated = true;
            if(manager)
            {
                manager.CheckIfWon();
            }
        }
    }
    /// <summary>
    /// The active sprite is set only here, so it appears one physics step after entry.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "MoveableObject")
        {
            isActivated = true;
            sr.sprite = activeSprite;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        // Exit clears the flag even if another MoveableObject still overlaps; that object's next
        // stay callback sets it again, without a new manager check.
        if (collision.tag == "MoveableObject")
        {
            isActivated = false;
            sr.sprite = inactiveSprite;
            if (manager)
            {
                manager.CheckIfWon();
            }
        }
    }
}
