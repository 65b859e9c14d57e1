/*
 * With the player in range it shows an open prompt; on input it plays a sound, opens the storage
 * UI and resets the timer.
 */
using UnityEngine;

public class StorageBoxGameObject : InteractiveObject
{
	public AudioClip openSFX;

	public override void Interact(Collider2D collision)
	{
		base.Interact(collision);

		if (checkPlayer(collision))
		{
			UIManager.instance.UpdateInteractUI(transform, "Open Storage Box");
			if (hitInput())
			{
				SFXManager.instance.PlaySFX(openSFX, transform);
				UIManager.instance.OpenStorageBox();
				timer = 0;
			}
		}
	}
}
