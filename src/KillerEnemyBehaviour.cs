/*
 * Drives a chasing enemy armed with a knife. Start equips its own copy of KnifeBloody and starts
 * the nearby clip. Chase attacks when close, and the PlayerSound trigger lets it hear the player.
 * Update runs the sight, state and speed steps and swaps music by state. FixedUpdate applies the
 * movement force and sets the walk animation and isMoving.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class KillerEnemyBehaviour : ChaseEnemyBehaviour
{
	private void Start()
	{
		// Instantiating gives each enemy its own item state.
		equippedItem = Instantiate(Resources.Load<Item>("KnifeBloody"));
		equippedItem.Initialize();

		itemSpriteRenderer.sprite = equippedItem.sprite;
		Setup();
		SetupSprites();

		if (audioSource != null && audioSource.clip != nearbyClip)
		{
			audioSource.clip = nearbyClip;
			audioSource.Play();
		}
	}

    public override void Chase()
    {
        base.Chase();
		audioSource.clip = chaseClip;

		// The enemy attacks once the target is within 3 units. isUsingItem blocks another use
		// until it is cleared.
		if (Mathf.Abs(Vector3.Distance(transform.position, target)) <= 3 && !isUsingItem)
		{
			equippedItem.UseItem(this);
			isUsingItem = true;
		}
    }

	private void OnTriggerStay2D(Collider2D collision)
    {
		if (collision.tag == "PlayerSound")
        {
			CheckIfHearPlayer();
		}
    }

    private void FixedUpdate()
	{
		// The walk value is the sum of the absolute velocity components, so (0.3, 0.3) gives 0.6,
		// which is over the 0.5 threshold below.
		fullAni.SetFloat("Walk", Mathf.Abs(rb.velocity.x) + Mathf.Abs(rb.velocity.y));
		rb.AddForce(movement);

        if (Mathf.Abs(rb.velocity.x) + Mathf.Abs(rb.velocity.y) > 0.5f) 
        {
			isMoving = true;
		}

		else
    	{
			isMoving = false;
		}
	}


    private void Update()
    {
        Look();
        DetermineState();
        CheckIfPlayerNear();
        DetermineSpeed();

        // Calm states play nearbyClip, and Chase or Search switch to chaseClip. Each switch
        // happens only when the clip differs, so playback is not restarted every frame.
        if (audioSource != null && audioSource.clip != nearbyClip && state != EnemyStates.Chase && state != EnemyStates.Search)
        {
            audioSource.clip = nearbyClip;
            audioSource.Play();
		}

        if (audioSource != null && audioSource.clip != chaseClip)
        {
            if (state == EnemyStates.Chase || state == EnemyStates.Search)
            {
                audioSource.clip = chaseClip;
                audioSource.Play();
            }
        }
    }
}
