/*
 * An invisible out-of-bounds zone for the player. While the player stays inside, exitTime rises at
 * a quarter of elapsed time and sets the alpha of a UI overlay. At 1, which takes about four
 * seconds, the main camera and the player move to resetPosition. Leaving the zone resets the timer
 * and clears the overlay.
 */
using UnityEngine;

public class OutofBounds : InteractiveObject
{
    float exitTime = 0;
    public Vector3 resetPosition;
    private void Awake()
    {
        GetComponent<SpriteRenderer>().color = Color.clear;
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (checkPlayer(collision))
        {
            exitTime += Time.deltaTime*.25f;
            UIManager.instance.outofbounds.color = new Color(1, 1, 1, exitTime);
            if(exitTime >= 1)
            {
                Camera.main.transform.position = resetPosition;
                PlayerMother.instance.transform.position = resetPosition;
                exitTime = 0;
                UIManager.instance.outofbounds.color = Color.clear;

            }
        }

    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (checkPlayer(collision))
        {
            exitTime = 0;
            UIManager.instance.outofbounds.color = Color.clear;
        }

    }
}
