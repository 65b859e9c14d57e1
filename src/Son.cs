using UnityEngine;
using Luminosity.IO;
using TMPro;

public class Son : Human
{
    private Vector3 movement; //3D Vector that we use to determine our movement
    private float speed = 6;
    private float maxSpeed = 15;

    bool move;

    // Use this for initialization
    void Start()
    {
        dir = Direction.Down;
        SetupSprites();
    }

    //Player Interactions
    public void Look()
    {
        if (!isUsingItem)
        {
            //Player Direction
            UpdateDirection(dir);
            UpdateItemDirection(dir);

            if (movement.y > 0)
            {
                dir = Direction.Up;
            }
            if (movement.y < 0)
            {
                dir = Direction.Down;
            }
            if (movement.x > 0)
            {
                dir = Direction.Right;
            }
            if (movement.x < 0)
            {
                dir = Direction.Left;
            }
        }
    }

    private void FixedUpdate()
    {
       
        // One Space press sets move for good. Nothing clears it.
        if (Input.GetKey(KeyCode.Space))
        {
            move = true;
        }

        if (move)
        {
            // Only y is set, so after the key press the son gets a constant upward force every
            // physics step.
            movement.y = speed;
        }

        // Look runs after movement is set, so facing follows the new input from the next step on.
        Look();

        //Sums the velocity's parts so that the walk aniamtion works
        fullAni.SetFloat("Walk", Mathf.Abs(rb.velocity.x) + Mathf.Abs(rb.velocity.y));

        //Add force to movement
        rb.AddForce(movement);
    }

}
